/*
 * Lists the current company's challans from its SQLite database for a date range, with the total
 * Nos and quantity, and filters them by a search text. Choosing a period, or changing either date,
 * reloads the challans from the database into a kept copy. A search filters that copy in memory
 * without querying again. Show always replaces the list and both totals together.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using SolriTor.Views.Pages.SalPur;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SolriTor.ViewModels
{
    /// <summary>
    /// Challans of the current company for the chosen period, with their count and quantity.
    /// </summary>
    public class ChallanViewModel : BaseViewModel
    {
        SQLiteUtil _database;
        /// <summary>
        /// Starts at -1 so that the constructor's assignment of 2 is seen as a change by
        /// SetProperty, which runs the first load.
        /// </summary>
        int _selectedPeriodIndex = -1;
        DateTime _fromDate = DateTime.Today;
        DateTime _toDate = DateTime.Today;
        string _Nos;
        string _TQnty;
        List<Challan> _lvItemSource = new List<Challan>();
        /// <summary>
        /// Holds the full result of the last load. Search always filters this copy, not the shown
        /// list, so clearing the text brings every challan back.
        /// </summary>
        List<Challan> _lvItemSourceClone = new List<Challan>();
        public INavigation Navigation { get; set; }
        public Command<ItemTappedEventArgs> ItemTappedCommand { get; }
        public Command<string> SearchPerformCommand { get; }

        public ChallanViewModel(INavigation navigation)
        {
            Navigation = navigation;
            _database = new SQLiteUtil(Constant.CompanyPath);
            ItemTappedCommand = new Command<ItemTappedEventArgs>(async e => await Navigation.PushAsync(new ChallanDetailPage((Challan)e.Item)));
            SearchPerformCommand = new Command<string>(Search);
            // Assigning through the property sets both dates from period 2 and starts the first
            // load.
            SelectedPeriodIndex = 2;
        }

        /// <summary>
        /// Picking a period sets both dates from it and reloads once.
        /// </summary>
        public int SelectedPeriodIndex
        {
            get { return _selectedPeriodIndex; }
            set
            {
                if (!SetProperty(ref _selectedPeriodIndex, value))
                    return;
                // Writes the date fields directly instead of through FromDate and ToDate, so their
                // setters' loads don't run and there is one reload instead of three. The change
                // notifications are therefore raised by hand.
                FunAction.GetDateRange(value, ref _fromDate, ref _toDate);
                OnPropertyChanged(nameof(FromDate));
                OnPropertyChanged(nameof(ToDate));
                LoadData();
            }
        }

        public DateTime FromDate
        {
            get { return _fromDate; }
            // A date set by hand leaves SelectedPeriodIndex unchanged.
            set { if (SetProperty(ref _fromDate, value)) LoadData(); }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set { if (SetProperty(ref _toDate, value)) LoadData(); }
        }

        public string Nos
        {
            get { return _Nos; }
            set { SetProperty(ref _Nos, value); }
        }

        public string TQnty
        {
            get { return _TQnty; }
            set { SetProperty(ref _TQnty, value); }
        }

        public List<Challan> LVItemSource
        {
            get { return _lvItemSource; }
            set { SetProperty(ref _lvItemSource, value); }
        }

        /// <summary>
        /// Dates are passed without their time part. The whole new result is shown, so a search
        /// text entered earlier is not applied again after a reload.
        /// </summary>
        async void LoadData()
        {
            _lvItemSourceClone = await _database.GetChnReportChnNoWiseAsync(FromDate.Date, ToDate.Date, Constant.CompanyPath);
            Show(_lvItemSourceClone);
        }

        void Search(string text)
        {
            // The text is trimmed, and blank text shows everything. Party names match anywhere,
            // ignoring case, for example "ab" matches "Cab Co". Challan numbers use a
            // case-sensitive Contains.
            Show(string.IsNullOrWhiteSpace(text) ? _lvItemSourceClone
                : _lvItemSourceClone.Where(t => (t.PartyName ?? "").IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0 || (t.ChnNo ?? "").Contains(text.Trim())).ToList());
        }

        void Show(List<Challan> challans)
        {
            LVItemSource = challans;
            // Totals count only the shown challans, so a search changes them too. The quantity
            // shows two decimals, for example 12.5 becomes "12.50".
            Nos = challans.Sum(t => t.Nos).ToString();
            TQnty = challans.Sum(t => t.Quantity).ToString("0.00");
        }
    }
}
