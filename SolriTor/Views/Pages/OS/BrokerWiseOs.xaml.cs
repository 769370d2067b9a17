/*
 * Shows an outstanding-balance list for one report kind (broker, area, party group, collection
 * person or all parties) between two dates, loaded from the SQLite database of the current company
 * or, when the switch is on, of every company folder. UpdateAccount and Switcher_Toggled both
 * refill AllBroker, bind it to the list view, and total its balances into lblTotAmt. The search
 * bar filters AllBroker in memory on the field that matches the report kind. The bill picker
 * reloads through the same two paths, and a tapped row opens ReportPage with the page's current
 * switch, picker and date settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.OS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrokerWiseOs : ContentPage
    {
        /// <summary>
        /// Last loaded rows, kept so the search bar can filter them again without querying the
        /// database.
        /// </summary>
        private List<Party> AllBroker = new List<Party>();

        /// <summary>
        /// Replaced on every load, once per company path in the all-company loop.
        /// </summary>
        private SQLiteUtil _database;

        /// <summary>
        /// Picks both the grouping key used by the query and the field the search bar matches
        /// against.
        /// </summary>
        private readonly Constant.WiseReport WiseRpt;
        private readonly DateTime _fromDate;
        private readonly DateTime _toDate;

        public BrokerWiseOs(Constant.WiseReport Wise, DateTime fromDate, DateTime toDate)
        {
            WiseRpt = Wise;
            _fromDate = fromDate;
            _toDate = toDate;
            InitializeComponent();
            // Handlers are attached after InitializeComponent, because the named controls exist
            // only from then on.
            switcher.Toggled += Switcher_Toggled;
            DAccount.ItemTapped += LstAccount_ItemTapped;
            lblSwitch.Text = Constant.CurrentCompany;
            lblSwitch.TextColor = Color.White;
            // Sizes the list to the main page height less 100 units of space for the header
            // controls.
            DAccount.HeightRequest = Application.Current.MainPage.Height - 100;
            UpdateAccount();
        }

        private async void LstAccount_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var party = (Party)e.Item;
            // The overdue-only flag is true only when the picker sits on
            // Constant.OnlyOverDueIndex, and switcher.IsToggled tells the report whether it spans
            // every company.
            await Navigation.PushAsync(new ReportPage(party, Constant.SALDBN, switcher.IsToggled,
                _fromDate, _toDate, BillPicker.SelectedIndex == Constant.OnlyOverDueIndex, WiseRpt));
        }

        private async void Switcher_Toggled(object sender, ToggledEventArgs e)
        {
            // For the All report kind the switch does nothing, and the list shown stays as it is.
            if (WiseRpt == Constant.WiseReport.All) return;
            // Cleared before the branch, so no earlier result stays while the new one loads.
            AllBroker = new List<Party>();
            if (e.Value)
                lblSwitch.Text = "All Company";
            else
            {
                lblSwitch.Text = Constant.CurrentCompany;
                UpdateAccount();
            }

            if (e.Value && Directory.Exists(Constant.SelFolderPath))
            {
                ActivatorProcess(true);
                // Each load gathers its rows in a list of its own, so loads that overlap do not
                // add to one another.
                var loaded = new List<Party>();
                foreach (var compPath in Constant.GetAllCompanyPath())
                {
                    _database = new SQLiteUtil(compPath);
                    // Each company is queried with the same search text, overdue flag, report kind
                    // and dates, so all result rows line up for grouping.
                    var brokers = await _database.GetBrokerOSAsync(compPath, Constant.DebtorType, Constant.SALDBN,
                        txtSearch.Text, BillPicker.SelectedIndex == Constant.OnlyOverDueIndex, WiseRpt, _fromDate, _toDate);
                    loaded.AddRange(brokers);
                }

                // Rows from different companies that share a WiseName merge into one row. The row
                // keeps the first row's details, sums the balances and joins the company paths
                // with "|". For example, broker rows of 100 and 250 from two companies become one
                // row of 350 whose CompPath is "pathA|pathB".
                AllBroker = (from t in loaded
                             group t by t.WiseName into g
                             select new Party
                             {
                                 Code = g.Key,
                                 BrokerName = g.FirstOrDefault()?.BrokerName,
                                 GroupWise = (int)WiseRpt,
                                 CollPerson = g.FirstOrDefault()?.CollPerson,
                                 Area = g.FirstOrDefault()?.Area,
                                 PartyGroup = g.FirstOrDefault()?.PartyGroup,
                                 PartyName = g.FirstOrDefault()?.PartyName,
                                 Address = g.FirstOrDefault()?.Address,
                                 Balance = g.Sum(x => x.Balance),
                                 PhoneNum = g.FirstOrDefault()?.PhoneNum,
                                 OwnerName = g.FirstOrDefault()?.OwnerName,
                                 Gstin = g.FirstOrDefault()?.Gstin,
                                 State = g.FirstOrDefault()?.State,
                                 CDType = g.FirstOrDefault()?.CDType,
                                 DisplayPartyName = g.FirstOrDefault()?.DisplayPartyName,
                                 CompanyName = g.FirstOrDefault()?.CompanyName,
                                 CompPath = string.Join("|", g.Select(x => x.CompPath)),
                             }).ToList();
                DAccount.ItemsSource = AllBroker;
                // The sum is formatted as currency with the hi-IN culture, so it shows that
                // culture's currency symbol and digit grouping.
                lblTotAmt.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", AllBroker.Sum(t => t.Balance));
                ActivatorProcess(false);
            }
            else
            {
                UpdateAccount();
            }
        }

        private async void UpdateAccount()
        {
            ActivatorProcess(true);
            _database = new SQLiteUtil(Constant.CompanyPath);
            // The awaited query lets the indicator turn on before the rows arrive and off once
            // they are bound. Callers do not wait for it, because the method is async void.
            AllBroker = await _database.GetBrokerOSAsync(Constant.CompanyPath, Constant.DebtorType, Constant.SALDBN,
                txtSearch.Text, BillPicker.SelectedIndex == Constant.OnlyOverDueIndex, WiseRpt, _fromDate, _toDate);
            DAccount.ItemsSource = AllBroker;
            lblTotAmt.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", AllBroker.Sum(t => t.Balance));
            ActivatorProcess(false);
        }


        public void ActivatorProcess(bool switchbtn)
        {
            // The same flag both shows and spins the indicator, so it is never visible while idle.
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }

        private async void CallButton_Clicked(object sender, EventArgs e)
        {
            // Finds the child named "phonenum" inside the StackLayout that holds the tapped image,
            // so every list row dials its own number.
            Entry phone = (Entry)((StackLayout)((Image)sender).Parent).Children.Select(t => t.FindByName("phonenum")).FirstOrDefault();

            if (string.IsNullOrWhiteSpace(phone.Text))
            {
                await DisplayAlert("Error", "No phone number", "Ok");
            }
            else
            {
                // A tel: URI hands the number to the platform dialer.
                await Launcher.OpenAsync(new Uri(string.Format("tel:{0}", phone.Text)));
            }
        }

        private void DebitSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Empty text brings back the full list sorted by party name, whatever the report
                // kind.
                DAccount.ItemsSource = AllBroker.OrderBy(t => t.PartyName);
            }
            else
            {
                if (WiseRpt == Constant.WiseReport.All)
                {
                    // The match is a case-insensitive substring test, done by lower-casing both
                    // sides. Rows whose field is null drop out, and the results are sorted by the
                    // field that was matched. Any report kind not handled below leaves the list
                    // unchanged.
                    DAccount.ItemsSource = AllBroker.Where(o =>
                        o.PartyName != null && o.PartyName.ToLower().Contains(e.NewTextValue.ToLower()))
                        .OrderBy(o => o.PartyName);
                }
                else if (WiseRpt == Constant.WiseReport.BrokerWise)
                {
                    DAccount.ItemsSource = AllBroker.Where(o =>
                        o.BrokerName != null && o.BrokerName.ToLower().Contains(e.NewTextValue.ToLower()))
                        .OrderBy(o => o.BrokerName);
                }
                else if (WiseRpt == Constant.WiseReport.AreaWise)
                {
                    DAccount.ItemsSource = AllBroker.Where(o =>
                        o.Area != null && o.Area.ToLower().Contains(e.NewTextValue.ToLower())).OrderBy(o => o.Area);
                }
                else if (WiseRpt == Constant.WiseReport.PaeryGroupWise)
                {
                    DAccount.ItemsSource = AllBroker.Where(o => o.PartyGroup != null && o.PartyGroup.ToLower()
                        .Contains(e.NewTextValue.ToLower())).OrderBy(o => o.PartyGroup);
                }
                else if (WiseRpt == Constant.WiseReport.CollPersonWise)
                {
                    DAccount.ItemsSource = AllBroker
                        .Where(o => o.CollPerson != null &&
                                    o.CollPerson.ToLower().Contains(e.NewTextValue.ToLower()))
                        .OrderBy(o => o.CollPerson);
                }
            }
        }

        /// <summary>
        /// Reloads every company while the all-company switch is on, else the current company.
        /// </summary>
        private void BillPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A true event is built by hand so the all-company branch runs again with the new
            // picker value.
            if (switcher.IsToggled) Switcher_Toggled(switcher, new ToggledEventArgs(true));
            else UpdateAccount();
        }
    }
}
