/*
 * Shows the party orders for one type code, read from SQLite, with column totals, a status picker,
 * a search bar and a PDF export that is handed to the share sheet. The constructor sets the status
 * filter to 1 and calls InitLoad, which queries with the shared fields cdType, searchText and
 * isPending, binds the result and fills the footer totals. The picker and search handlers change
 * those fields and call InitLoad again. The PDF button works from whatever OrderColl the last load
 * left, and ActivatorProcess shows or hides the busy indicator around each step.
 */
using SolriTor.Controls;
using SolriTor.Models;
using SolriTor.Models.TempModel;
using SolriTor.Services;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartyOrderPage : ContentPage
    {
        string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        string pdfPath = string.Empty;
        SQLiteUtil database;
        string cdType;
        string searchText;
        List<OrderModel> OrderColl;
        bool isLoaded;
        /// <summary>
        /// Passed unchanged to GetOrderModelAsync; the picker maps its four entries to null, 1, 0
        /// and 2, and the constructor starts it at 1.
        /// </summary>
        int? isPending = 0;
        public PartyOrderPage(string cdType)
        {
            InitializeComponent();
            this.cdType = cdType;

            isPending = 1;

            // The list is sized from the main page height, leaving 120 units of it for the rest of
            // the layout.
            lstAccount.HeightRequest = Application.Current.MainPage.Height - 120;
            lstAccount.ItemTapped += LstAccount_ItemTapped;
            pdfBtn.Source = Constant.PdfImg;
            lblTitle.Text = Constant.CurrentCompany;
            OrderColl = new List<OrderModel>();
            ActivatorProcess(true);
            try
            {
                // performance check
                if (isLoaded) { return; }
                // InitLoad is async void, so the constructor returns before the orders arrive, and
                // its failures are caught inside InitLoad rather than here.
                InitLoad();
                isLoaded = true;
            }
            catch (Exception ex)
            {

            }
        }
        public async void InitLoad()
        {
            try
            {
                ActivatorProcess(true);
                // Constant.IsCommonOrd picks the shared order database or the current company's
                // one, and a new SQLiteUtil is made on every load.
                database = new SQLiteUtil(Constant.IsCommonOrd ? Constant.OrderPath : Constant.CompanyPath);
                OrderColl = await database.GetOrderModelAsync(cdType, searchText, isPending);
                lstAccount.ItemsSource = OrderColl;

                // Each footer label is a plain sum over the loaded rows; two orders with Nos 3 and
                // 5 show "8".
                lblTNos.Text = string.Format("{0}", OrderColl.Sum(t => t.Nos));
                lblTDSPNos.Text = string.Format("{0}", OrderColl.Sum(t => t.DSPNos));
                lblTDisBalNos.Text = string.Format("{0}", OrderColl.Sum(t => t.DisBalNos));
                lblTItmQty.Text = string.Format("{0}", OrderColl.Sum(t => t.ItmQty));
                lblTDSPQty.Text = string.Format("{0}", OrderColl.Sum(t => t.DSPQty));
                lblTDisBalQty.Text = string.Format("{0}", OrderColl.Sum(t => t.DisBalQty));
                ActivatorProcess(false);
            }
            catch (Exception ex)
            {
                ActivatorProcess(false);
            }
        }
        private async void LstAccount_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            OrderModel model = e.Item as OrderModel;
            if (model != null)
            {
                // The pushed page gets the tapped order and a title built from its party name.
                await Navigation.PushAsync(new OrderItemPage(model) { Title = "Order : " + model.PartyName });
            }
        }

        private void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picker changes that happen before the constructor has started the first load are
            // ignored.
            if (!isLoaded) { return; }
            switch (PeriodPicker.SelectedIndex)
            {
                case 0: isPending = null; break;
                case 1: isPending = 1; break;
                case 2: isPending = 0; break;
                case 3: isPending = 2; break;
            }
            if (cdType != null)
            {
                InitLoad();
            }
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The search text is lower-cased before the query, and each text change starts a new
            // load.
            searchText = e.NewTextValue.ToLower();
            InitLoad();
        }
        public void ActivatorProcess(bool switchbtn)
        {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }
        public async void pdfBtn_Clicked(object sender, EventArgs e)
        {
            ActivatorProcess(true);
            // Nothing is exported when the last load returned no rows; the indicator is cleared
            // before the alert.
            if (OrderColl == null || OrderColl.Count == 0)
            {
                ActivatorProcess(false);
                await DisplayAlert("", "No Order found.", "Ok");
                return;
            }
            HtmlTempModel<OrderModel> PdfDs = new HtmlTempModel<OrderModel>()
            {
                AuthBy = "Jalbevex Software",
                CompNM = SolriTor.Utility.Constant.objCurrenCom.CompanyName,
                DtlNM = "Gstin Number, phone no, address",
                TitleNM = " Sales Party Order Report",
                TableBody = OrderColl,
                PartyAdd = Constant.objCurrenCom.Address
            };
            // The file name is "Ord_", the sanitised company name and a ddMMyyHHmmss timestamp, so
            // each export normally gets a new file.
            pdfPath = Path.Combine(path, "Ord_" + FunAction.GetSafePath(PdfDs.CompNM) + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");

            // The PDF is written only when no file with this name exists yet, so two exports in
            // the same second share the first file.
            if (string.IsNullOrEmpty(pdfPath) || !File.Exists(pdfPath))
            {
                DependencyService.Get<ICSPdfSharp>().OrderToPdf(pdfPath, PdfDs);
            }

            // for share pdf
            try
            {
                // A failed share is swallowed so the indicator below is still turned off.
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = Title,
                    File = new ShareFile(pdfPath)
                });
            }
            catch (Exception ex) { }
            ActivatorProcess(false);
        }
    }
}
