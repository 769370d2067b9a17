/*
 * Builds a two-column grid of menu tiles from the checked entries of the access menu list, and
 * wires each tile's tap to a handler that pushes the matching page. The constructor loads the
 * current company from its SQLite database into shared Constant state and lays out the grid once.
 * Each time the page appears, CommonLoad shows the sale, purchase and net outstanding totals. It
 * recomputes them only when the sync status or company path has changed since the last
 * computation. The database handle opened in LoadCompany is read by CommonLoad and closed in
 * OnDisappearing.
 */
using SolriTor.Models;
using SolriTor.Utility;
using SolriTor.Views.Pages;
using SolriTor.Views.Pages.BeamRpt;
using SolriTor.Views.Pages.OS;
using SolriTor.Views.Pages.SalPur;
using SolriTor.Views.Pages.Stock;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Menus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyMenuPage : ContentPage
    {
        ApiCall apiRequest = new ApiCall();
        /// <summary>
        /// Opened on Constant.CompanyPath in LoadCompany, queried again by CommonLoad for totals,
        /// and closed in OnDisappearing.
        /// </summary>
        private SQLiteUtil _database;
        /// <summary>
        /// Deferred LINQ query over the checked menus, with the TOTALMU entry removed. Each Count
        /// or ToList call re-runs it.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ChooseMenues> menues;
        /// <summary>
        /// colIndex fixes the grid at two columns. rowIndex is set in LoadCompany to the number of
        /// rows needed for the tiles.
        /// </summary>
        int colIndex = 2, rowIndex;
        public CompanyMenuPage()
        {
            InitializeComponent();
            // LoadCompany is async void, so the constructor returns at its first await. _database
            // is assigned before that await, so it is already set when OnAppearing calls
            // CommonLoad.
            LoadCompany();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the totals reflect any sync or company change made
            // while another page was on top.
            CommonLoad();

        }
        private async void LoadCompany()
        {
            _database = new SQLiteUtil(Constant.CompanyPath);
            Constant.objCurrenCom = await _database.GetCompanyAsync();
            if (Constant.objCurrenCom != null)
            {
                // Copies the company's common-order and common-product flags into static state. If
                // no company row is returned, the previous values are kept.
                Constant.IsCommonOrd = Constant.objCurrenCom.IsComOrd;
                Constant.IsCommonProd = Constant.objCurrenCom.IsComProd;
            }
            menues = Constant.GetMenuList(Constant.AccessMenuArray).Where(t => t.IsChecked == true);
            // The TOTALMU entry does not become a tile. It only controls whether the TOTALMU
            // element on the page is visible.
            TOTALMU.IsVisible = menues.Any(t => t.MenuName == Constant.TOTALMU);
            menues = menues.Where(t => t.MenuName != Constant.TOTALMU);



            var countVal = menues.Count();
            // Ceiling of count divided by two. For example, 5 menus gives 5 % 2 = 1, so (5 + 1) /
            // 2 = 3 rows. 4 menus gives 4 / 2 = 2 rows, and 0 menus gives no rows.
            rowIndex = ((countVal % colIndex) == 0 ? countVal : countVal + 1) / colIndex;
            int ind = 0;
            // Materialised once so that tiles can be taken by index in the loop below.
            var ls = menues.ToList();
            for (int cr = 0; cr < rowIndex; cr++)
            {
                // Each row is half the main page's width minus 40, which keeps tiles roughly
                // square. The width is read only once, when the grid is built.
                menuGrid.RowDefinitions.Add(new RowDefinition { Height = (Application.Current.MainPage.Width / 2) - 40 });
            }
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition());
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition());
            for (int rw = 0; rw < rowIndex; rw++)
            {
                for (int cl = 0; cl < colIndex; cl++)
                {
                    // With an odd count, the last row holds one tile and the second column is left
                    // empty.
                    if (ind >= countVal) break;
                    var menu = ls[ind];
                    ind++;
                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    // A menu name that matches none of these constants still gets a tile, but its
                    // recognizer has no Tapped handler, so tapping does nothing.
                    if (menu.MenuName.Equals(Constant.SALOSMU))
                    {
                        tapGestureRecognizer.Tapped += SaleOS_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.PUROSMU))
                    {
                        tapGestureRecognizer.Tapped += PurchaseOS_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.SALEMU))
                    {
                        tapGestureRecognizer.Tapped += Sales_Tapped;
                    }
                    else if (menu.MenuName.Equals(Constant.PURMU))
                    {
                        tapGestureRecognizer.Tapped += Purchase_Tapped;
                    }
                    else if (menu.MenuName.Equals(Constant.CONMU))
                    {
                        tapGestureRecognizer.Tapped += Customers_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.LEDMU))
                    {
                        tapGestureRecognizer.Tapped += Ledger_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.BNKMU))
                    {
                        tapGestureRecognizer.Tapped += Bank_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.SALORDMU))
                    {
                        tapGestureRecognizer.Tapped += SALOrder_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.PURORDMU))
                    {
                        tapGestureRecognizer.Tapped += PUROrder_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.BEAMMU))
                    {
                        tapGestureRecognizer.Tapped += BeamReport_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.STCKMU))
                    {
                        tapGestureRecognizer.Tapped += StockReport_Clicked;
                    }
                    else if (menu.MenuName.Equals(Constant.CHNMU))
                    {
                        tapGestureRecognizer.Tapped += Challan_Tapped;
                    }
                    var image = new Image
                    {
                        StyleClass = new System.Collections.Generic.List<string> { "white-background" },
                        Source = menu.ImageMenu
                    };

                    var frame = new Frame
                    {
                        Padding = new Thickness(10),
                        CornerRadius = 6,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HasShadow = true,

                        Content = image
                    };
                    // The recognizer is attached to the image, not the frame, so only the image
                    // area responds to taps.
                    image.GestureRecognizers.Add(tapGestureRecognizer);
                    // Places the frame at column cl, row rw. Tiles fill left to right, then top to
                    // bottom.
                    menuGrid.Children.Add(frame, cl, rw);
                }
            }
        }
        protected override void OnDisappearing()
        {
            // Closes the connection that CommonLoad uses for its totals queries.
            _database.CloseDbConnection();
        }
        public async void CommonLoad()
        {
             // Cache check: the two database queries run only when the sync status or company path
             // differs from the values stored after the last run.
             if (Constant.SyncStatus != Constant.OldSyncStatus || Constant.CompanyPath != Constant.OldCompanyPath)
            {
                Constant.SaleTotalOsAmount = await _database.GetTotalAmountInvoiceAsync(Constant.SALDBN);
                Constant.PurchaseTotalOsAmount = await _database.GetTotalAmountInvoiceAsync(Constant.PURCDN);
                // Net outstanding equals sale minus purchase. For example, 1000 − 400 gives 600
                // receivable.
                Constant.TotalOsAmount = Constant.SaleTotalOsAmount - Constant.PurchaseTotalOsAmount;
                // Recording the current status and path makes later appearances skip the queries
                // until either one changes.
                Constant.OldSyncStatus = Constant.SyncStatus;
                Constant.OldCompanyPath = Constant.CompanyPath;
            }
            SyncStatus.Text = Constant.SyncStatus;
            // Each fade is awaited, so the labels come into view one after another rather than
            // together.
            await SyncStatus.FadeTo(1, 300);
            // A positive net amount is shown as receivable. Zero or a negative amount is negated
            // and shown as payable, so −250 is formatted as 250 followed by " Pay.". Amounts use
            // Indian currency formatting.
            TotalOsAmount.Text = Constant.TotalOsAmount > 0 ? string.Format(new CultureInfo("hi-IN"), "{0:c}", Constant.TotalOsAmount) + " Rec." : string.Format(new CultureInfo("hi-IN"), "{0:c}", (Constant.TotalOsAmount * -1)) + " Pay.";
            SaleTotalOsAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", Constant.SaleTotalOsAmount);
            await SaleTotalOsAmount.FadeTo(1, 600);
            PurchaseTotalOsAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", Constant.PurchaseTotalOsAmount);
            await PurchaseTotalOsAmount.FadeTo(1, 600);
            await TotalOsAmount.FadeTo(1, 600);
        }
        private async void Customers_Clicked(object sender, EventArgs e)
        {
            // Pushes only when the top page is not already a ContactPage. This avoids stacking
            // duplicate pages on repeated taps.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ContactPage))
                await Navigation.PushAsync(new ContactPage { Title = Title }, true);
        }
        private async void SaleOS_Clicked(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(OSQue))
                await Navigation.PushAsync(new OSQue { Title = Title }, true);
        }
        private async void PurchaseOS_Clicked(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(PurchOSPage))
                await Navigation.PushAsync(new PurchOSPage { Title = Title }, true);
        }
        private async void Sales_Tapped(object sender, EventArgs e)
        {
            // The guard compares only the page type. A SalPurPage on top blocks this push whether
            // it was opened for sales or purchases.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(SalPurPage))
                await Navigation.PushAsync(new SalPurPage(Constant.SAL, Constant.DebtorType) { Title = Title }, true);
        }
        private async void Challan_Tapped(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ChallanPage))
                await Navigation.PushAsync(new ChallanPage() { Title = Title }, true);
        }
        private async void Purchase_Tapped(object sender, EventArgs e)
        {
            // Same SalPurPage type as Sales, opened with the purchase and creditor constants
            // instead.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(SalPurPage))
                await Navigation.PushAsync(new SalPurPage(Constant.PUR, Constant.CreditorType) { Title = Title }, true);
        }
        private async void Ledger_Clicked(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(LedgerPartyPage))
                await Navigation.PushAsync(new LedgerPartyPage(Constant.LedgerType.LGParty) { Title = Title });
        }
        private async void Bank_Clicked(object sender, EventArgs e)
        {
            // Same page type as Ledger, opened for cash and bank ledgers, so either one on top
            // blocks the other.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(LedgerPartyPage))
                await Navigation.PushAsync(new LedgerPartyPage(Constant.LedgerType.LGCashBank) { Title = Title });
        }
        private async void SALOrder_Clicked(object sender, EventArgs e)
        {
            // Party orders for debtors. The purchase order handler opens the same page type for
            // creditors.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(PartyOrderPage))
                await Navigation.PushAsync(new PartyOrderPage(Constant.DebtorType) { Title = Title });
        }
        private async void PUROrder_Clicked(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(PartyOrderPage))
                await Navigation.PushAsync(new PartyOrderPage(Constant.CreditorType) { Title = Title });
        }
        private async void BeamReport_Clicked(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(BeamPage))
                await Navigation.PushAsync(new BeamPage() { Title = Title });
        }
        private async void StockReport_Clicked(object sender, EventArgs e)
        {
            // Opens the stock list with the same duplicate-type guard as the other handlers.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(StockList))
                await Navigation.PushAsync(new StockList() { Title = Title });
        }
    }
}
