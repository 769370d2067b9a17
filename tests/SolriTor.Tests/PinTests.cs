/*
 * Checks the optional PIN lock: turning it on from the settings page, registering a PIN with a
 * confirm step, and asking for it at start. Most tests skip login by writing a stored properties
 * file before the app starts. The app then opens as an already signed-in client carrying the given
 * PIN settings.
 */
using System.IO;
using SolriTor.Utility;
using SolriTor.Views;
using SolriTor.Views.PinAuth;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SolriTor.Tests
{
    public class PinTests
    {
        /// <summary>Starts the app signed in as DEMO, with what a past session stored.</summary>
        static App StartSignedIn(string pinSettings)
        {
            var app = new App();
            // pinSettings is spliced in just before the closing brace, so it must be empty or
            // begin with a comma to keep the JSON valid.
            File.WriteAllText(Path.Combine(app.Documents, ".properties.json"),
                "{\"ClientID\":\"DEMO\",\"csvClids\":\"DEMO\",\"lstSoftPaths\":\"Textile,Trading\",\"SelectedSoft\":\"Textile\"" + pinSettings + "}");
            return app.Start();
        }

        [Fact]
        public void TheSettingsPageTurnsTheLockOn()
        {
            using var app = new App().Start().LoginAsAdmin();

            app.Do("menu", "row ListViewMenu 3");
            Assert.IsType<ConfigPage>(App.Top);
            app.Do("tap toggleDisablePin");

            // The toggle stores the flag as the string "True", not as a boolean.
            Assert.Equal("True", App.Property(Constant.ENABLEPIN_TAG));
        }

        [Fact]
        public void WithTheLockOnANewPinIsStoredOnlyWhenBothEntriesMatch()
        {
            using var app = StartSignedIn(",\"ENABLEPIN_TAG\":\"True\"");
            Assert.IsType<RegPinPage>(App.Top);

            app.Do("type Entry 1234");
            Assert.IsType<ConPinPage>(App.Top);
            app.Do("type Entry 4321");
            Assert.Contains("Alert: PIN does not match. Please try again.", HeadlessPlatform.Alerts);
            // A mismatch stores nothing: the PIN property stays an empty string.
            Assert.Equal("", App.Property(Constant.AuthPIN_TAG));

            // Entering the first PIN again after the mismatch completes registration and lands on
            // the main page.
            app.Do("type Entry 1234");
            Assert.Equal("1234", App.Property(Constant.AuthPIN_TAG));
            Assert.IsType<MainPage>(Application.Current.MainPage);
        }

        [Fact]
        public void TheRightPinAtStartLeadsToTheDataFolders()
        {
            using var app = StartSignedIn(",\"ENABLEPIN_TAG\":\"True\",\"AuthPIN\":\"1234\"");
            Assert.IsType<PinAuthPage>(App.Top);

            app.Do("type Entry 1234");

            Assert.IsType<SoftPage>(App.Top);
        }

        [Fact]
        public void AWrongPinAtStartIsRefused()
        {
            using var app = StartSignedIn(",\"ENABLEPIN_TAG\":\"True\",\"AuthPIN\":\"1234\"");

            app.Do("type Entry 9999");

            Assert.Contains("Alert: PIN does not match. Please try again.", HeadlessPlatform.Alerts);
            // A wrong PIN raises the same alert as a registration mismatch and keeps the PIN page
            // on top.
            Assert.IsType<PinAuthPage>(App.Top);
        }
    }
}
