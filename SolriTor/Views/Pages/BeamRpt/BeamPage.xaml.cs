/*
 * Shows a report of beams read from the local SQLite company database, filtered by report type and
 * search text, with totals. The picker and search bar handlers store their choice in fields and
 * then call InitLoad, which shows the spinner, queries the database, sets the count label for the
 * type, binds the sorted list, fills the summed columns and hides the spinner.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.BeamRpt
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeamPage : ContentPage
    {
        SQLiteUtil database;
        string searchText;
        /// <summary>
        /// Starts as OnMachine, so loads before any picker change show on-machine beams.
        /// </summary>
        Constant.BeamRptType rptType = Constant.BeamRptType.OnMachine;
        public BeamPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                Padding = new Thickness(0, 0, 0, 20);
            }

            // Sized from the main page height minus 120, so Application.Current.MainPage must
            // already be set when this page is built.
            lstAccount.HeightRequest = Application.Current.MainPage.Height - 120;
            lstAccount.ItemTapped += LstAccount_ItemTapped;


        }

        private void LstAccount_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        } 

        /// <summary>
        /// Being async void, callers cannot await it; each picker or text change starts a fresh
        /// load with a new SQLiteUtil.
        /// </summary>
        public async void InitLoad()
        {
            ActivatorProcess(true);
            database = new SQLiteUtil(Constant.CompanyPath);
            var beams = await database.GetBeamModelAsync(searchText, rptType);

            // BeamRptType.All has no case here, so the count label keeps whatever text it had
            // before.
            switch (rptType)
            {
                case Constant.BeamRptType.OnMachine:
                    lblTotBeam.Text = "Total Loaded Beams : " + beams.Count().ToString();
                    break;
                case Constant.BeamRptType.Godown:
                    lblTotBeam.Text = "Total Beams at Godown : " + beams.Count().ToString();
                    break;
                case Constant.BeamRptType.Bhidan:
                    lblTotBeam.Text = "Total Bhidan Beam : " + beams.Count().ToString();
                    break;
                case Constant.BeamRptType.Unloaded:
                    lblTotBeam.Text = "Total Ideal Machines : " + beams.Count().ToString();
                    break;
                default:
                    break;
            }
     

            // Pads every digit run in McNo to 50 characters so numbers sort by value: "M2" becomes
            // M plus 49 zeros plus 2, "M10" becomes M plus 48 zeros plus 10, and M2 sorts first.
            lstAccount.ItemsSource = beams.OrderBy(x => System.Text.RegularExpressions.Regex.Replace(x.McNo, @"\d+", m => m.Value.PadLeft(50, '0')));

            lblTotTaka.Text = $"{beams.Sum(t => t.TotTaka)}";
            lblTotMtr.Text = $"{beams.Sum(t => t.TotMtr)}";
            lblTotWgt.Text = $"{beams.Sum(t => t.TotWgt)}";
            lblProdTaka.Text = $"{beams.Sum(t => t.ProdTaka)}";
            lblProdMtr.Text = $"{beams.Sum(t => t.ProdMtr)}";
            // Weights are rounded to two places per beam before summing; taka and meter columns
            // are summed unrounded.
            lblProdWgt.Text = $"{beams.Sum(t => Math.Round(t.ProdWgt, 2))}";
            // Balance taka and meters are derived per beam as total minus produced.
            lblBalTaka.Text = $"{beams.Sum(t => t.TotTaka - t.ProdTaka)}";
            lblBalMtr.Text = $"{beams.Sum(t => t.TotMtr - t.ProdMtr)}";
            lblBalWgt.Text = $"{beams.Sum(t => Math.Round(t.BalWgt, 2))}";

            ActivatorProcess(false);
        }


        private void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any index outside 0 to 4 leaves rptType unchanged but still reloads.
            switch (PeriodPicker.SelectedIndex)
            {
                case 0:
                    this.rptType = Constant.BeamRptType.OnMachine;
                    break;
                case 1:
                    this.rptType = Constant.BeamRptType.Godown;
                    break;
                case 2:
                    this.rptType = Constant.BeamRptType.Bhidan;
                    break;
                case 3:
                    this.rptType = Constant.BeamRptType.Unloaded;
                    break;
                case 4:
                    this.rptType = Constant.BeamRptType.All;
                    break;
                default:
                    break;
            }
            InitLoad();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Lowercased before being stored and passed to the query.
            searchText = e.NewTextValue.ToLower();
            InitLoad();
        }

        public void ActivatorProcess(bool switchbtn)
        {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }
    }
}
