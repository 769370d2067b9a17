/*
 * Code-behind for a page that lists one party's bills of a given transaction type, loaded from a
 * single SQLite company database or merged from several, and computes interest on the overdue days
 * of bills the user checks. InitLoad fills invoiceList and OverDueList, shows the outstanding
 * total and the header labels, and in all-company mode hands the list to AllPartyWiseGroup so it
 * is grouped under company headers. The search bar filters whichever list shownList picks.
 * Handle_Clicked sums the checked bills into the sctd fields and opens the popup, and
 * Apply_Clicked then runs calcIntrest, which reads those sums, so Handle_Clicked must run first.
 */
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartyInvoicePage : ContentPage
    {
        private List<Invoice> invoiceList { get; set; }
        CompanyModel _company;
        Party _PartyModel;
        bool IsAllCompany;
        SQLiteUtil _database;
        /// <summary>
        /// Totals over every loaded bill; only the single-company branch of InitLoad sets them.
        /// </summary>
        decimal totbillAmount, totpaidAmount, totreturnAmount, totTdsAmount, sctdtaxableAmount;
        /// <summary>
        /// Sums over the checked bills, written by Handle_Clicked and read by calcIntrest to decide
        /// whether to compute and to build the net amount.
        /// </summary>
        decimal sctdbillAmount, sctdpaidAmount, sctdreturnAmount, sctdTdsAmount;
        int groupCount;
        bool isInterest = false;
        bool sortDated = true, SortDueDay = true, sortAmount = true, isLoaded = false;
        List<string> options = new List<string>();
        /// <summary>
        /// Bills whose OverDueDays converts to an int above zero, built once per load in InitLoad.
        /// </summary>
        private List<Invoice> OverDueList;
        /// <summary>The bills the picker shows: the overdue ones only, or all.</summary>
        private List<Invoice> shownList => isOnlyOverDue ? OverDueList : invoiceList;
        private bool isOnlyOverDue;
        string msgTotalInterest = "";
        string msgNetAmount = "";
        string txntype = string.Empty;
        DateTime _fromDate, _toDate;

        /// <summary>
        /// InitLoad is started without being awaited, so the constructor returns before any bill is
        /// read and the page fills in as the database calls finish.
        /// </summary>
        public PartyInvoicePage(Party partyModel, string txntype, bool IsAllCompany, DateTime fromDate, DateTime toDate, bool isOnlyOverDue = false)
        {
            _fromDate = fromDate;
            _toDate = toDate;
            InitializeComponent();
            // The title is 20 points on iOS and 16 on every other platform.
            if (Device.RuntimePlatform == Device.iOS)
            { 
                lblTitle.FontSize = 20;
            }
            else {
                lblTitle.FontSize = 16;
            }
            _PartyModel = partyModel;
            ApplyBtn.Source = Constant.CalcIntImg;
            pdfBtn.Source = Constant.PdfImg;
            this.IsAllCompany = IsAllCompany;
            this.txntype = txntype;
            this.isOnlyOverDue = isOnlyOverDue;
            InitLoad();
        }

        /// <summary>
        /// Being async void, its errors cannot reach a caller; the catch only turns the busy
        /// indicator back off, leaving whatever had been filled in so far.
        /// </summary>
        public async void InitLoad()
        {
            try
            {
                ActivatorProcess(true);
                invoiceList = new List<Invoice>();
                ApplyBtn.IsVisible = true;
                // In single-company mode CompPath is one database path.
                if (!IsAllCompany)
                { 
                    _database = new SQLiteUtil(_PartyModel.CompPath);
                    var list =await _database.GetInvoiceAsync(txntype,_PartyModel.Code);
                    invoiceList = new List<Invoice>(list).OrderBy(t => t.BillDate).ToList();
                    totbillAmount = invoiceList.Sum(t => t.BillAmount);
                    totpaidAmount = invoiceList.Sum(t => t.PaidAmount);
                    totreturnAmount = invoiceList.Sum(t => t.ReturnAmount);
                    totTdsAmount = invoiceList.Sum(t => t.TdsAmt);
                    lstInventory.IsGroupingEnabled = false;
                    // Outstanding is bill minus return, paid and TDS; bill 10,000, paid 4,000,
                    // return 500 and TDS 100 give 5,400, shown as currency in the hi-IN culture.
                    totalAmtInvoice.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", (totbillAmount - (totreturnAmount + totpaidAmount + totTdsAmount)));
                    string lastPaid = await _database.getLastPaidDate(_PartyModel);
                    lastPaidDate.Text = lastPaid == null ? "" : lastPaid;
                    // A value Convert.ToInt32 cannot convert throws here and ends the load in the
                    // catch.
                    OverDueList = invoiceList?.Where(t => Convert.ToInt32(t.OverDueDays) > 0).ToList();
                    if (isOnlyOverDue)
                    {
                        lstInventory.ItemsSource = OverDueList;
                        BillPicker.SelectedIndex = Constant.OnlyOverDueIndex;
                    }
                    else {
                        lstInventory.ItemsSource = invoiceList;
                    }
                }
                else {
                    // In all-company mode CompPath holds several paths separated by '|'; each
                    // database is queried in turn and its bills appended, so _database is left on
                    // the last path.
                    var strArr = _PartyModel.CompPath.Split('|');
                    foreach (var comppath in strArr)
                    {
                        _database = new SQLiteUtil(comppath);
                        var list = await _database.GetInvoiceAsync(txntype, _PartyModel.Code);
                        foreach (var d in list)
                        {
                            invoiceList.Add(d);
                        }
                    }
                    // The merged bills are sorted again so dates run in order across companies.
                    invoiceList = invoiceList.OrderBy(t => t.BillDate).ToList();
                    lstInventory.IsGroupingEnabled = true;
                    lstInventory.GroupDisplayBinding = new Binding("GroupKey");
                    lstInventory.GroupHeaderTemplate = BuildHeaderTemplate();
                    // Same outstanding formula as the single-company branch, summed directly
                    // because the tot fields are not set on this path.
                    totalAmtInvoice.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", (invoiceList.Sum(t => t.BillAmount) - invoiceList.Sum(t => t.PaidAmount) - invoiceList.Sum(t => t.ReturnAmount) - invoiceList.Sum(t => t.TdsAmt)));
                    OverDueList = invoiceList?.Where(t => Convert.ToInt32(t.OverDueDays) > 0).ToList();
                    if (isOnlyOverDue)
                    {
                        AllPartyWiseGroup(OverDueList);
                        BillPicker.SelectedIndex = Constant.OnlyOverDueIndex;
                    }
                    else { 
                        AllPartyWiseGroup(invoiceList);
                    }
                }
                isLoaded = true;
                // The company name comes from the database opened last, which in all-company mode
                // is the last path in CompPath.
                _company = await _database.GetCompanyNameAsync();
                lblTitle.Text = _company.CompanyName;
                lblSubTitle.Text = _PartyModel.PartyName;
                this.FindByName<Label>("FAddress").Text = _PartyModel.Address == null ? "" : _PartyModel.Address;
                // Broker details are taken from the first bill, which after sorting is the
                // earliest one.
                this.FindByName<Label>("FBroker").Text = "Broker : " + invoiceList.FirstOrDefault()?.BrokerName;
                // The phone is added in brackets only when, with commas removed and trimmed, it is
                // not empty; the bracket shows the value as stored.
                this.FindByName<Label>("FBroker").Text += ((invoiceList.FirstOrDefault()?.BrokerPhno ?? "").Replace(",", string.Empty).Trim().Equals(string.Empty)) ? "" : "(" + invoiceList[0].BrokerPhno + ")";
                // The list takes the page height less 170 units, leaving room for the header.
                lstInventory.HeightRequest = Application.Current.MainPage.Height - 170;
                // Index 0 makes calcIntrest charge interest on the bill amount; any other index
                // uses the taxable amount.
                CalcOnPicker.SelectedIndex = 0;
                ActivatorProcess(false);
            }
            catch (Exception)
            {
                ActivatorProcess(false);
            }
        }
        /// <summary>
        /// Bills are grouped by bill date and, within each date, by company name, each group headed
        /// by that name (empty when null), so one company can head several groups, one per date.
        /// GroupBy keeps first-appearance order, so the sorted dates stay in order.
        /// </summary>
        private void AllPartyWiseGroup(List<Invoice> listOfInvoice)
        {
            ObservableCollection<Grouping<string, Invoice>> groups = new ObservableCollection<Grouping<string, Invoice>>();
            foreach (var s in listOfInvoice?.GroupBy(t => new { billdate = t.BillDate }))
            {
                foreach (var g in s.GroupBy(t => new { companyName = t.CompanyName }))
                {
                    string Key = g.FirstOrDefault().CompanyName == null ? "" : g.FirstOrDefault().CompanyName;
                    groups.Add(new Grouping<string, Invoice>(Key, g.ToList<Invoice>()));
                }
            }
            lstInventory.ItemsSource = groups;
            groupCount = groups.Count;
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsAllCompany)
            {
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    AllPartyWiseGroup(shownList);
                    return;
                }
                // Search matches anywhere in the invoice number, ignoring case, among the bills
                // the picker shows.
                AllPartyWiseGroup(new List<Invoice>(shownList.Where(x => x.InvoiceNumber.ToLower().Contains(e.NewTextValue.ToLower())).ToList()));
            }
            else
            {
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    lstInventory.ItemsSource = shownList;
                    return;
                }
                // Without grouping the filtered bills are bound as a lazy query, re-run each time
                // the list enumerates it.
                lstInventory.ItemsSource = shownList.Where(x => x.InvoiceNumber.ToLower().Contains(e.NewTextValue.ToLower()));
            }
        }
        /// <summary>
        /// Only checked bills of the list the picker shows count; with none an alert is shown and
        /// the popup stays closed.
        /// </summary>
        public async void Handle_Clicked(object sender, EventArgs e)
        {
            var selectedList = isOnlyOverDue ? OverDueList.Where(t => t.IsChecked).ToList() : invoiceList.Where(t => t.IsChecked).ToList();
            if (selectedList==null || selectedList.Count == 0)
            {
                await DisplayAlert("Error", "No Bill Selected", "Ok");
                return;
            }
            popupView.IsVisible = true;
            ApplyBtn.IsVisible = false;
            sctdbillAmount = selectedList.Sum(t => t.BillAmount);
            sctdtaxableAmount = selectedList.Sum(t => t.TaxableAmount);
            sctdpaidAmount = selectedList.Sum(t => t.PaidAmount);
            sctdTdsAmount = selectedList.Sum(t => t.TdsAmt);
            sctdreturnAmount = selectedList.Sum(t => t.ReturnAmount);
            // The bill figure is net of TDS, the unpaid figure deducts paid, return and TDS, and
            // the taxable figure is the plain sum.
            BillAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", (sctdbillAmount - sctdTdsAmount));
            UnPaidAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", (sctdbillAmount - sctdpaidAmount - sctdreturnAmount - sctdTdsAmount));
            TaxableAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", (sctdtaxableAmount));
        }

        /// <summary>
        /// Simple interest per bill: amount × rate × overdue days ÷ (days in year × 100), rounded
        /// to 2 places; 10,000 at 18 over 30 days with a 365-day year gives 147.95. When the
        /// selected bill total is not above zero nothing is computed or shown.
        /// </summary>
        private List<Invoice> calcIntrest(List<Invoice> selectedList)
        {
            if (sctdbillAmount > 0)
            {
                // A blank rate is written back as "0", so the box shows the rate that was used; a
                // rate or day count that is not a number counts as 0.
                InsertRate.Text = string.IsNullOrWhiteSpace(InsertRate.Text) ? "0" : InsertRate.Text.Trim();
                decimal.TryParse(InsertRate.Text, out decimal interestRate);
                // tbFixDays adds extra days to every bill's own DueDays before a bill counts as
                // overdue.
                decimal.TryParse(tbFixDays.Text, out decimal dueDays);
                decimal interestAmount = 0;
                decimal YearlyDays = new decimal(365);
                // The year length comes from tbDays when it is a positive number, and is 365
                // otherwise.
                if (decimal.TryParse(tbDays.Text, out decimal days) && days > 0)
                {
                    YearlyDays = days;
                }
                selectedList.ForEach(t =>
                {
                    DateTime dtmCalcFrom = t._BillDate;
                    // A _ChnDate with a year after 2010 replaces the bill date as the start of the
                    // count.
                    if (t._ChnDate.Year > 2010)
                    {
                        dtmCalcFrom = t._ChnDate;
                    }
                    t.DueWithFixDays = t.DueDays + dueDays;
                    // Overdue days run from the start date to LastDate, less DueDays and the fixed
                    // days; a bill of 1 January with LastDate 15 March (73 days), DueDays 30 and
                    // 10 fixed days gives 33. Negative results are stored as text but charged as
                    // zero.
                    decimal overDueWithFixDays = LastDate.Date.Subtract(dtmCalcFrom).Days - t.DueDays - dueDays;
                    t.OverDueWithFixDays = overDueWithFixDays.ToString();
                    if (CalcOnPicker.SelectedIndex == 0)
                    {
                        t.Interest = Math.Round((t.BillAmount * interestRate * (overDueWithFixDays > 0 ? overDueWithFixDays : 0)) / ((YearlyDays) * 100), 2);
                        interestAmount += t.Interest;
                    }
                    else
                    {
                        t.Interest = Math.Round((t.TaxableAmount * interestRate * (overDueWithFixDays > 0 ? overDueWithFixDays : 0)) / ((YearlyDays) * 100), 2);
                        interestAmount += t.Interest;
                    }
                });
                msgTotalInterest = totalCalc.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", interestAmount);
                // The net amount adds the interest to the selected bills' total bill amount,
                // without deducting paid or returned sums.
                msgNetAmount = NetAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", interestAmount + sctdbillAmount);
            }
            return selectedList;
        }

        private void Apply_Clicked(object sender, EventArgs e)
        {
            isInterest = true;
            // The checked bills are collected again at click time, while the sctd sums stay as
            // Handle_Clicked left them.
            var selectedList = isOnlyOverDue ? OverDueList.Where(t => t.IsChecked).ToList() : invoiceList.Where(t => t.IsChecked).ToList();
            calcIntrest(selectedList);
        }

        private void Close_Clicked(object sender, EventArgs e)
        {
            isInterest = false;
            // Closing resets the interest flag and the two result labels and brings the apply
            // button back.
            NetAmount.Text = totalCalc.Text = "0.00";
            ApplyBtn.IsVisible = true;
            popupView.IsVisible = false;
        }

    }
}
