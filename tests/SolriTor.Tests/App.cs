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
        readonly WebApplication server;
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
            server = ServerApp.Build("http://127.0.0.1:0", data);
            server.StartAsync().Wait();
            ApiCall.BaseAddress = server.Urls.First() + "/";

            Home = Directory.CreateTempSubdirectory("solritor-home").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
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

        /// <summary>Runs phone commands, one a line, and returns what they print.</summary>
        public string Do(params string[] commands) => string.Concat(commands.Select(Phone.Execute));

        public static Page Top => HeadlessPlatform.Run(() => HeadlessPlatform.CurrentPage(Application.Current.MainPage));

        public static string Property(string name) => HeadlessPlatform.Run(() => Constant.GetProperties(name));

        public App LoginAsAdmin(string clientId = "DEMO", string password = "demo123")
        {
            Do($"type ClientEntry {clientId}", $"type PasswordEntry {password}", "tap btnLogin", "wait 0.5");
            return this;
        }

        public void Dispose()
        {
            server.StopAsync().Wait();
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }
    }
}
