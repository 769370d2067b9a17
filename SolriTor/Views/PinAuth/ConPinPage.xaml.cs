/*
 * Binds a PIN page to its own PinAuthViewModel; on success it swaps the app's root page to
 * MainPage.
 */
using SolriTor.ViewModels;
using FormsPinView.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.PinAuth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConPinPage : ContentPage
    {
        public ConPinPage()
        {
            InitializeComponent();

            var vm = new PinAuthViewModel();
            this.BindingContext = vm;
        }

        private void Handle_Success(object sender, EventArgs e)
        {
            // Swapping the root page discards the current navigation stack.
            Application.Current.MainPage = new MainPage();
        }
    }
}
