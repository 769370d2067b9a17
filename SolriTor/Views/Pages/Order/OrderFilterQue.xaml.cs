/*
 * Lets the user choose a report from a picker and opens it on submit. The click handler maps the
 * picker's selected index to a page: index 0 opens a party order page, and indexes 1 to 5 open an
 * order list grouped a different way, all for the debtor type.
 */
using SolriTor.Utility;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderFilterQue : ContentPage
    {
        public OrderFilterQue()
        {
            InitializeComponent();
        }

        async void submitButton_Clicked(object sender, EventArgs e)
        {
            // Cases follow the order of the picker's items. An index above 5 matches no case, so
            // nothing happens.
            switch(picker.SelectedIndex)
            {
                // -1 means no item is selected, so the user is alerted and no page opens.
                case -1:
                    await DisplayAlert("Selection require", "Please Select report On", "Ok");
                    break;

                case 0:
                    await Navigation.PushAsync(new PartyOrderPage(Constant.DebtorType));
                    break;

                case 1:
                    // The list page takes this page's title so both show the same heading. Cases 2
                    // to 5 do the same for their groupings.
                    await Navigation.PushAsync(new OrdersList(Constant.DebtorType, Constant.OrderWiseReport.PartyWise) { Title = this.Title });
                    break;

                case 2:
                    await Navigation.PushAsync(new OrdersList(Constant.DebtorType, Constant.OrderWiseReport.ItemWise) { Title = this.Title });
                    break;

                case 3:
                    await Navigation.PushAsync(new OrdersList(Constant.DebtorType, Constant.OrderWiseReport.ColorWise) { Title = this.Title });
                    break;

                case 4:
                    await Navigation.PushAsync(new OrdersList(Constant.DebtorType, Constant.OrderWiseReport.GradeWise) { Title = this.Title });
                    break;

                case 5:
                    await Navigation.PushAsync(new OrdersList(Constant.DebtorType, Constant.OrderWiseReport.ShadeWise) { Title = this.Title });
                    break;
            }
        }
    }
}
