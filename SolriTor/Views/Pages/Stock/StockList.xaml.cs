/*
 * Shows the current company's stock list and opens a detail page for a tapped item. Each time the
 * page appears, it opens the company's SQLite database and loads the stock list into the list
 * view. A busy indicator runs while the list loads. Tapping an entry pushes an ItemStockPage for
 * that StockMaster, titled with its name.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockList : ContentPage
    {
        #region Variable Declaration
        private SQLiteUtil _database;
        #endregion Variable Declaration
        #region Constructor
        public StockList()
        {
            InitializeComponent();
            lblTitle.Text = Constant.CurrentCompany;
            lstStock.ItemTapped += LstStock_ItemTapped;
            // The indicator runs from construction until the first load in OnAppearing finishes or
            // fails.
            ActivatorProcess(true);
        }
        #endregion Constructor

        #region Func
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading on every appearance refreshes the list when the user returns from the
            // detail page.
            LoadStockList();
        }
        private async void LoadStockList()
        {
            try
            {
                ActivatorProcess(true);
                // Each load creates a new helper for the company path, replacing the previous one.
                _database = new SQLiteUtil(Constant.CompanyPath);
                lstStock.ItemsSource = await _database.GetStockListAsync();
                ActivatorProcess(false);
            }
            catch (Exception)
            {
                // On failure the exception is discarded and the list keeps whatever items it
                // already had.
                ActivatorProcess(false);
            }
        }

        private async void LstStock_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var Instance = (StockMaster)e.Item;
            ItemStockPage itemStockPage = new ItemStockPage(Instance)
            {
                Title = Instance.Name
            };
            await Navigation.PushAsync(itemStockPage);
        }
        #endregion Func

        #region Functionality Func

        #region CodeForActivatorProcess
        /// <summary>
        /// Passing true shows the indicator and starts it spinning, and passing false hides it and
        /// stops it.
        /// </summary>
        public void ActivatorProcess(Boolean switchbtn)
        {
            this.ActivityIndi.IsVisible = switchbtn;
            this.ActivityIndi.IsRunning = switchbtn;
        }
        #endregion CodeForActivatorProcess

        #endregion Functionality Func
    }
}
