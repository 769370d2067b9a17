/*
 * Lists the stock rows of one StockMaster for a date range, read from a SQLite database, with
 * per-column totals below the list. The constructor sets a default range and starts the busy
 * indicator, and the first OnAppearing shows or hides the grouping picker and loads once.
 * LoadItems keeps the full result in _ItemStockList and the rows being shown in
 * _currentItemSource, then updateTotals hides unused unit columns, applies the skip-zero filter
 * and writes the totals on the main thread. Search, date, grouping and skip-zero events reload or
 * refresh from those lists, and for type "BS" a tapped row opens a detail page.
 */
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SolriTor.Views.Pages.Stock
{
    public partial class ItemStockPage : ContentPage
    {
        /// <summary>
        /// Its Type, BS and IF1/IF2/RF1/RF2 values choose the database, the unit columns, the
        /// grouping picker and whether rows can be tapped.
        /// </summary>
        StockMaster _objStockMaster;

        public string strin { get; set; }

        SQLiteUtil _database;

        /// <summary>
        /// Full result of the last load; search always filters this list, not the previous search
        /// result.
        /// </summary>
        List<StockItemModel> _ItemStockList;

        /// <summary>
        /// Rows currently listed and totalled: either the full list or a search result.
        /// </summary>
        List<StockItemModel> _currentItemSource;

        /// <summary>
        /// Keeps its default value until WisePicker picks another grouping.
        /// </summary>
        Constant.ItemStockWiseType WiseType;

        public ItemStockPage(StockMaster objStock)
        {
            DateTime fromDate = DateTime.Now, toDate = DateTime.Now;
            // Fills both dates by ref before the pickers exist, so they are assigned after
            // InitializeComponent.
            FunAction.GetDateRange(7, ref fromDate, ref toDate);
            _objStockMaster = objStock;
            
            InitializeComponent();

            DateIcon.Source = Constant.DateImg;
            FromDate.Date = fromDate;
            ToDate.Date = toDate;

            // The indicator keeps running until LoadItems ends.
            ActivatorProcess(true);
        }

        /// <summary>
        /// Set after the first load; the event handlers that check it do nothing before then, so
        /// date changes made by the constructor do not start a load.
        /// </summary>
        bool isLoaded;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Later appearances, such as returning from the detail page, keep the current list
            // without reloading.
            if (isLoaded)
                return;

            if (_objStockMaster.Type == "BS")
            {
                lblGrouping.IsVisible = WisePicker.IsVisible = true;
            }
            else
            {
                lblGrouping.IsVisible = WisePicker.IsVisible = false;
            }
            LoadItems();

            isLoaded = true;
        }

        /// <summary>
        /// async void, so callers cannot await it; any exception only stops the indicator and
        /// leaves the previous rows and totals in place.
        /// </summary>
        async void LoadItems()
        {
            try
            {
                ActivatorProcess(true);

                // BS "P" reads from the order database when Constant.IsCommonProd is set; every
                // other case reads the company database.
                if (_objStockMaster.BS == "P" && Constant.IsCommonProd)
                    _database = new SQLiteUtil(Constant.OrderPath);
                else
                    _database = new SQLiteUtil(Constant.CompanyPath);
                _ItemStockList = await _database.GetItemStockListAsync(_objStockMaster, FromDate.Date, ToDate.Date, WiseType, false);

                // Both fields now refer to the same list, so the visibility flags set in
                // updateTotals also change the rows the search reads.
                _currentItemSource = _ItemStockList;
                setListviewItemSource(_ItemStockList);

                updateTotals();
                ActivatorProcess(false);
            }
            catch (Exception)
            {
                ActivatorProcess(false);
            }
        }

        /// <summary>
        /// The argument is not read; the list and totals are rebuilt from _currentItemSource.
        /// </summary>
        private void setListviewItemSource(List<StockItemModel> _ItemStockList)
        {
            updateTotals();
        }

        void updateTotals()
        {
            // With skip-zero checked, the list and the totals keep the rows with a closing Nos or
            // Qnty.
            bool shown(StockItemModel t) => Convert.ToDouble(t.DisplayClosingNos) != 0 || Convert.ToDouble(t.DisplayClosingQnty) != 0;
            // With an empty source the visibility step is skipped and the list is emptied. The
            // totals below still run and come out as 0.0 and 0.00.
            if (_currentItemSource.Count > 0)
            {
                // The first row alone decides whether the source has a single unit field.
                if (!_currentItemSource.FirstOrDefault().IsTwoFld)
                {
                    // The units are compared in lower case.
                    if ((_objStockMaster.IF1.ToLower() == "nos" && _objStockMaster.IF2.ToLower() == "nos") && (_objStockMaster.RF1.ToLower() == "nos" && _objStockMaster.RF2.ToLower() == "nos"))
                    {
                        totOpeningQnty.IsVisible = false;
                        totProdQnty.IsVisible = false;
                        totDespQnty.IsVisible = false;
                        totClosingQnty.IsVisible = false;

                        _currentItemSource.ForEach(s => { s.Is2ndFldVisible = false; });
                    }
                    else
                    {
                        totOpeningNos.IsVisible = false;
                        totProdNos.IsVisible = false;
                        totDespNos.IsVisible = false;
                        totClosingNos.IsVisible = false;
                        _currentItemSource.ForEach(s => { s.Is1stFldVisible = false; });
                    }
                }

                if (chkSkipZero.IsChecked)
                {
                    // Where is lazy, so the ListView evaluates the filter as it reads the rows.
                    lstStockItems.ItemsSource = _currentItemSource.Where(shown);
                }
                else
                {
                    lstStockItems.ItemsSource = _currentItemSource;
                }
            }
            else
                lstStockItems.ItemsSource = null;

            // The skip-zero branch uses the same filter as the list, so totals match the rows
            // shown. For example, with closing values (0, 0) and (5, 2.5), only the second row
            // counts: ClosingNos shows "5.0" and ClosingQnty shows "2.50". The filter checks the
            // Display values, but the sums add the raw fields.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (chkSkipZero.IsChecked)
                {
                    this.totOpeningNos.Text = (_currentItemSource.Where(shown).Sum(t => t.OpeningNos)).ToString("0.0");
                    this.totOpeningQnty.Text = (_currentItemSource.Where(shown).Sum(t => t.OpeningQnty)).ToString("0.00");
                    this.totProdNos.Text = (_currentItemSource.Where(shown).Sum(t => t.ProdNos)).ToString("0.0");
                    this.totProdQnty.Text = (_currentItemSource.Where(shown).Sum(t => t.ProdQnty)).ToString("0.00");
                    this.totDespNos.Text = (_currentItemSource.Where(shown).Sum(t => t.DespNos)).ToString("0.0");
                    this.totDespQnty.Text = (_currentItemSource.Where(shown).Sum(t => t.DespQnty)).ToString("0.00");
                    this.totClosingNos.Text = (_currentItemSource.Where(shown).Sum(t => t.ClosingNos)).ToString("0.0");
                    this.totClosingQnty.Text = (_currentItemSource.Where(shown).Sum(t => t.ClosingQnty)).ToString("0.00");
                }
                else
                {
                    this.totOpeningNos.Text = _currentItemSource.Sum(t => t.OpeningNos).ToString("0.0");
                    this.totOpeningQnty.Text = _currentItemSource.Sum(t => t.OpeningQnty).ToString("0.00");
                    this.totProdNos.Text = _currentItemSource.Sum(t => t.ProdNos).ToString("0.0");
                    this.totProdQnty.Text = _currentItemSource.Sum(t => t.ProdQnty).ToString("0.00");
                    this.totDespNos.Text = _currentItemSource.Sum(t => t.DespNos).ToString("0.0");
                    this.totDespQnty.Text = _currentItemSource.Sum(t => t.DespQnty).ToString("0.00");
                    this.totClosingNos.Text = _currentItemSource.Sum(t => t.ClosingNos).ToString("0.0");
                    this.totClosingQnty.Text = _currentItemSource.Sum(t => t.ClosingQnty).ToString("0.00");
                }
            });
        }

        /// <summary>
        /// true shows and spins the indicator; false hides and stops it.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            this.ActivityIndi.IsVisible = switchbtn;
            this.ActivityIndi.IsRunning = switchbtn;
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isLoaded)
                return;
            // Clearing the search reloads from the database instead of reusing _ItemStockList.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                LoadItems();
            }
            else
            {
                // Prefix match that ignores case, sorted by HeaderField: "ab" matches "Abc" but
                // not "xab".
                var _list = _ItemStockList.Where(x => x.HeaderField.ToLower().StartsWith(e.NewTextValue.ToLower())).OrderBy(t => t.HeaderField);
                if (_list != null && _list.Count() > 0)
                {
                    _currentItemSource = _list.ToList();
                    setListviewItemSource(_currentItemSource);
                }
                else
                {
                    // With no match the source is emptied, so the totals below become zero.
                    _currentItemSource = new List<StockItemModel>();
                    lstStockItems.ItemsSource = null;
                }
            }
            updateTotals();
        }

        private void FromDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (!isLoaded)
                return;
            LoadItems();
        }

        /// <summary>
        /// Not gated by isLoaded; it sets both dates from the range for the selected index.
        /// </summary>
        private void PeriodPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DateTime startDate = DateTime.Now, endDate = DateTime.Now;
            FunAction.GetDateRange(PeriodPicker.SelectedIndex, ref startDate, ref endDate);
            FromDate.Date = startDate;
            ToDate.Date = endDate;
        }

        private void chkSkipZero_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Null until the first load has set it.
            if (_currentItemSource == null)
                return;
            setListviewItemSource(_currentItemSource);
        }

        private void WisePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isLoaded)
                return;
            // Index 0 groups by quality and 1 by party, and each reloads; any other index, such as
            // -1, changes nothing.
            switch (WisePicker.SelectedIndex)
            {
                case 0:
                    WiseType = Constant.ItemStockWiseType.QltyWise;
                    LoadItems();
                    break;
                case 1:
                    WiseType = Constant.ItemStockWiseType.PartyWise;
                    LoadItems();
                    break;
            }
        }

        async void lstStockItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Only type "BS" opens details, passing the same range, grouping and skip-zero state,
            // with the row's HeaderField as the title.
            if (_objStockMaster.Type == "BS")
            {
                var item = (StockItemModel)e.Item;
                await Navigation.PushAsync(new StockDetailPage(_objStockMaster, FromDate.Date, ToDate.Date, WiseType, item, chkSkipZero.IsChecked) { Title = item.HeaderField });
            }
        }
    }
}
