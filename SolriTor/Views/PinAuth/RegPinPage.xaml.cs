/*
 * Presents a PIN page without a navigation bar, bound to a new PinAuthViewModel, and on success
 * replaces the navigation stack with ConPinPage.
 */
using SolriTor.ViewModels;
using FormsPinView.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.PinAuth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegPinPage : ContentPage
    {
        public RegPinPage()
        {
            InitializeComponent();
          
            NavigationPage.SetHasNavigationBar(this, false);

            var vm = new PinAuthViewModel();
            this.BindingContext = vm;
        }

        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        private void Handle_Success(object sender, EventArgs e)
        {
          
            // Inserting before the current root makes ConPinPage the new root.
            Navigation.InsertPageBefore(new ConPinPage(), Navigation.NavigationStack[0]);
            // Popping to that root without animation removes this page and all others above it.
            Navigation.PopToRootAsync(false);
        }
    }
}
