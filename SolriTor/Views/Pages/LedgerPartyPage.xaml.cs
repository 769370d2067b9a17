/*
 * Shows a searchable list of ledger parties from the company SQLite database for one ledger type,
 * with an optional filter that hides zero balances. The first load and every search keystroke
 * replace the cached list, then rebind it through the same filter step. Tapping a party opens the
 * cash/bank ledger page or the general ledger page, and a row's call icon dials the number in that
 * row's phone entry.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using static SolriTor.Utility.Constant;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LedgerPartyPage : ContentPage
    {
        SQLiteUtil database;
        LedgerType LGoption;
        List<Party> _datasource;
        public LedgerPartyPage(LedgerType LGoption)
        {
            InitializeComponent();
            this.LGoption = LGoption;
            database = new SQLiteUtil(Constant.CompanyPath);
            // Sizes the list from the main page height minus 120, so Application.Current.MainPage
            // must already be set when this page is built.
            lstAccount.HeightRequest = Application.Current.MainPage.Height - 120;
            lstAccount.ItemTapped += LstAccount_ItemTapped;
            InitLoad();
        }

        private async void LstAccount_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var party = e.Item as Party;
            if (party != null)
            {
                if(LGoption == LedgerType.LGCashBank)
                {
                    await Navigation.PushAsync(new Ledger.LedgerCBPage(party) { Title = "Ledger : " + party.DisplayPartyName });
                }
                else
                {
                    await Navigation.PushAsync(new LedgerPage(party) { Title = "Ledger : " + party.DisplayPartyName });
                }
               
            }
        }

        public async void InitLoad()
        {
            ActivatorProcess(true);
            _datasource = await database.GetLedgerPartyAsync(LGoption, "");
            BindListView();
            ActivatorProcess(false);
        }

        private void BindListView()
        {
            if (chkSkipZero.IsChecked)
            {
                // Filters the cached list without querying the database, so toggling the checkbox
                // is cheap; for example, balances 0, 5 and -3 leave the 5 and -3 parties shown.
                lstAccount.ItemsSource = _datasource.Where(t => !(t.Balance == 0));
            }
            else
            {
                lstAccount.ItemsSource = _datasource;
            }
            
        }
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ActivatorProcess(true);
            // Empties the list while the query runs so that rows from the previous search are not
            // shown.
            this.lstAccount.ItemsSource = null;
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                _datasource = await database.GetLedgerPartyAsync(LGoption, "");
            }
            else
            {
                // Search text is lowercased before the query, and empty text falls back to the
                // same "" query used at first load.
                _datasource = await database.GetLedgerPartyAsync(LGoption, e.NewTextValue.ToLower());
            }
            BindListView();
            ActivatorProcess(false);
        }

        private async void CallButton_Clicked(object sender, EventArgs e)
        {
            // Goes from the tapped image up to its parent Grid and casts the name lookup made from
            // the grid's first child to Entry, so the image must sit directly in that grid.
            var phonenum = (Entry)((Grid)((Image)sender).Parent).Children.Select(t => t.FindByName("phonenum")).FirstOrDefault();
            if (string.IsNullOrWhiteSpace(phonenum.Text))
            {
                await DisplayAlert("Error", "No phone number", "Ok");
            }
            else
            {
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri(string.Format("tel:{0}", phonenum.Text)));
            }
           
        }

        private void chkSkipZero_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            BindListView();
        }

        /// <summary>
        /// Shows and spins the indicator when true and hides it when false, and each load is
        /// wrapped between the two calls.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }
    }
}
