using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using SolriTor.Device;
using SolriTor.Server;
using SolriTor.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolriTor.Tests
{
    /// <summary>
    /// The app on the stand-in phone, with an empty data folder as a new install, and the
    /// server stand-in on loopback.
    /// </summary>
    public sealed class App : IDisposable
    {
        public WebApplication Server { get; }
        readonly StringWriter output = new StringWriter();

        /// <param name="appVersion">the current version the server knows, when not the sample's</param>
        public App(string appVersion = null)
        {
            var data = Path.Combine(AppContext.BaseDirectory, "Data");
            if (appVersion != null)
            {
                var changed = Directory.CreateTempSubdirectory("solritor-data").FullName;
                File.WriteAllText(Path.Combine(changed, "accounts.json"), File.ReadAllText(Path.Combine(data, "accounts.json")).Replace("\"V1.25\"", $"\"{appVersion}\""));
                data = changed;
            }
            Server = ServerApp.Build("http://127.0.0.1:0", data);
            Server.StartAsync().Wait();
            ApiCall.BaseAddress = Server.Urls.First() + "/";

            Home = Directory.CreateTempSubdirectory("solritor-home").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Directory.CreateDirectory(Documents);
            HeadlessPlatform.Alerts.Clear();
            HeadlessPlatform.AlertAnswer = true;
            Console.SetOut(output);
        }

        public string Home { get; }

        /// <summary>The app's data folder.</summary>
        public string Documents => Path.Combine(Home, "Documents");

        /// <summary>What the phone printed: alerts, the launcher, the share sheet.</summary>
        public string Output => output.ToString();

        public App Start()
        {
            Phone.Start(typeof(Droid.MainActivity).Assembly);
            return this;
        }

        /// <summary>
        /// Runs phone commands, one a line, and returns what they print; "shows TEXT" waits until
        /// the screen shows the text.
        /// </summary>
        public string Do(params string[] commands) => string.Concat(commands.Select(Run));

        string Run(string command)
        {
            if (!command.StartsWith("shows "))
                return Phone.Execute(command);
            Screen(command.Substring("shows ".Length));
            return "";
        }

        /// <summary>
        /// The screen once it shows every text: a page's query can still be running on another
        /// thread when the phone's main thread is idle.
        /// </summary>
        public string Screen(params string[] shows)
        {
            var screen = "";
            WaitFor(() => shows.All((screen = Phone.Execute("screen")).Contains));
            Assert.All(shows, text => Assert.Contains(text, screen));
            return screen;
        }

        public static Page Top => HeadlessPlatform.Run(() => HeadlessPlatform.CurrentPage(Application.Current.MainPage));

        public static string Property(string name) => HeadlessPlatform.Run(() => Constant.GetProperties(name));

        public App LoginAsAdmin(string clientId = "DEMO", string password = "demo123")
        {
            Do($"type ClientEntry {clientId}", $"type PasswordEntry {password}", "tap btnLogin", "wait 0.5");
            return this;
        }

        public static void WaitFor(Func<bool> condition)
        {
            var limit = DateTime.UtcNow.AddSeconds(10);
            while (!HeadlessPlatform.Run(condition) && DateTime.UtcNow < limit)
                System.Threading.Thread.Sleep(50);
        }

        public static ViewModels.CompanyViewModel Companies => (ViewModels.CompanyViewModel)HeadlessPlatform.Run(() => Top.BindingContext);

        /// <summary>
        /// Syncs as a paid-up client would: once the server's Expired answer has arrived, the
        /// test itself lifts the check, then taps the sync button.
        /// </summary>
        public App SyncBehindTheCheck()
        {
            WaitFor(() => Companies.IsnoticeVisible);
            HeadlessPlatform.Run(() => Constant.clientSubscription = Constant.ClientStatus.Paid);
            Do("tap [sync]");
            return this;
        }

        /// <summary>Opens Solri Textiles (ST) 2026-27, the sample company, after a sync.</summary>
        public static App OpenSampleCompany()
        {
            var app = new App().Start().LoginAsAdmin().SyncBehindTheCheck();
            app.Do("tap 26 - 27", "row lst 1");
            return app;
        }

        /// <summary>Changes a synced company file of the Textile folder as the accounting program would have.</summary>
        public void Sql(string file, string sql)
        {
            using var db = new SQLite.SQLiteConnection(Path.Combine(Documents, "DEMO", "Textile", file));
            db.Execute(sql);
        }

        /// <summary>Joins as a member with the given device id.</summary>
        public App JoinAs(string deviceId, string clientId = "DEMO")
        {
            File.WriteAllText(Path.Combine(Documents, ".android_id"), deviceId);
            Do("tap lblJoin", $"type clientId {clientId}", "type userName Ravi", "type phoneNo 9800000001", "tap btnSent");
            return this;
        }

        static App()
        {
            // A crash of the test host shows what crashed it.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => Console.Error.WriteLine("[crash] " + e.ExceptionObject);
        }

        public void Dispose()
        {
            // The company page's background checks (status, last upload, member) finish before
            // the next test moves the data folder.
            System.Threading.Thread.Sleep(300);
            HeadlessPlatform.WaitIdle();
            Server.StopAsync().Wait();
            Server.DisposeAsync().AsTask().Wait();
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }
    }
}
