/*
 * Shows a challan list backed by a ChallanViewModel built with this page's Navigation; list taps
 * and search-bar text go to that view model's commands, so BindingContext must remain a
 * ChallanViewModel.
 */
using SolriTor.Utility;
using SolriTor.ViewModels;
using Xamarin.Forms;

namespace SolriTor.Views.Pages.SalPur
{
    public partial class ChallanPage : ContentPage
    {
        public ChallanPage()
        {
            InitializeComponent();
            BindingContext = new ChallanViewModel(Navigation);
            lblSwitch.Text = Constant.objCurrenCom.CompanyName;
            DateIcon.Source = Constant.DateImg;
            if (Device.RuntimePlatform == "iOS")
            {
                Padding = new Thickness(0, 0, 0, 20);
            }
            lstChallans.ItemTapped += Lst_ItemTapped;
        }
        /// <summary>
        /// The command receives the whole ItemTappedEventArgs, not just the tapped item.
        /// </summary>
        private void Lst_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (BindingContext as ChallanViewModel).ItemTappedCommand.Execute(e);
        }
        /// <summary>
        /// Each keystroke runs the search command with the bar's new full text.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as ChallanViewModel).SearchPerformCommand.Execute(e.NewTextValue);
        }
    }
}
