/*
 * Animates the splash image without a navigation bar, then replaces this page with the login page
 * as the navigation root.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolriTor.Utility;
namespace SolriTor
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class SplashScreenApp : ContentPage
    {
        public SplashScreenApp()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar (this, false);
            SplashIcon.Source = Constant.SplashImg;
        }
        protected async override void OnAppearing() {
            await SplashIcon.ScaleTo (1, 1000);
            await SplashIcon.ScaleTo (0.9, 1500, Easing.CubicInOut);
            // Scale and fade run together, and the fade ends 300 ms earlier.
            await Task.WhenAll (
                SplashIcon.ScaleTo (100, 1000, Easing.CubicInOut),
                SplashIcon.FadeTo (0, 700, Easing.CubicInOut)

            );

            // Inserting the login page before stack entry 0 makes it the new root, so popping to
            // root removes every page above it.
            Navigation.InsertPageBefore (new Views.Login.LoginPage (), Navigation.NavigationStack[0]);
            await Navigation.PopToRootAsync(false);
        }
    }
}
