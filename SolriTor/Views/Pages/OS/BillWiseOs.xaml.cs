/*
 * Shows sales bills outstanding between two dates, either for the open company or for every
 * company file put together. The constructor stores the report type and dates, wires the switch
 * and starts a load. LoadBillWise fetches through GetBillWiseReportByDate, which reopens the
 * shared _database field for each company file, then totals the bills and binds the list. Tapping
 * a row reopens _database on that bill's own file. The PDF button renders the current BillReport,
 * and search filters it by party name without fetching again.
 */
using SolriTor.Controls;
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Utility;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.OS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillWiseOs : ContentPage
    {
        /// <summary>
        /// When this is Ledger, Switcher_Toggled returns at once, so the page stays on the open
        /// company.
        /// </summary>
        Constant.WiseReport WiseRpt;
        SQLiteUtil _database;
        /// <summary>
        /// Starts false, so the first load reads only Constant.CompanyPath; only the switch changes
        /// it.
        /// </summary>
        private bool IsAllCompany;
        private DateTime _fromDate;
        private DateTime _toDate;
        /// <summary>
        /// These four totals are recomputed on every load and feed the net figure in lblTotAmt.
        /// </summary>
        decimal totbillAmount = 0;
        decimal totpaidAmount = 0;
        decimal totreturnAmount = 0;
        decimal totalTdsAmount = 0;
        private System.Collections.Generic.List<Invoice> _billReport;

        public System.Collections.Generic.List<Invoice> BillReport
        {
            get { return _billReport; }
            set
            {
                _billReport = value;
                OnPropertyChanged(nameof(BillReport));
            }
        }

        /// <summary>
        /// LoadBillWise runs after InitializeComponent because it writes to the page's controls;
        /// being async void, it lets the constructor return before the data arrives.
        /// </summary>
        public BillWiseOs(Constant.WiseReport Wise, DateTime fromDate, DateTime toDate)
        {
            WiseRpt = Wise;
            _fromDate = fromDate;
            _toDate = toDate;
            InitializeComponent();
            pdfBtn.Source = Constant.PdfImg;
            lblSwitch.Text = Constant.CurrentCompany;
            lblSwitch.TextColor = Color.White;
            switcher.Toggled += Switcher_Toggled;
            LoadBillWise();
        }

        private async void lstInventory_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var viewModel = (Invoice)e.Item;
            // Picks the open company's file, else the first company path, containing the bill's
            // company name with "/" removed, then reopens _database on it so the party and the
            // company details come from that bill's own file.
            viewModel.ICompPath = Constant.GetAllCompanyPath().Where(t => t.Contains(viewModel.CompanyName.Replace("/", string.Empty))).OrderBy(t => Path.GetFileName(t) != Path.GetFileName(Constant.CompanyPath)).FirstOrDefault();
            _database = new SQLiteUtil(viewModel.ICompPath);
            Party party = await _database.GetPartyByCodeAsync(viewModel.PartyCode);
            Company company = await _database.GetCompanyAsync();
            await Navigation.PushAsync(new InvoiceItemPage(viewModel, party.PartyName, party.Address, company) { Title = "Invoice : " + viewModel.InvoiceNumber });
        }

        #region Function
        /// <summary>
        /// Shows the busy indicator, awaits the fetch, sums the four amount columns over every
        /// bill, binds the list and then hides the indicator.
        /// </summary>
        private async void LoadBillWise()
        {
            ActivatorProcess(true);
            BillReport = await GetBillWiseReportByDate();
            totpaidAmount = BillReport.Sum(t => t.PaidAmount);
            totreturnAmount = BillReport.Sum(t => t.ReturnAmount);
            totbillAmount = BillReport.Sum(t => t.BillAmount);
            totalTdsAmount = BillReport.Sum(t => t.TdsAmt);
            // Net outstanding is bill − (return + paid + TDS), formatted as currency with the
            // hi-IN culture. Example: bill 10000, return 1000, paid 6000, TDS 100 gives 2900.
            lblTotAmt.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", totbillAmount - (totreturnAmount + totpaidAmount + totalTdsAmount));
            lstTransactions.ItemsSource = BillReport;
            // Sizes the list to the main page's current height.
            lstTransactions.HeightRequest = Xamarin.Forms.Application.Current.MainPage.Height;
            ActivatorProcess(false);
        }
        /// <summary>
        /// Method is used for getting sales bill reports
        /// </summary>
        private async Task<System.Collections.Generic.List<Invoice>> GetBillWiseReportByDate()
        {
            // In single-company mode, only the open company's file is queried.
            if (IsAllCompany == false)
            {
                _database = new SQLiteUtil(Constant.CompanyPath);
                return await _database.GetSPOSBillWiseAsync(_fromDate, _toDate, Constant.SALDBN, Constant.DebtorType, Constant.CompanyPath);
            }
            else
            {
                System.Collections.Generic.List<Invoice> allInvoices = new System.Collections.Generic.List<Invoice>();
                try
                {
                    // Results from each company file are appended in path order. If any query
                    // throws, the loop stops, an alert is shown, and the bills gathered so far are
                    // still returned.
                    foreach (var t in Constant.GetAllCompanyPath())
                    {
                        _database = new SQLiteUtil(t);
                        var invoices = await _database.GetSPOSBillWiseAsync(_fromDate, _toDate, Constant.SALDBN, Constant.DebtorType, t);
                        // A null or empty result from a file is skipped rather than added.
                        if (invoices != null && invoices.Count > 0)
                        {
                            allInvoices.AddRange(invoices);
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                return allInvoices;
            }
        }

        public async void pdfBtn_Clicked(object sender, System.EventArgs e)
        {
            // BillReport stays null only until the first load completes.
            if (BillReport == null)
            {
                await DisplayAlert("Error", "Data is not available.", "Ok");
                return;
            }
            // NetAmount reuses the already formatted label text, so the PDF shows the same figure
            // as the page.
            var model = new HtmlTempModel<Invoice>
            {
                AuthBy = "Sample Traders",
                CompNM = Constant.CurrentCompany,
                NetAmount = lblTotAmt.Text,
                DtlNM = "Gstin Number, phone no, address",
                TitleNM = "Bill Wise Sales Outstanding Report",
                TableBody = BillReport,
                fromDate = _fromDate.ToString("dd/MM/yyyy"),
                toDate = _toDate.ToString("dd/MM/yyyy")
            };

            // The timestamp uses a 24-hour hour, so the name changes each second.
            var newFile = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
                    $"{FunAction.GetSafePath(model.CompNM)}_{DateTime.Now.ToString("ddMMyyHHmmss")}.pdf");

            // The PDF is written to the documents folder before sharing; any failure in the share
            // sheet is swallowed by the empty catch.
            DependencyService.Get<Services.ICSPdfSharp>().BillsToPdf(newFile, model, TableTempModel.GetBillWiseOSTableTemp());
            try
            {
                ShareFileRequest request = new ShareFileRequest();
                request.Title = Title;
                request.File = new ShareFile(newFile);
                await Share.RequestAsync(request);
            }
            catch (Exception) { }
        }

        private void Switcher_Toggled(object sender, ToggledEventArgs e)
        {
            if (WiseRpt == Constant.WiseReport.Ledger)
            {
                return;
            }
            // Stores the new mode before reloading, because GetBillWiseReportByDate reads it.
            IsAllCompany = e.Value;
            if (e.Value)
            {
                lblSwitch.Text = "All Company";
            }
            else
            {
                lblSwitch.Text = Constant.CurrentCompany;
            }
            LoadBillWise();
        }
        /// <summary>
        /// Shows and spins the indicator for true, and hides and stops it for false.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            indi.IsVisible = switchbtn;
            indi.IsRunning = switchbtn;
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the search restores the full list from the last load.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                lstTransactions.ItemsSource = BillReport;
                return;
            }

            // Matching is a case-insensitive substring test on PartyName, for example "sha"
            // matches "Shah Stores". The totals label is not recomputed for the filtered rows.
            lstTransactions.ItemsSource = BillReport.Where(x => x.PartyName.ToLower().Contains(e.NewTextValue.ToLower()));
        }
        #endregion
    }
}
