/*
 * Handles the login screen: checks connectivity and that the fields are filled, runs a version
 * check, then sends the credentials. On a successful login it saves the client id, escaped
 * password and returned path list, and swaps in the main page. While a request is pending, a
 * spinner replaces the login button, and each exit path puts the button back. The page also
 * switches password visibility and can replace itself with the join page.
 */
using SolriTor.Utility;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// One ApiCall instance serves both the version-check request and the login request.
        /// </summary>
        ApiCall apiRequest = new ApiCall();

        public LoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            userIcon.Source = Constant.UserImg;
            lockIcon.Source = Constant.LockImg;
            EyeIcon.Source = Constant.EyeImg;
            // Tapping the join label goes through the same handler as a click, so both lead to
            // Join_Clicked.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                Join_Clicked(s, e);
            };
            lblJoin.GestureRecognizers.Add(tapGestureRecognizer);
            // Every edit rewrites the client id in upper case, so the value read at login is
            // already upper-cased.
            ClientEntry.TextChanged += (sender, args) =>
            {
                ((Entry)sender).Text = ((Entry)sender).Text.ToUpper();
            };
        }

        private async void Login_Clicked(object sender, EventArgs e)
        {
            // Hiding and disabling the button stops a second submit while the awaited calls run.
            // Each return below resets both controls.
            loginIndicator.IsRunning = loginIndicator.IsVisible = true;
            btnLogin.IsVisible = btnLogin.IsEnabled = false;
                        
            var isConnectionAvailable = FunAction.CheckInternet();
            if (!isConnectionAvailable)
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnLogin.IsVisible = btnLogin.IsEnabled = true;
                return;
            }

            // The ?. operator turns a null Text into null, so an empty field and a field of only
            // spaces both count as missing.
            if (string.IsNullOrWhiteSpace(ClientEntry.Text?.Trim()) || string.IsNullOrWhiteSpace(PasswordEntry.Text?.Trim()))
            {
                await DisplayAlert("Opps...", "Please enter ClientId and Password", "Ok");
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnLogin.IsVisible = btnLogin.IsEnabled = true;
                return;
            }
            
            // When the version check fails, the user is sent to the app URL and no login request
            // is made.
            var versionCheck = await apiRequest.GetAsync(ApiMethod.CheckAppVersionUrl());
            if (!versionCheck.Key)
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnLogin.IsVisible = btnLogin.IsEnabled = true;
                await Launcher.OpenAsync(new Uri(Constant.App_Url));
                return;
            }

            // The password is upper-cased only in the request URL. The stored copy below keeps its
            // original case and is escaped.
            var loginResponse = await apiRequest.GetAsync(ApiMethod.LoginUrl(ClientEntry.Text, PasswordEntry.Text.ToUpper()));
            try
            {
                if (loginResponse.Key)
                {
                    // A login only counts as successful when Data is present and not blank.
                    // Otherwise the server's Message is shown.
                    if(loginResponse.Value.Data != null && !string.IsNullOrWhiteSpace(loginResponse.Value.Data.ToString()))
                    {
                        Constant.AddUpdateProperties(Constant.strClientId, ClientEntry.Text);
                        Constant.AddUpdateProperties(Constant.csvClids, ClientEntry.Text);
                        Constant.AddUpdateProperties(Constant.csvPassword, Uri.EscapeDataString(PasswordEntry.Text));
                        Constant.AddUpdateProperties(Constant.lstSoftPaths, loginResponse.Value.Data.ToString());
                        // Split always returns at least one element, so arrPaths[0] exists. For
                        // example, "A,B" selects "A".
                        string[] arrPaths = loginResponse.Value.Data.ToString().Split(',');
                        Constant.AddUpdateProperties(Constant.SelectedFolder, arrPaths[0]);
                        // Setting MainPage directly drops the login page from the navigation
                        // stack.
                        Application.Current.MainPage = new MainPage();
                    }
                    else
                    {
                        await DisplayAlert("Error", loginResponse.Value.Message, "Ok");
                    }
                }
                else
                    await DisplayAlert("Error", loginResponse.Value.Error, "Ok");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
            // This reset also runs after an error or a caught exception, so the button comes back.
            loginIndicator.IsRunning = loginIndicator.IsVisible = false;
            btnLogin.IsVisible = btnLogin.IsEnabled = true;
        }
        public void ShowPass(object sender, EventArgs args)
        {            
            // Each tap flips the masking, and the icon below follows the new state.
            PasswordEntry.IsPassword = PasswordEntry.IsPassword ? false : true;
            if (PasswordEntry.IsPassword)
            {
                EyeIcon.Source = Constant.EyeImg;
            }
            else
            {                
                EyeIcon.Source = Constant.EyeOpenImg;                
            }            
        }
        private async void Join_Clicked(object sender, EventArgs e)
        {
            // The join page is inserted below this page and this page is then popped, so going
            // back does not return to login.
            Navigation.InsertPageBefore(new JoinPage(), this);
            await Navigation.PopAsync();
        }
    }
}
