/*
 * Shows one party's orders within a chosen date range, read from a SQLite store. The constructor
 * picks the database file and binds the list to a collection that LoadOrder refills whenever the
 * page appears or a from-date is picked. The period picker only sets both date pickers.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : ContentPage
    {
        Party _partyModel;

        SQLiteUtil _database;
        ObservableCollection<PartyOrder> partyOrderList;

        public OrderPage(Party partyModel)
        {
            InitializeComponent();
            _partyModel = partyModel;
            // The database file is chosen once from Constant.IsCommonOrd, so changing that flag
            // later does not affect an open page.
            _database = new SQLiteUtil(Constant.IsCommonOrd ? Constant.OrderPath : Constant.CompanyPath);
            partyOrderList = new ObservableCollection<PartyOrder>();

            DateIcon.Source = Constant.DateImg;
            // LoadOrder clears and refills this same collection, so the list view keeps its
            // binding.
            lstOrder.ItemsSource = partyOrderList;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadOrder();
        }
        public async void LoadOrder()
        {
            ActivatorProcess(true);

            var orderList = await _database.GetOrderAsync(_partyModel.Code, FromDate.Date, ToDate.Date);
            // Cleared once the rows are in, so two loads that overlap do not both add theirs.
            if (partyOrderList != null) { partyOrderList.Clear(); }

            if (orderList.Count > 0)
            {
                foreach (var l in orderList) { partyOrderList.Add(l); }
            }

            
            ActivatorProcess(false);
        }

        public void FromDate_DateSelected(object sender, EventArgs e)
        {
            LoadOrder();
        }

        private void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var from_date = DateTime.Now;
            var to_date = DateTime.Now;
            // Both dates are passed by ref so GetDateRange can set the two bounds from the
            // selected period index.
            FunAction.GetDateRange(PeriodPicker.SelectedIndex, ref from_date, ref to_date);
            FromDate.Date = from_date;
            ToDate.Date = to_date;
        }

        public void ActivatorProcess(bool switchbtn)
        {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }
    }
}
