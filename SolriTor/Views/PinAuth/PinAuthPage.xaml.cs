/*
 * Presents a PIN page without a navigation bar, bound to a new PinAuthViewModel, and on success
 * makes SoftPage the application's root page.
 */
using SolriTor.ViewModels;
using FormsPinView.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.PinAuth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinAuthPage : ContentPage
    {
        public PinAuthPage()
        {
            InitializeComponent();
          
            NavigationPage.SetHasNavigationBar(this, false);

            var vm = new PinAuthViewModel();
            this.BindingContext = vm;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false hands the back press to the default Xamarin.Forms handling.
            return false;
        }

        private void Handle_Success(object sender, EventArgs e)
        {

            Application.Current.MainPage = new SoftPage();
        }
    }
}
