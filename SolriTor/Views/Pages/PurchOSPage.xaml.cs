/*
 * Shows creditor parties with outstanding balances, loaded from SQLite company databases, in a
 * searchable list with a formatted total. With the switch off it loads only the current company.
 * With it on, and the folder present, it loads every company and merges rows that share a party
 * code into one row with a summed balance. AllParty keeps the last loaded set, and the search bar
 * filters it. Changing the bill picker reloads in the current mode. Tapping a row opens the
 * party's invoices with the same dates, mode and overdue flag.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SolriTor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchOSPage : ContentPage
    {
        /// <summary>
        /// Unfiltered result of the latest load; the search filter and total both read from it, and
        /// each load replaces it.
        /// </summary>
        List<Party> AllParty = new List<Party>();
        private SQLiteUtil _database;
        /// <summary>
        /// The date range runs from FunAction.WorldStartDate to today and is never changed here, so
        /// every load and the invoice page see the same range.
        /// </summary>
        private DateTime _fromDate = FunAction.WorldStartDate;
        private DateTime _toDate = DateTime.Today;
        public PurchOSPage()
        {
            InitializeComponent();
            switcher.Toggled += Switcher_Toggled;
            DAccount.ItemTapped += LstAccount_ItemTapped;
            lblSwitch.Text = Constant.CurrentCompany;
            lblSwitch.TextColor = Color.White;
            // The list height is set once from the main page height at construction and does not
            // follow later size changes.
            DAccount.HeightRequest = Application.Current.MainPage.Height - 100;
            UpdateAccount();
        }

        /// <summary>
        /// Also called by BillPicker_SelectedIndexChanged with made-up args whose value is true, to
        /// reload all companies.
        /// </summary>
        private async void Switcher_Toggled(object sender, ToggledEventArgs e)
        {
            // The list is reset before loading, so no earlier result stays while the new one
            // loads.
            AllParty = new List<Party>();
            // If the company folder is missing, a switch turned on still falls through to the
            // single-company load.
            if (e.Value && Directory.Exists(Constant.SelFolderPath))
            {
                lblSwitch.Text = "All Company";
                ActivatorProcess(true);
                // Each load gathers its rows in a list of its own, so loads that overlap do not
                // add to one another.
                var loaded = new List<Party>();
                foreach (string compPath in Constant.GetAllCompanyPath())
                {
                    // A new connection is opened for each company path, so _database is left on
                    // the last company after the loop.
                    _database = new SQLiteUtil(compPath);
                    // Index 1 of the picker is "Over Due", as in the single-company load.
                    var result = await _database.GetPartyOSAsync(compPath, Constant.CreditorType, _fromDate, _toDate, Constant.PURCDN, "", BillPicker.SelectedIndex == Constant.OnlyOverDueIndex);
                    loaded.AddRange(result);
                }
                // Sorting by name before grouping makes each group's first row its alphabetically
                // first entry and keeps the groups in name order, so the merged list needs no sort
                // before display. Example: code A1 with balances 100 in p1 and 50 in p2 becomes
                // one row with balance 150 and CompPath "p1|p2".
                AllParty = loaded.OrderBy(t => t.PartyName).GroupBy(t => t.Code)
                                    .Select(t => new Party
                                    {
                                        Code = t.Key,
                                        PartyName = t.FirstOrDefault().PartyName,
                                        Address = t.FirstOrDefault().Address,
                                        Balance = t.Sum(x => x.Balance),
                                        PhoneNum = t.FirstOrDefault().PhoneNum,
                                        OwnerName = t.FirstOrDefault().OwnerName,
                                        Gstin = t.FirstOrDefault().Gstin,
                                        State = t.FirstOrDefault().State,
                                        CDType = t.FirstOrDefault().CDType,
                                        DisplayPartyName = t.FirstOrDefault().DisplayPartyName,
                                        CompanyName = t.FirstOrDefault().CompanyName,
                                        CompPath = string.Join("|", t.Select(x => x.CompPath))
                                    })
                                    .ToList();
                DAccount.ItemsSource = AllParty;
                // The total is formatted as currency with the hi-IN culture, the same as in the
                // single-company load.
                lblTotAmt.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", AllParty.Sum(t => t.Balance));
                ActivatorProcess(false);
            }
            else
            {
                lblSwitch.Text = Constant.CurrentCompany;
                UpdateAccount();
            }
        }
        private async void UpdateAccount()
        {
            ActivatorProcess(true);
            _database = new SQLiteUtil(Constant.CompanyPath);
            AllParty = await _database.GetPartyOSAsync(Constant.CompanyPath, Constant.CreditorType, _fromDate, _toDate, Constant.PURCDN, "", BillPicker.SelectedIndex == Constant.OnlyOverDueIndex);
            // Only the displayed sequence is sorted; AllParty stays in the order the query
            // returned.
            DAccount.ItemsSource = AllParty.OrderBy(t => t.PartyName);
            lblTotAmt.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", AllParty.Sum(t => t.Balance));
            ActivatorProcess(false);
        }

        async void LstAccount_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var party = (Party)e.Item;
            // The switch state is passed so the invoice page can tell whether the party row is a
            // merged one.
            await Navigation.PushAsync(new PartyInvoicePage(party, Constant.PURCDN, switcher.IsToggled, _fromDate, _toDate, BillPicker.SelectedIndex == Constant.OnlyOverDueIndex));
        }

        async void CallButton_Clicked(object sender, EventArgs e)
        {
            // Reads the phone number from the element named phonenum, looked up through the tapped
            // image's parent layout.
            var phoneEntry = (Entry)((StackLayout)((Image)sender).Parent).Children.Select(t => t.FindByName("phonenum")).FirstOrDefault();
            if (String.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await DisplayAlert("Error", "No phone number", "Ok");

            }
            else
            {
                // Hands a tel: URI to the system launcher, which opens the dialer if one is
                // available.
                await Launcher.TryOpenAsync(new Uri(string.Format("tel:{0}", phoneEntry.Text)));

            }
        }
        async void WapButton_Clicked(object sender, EventArgs e)
        {
            var phoneEntry = (Entry)((StackLayout)((Image)sender).Parent).Children.Select(t => t.FindByName("phonenum")).FirstOrDefault();
            if (String.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await DisplayAlert("Error", "No phone number", "Ok");

            }
            else
            {
                // If the chat with this number cannot be opened, OpenEmpty is called with the same
                // greeting.
                if (!OpenWhatsApp.Open(phoneEntry.Text, "Hello,"))
                {
                    OpenWhatsApp.OpenEmpty("Hello,");
                }

            }

        }

        private void DebitSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filters AllParty by name or address, ignoring case; for example "ram" matches
            // "Ramesh". Empty text shows the full list sorted by name.
            if (string.IsNullOrEmpty(e.NewTextValue))
                DAccount.ItemsSource = AllParty.OrderBy(t => t.PartyName);
            else
                DAccount.ItemsSource = AllParty.Where(x => x.PartyName.ToLower().Contains(e.NewTextValue.ToLower()) ||
                                                     x.Address.ToLower().Contains(e.NewTextValue.ToLower()))
                                                    .OrderBy(t => t.PartyName);

        }
        /// <summary>
        /// True shows and spins the loading indicator and false hides it; each load calls it before
        /// and after its work.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            indi.IsVisible = switchbtn;
            indi.IsRunning = switchbtn;
        }

        private void BillPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads in the current mode so the overdue-only choice applies at once.
            if (switcher.IsToggled) Switcher_Toggled(switcher, new ToggledEventArgs(true));
            else UpdateAccount();
        }
    }
}
