/*
 * Loads the bills for one party, or for one grouping picked by WiseBy, from one or several SQLite
 * company databases and shows them in a grouped list. The user can search them, switch between all
 * and overdue bills, and sort them by bill date. The constructor stores its arguments and starts
 * InitLoad. InitLoad fills invoiceList and OverDueList and shows the net amount due. With one
 * company the bills are grouped by party; with all companies they are grouped by company, with
 * party headers inside each group. The search, picker and sort handlers rebuild the list from
 * those two lists. isLoaded keeps the picker handler idle until loading has finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using SolriTor.Controls;
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.OS
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        #region Global Variables
        /// <summary>
        /// Read from the last database opened in InitLoad, so with several companies the title
        /// comes from the last path.
        /// </summary>
        CompanyModel _company = null;        
        Party _PartyModel = null;
        bool IsAllCompany = false;
        SQLiteUtil _database;
        decimal totbillAmount = 0;
        decimal totpaidAmount = 0;
        decimal totreturnAmount = 0;
        decimal totalTdsAmount = 0;
        decimal sctdtaxableAmount = 0;
        decimal sctdbillAmount = 0;
        decimal sctdpaidAmount = 0;
        decimal sctdTdsAmount = 0;
        decimal sctdreturnAmount = 0;
        int groupCount = 0;
        bool isInterest = false;
        bool isLoaded = false;

        /// <summary>
        /// Every bill loaded. With all companies it holds the bills of each path, appended in path
        /// order.
        /// </summary>
        List<Invoice> invoiceList { get; set; }
        List<Invoice> OverDueList;
        /// <summary>The bills the picker shows: the overdue ones only, or all.</summary>
        List<Invoice> shownList => isOnlyOverDue ? OverDueList : invoiceList;
        bool isOnlyOverDue = false;
        /// <summary>
        /// Direction of the next date sort: true sorts oldest first.
        /// </summary>
        bool sortDated = true;
        bool SortDueDay = true;
        bool sortAmount = true;
        List<string> options = new List<string>();
        string msgTotalInterest = "";
        string msgNetAmount = "";
        string txntype = string.Empty;
        Constant.WiseReport WiseBy = Constant.WiseReport.PartyWise;

        DateTime _fromDate;
        DateTime _toDate;
        #endregion

        #region Overrided Method
        /// <summary>
        /// InitializeComponent runs before the named XAML controls are used. InitLoad is async
        /// void, so the constructor returns before any bills arrive.
        /// </summary>
        public ReportPage(Party partyModel,string txntype,bool IsAllCompany, DateTime fromDate, DateTime toDate, bool isOnlyOverDue = false, Constant.WiseReport byWise = Constant.WiseReport.PartyWise)
        {
            _fromDate = fromDate;
            _toDate = toDate;
            InitializeComponent();
            WiseBy = byWise;
            _PartyModel = partyModel;
            ApplyBtn.Source = Constant.CalcIntImg;
            pdfBtn.Source = Constant.PdfImg;
            this.IsAllCompany = IsAllCompany;
            this.txntype = txntype;
            this.isOnlyOverDue = isOnlyOverDue;
            InitLoad();
        }

        /// <summary>
        /// async void, so any exception is caught here, shown in an alert, and the busy indicator is
        /// turned off.
        /// </summary>
        public async void InitLoad()
        {
            try
            {
                // Shows the busy indicator. The success path and the catch both turn it off again.
                ActivatorProcess(true);
                invoiceList = new List<Invoice>();
                ApplyBtn.IsVisible = true;
                

                if (!IsAllCompany)
                {
                    _database = new SQLiteUtil(_PartyModel.CompPath);
                    // Fetches the bills for txntype and the party's WiseName, filtered by the
                    // WiseBy mode.
                    var invoices = await _database.GetInvoicebyWiseAsync(txntype, _PartyModel.WiseName, WiseBy);
                    invoiceList = new List<Invoice>(invoices);                    
                    // The totals feed the net due. For example, bills of 1000, payments of 400,
                    // returns of 100 and TDS of 50 show 450 in Indian rupee format.
                    totbillAmount = invoiceList.Sum(t => t.BillAmount);
                    totpaidAmount = invoiceList.Sum(t => t.PaidAmount);
                    totreturnAmount = invoiceList.Sum(t => t.ReturnAmount);
                    totbillAmount = invoiceList.Sum(t => t.BillAmount);
                    totalTdsAmount = invoiceList.Sum(t => t.TdsAmt);
                    totalAmtInvoice.Text = String.Format(new CultureInfo("hi-IN"), "{0:c}", totbillAmount - (totreturnAmount + totpaidAmount + totalTdsAmount));
                    // OverDueList is taken once, at load time. Later searches and sorts rebuild
                    // from it while the picker shows overdue bills only. Convert.ToInt32 will throw
                    // on a value that is not numeric, and the catch below reports that exception.
                    OverDueList = invoiceList?.Where(t => Convert.ToInt32(t.OverDueDays) > 0)?.ToList();
                    // Grouping and the header template are set before AllPartyWiseGroup assigns
                    // ItemsSource.
                    lstInventory.IsGroupingEnabled = true;
                    lstInventory.GroupDisplayBinding = new Binding("GroupKey");
                    lstInventory.GroupHeaderTemplate = BuildHeaderTemplate();
                    // Setting SelectedIndex raises BillPicker_SelectedIndexChanged, but isLoaded
                    // is still false, so that handler returns and the grouping here is the one
                    // shown.
                    if (isOnlyOverDue) { AllPartyWiseGroup(OverDueList); BillPicker.SelectedIndex = Constant.OnlyOverDueIndex; }
                    else { AllPartyWiseGroup(invoiceList); }
                }
                else
                {
                    // CompPath holds several database paths separated by '|'. Each path is opened
                    // in turn, and _database ends up on the last one.
                    var cPath = _PartyModel.CompPath.Split('|');
                    foreach (var item in cPath)
                    {
                        _database = new SQLiteUtil(item);
                        var invoices = await _database.GetInvoicebyWiseAsync(txntype, _PartyModel.WiseName, WiseBy);
                        foreach (var i in invoices) { invoiceList.Add(i); }
                    }                    
                    lstInventory.IsGroupingEnabled = true;
                    lstInventory.GroupDisplayBinding = new Binding("GroupKey");
                    lstInventory.GroupHeaderTemplate = BuildAllCompanyHeaderTemplate();
                    // Net due, as in the single-company branch: bills minus returns, payments and TDS.
                    totalAmtInvoice.Text = String.Format(new CultureInfo("hi-IN"), "{0:c}", invoiceList.Sum(t => t.BillAmount) - invoiceList.Sum(t => t.ReturnAmount + t.PaidAmount + t.TdsAmt));
                    OverDueList = invoiceList?.Where(t => Convert.ToInt32(t.OverDueDays) > 0)?.ToList();
                    if (isOnlyOverDue) { AllCompPartyWiseGroup(OverDueList); BillPicker.SelectedIndex = Constant.OnlyOverDueIndex; }
                    else { AllCompPartyWiseGroup(invoiceList); }
                }
                // Set only after the picker index has been set above, so later picker changes
                // regroup the list.
                isLoaded = true;
                _company = await _database.GetCompanyNameAsync();
                lblTitle.Text = _company.CompanyName;
                // Looks up the XAML label named FBroker. It shows the WiseBy member name and the
                // party's WiseName, such as "PartyWise : name".
                this.FindByName<Label>("FBroker").Text = String.Format("{0} : {1}", WiseBy, _PartyModel.WiseName);

                // Sizes the list to the main page height less 170 units.
                lstInventory.HeightRequest = Application.Current.MainPage.Height - 170;
                CalcOnPicker.SelectedIndex = 0;
                ActivatorProcess(false);

            }
            catch (Exception ex)
            {
                ActivatorProcess(false);
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Groups by PartyCode in order of first appearance, with the first bill's party name as
        /// the header. Two codes with the same name give two headers. An empty list gives no groups
        /// and sets groupCount to 0.
        /// </summary>
        private void AllPartyWiseGroup(List<Invoice> listOfInvoice)
        {
            ObservableCollection<Grouping<string, Invoice>> wiseInvoice = new ObservableCollection<Grouping<string, Invoice>>();
            foreach (var list in listOfInvoice.GroupBy(t => new { t.PartyCode }))
            {
                string partyName = list.FirstOrDefault().PartyName ?? "";
                wiseInvoice.Add(new Grouping<string, Invoice>(partyName, list.ToList()));
            }
            lstInventory.ItemsSource = wiseInvoice;
            groupCount = wiseInvoice.Count;
        }

        /// <summary>
        /// Makes one group per company name, with the company name as the key. Inside each company,
        /// the bills are split by party name only to set HeaderVisible.
        /// </summary>
        private void AllCompPartyWiseGroup(List<Invoice> listOfInvoice)
        {
            ObservableCollection<Grouping<string, Invoice>> wiseInvoice = new ObservableCollection<Grouping<string, Invoice>>();
            foreach (var list in listOfInvoice.GroupBy(t => new { t.CompanyName }))
            {
                string partyName = list.First().CompanyName ?? "";
                foreach (var w in list.ToList().GroupBy(t => new { t.PartyName }))
                {
                    // The flag is set on the shared Invoice objects; every other invoice of the
                    // party has it cleared, so a regrouped list shows one header per party.
                    w.ToList().ForEach(t => t.HeaderVisible = false);
                    // For example, bills of P1, P1 and P2 in one company end with the flags true,
                    // false, true.
                    w.First().HeaderVisible = true;
                }
                wiseInvoice.Add(new Grouping<string, Invoice>(partyName, list.ToList()));
            }
            lstInventory.ItemsSource = wiseInvoice;
            groupCount = wiseInvoice.Count;
        }


        /// <summary>
        /// The factory builds a new label, grid and cell for each party header. The label is bound
        /// to the GroupKey of the Grouping, with no padding and a 20-unit cell.
        /// </summary>
        public DataTemplate BuildHeaderTemplate()
        {
            var thickness_headerPadding = new Thickness(0, 0, 0, 0);
            return new DataTemplate(() =>
            {
                var lblGroupKey = new Label()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 16,
                    HeightRequest = 25,
                    Margin = thickness_headerPadding,
                    TextColor = Color.FromHex("#2196F3")
                };
                lblGroupKey.SetBinding(Label.TextProperty, "GroupKey");
                var stackHeader = new Grid()
                {
                    Padding = thickness_headerPadding,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Margin = thickness_headerPadding,
                    HeightRequest = 19.5,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Children = { lblGroupKey }
                };
                return new ViewCell
                {
                    Height = 20,
                    View = stackHeader
                };
            });
        }

        /// <summary>
        /// The same layout as BuildHeaderTemplate, but with 2-unit top and bottom padding and a
        /// 25-unit cell for the company headers.
        /// </summary>
        public DataTemplate BuildAllCompanyHeaderTemplate()
        {
            var thickness_headerPadding = new Thickness(0, 2, 0, 2);
            return new DataTemplate(() =>
            {
                var lblGroupKey = new Label()
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 16,
                    HeightRequest = 25,
                    Margin = thickness_headerPadding,
                    TextColor = Color.FromHex("#2196F3")
                };
                lblGroupKey.SetBinding(Label.TextProperty, "GroupKey");
                var stackHeader = new Grid()
                {
                    Padding = thickness_headerPadding,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Margin = thickness_headerPadding,
                    HeightRequest = 25,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Children = { lblGroupKey }
                };
                return new ViewCell
                {
                    Height = 25,
                    View = stackHeader
                };
            });
        }
        #endregion

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAllCompany)
            {
                // Clearing the search shows every bill of the current picker choice again.
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    AllPartyWiseGroup(shownList);
                }
                else
                {
                    // The match is case-insensitive and looks for the text anywhere in the bill
                    // number or the party name. A null field is treated as an empty string. The
                    // search runs over the bills the picker shows.
                    AllPartyWiseGroup(shownList.Where(x => (x.InvoiceNumber ?? "").ToLower().Contains(e.NewTextValue.ToLower())
                   || (x.PartyName ?? "").ToLower().Contains(e.NewTextValue.ToLower())).ToList());
                }
            }
            else
            {
                // With all companies, the search rebuilds the company groups and resets the party
                // header flags on the matching bills.
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    AllCompPartyWiseGroup(shownList);
                }
                else
                {                    
                    AllCompPartyWiseGroup(shownList.Where(x => (x.InvoiceNumber ?? "").ToLower().Contains(e.NewTextValue.ToLower())
                   || (x.PartyName ?? "").ToLower().Contains(e.NewTextValue.ToLower())).ToList());
                }
            }
        }

        /// <summary>
        /// Index 0 shows all bills, and Constant.OnlyOverDueIndex shows the overdue ones. Any other
        /// index leaves the list as it is. The list is rebuilt from the full lists, so the search
        /// text no longer applies.
        /// </summary>
        private void BillPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isLoaded) return;
            if (BillPicker.SelectedIndex == 0)
            {
                // The flag also switches shownList, so later searches and sorts use the list
                // chosen here.
                isOnlyOverDue = false;   
                if (IsAllCompany) AllCompPartyWiseGroup(invoiceList);
                else AllPartyWiseGroup(invoiceList);
            }
            else if (BillPicker.SelectedIndex == Constant.OnlyOverDueIndex)
            {
                isOnlyOverDue = true;
                if (IsAllCompany) AllCompPartyWiseGroup(OverDueList);
                else AllPartyWiseGroup(OverDueList);
            }
            // Clears the check marks on every loaded bill and unticks the check-all box.
            // OverDueList holds the same Invoice objects, so its bills are cleared too.
            if (invoiceList != null) { checkAll.IsChecked = false; invoiceList?.ForEach(t => t.IsChecked = false); }
            
        }

        /// <summary>
        /// Each tap flips the direction: the first tap sorts oldest first, the next sorts newest
        /// first. The sort runs over the bills the picker shows, so an active search is dropped.
        /// </summary>
        private void Date_Tapped(object sender, EventArgs e)
        {
            ApplyBtn.IsVisible = true;
            // Sorts by BillDate using the current direction. Ties keep their previous order,
            // because OrderBy is a stable sort.
            if (!IsAllCompany)
                AllPartyWiseGroup(sortDated ? shownList.OrderBy(t => t.BillDate).ToList() : shownList.OrderByDescending(t => t.BillDate).ToList()); 
            else
                AllCompPartyWiseGroup(sortDated ? shownList.OrderBy(t => t.BillDate).ToList() : shownList.OrderByDescending(t => t.BillDate).ToList());
            
            // Flipped after the sort, so the next tap reverses the order.
            sortDated = !sortDated;
            ApplyBtn.Source = Constant.CalcIntImg;
            // Resizes the list to the main page height less 150 units, not the 170 used at load.
            lstInventory.HeightRequest = Application.Current.MainPage.Height - 150;                       
        }
    }
}
