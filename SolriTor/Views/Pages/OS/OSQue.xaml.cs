/*
 * Xamarin.Forms page that takes a date range and a report choice from a picker, then pushes the
 * matching report page with those dates. The range starts at FunAction.WorldStartDate and ends
 * today unless the user changes it.
 */
using SolriTor.Utility;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.OS
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OSQue : ContentPage
	{
		public OSQue ()
		{
			InitializeComponent ();
            DateIcon.Source = Constant.DateImg;
            FromDate.Date = FunAction.WorldStartDate;
            ToDate.Date = DateTime.Today;
		}

        /// <summary>
        /// Each case number is a picker item position, so reordering the picker's items changes
        /// which report opens. Index -1 means nothing is selected, and indexes above 5 do nothing.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            switch (picker.SelectedIndex)
            {
                case -1:
                    await DisplayAlert("Selection require", "Please Select report On", "Ok");
                    break;
                case 0:
                    await Navigation.PushAsync(new SaleOSPage(FromDate.Date, ToDate.Date));
                    break;
                case 1:
                    // Report pages other than SaleOSPage inherit this page's Title as their
                    // heading.
                    await Navigation.PushAsync(new BillWiseOs(Constant.WiseReport.BillWise, FromDate.Date, ToDate.Date) { Title = Title });
                    break;
                case 2:
                    // Cases 2 to 5 share BrokerWiseOs and differ only in the WiseReport value
                    // passed.
                    await Navigation.PushAsync(new BrokerWiseOs(Constant.WiseReport.BrokerWise, FromDate.Date, ToDate.Date) { Title = Title });
                    break;
                case 3:
                    await Navigation.PushAsync(new BrokerWiseOs(Constant.WiseReport.AreaWise, FromDate.Date, ToDate.Date) { Title = Title });
                    break;
                case 4:
                    await Navigation.PushAsync(new BrokerWiseOs(Constant.WiseReport.PaeryGroupWise, FromDate.Date, ToDate.Date) { Title = Title });
                    break;
                case 5:
                    await Navigation.PushAsync(new BrokerWiseOs(Constant.WiseReport.CollPersonWise, FromDate.Date, ToDate.Date) { Title = Title });
                    break;

            }
        }
    }
}
