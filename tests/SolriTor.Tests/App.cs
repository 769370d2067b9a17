using System;
using System.IO;
using SolriTor.Device;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolriTor.Tests
{
    /// <summary>
    /// Starts the app on the stand-in phone with an empty data folder, as a new install.
    /// </summary>
    public static class App
    {
        public static string Home { get; private set; }

        public static void Start()
        {
            Home = Path.Combine(Path.GetTempPath(), "solritor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            HeadlessPlatform.Alerts.Clear();
            HeadlessPlatform.AlertAnswer = true;
            Phone.Start(typeof(Droid.MainActivity).Assembly);
        }

        public static string Do(string command) => Phone.Execute(command);

        public static Page Top => HeadlessPlatform.Run(() => HeadlessPlatform.CurrentPage(Application.Current.MainPage));
    }
}
