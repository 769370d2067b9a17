/*
 * Loads orders from the local SQLite store and groups them for display. The constructor starts
 * LoadData without awaiting it, so Items, GroupedData and ItemsCount are filled later and
 * announced through change notifications. Groups are keyed by the first character of each order's
 * display date and listed in descending date order.
 */
using SolriTor.Models;
using SolriTor.Services;
using SolriTor.Utility;
using SolriTor.Views;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SolriTor.ViewModels
{
   public class OrdersListViewModel : BaseViewModel
   {
        SQLiteUtil _database;
        List<OrderModel> _items;
        bool _isActivityVisible;
        public string _TQnty;
        public string _Nos;
        public INavigation Navigation { get; set; }

        public List<OrderModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public List<ObservableGroupCollection<string, OrderModel>> GroupedData { get; set; }
        public int ItemsCount { get; private set; }

        public bool IsActivityVisible
        {
            get
            {
                return _isActivityVisible;
            }
            set
            {
                _isActivityVisible = value;
                OnPropertyChanged(nameof(IsActivityVisible));
            }
        }
        public string TQnty
        {
            set { _TQnty = value; OnPropertyChanged("TQnty"); }
            get { return _TQnty; }
        }
        public string Nos
        {
            set { _Nos = value; OnPropertyChanged("Nos"); }
            get { return _Nos; }
        }
        ApiCall apiRequest = new ApiCall();


        public OrdersListViewModel(INavigation navigation)
        {
            Navigation = navigation;
            // The constructor returns before the data arrives, and bindings refresh when the
            // notifications fire.
            LoadData();
        }

        
        List<OrderModel> _lvItemSourceClone = new List<OrderModel>();
        public List<OrderModel> LVItemSource
        {
            get
            {
                return _lvItemSource;
            }
            set
            {
                _lvItemSource = value;
                OnPropertyChanged(nameof(LVItemSource));
            }
        }
        List<OrderModel> _lvItemSource = new List<OrderModel>();
        async void LoadData()
        {
            _database = new SQLiteUtil(Constant.CompanyPath);
            // Assigning through Items raises that property's change notification.
            Items = await _database.GetOrderModelAsync(Constant.DebtorType, "");
            // GroupBy keeps first-appearance order, so sorting first makes the groups descending.
            // For example, dates beginning "9", "5", "9" sort to "9", "9", "5" and give groups "9"
            // then "5". An empty DisplayOrderDate makes [0] throw.
            GroupedData = Items.OrderByDescending(p => p.DisplayOrderDate)
                  .GroupBy(p => p.DisplayOrderDate[0].ToString())
                  .Select(p => new ObservableGroupCollection<string, OrderModel>(p))
                  .ToList();
            ItemsCount = Items.Count;
            // GroupedData and ItemsCount have plain setters, so they must be announced here.
            OnPropertyChanged(nameof(GroupedData));
            OnPropertyChanged(nameof(ItemsCount));
        }
    }
}
