/*
 * Runs a join form where the user enters a client id, user name and phone number, registers with
 * the server, and then enters the app. The submit handler checks connectivity, then the version
 * endpoint, then the required fields. Each failed check restores the button and spinner before it
 * returns. After a successful post, the client id and device identifier are saved and the main
 * page replaces the navigation stack.
 */
using SolriTor.Models;
using SolriTor.Utility;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JoinPage : ContentPage
    {
        /// <summary>
        /// One ApiCall instance serves both the version check and the join post for as long as the
        /// page lives.
        /// </summary>
        private ApiCall apiRequest = new ApiCall();
        public JoinPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            userIcon.Source = Constant.UserImg;
            ClientIcon.Source = Constant.UserImg;
            PhoneIcon.Source = Constant.PhoneImg;
            var lblTapGesture = new TapGestureRecognizer();
            // A tap on the login label goes through the same handler as the login button.
            lblTapGesture.Tapped += (s, e) =>
            {
                Login_Clicked(s, e);
            };
            lbllogin.GestureRecognizers.Add(lblTapGesture);
            // Setting Text raises TextChanged again, but the second pass finds the text already
            // uppercase, so it stops there.
            clientId.TextChanged += (sender, args) =>
            {
                ((Entry)sender).Text = ((Entry)sender).Text.ToUpper();
            };
        }

        private async void btnSent_Clicked(object sender, EventArgs e)
        {
            // The button is hidden and disabled while the requests run, so it cannot be submitted
            // a second time.
            loginIndicator.IsRunning = loginIndicator.IsVisible = true;
            btnSent.IsVisible = btnSent.IsEnabled = false;
            if (!FunAction.CheckInternet())
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            var res = await apiRequest.GetAsync(ApiMethod.CheckAppVersionUrl());
            if (!res.Key)
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                // When the version check's key is false, the URL in Constant.App_Url is opened and
                // the join does not go ahead.
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri(Constant.App_Url));
                return;
            }
            if (string.IsNullOrWhiteSpace(clientId.Text) || string.IsNullOrWhiteSpace(userName.Text) || string.IsNullOrWhiteSpace(phoneNo.Text))
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                await DisplayAlert("Error", "Please fill all the details", "Ok");
                return;
            }

            var imeiNumber = Constant.UniqueName;

            var objData = new MemberModel()
            {
                ClientId = clientId.Text,
                UserName = userName.Text,
                PhoneNo = phoneNo.Text,
                IMEINumber = imeiNumber
            };

            var resp = await apiRequest.PostAsync(ApiMethod.JoinUrl, objData);
            try
            {
                if (resp.Key)
                {
                    // The typed client id is stored under both the current-id key and the id-list
                    // key, next to the identifier sent in the request.
                    Constant.AddUpdateProperties(Constant.strClientId, clientId.Text);
                    Constant.AddUpdateProperties(Constant.csvClids, clientId.Text);
                    Constant.AddUpdateProperties(Constant.IMEINO, imeiNumber);
                    Application.Current.MainPage = new MainPage();
                }
                else { await DisplayAlert("Error", resp.Value?.Error, "Ok"); }

            }
            catch (Exception ex)
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                await DisplayAlert("Error", ex.Message, "Ok");
            }

            // This runs after success, a server error or a caught exception, so the controls are
            // restored on every path that reaches the post.
            loginIndicator.IsRunning = loginIndicator.IsVisible = false;
            btnSent.IsVisible = btnSent.IsEnabled = true;

        }
        private async void Login_Clicked(object sender, EventArgs e)
        {
            // LoginPage is placed beneath this page and this page is then popped, so LoginPage
            // takes this page's place instead of being pushed on top of it.
            Navigation.InsertPageBefore(new LoginPage(), this);
            await Navigation.PopAsync();
        }
    }
}
