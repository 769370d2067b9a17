/*
 * Shows a stock breakdown for one stock row passed in, split along the other grouping than that
 * row's own. The constructor stores the filter arguments and starts the busy indicator. Each time
 * the page appears, it opens a database chosen from the stock master and reloads the list and its
 * column totals.
 */
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.Stock
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StockDetailPage : ContentPage
	{
		private StockMaster _stockMaster;
		private Constant.ItemStockWiseType _wiseType;
		private StockItemModel objItem;
		private SQLiteUtil _database;
		private DateTime _fromDate;
		private DateTime _toDate;
		private bool _isSkipZero;

		public StockDetailPage(StockMaster stockMaster, DateTime fromDate, DateTime toDate, Constant.ItemStockWiseType wiseType, StockItemModel objItem, bool isSkipZero)
		{
			_stockMaster = stockMaster;
			_wiseType = wiseType;
			_isSkipZero = isSkipZero;
			this.objItem = objItem;
			_fromDate = fromDate;
			_toDate = toDate;
			InitializeComponent();
			ActivatorProcess(true);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Production stock ("P") reads from the order database when common production is set;
			// everything else reads from the company database.
			if (_stockMaster.BS=="P" && Constant.IsCommonProd)
			{
				_database = new SQLiteUtil(Constant.OrderPath);
				
			}else
			{
				_database = new SQLiteUtil(Constant.CompanyPath);
			}
		
			
			
			// Reloading on every appearance refreshes the list each time the page comes back into
			// view.
			LoadData();

		}

		private async void LoadData()
		{
			try
			{
			ActivatorProcess(true);
			IEnumerable<StockItemModel> stockItem = null;
				// A party-wise row is broken out by quality and narrowed to its party code. A
				// quality-wise row is broken out by party and narrowed to its item name. Any other
				// type leaves stockItem null, so the next Where throws and the catch only hides
				// the indicator.
				if (_wiseType == Constant.ItemStockWiseType.PartyWise) {
					var item = await _database.GetItemStockListAsync(_stockMaster,
					_fromDate, _toDate, Constant.ItemStockWiseType.QltyWise, true);
					stockItem = item.Where(t => t.PartyCode == objItem.PartyCode);
				}
				else if (_wiseType == Constant.ItemStockWiseType.QltyWise) {
					var item = await _database.GetItemStockListAsync(_stockMaster,
					_fromDate, _toDate, Constant.ItemStockWiseType.PartyWise, true);
					stockItem = item.Where(t => t.ItemName == objItem.ItemName);
				}
					
			if (_isSkipZero)
			{

					// Keeps a row if either its closing count or its closing quantity is nonzero,
					// so a row with 0 nos and 0.00 qnty is hidden.
					lstStockItems.ItemsSource = stockItem.Where(t => t.ClosingNos != 0 || t.ClosingQnty != 0);
			}
			else
			{
					lstStockItems.ItemsSource = stockItem;
			}
			
          


			// Totals sum every matched row, including rows hidden by the zero filter. Counts print
			// as whole numbers and quantities with two decimals, so 12.5 shows as 12.50.
			Device.BeginInvokeOnMainThread(async () =>
				{
					totOpeningNos.Text = stockItem.Sum(t => t.OpeningNos).ToString();
					totOpeningQnty.Text = stockItem.Sum(t => t.OpeningQnty).ToString("0.00");
					totProdNos.Text = stockItem.Sum(t => t.ProdNos).ToString();
					totProdQnty.Text = stockItem.Sum(t => t.ProdQnty).ToString("0.00");
					totDespNos.Text = stockItem.Sum(t => t.DespNos).ToString();
					totDespQnty.Text = stockItem.Sum(t => t.DespQnty).ToString("0.00");
					totClosingNos.Text = stockItem.Sum(t => t.ClosingNos).ToString();
					totClosingQnty.Text = stockItem.Sum(t => t.ClosingQnty).ToString("0.00");
				});

			ActivatorProcess(false);
		}
		catch (Exception)
		{
			ActivatorProcess(false);
		}
	}

	/// <summary>
	/// Shows and starts, or hides and stops, the busy indicator in one call.
	/// </summary>
	public void ActivatorProcess(bool switchbtn)
	{
		ActivityIndi.IsVisible = switchbtn;
		ActivityIndi.IsRunning = switchbtn;
	}
	}



	
}
