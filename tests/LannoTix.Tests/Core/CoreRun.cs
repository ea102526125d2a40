/*
 * Runs the shared app core against a local server for one test. The constructor writes a JSON
 * store seeded with one user and two physicians, starts the server on it, and points the app at
 * the server's URL and a fresh data folder; Start then signs the user in. The instance registers
 * itself as IDeviceSmsService, so every SMS the app sends lands in Sent with its time, and every
 * permission request it answers succeeds. Store rereads the file to see what the server wrote, and
 * disposing ends the connectivity override and stops the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Models.Local;
using LannoTix.Server;
using LannoTix.Services;
using LannoTix.ViewModels;
using Microsoft.AspNetCore.Builder;
using Mobile.Core.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Xunit;

namespace LannoTix.Tests.Core
{
    /// <summary>
    /// One signed-in user against a server replacement on a free port, with a fresh data folder
    /// and the SMS the app sends recorded as the head's IDeviceSmsService would send them.
    /// </summary>
    internal sealed class CoreRun : IDeviceSmsService, IAsyncDisposable
    {
        private readonly WebApplication _server;

        public List<(string Phone, string Text, DateTime At)> Sent { get; } = new List<(string, string, DateTime)>();

        public string StoreFile { get; }

        /// <summary>
        /// The random suffix keeps usernames distinct between runs.
        /// </summary>
        public string Username { get; } = "kine" + Guid.NewGuid().ToString("N").Substring(0, 8);

        private CoreRun(Action<JObject> fill)
        {
            // A new folder per run, so no data from an earlier test is found.
            string folder = Path.Combine(Path.GetTempPath(), "lannotix-core-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("LANNOTIX_DATA_DIR", folder);
            var store = new JObject
            {
                ["users"] = new JArray(new JObject { ["Username"] = Username, ["Password"] = "pw", ["PhysicianId"] = "p1" }),
                ["physicians"] = new JArray(new JObject { ["Id"] = "p1", ["Name"] = "Dr Martin", ["HasReaderAccess"] = true },
                                            new JObject { ["Id"] = "p2", ["Name"] = "Dr Leroy", ["HasReaderAccess"] = true }),
            };
            // The callback edits the store before it is written, so the server starts with the
            // test's patients and appointments.
            fill(store);
            Directory.CreateDirectory(folder);
            StoreFile = Path.Combine(folder, "store.json");
            File.WriteAllText(StoreFile, store.ToString());
            // Port 0 lets the OS pick a free port, and the bound address is read back from Urls.
            _server = ServerApp.Start("http://127.0.0.1:0", StoreFile);
            Environment.SetEnvironmentVariable("LANNOTIX_SERVER_URL", _server.Urls.First() + "/");
            // Forces the app to see a connection until DisposeAsync sets it back to null.
            ConnectivityImplementation.Connected = true;
            AppServices.Register();
            // Registering itself as the device SMS service makes the app's sends land in Sent.
            MobileUnity.RegisterInstance<IDeviceSmsService>(this);
        }

        public static async Task<CoreRun> Start(Action<JObject> fill = null)
        {
            var run = new CoreRun(fill ?? (_ => { }));
            GlobalSettings.Initialize(true);
            // Sign-in must succeed, or the test fails here.
            Assert.True(await new LoginViewModel { Username = run.Username, Password = "pw" }.SignIn());
            // No wait between sends unless a test sets a delay.
            UserSettings.Current.DelayBetweenSms = 0;
            return run;
        }

        /// <summary>
        /// Numbers starting with 06 are typed Mobile and all others Main, so a test chooses which
        /// patients can receive an SMS.
        /// </summary>
        public static JObject Patient(int id, string phone) => JObject.FromObject(new { Id = id, FirstName = "P" + id, LastName = "Nom", PhoneNumbers = new[] { new { Phone = phone, PhoneNumberType = phone.StartsWith("06") ? "Mobile" : "Main" } } });

        /// <summary>
        /// The appointment is created three days before its start; status defaults to Confirmed and
        /// the physician to p1.
        /// </summary>
        public static JObject Appointment(int id, int patientId, DateTime start, string status = "Confirmed", string physicianId = "p1") => JObject.FromObject(new { Id = id, PatientId = patientId, PhysicianId = physicianId, PhysicianName = "Dr Martin", StartDateTime = start, CreationDate = start.AddDays(-3), Status = status });

        /// <summary>
        /// Reads the file fresh on each call, so it shows what the server has written since.
        /// </summary>
        public JToken Store() => JObject.Parse(File.ReadAllText(StoreFile));

        public bool CanSendSms() => true;

        public Task<bool> RequestSmsPermission() => Task.FromResult(true);

        public List<string> SimNames() => new List<string> { "SIM 1" };

        public void SendSms(string phone, string text, int sim) => Sent.Add((phone, text, DateTime.Now));

        public Task<bool> HasNotificationPermission() => Task.FromResult(true);

        public Task<bool> RequestPhoneStatePermission() => Task.FromResult(true);

        public Task<bool> RequestScheduleExactAlarmPermission() => Task.FromResult(true);

        public Task<bool> RequestIgnoreBatteryOptimizationsPermission() => Task.FromResult(true);

        public ValueTask DisposeAsync()
        {
            ConnectivityImplementation.Connected = null;
            return _server.DisposeAsync();
        }
    }
}
