/*
 * Shows one challan: sets the action button icons, puts the challan number in the title and binds
 * the page to a view model built from that challan.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using SolriTor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.SalPur
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallanDetailPage : ContentPage
    {
        public ChallanDetailPage(Challan Challan)
        {
            // This must run first, because the named controls used below are created by this call.
            InitializeComponent();
            callBtn.Source = Constant.CallWhiteImg;
            wapBtn.Source = Constant.WapIcon;
            pdfBtn.Source = Constant.PdfImg;
            emailBtn.Source = Constant.EmlImg;
            this.lblTitle.Text = "Challan No : " + Challan.ChnNo;
            BindingContext = new ChallanDetailViewModel(Challan);
        }
    }
}
