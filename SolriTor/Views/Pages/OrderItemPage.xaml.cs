/*
 * Shows the dispatch rows for one order. The constructor fills the header labels from the given
 * order and opens a SQLite helper on a path picked by a global flag. It then starts loading
 * dispatch rows, keyed by the order's ONo, SrNo and ItmRef, into the list.
 */
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderItemPage : ContentPage
    {
        private readonly OrderModel _partyOrder;
        private readonly SQLiteUtil _database;
        public OrderItemPage(OrderModel partyOrder)
		{
			InitializeComponent();
            _partyOrder = partyOrder;
            lblPartyName.Text = partyOrder.PartyName;
            lblDate.Text = _partyOrder.DisplayOrderDate;
            lblAddress.Text = _partyOrder.Address;
            // Constant.IsCommonOrd is read only once, here.
            _database = new SQLiteUtil(Constant.IsCommonOrd ? Constant.OrderPath : Constant.CompanyPath);
            GetOrderItem();
        }

        /// <summary>
        /// The constructor cannot await this, so the page opens before the rows arrive.
        /// </summary>
        public async void GetOrderItem()
        {
            List<OrdDispatch> ordDispatches =
            await _database.GetOrdDispatchAsync(_partyOrder.ONo, _partyOrder.SrNo, _partyOrder.ItmRef);

            // A null or empty result leaves ItemsSource as it was.
            if (ordDispatches != null && ordDispatches.Count > 0)
            {
                lstOrderItem.ItemsSource = ordDispatches;
            }
        }
    }
}
