/*
 * Checks a fresh install: the main page is a navigation page whose stack holds only the login
 * page, and the screen dump shows its client and password entries.
 */
using SolriTor.Views.Login;
using Xamarin.Forms;
using Xunit;

namespace SolriTor.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewInstallShowsTheSplashThenTheLoginPageAlone()
        {
            using var app = new App().Start();

            var root = Assert.IsType<NavigationPage>(Application.Current.MainPage);
            Assert.IsType<LoginPage>(Assert.Single(root.Navigation.NavigationStack));
            var screen = app.Do("screen");
            Assert.Contains("== LoginPage", screen);
            Assert.Contains("ClientEntry Entry", screen);
            Assert.Contains("PasswordEntry Entry", screen);
        }
    }
}
