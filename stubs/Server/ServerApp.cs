// Stands in for the appointments server: starts it on 127.0.0.1 and maps the api/* endpoints the app's web services call.
using System.Net;
using System.Text.Json.Nodes;

namespace LannoTix.Server
{
    public static class ServerApp
    {
        /// <summary>
        /// dotnet run -- --urls http://127.0.0.1:5080 --store store.json
        /// </summary>
        public static void Main(string[] args)
        {
            string Arg(string name) => Array.IndexOf(args, name) is var i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
            var app = Start(Arg("--urls") ?? "http://127.0.0.1:5080", Arg("--store") ?? "store.json");
            Console.WriteLine("Listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        private static string S(JsonNode node) => node?.ToString();

        /// <summary>
        /// Listens on 127.0.0.1 only, on the url's port; port 0 picks a free one, read back from Urls.
        /// Stop it with StopAsync or DisposeAsync.
        /// </summary>
        public static WebApplication Start(string url, string storeFile)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, new Uri(url).Port));
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var store = new Store(storeFile);

            app.MapPost("api/account", (HttpContext c, JsonObject body) => store.Run(c, false, _ => store.SignIn(body)));
            app.MapPost("api/account/token", (HttpContext c, JsonObject body) => store.Run(c, true, u => store.SetPushToken(u, body)));
            app.MapGet("api/appointments/summary", (HttpContext c, DateTime date, string criteria, string physicianId) => store.Run(c, true, u => store.SmsSummary(u, date, criteria, physicianId)));
            app.MapGet("api/appointments", (HttpContext c, bool office) => store.Run(c, true, u => store.Appointments(u, office ? "-1" : null)));
            app.MapPost("api/appointments", (HttpContext c, JsonObject body) => store.Run(c, true, _ => store.SaveAppointment(body)));
            app.MapPost("api/appointments/week", (HttpContext c, JsonObject body) => store.Run(c, true, _ => store.AssignWeek(body)));
            app.MapGet("api/patients", (HttpContext c) => store.Run(c, true, _ => store.List("patients")));
            app.MapPost("api/patients", (HttpContext c, JsonObject body) => store.Run(c, true, _ => store.Put("patients", body)));
            app.MapGet("api/notes", (HttpContext c) => store.Run(c, true, u => store.Notes(u)));
            app.MapPost("api/notes", (HttpContext c, JsonObject body) => store.Run(c, true, _ => store.Put("notes", body)));
            app.MapPost("api/notes/delete", (HttpContext c, JsonObject body) => store.Run(c, true, _ => store.Remove("notes", S(body["Id"]))));
            app.MapGet("api/documents", (HttpContext c, int patientId) => store.Run(c, true, u => store.Documents(u, patientId)));
            app.MapGet("api/documents/{id}", (HttpContext c, int id) => store.Run(c, true, u => store.Documents(u, 0, id)));
            app.MapPost("api/documents/delete", (HttpContext c, JsonObject body) => store.Run(c, true, _ => store.Remove("uploads", body["Ids"].AsArray().Select(S).ToArray())));
            app.MapGet("api/notifications", (HttpContext c, int skip, int take) => store.Run(c, true, _ => store.Notifications(skip, take)));
            app.MapPost("api/smstrace", (HttpContext c, JsonObject body) => store.Run(c, true, u => store.Add("smsTraces", body, u)));
            app.MapPost("api/upload", (HttpContext c, JsonObject body) => store.Run(c, true, u => store.Add("uploads", body, u)));
            app.MapGet("api/videos", (HttpContext c) => store.Run(c, true, _ => store.List("videos")));
            app.MapGet("api/account/notifications", (HttpContext c) => store.Run(c, true, u => store.NotificationSettings(u, null)));
            app.MapPost("api/account/notifications", (HttpContext c, JsonArray body) => store.Run(c, true, u => store.NotificationSettings(u, body)));
            app.MapPost("api/account/sms", (HttpContext c, JsonObject body) => store.Run(c, true, u => store.Add("smsSettings", body, u)));
            app.MapPost("api/contact", (HttpContext c, JsonObject body) => store.Run(c, true, u => store.Add("contacts", body, u)));
            // Errors and versions are also asked for before any sign-in.
            app.MapPost("api/error", (HttpContext c, JsonObject body) => store.Run(c, false, u => store.Add("errors", body, u)));
            app.MapGet("api/version", (HttpContext c) => store.Run(c, false, _ => store.List("versions")));

            app.Start();
            return app;
        }
    }
}
