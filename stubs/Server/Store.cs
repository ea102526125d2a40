// Stands in for the appointments server's database: one JSON file holding users, office data and what the app sends.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LannoTix.Server
{
    public class Store
    {
        private static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { WriteIndented = true };
        private static readonly string[] Inactive = { "Free", "Cancelled" };
        private readonly string _file;
        private readonly JsonObject _root;

        public Store(string file)
        {
            _file = file;
            _root = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
        }

        public JsonArray List(string name) => (_root[name] ??= new JsonArray()).AsArray();

        /// <summary>
        /// One request at a time under the store's lock. With auth, a missing or unknown session
        /// token answers 401.
        /// </summary>
        public IResult Run(HttpContext context, bool auth, Func<JsonObject, object> handler)
        {
            lock (_root)
            {
                var token = context.Request.Headers.Authorization.ToString().Replace("Bearer ", "");
                var username = S(_root["sessions"], token);
                var user = List("users").FirstOrDefault(x => username != null && S(x, "Username") == username)?.AsObject();
                if (auth && user == null)
                    return Results.Unauthorized();
                var result = handler(user);
                return result as IResult ?? (result == null ? Results.Ok() : Results.Json(result));
            }
        }

        public object SignIn(JsonObject body)
        {
            var user = List("users").FirstOrDefault(x => S(x, "Username") == S(body, "Username") && S(x, "Password") == S(body, "Password"));
            if (user == null)
                return Results.Unauthorized();
            var token = Guid.NewGuid().ToString("N");
            (_root["sessions"] ??= new JsonObject())[token] = S(user, "Username");
            Save();
            var physicianId = S(user, "PhysicianId");
            var current = List("physicians").FirstOrDefault(x => S(x, "Id") == physicianId) ?? new JsonObject { ["Id"] = physicianId, ["Name"] = S(user, "Username"), ["HasReaderAccess"] = true };
            return new { Token = token, Current = current, Physicians = List("physicians") };
        }

        public object SetPushToken(JsonObject user, JsonObject body)
        {
            user["PushToken"] = S(body, "Token");
            Save();
            return null;
        }

        /// <summary>
        /// The notification choices the user's account offers (written in the store); a body replaces them.
        /// </summary>
        public object NotificationSettings(JsonObject user, JsonArray body)
        {
            if (body == null)
                return user["NotificationSettings"] ?? new JsonArray();
            user["NotificationSettings"] = body;
            Save();
            return null;
        }

        /// <summary>
        /// Keeps what the app sends, with who sent it and when it arrived.
        /// </summary>
        public object Add(string list, JsonObject body, JsonObject user)
        {
            body["Id"] = NextId(list);
            body["Username"] = S(user, "Username");
            body["Received"] = DateTime.Now;
            List(list).Add(body);
            Save();
            return null;
        }

        /// <summary>
        /// Replaces the record with the same Id, or adds it; one sent without an Id (or 0) gets the next. Answers the record.
        /// </summary>
        public object Put(string list, JsonObject body)
        {
            if (S(body, "Id") is null or "0")
                body["Id"] = NextId(list);
            List(list).Remove(List(list).FirstOrDefault(x => S(x, "Id") == S(body, "Id")));
            List(list).Add(body);
            Save();
            return body;
        }

        /// <summary>
        /// Adds an appointment sent without an Id (or 0), with the next one and booked now, else updates the fields sent of
        /// the one with its Id, so the booking time stays. Answers the appointment.
        /// </summary>
        public JsonObject SaveAppointment(JsonObject body)
        {
            var stored = List("appointments").FirstOrDefault(x => S(body, "Id") is not (null or "0") && S(x, "Id") == S(body, "Id"))?.AsObject();
            if (stored == null)
            {
                stored = new JsonObject { ["Id"] = NextId("appointments"), ["CreationDate"] = DateTime.Now };
                List("appointments").Add(stored);
            }
            foreach (var (key, value) in body.Where(x => x.Key != "Id").ToList())
                stored[key] = value?.DeepClone();
            Save();
            return stored;
        }

        /// <summary>
        /// Adds the physician's week template (weekTemplates: [{ "PhysicianId", "Day": "Monday", "Time": "09:00", "Duration" }])
        /// to the week of Date as free slots, skipping times already taken. Answers the slots added.
        /// </summary>
        public object AssignWeek(JsonObject body)
        {
            var date = D(body, "Date").Date;
            var monday = date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
            var physicianId = S(body, "PhysicianId");
            var added = new List<JsonObject>();
            foreach (var slot in List("weekTemplates").Where(x => S(x, "PhysicianId") == physicianId).ToList())
            {
                var start = monday.AddDays(((int)Enum.Parse<DayOfWeek>(S(slot, "Day")) + 6) % 7) + TimeSpan.Parse(S(slot, "Time"), CultureInfo.InvariantCulture);
                if (Appointments(null, physicianId).All(x => D(x, "StartDateTime") != start))
                    added.Add(SaveAppointment(new JsonObject { ["PatientId"] = 0, ["PhysicianId"] = physicianId, ["StartDateTime"] = start, ["Duration"] = slot["Duration"]?.DeepClone(), ["Status"] = "Free" }));
            }
            return added;
        }

        private int NextId(string list) => List(list).Select(x => int.TryParse(S(x, "Id"), out var id) ? id : 0).DefaultIfEmpty().Max() + 1;

        public object Remove(string list, params string[] ids)
        {
            foreach (var item in List(list).Where(x => ids.Contains(S(x, "Id"))).ToList())
                List(list).Remove(item);
            Save();
            return null;
        }

        /// <summary>
        /// The user's uploads without their content, those of one patient unless patientId is 0; with
        /// an id, that upload with its content.
        /// </summary>
        public object Documents(JsonObject user, int patientId, int? id = null)
        {
            var mine = List("uploads").Where(x => S(x, "Username") == S(user, "Username"));
            if (id != null)
                return (object)mine.FirstOrDefault(x => S(x, "Id") == id.ToString()) ?? Results.NotFound();
            return mine.Where(x => patientId == 0 || S(x, "PatientId") == patientId.ToString())
                       .Select(x => new { Id = x["Id"], Title = x["Title"], FileName = x["FileName"], PatientId = x["PatientId"], Received = x["Received"], Size = Convert.FromBase64String(S(x, "Content") ?? "").Length })
                       .ToList();
        }

        /// <summary>
        /// The office's notifications (written in the store), newest first.
        /// </summary>
        public object Notifications(int skip, int take) => List("notifications").OrderByDescending(x => D(x, "CreationDate")).Skip(skip).Take(take).ToList();

        /// <summary>
        /// A null or empty physicianId means the user's own physician, "-1" the whole office.
        /// </summary>
        public List<JsonNode> Appointments(JsonObject user, string physicianId)
        {
            physicianId = string.IsNullOrEmpty(physicianId) ? S(user, "PhysicianId") : physicianId;
            return List("appointments").Where(x => physicianId == "-1" || S(x, "PhysicianId") == physicianId).ToList();
        }

        public object Notes(JsonObject user) => List("notes").Where(x => S(x, "PhysicianId") == S(user, "PhysicianId")).ToList();

        /// <summary>
        /// Picks the patients by criterion, each with their active appointments in the listed
        /// span: the chosen week for the week criteria, from the chosen day for StartThatDay,
        /// from today otherwise. Last takes the patients of the 20 latest bookings.
        /// </summary>
        public object SmsSummary(JsonObject user, DateTime date, string criteria, string physicianId)
        {
            var day = date.Date;
            var monday = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
            var active = Appointments(user, physicianId).Where(x => !Inactive.Contains(S(x, "Status"))).ToList();
            var (from, to) = criteria switch
            {
                "WithAppointmentThisWeek" => (monday, monday.AddDays(7)),
                "WithAppointmentNextWeek" => (monday.AddDays(7), monday.AddDays(14)),
                "StartThatDay" => (day, DateTime.MaxValue),
                _ => (DateTime.Today, DateTime.MaxValue),
            };
            var picked = criteria switch
            {
                "Last" => active.OrderByDescending(x => D(x, "CreationDate")).Select(x => S(x, "PatientId")).Distinct().Take(20),
                "BookedThatDay" => active.Where(x => D(x, "CreationDate").Date == day).Select(x => S(x, "PatientId")),
                "StartThatDay" => active.Where(x => D(x, "StartDateTime").Date == day).Select(x => S(x, "PatientId")),
                _ => active.Where(x => D(x, "StartDateTime") >= from && D(x, "StartDateTime") < to).Select(x => S(x, "PatientId")),
            };
            var listed = active.Where(x => D(x, "StartDateTime") >= from && D(x, "StartDateTime") < to).ToList();
            var summaries = picked.Distinct().Select(id => List("patients").FirstOrDefault(x => S(x, "Id") == id)).Where(x => x != null).Select(patient => new
            {
                PatientId = patient["Id"],
                Patient = patient,
                Appointments = listed.Where(x => S(x, "PatientId") == S(patient, "Id")).OrderBy(x => D(x, "StartDateTime")).ToList(),
            }).ToList();
            return new { Summaries = summaries, Physicians = List("physicians") };
        }

        private void Save() => File.WriteAllText(_file, _root.ToJsonString(Indented));

        private static string S(JsonNode node, string field) => string.IsNullOrEmpty(field) ? null
            : node?[field] is JsonValue value && value.GetValue<object>() is DateTime date ? date.ToString("O") : node?[field]?.ToString();

        private static DateTime D(JsonNode node, string field) => DateTime.TryParse(S(node, field), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.MinValue;
    }
}
