/*
 * Shows a date-filtered report of invoices for one transaction type and party type, read from the
 * current company's SQLite database or merged across every company path, with a grand total and
 * quantity footer. The constructor, the switch and date selection all call UpdateAccount.
 * UpdateAccount picks the single-company or all-company loader from IsAllCompany, then stores the
 * result in invoiceReport and binds it to the list. The tap handler and the PDF export both read
 * that last-loaded invoiceReport. Tapping an invoice opens its detail page, and the PDF button
 * renders the report to a file and opens the share sheet.
 */
using SolriTor.Controls;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class InvoicePage : ContentPage
    {
        /// <summary>
        /// Passed to every report query together with CDType, and compared with Constant.SAL to
        /// pick the PDF title.
        /// </summary>
        string TxnType = "";
        string CDType = Utility.Constant.DebtorType;
        /// <summary>
        /// Set to true only when the switch is on and Constant.SelFolderPath exists; it decides
        /// which loader UpdateAccount uses.
        /// </summary>
        bool IsAllCompany = false;
        SQLiteUtil _database;
        List<InvoiceReport> _invoiceReport;
        /// <summary>
        /// The setter raises a change notification for invoiceReport, and the value is the list
        /// that the tap and PDF handlers search.
        /// </summary>
        public List<InvoiceReport> invoiceReport { get { return _invoiceReport; } set { _invoiceReport = value; OnPropertyChanged("invoiceReport"); } }

        public InvoicePage(string TxnType, string CDType)
        {
            InitializeComponent();
            pdfBtn.Source = Constant.PdfImg;
            this.TxnType = TxnType;
            this.CDType = CDType;
            lblSwitch.Text = Constant.CurrentCompany;
            lblSwitch.TextColor = Color.White;
            switcher.Toggled += Switcher_Toggled;
            DateIcon.Source = Constant.DateImg;
            // UpdateAccount is async void, so the constructor returns before the first report has
            // loaded.
            UpdateAccount();

            lstPurchase.HeightRequest = Application.Current.MainPage.Height - 180;
        }

        private void ToggleSwitch(bool isOn)
        {
            ActivatorProcess(true);
            // If the folder is missing, the label and flag stay in single-company mode even though
            // the switch is on.
            if (isOn && Directory.Exists(Constant.SelFolderPath))
            {
                IsAllCompany = true;
                lblSwitch.Text = "All Company";
            }
            else
            {
                lblSwitch.Text = Constant.CurrentCompany;
                IsAllCompany = false;
            }
            ActivatorProcess(false);
        }
        private void Switcher_Toggled(object sender, ToggledEventArgs e)
        {
            // ToggleSwitch runs first so that IsAllCompany is already updated when UpdateAccount
            // picks a loader.
            ToggleSwitch(e.Value);
            UpdateAccount();
        }

        async void UpdateAccount()
        {
            ActivatorProcess(true);
            decimal GTotal = 0;
            double TQnty = 0;
            if (!IsAllCompany)
            {
                invoiceReport = await GetCustomerByDate(FromDate.Date, ToDate.Date);
                // In all-company mode only a party's first group carries its Total and Qnty, and
                // later groups hold 0, so this sum counts each party once. For example, a party
                // with two groups and a total of 500 gives 500 + 0.
                GTotal = invoiceReport.Sum(t => t.Total);
                TQnty = invoiceReport.Sum(t => t.Qnty);
                lstPurchase.ItemsSource = invoiceReport;
            }
            else
            {
                invoiceReport = await GetAllCustomerByDate(FromDate.Date, ToDate.Date);
                GTotal = invoiceReport.Sum(t => t.Total);
                TQnty = invoiceReport.Sum(t => t.Qnty);
                lstPurchase.ItemsSource = invoiceReport;
            }

            // Resizes the list after loading, using a smaller margin than the 180 set in the
            // constructor.
            lstPurchase.HeightRequest = Application.Current.MainPage.Height - 120;
            // The total is formatted with the hi-IN culture's currency pattern; the quantity is a
            // plain number. A new CultureInfo is built on every refresh.
            GrandTotalLable.Text = "G.Total : " + string.Format(new System.Globalization.CultureInfo("hi-IN"), "{0:c}", GTotal);
            lblTotalQnty.Text = "T.Qnty : " + TQnty.ToString();
            ActivatorProcess(false);
        }

        private void FromDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            UpdateAccount();
        }

        async Task<List<InvoiceReport>> GetCustomerByDate(DateTime fromDate, DateTime toDate)
        {
            // Creates a new connection to Constant.CompanyPath on each call and replaces whatever
            // _database held.
            _database = new SQLiteUtil(Constant.CompanyPath);
            return await _database.GetSPReportAsync(fromDate, toDate, TxnType, CDType, Constant.CompanyPath);
        }

        /// <summary>
        /// Collects the reports from every company path, merges them by party name, and returns one
        /// InvoiceReport per date, book and company group for each party, with parties in name
        /// order.
        /// </summary>
        async Task<List<InvoiceReport>> GetAllCustomerByDate(DateTime fromDate, DateTime toDate)
        {
            List<InvoiceReport> result = new List<InvoiceReport>();
            List<InvoiceReport> resultSPReport = new List<InvoiceReport>();
            try
            {
                foreach (var c in Constant.GetAllCompanyPath())
                {
                    _database = new SQLiteUtil(c);
                    var InvReport = await _database.GetSPReportAsync(fromDate, toDate, TxnType, CDType, c);
                    // Reports that are null or empty are skipped, so companies with no matching
                    // bills add nothing.
                    if (InvReport != null && InvReport.Count > 0)
                    {
                        resultSPReport.AddRange(InvReport);
                    }
                }
                // The first report seen for each party name supplies its Address and CompPath,
                // while later reports with the same name add only their invoices.
                var InvReportParty = resultSPReport.GroupBy(t => t.PartyName).Select(t => t.FirstOrDefault()).ToList();
                foreach (var party in InvReportParty.OrderBy(t => t.PartyName).ToList())
                {
                    var invoiceByParty = resultSPReport.Where(t => t.PartyName == party.PartyName).SelectMany(t => t.Invoices);
                    var groups = await GetInvoiceGroup(invoiceByParty);

                    //Calculat GrandToatal
                    decimal Totalamount = invoiceByParty.Sum(t => t.BillAmount);
                    double nQty = invoiceByParty.Sum(x => x.Quantity);
                    string TQty = "T.Qty : " + nQty.ToString();
                    // Uses 19.5 units per invoice row plus 19.5 per group header. For example, 4
                    // invoices in 2 groups give 117.
                    double LstHeight = (19.5 * invoiceByParty.Count()) + (19.5 * groups.Count());

                    // Only the first group of a party gets IsPartyName true, so the party header
                    // is shown once.
                    bool IsPartyFirst = true;
                    foreach (var comp in groups)
                    {
                        InvoiceReport nInvReport = new InvoiceReport();
                        nInvReport.AddRange(comp.ToList());
                        nInvReport.PartyName = party.PartyName;
                        nInvReport.IsPartyName = IsPartyFirst;
                        nInvReport.Address = party.Address;
                        nInvReport.Total = Totalamount;
                        nInvReport.TQnty = TQty;
                        nInvReport.Qnty = nQty;
                        nInvReport.Lstheight = LstHeight;
                        nInvReport.CompPath = party.CompPath;
                        nInvReport.CompanyName = comp.GroupKey;
                        nInvReport.IsCompanyName = true;
                        IsPartyFirst = false;

                        result.Add(nInvReport);
                        // Zeroing after the first group keeps the party's amount and quantity on
                        // one entry only. The TQnty text is still copied to every group.
                        Totalamount = 0;
                        nQty = 0;
                    }
                }

            }
            catch (Exception ex)
            {
                // On any failure the error is shown and the groups built so far are still
                // returned.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
            return result;
        }

        /// <summary>
        /// Orders invoices by _BillDate, groups them by bill date and BookId, then splits each
        /// group by CompanyName. Each group is keyed by the company name, or by "" when it is null.
        /// </summary>
        private async Task<List<Grouping<string, Invoice>>> GetInvoiceGroup(IEnumerable<Invoice> invoiceList)
        {       

            var groups = new List<Grouping<string, Invoice>>();

            await invoiceList.OrderBy(t => t._BillDate).GroupBy(t => new { t._BillDate, t.BookId }).ForEachAsync(async (item) =>
            {
                var companyGroup = item.GroupBy(t => new { t.CompanyName });
                await companyGroup.ForEachAsync(async (companyWise) =>
                {
                    await Task.Run(() =>
                    {
                        // Each inner group comes from GroupBy, so it has at least one element and
                        // FirstOrDefault returns an invoice.
                        string companyName = companyWise.FirstOrDefault().CompanyName ?? "";
                        groups.Add(new Grouping<string, Invoice>(companyName, companyWise.ToList()));
                    });
                });
            });


            return groups;
        }

        private async void LstInvoice_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Invoice viewModel = (Invoice)e.Item;
            // Finds the report whose Invoices contains the tapped invoice, to pass its party name
            // and address to the detail page.
            var InvoiceRpt = invoiceReport.Where(t => t.Invoices.Contains(viewModel)).FirstOrDefault();
            await Navigation.PushAsync(new InvoiceItemPage(viewModel, InvoiceRpt.PartyName, InvoiceRpt.Address) { Title = "Invoice : " + viewModel.InvoiceNumber });
        }

        public void ActivatorProcess(bool switchbtn)
        {
            // Visibility and spinning are set together, so the indicator is either fully shown or
            // fully hidden.
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }

        private void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            DateTime fromdate = DateTime.Now;
            DateTime toDate = DateTime.Now;
            // FunAction.GetDateRange turns the picker index into a from/to range, and the results
            // are written back into both date pickers.
            FunAction.GetDateRange(PeriodPicker.SelectedIndex, ref fromdate, ref toDate);
            FromDate.Date = fromdate;
            ToDate.Date = toDate;
        }

        public async void pdfBtn_Clicked(object sender, System.EventArgs e)
        {
            // With nothing loaded there is nothing to export, so the user gets an alert and no
            // file is written.
            if (invoiceReport == null || invoiceReport.Count == 0)
            {
                await DisplayAlert("Error", "No Bill Selected", "Ok");
                return;
            }
            HtmlTempModel<InvoiceReport> viewModel = new HtmlTempModel<InvoiceReport>()
            {
                AuthBy = "Jalbevex Software",
                CompNM = Constant.CurrentCompany,
                NetAmount = GrandTotalLable.Text,
                DtlNM = "Gstin Number, phone no, address",
                TitleNM = TxnType == Constant.SAL ? "Sales Report" : "Purchase Report",
                TableBody = invoiceReport.ToList()
            };
            // The file name combines the sanitised party name with a timestamp in ddMMyyHHmmss
            // format.
            string filePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), FunAction.GetSafePath(viewModel.Party.PartyName) + "_" + System.DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");
            // A platform-specific PDF service resolved through DependencyService writes the file
            // to filePath before sharing starts.
            DependencyService.Get<Services.ICSPdfSharp>().SalesToPdf(filePath, viewModel);
            try
            {
                var request = new ShareFileRequest();
                request.Title = Title;
                request.File = new ShareFile(filePath);
                await Share.RequestAsync(request);
            }
            catch (Exception)
            {
            }
        }

    }
}
