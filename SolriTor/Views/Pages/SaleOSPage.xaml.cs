/*
 * Lists debtor parties with outstanding sale balances for a date range, for either the current
 * company or every company database, and shows their summed total. The constructor wires the
 * switch and list-tap handlers and shows the busy indicator. OnAppearing runs the first load once.
 * After that, the switch and the bill picker reload through UpdateAccount, while the search bar
 * only filters the rows already in AllParty. Tapping a row opens that party's invoice page with
 * the same dates, scope and overdue choice.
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

namespace SolriTor.Views.Pages {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaleOSPage : ContentPage {
        /// <summary>
        /// Rows from the latest completed load; the search filter reads from here instead of
        /// querying again.
        /// </summary>
        private List<Party> AllParty;
        private SQLiteUtil _database;
        private DateTime _fromDate;
        private DateTime _toDate;
        /// <summary>
        /// Set after the first load in OnAppearing; until then picker changes and the PDF button
        /// return at once, so a picker event during page setup starts no load.
        /// </summary>
        private bool isLoaded;
		
		public SaleOSPage(DateTime fromDate, DateTime toDate)
		{
			this.AllParty = new List<Party>();
			this._fromDate = fromDate;
			this._toDate = toDate;
			InitializeComponent();
            this.switcher.Toggled += this.Switcher_Toggled;
            this.DAccount.ItemTapped += this.LstAccount_ItemTapped;
            this.lblSwitch.Text = Constant.CurrentCompany;
            this.lblSwitch.TextColor = Color.White;
            // Height is taken from the main page once, at construction, less 100.
            this.DAccount.HeightRequest = Application.Current.MainPage.Height - 100;
            // The indicator stays on until OnAppearing's first load ends.
            this.ActivatorProcess(true);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing fires again when the invoice page is popped; the flag keeps the current
            // list instead of loading it again.
            if (this.isLoaded)
            {
                return;
            }
            this.UpdateAccount();
            this.isLoaded = true;
        }

        /// <summary>
        /// This is async void, so it runs fire-and-forget from handlers. A toggle or picker change
        /// while a load is running starts a second load, which gathers its rows in a list of its
        /// own.
        /// </summary>
        private async void UpdateAccount()
        {
            try
            {
                this.ActivatorProcess(true);
                List<Party> loaded = new List<Party>();
                // The label text doubles as the mode: Switcher_Toggled sets it to "All Company" or
                // to the current company name.
                if (this.lblSwitch.Text == "All Company")
                {
                    IEnumerable<string> allCompanyPath = Constant.GetAllCompanyPath();
                    foreach (string current in allCompanyPath)
                    {
                        // Each company path gets its own SQLiteUtil, so after the loop _database
                        // refers to the last path.
                        this._database = new SQLiteUtil(current);
                        List<Party> list = await this._database.GetPartyOSAsync(current, Constant.DebtorType, this._fromDate, this._toDate, Constant.SALDBN, this.txtSearch.Text, this.BillPicker.SelectedIndex == Constant.OnlyOverDueIndex);
                        loaded.AddRange(list);
                    }
                    // Rows are merged by party Code. Balances are summed, CompPath values are
                    // joined with "|", and every other field comes from the group's first row. For
                    // example, code A with 500 in one company and 300 in another becomes one row
                    // of 800 carrying both paths.
                    this.AllParty = (from t in (from t in loaded
                                                group t by t.Code)
                                     select new Party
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
                                         CompPath = string.Join("|", from x in t
                                                                     select x.CompPath)
                                     }).ToList();
                }
                else
                {
                    this._database = new SQLiteUtil(Constant.CompanyPath);
                    this.AllParty = await this._database.GetPartyOSAsync(Constant.CompanyPath, Constant.DebtorType, this._fromDate, this._toDate, Constant.SALDBN, this.txtSearch.Text, this.BillPicker.SelectedIndex == Constant.OnlyOverDueIndex);
                }
                this.DAccount.ItemsSource = from t in this.AllParty
                                            orderby t.PartyName
                                            select t;
                // The hi-IN culture formats the total in rupees with Indian digit grouping, e.g.
                // ₹1,23,456.00.
                this.lblTotAmt.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", this.AllParty.Sum(t => t.Balance));
                this.ActivatorProcess(false);
            }
            catch (Exception)
            {
                // On any failure only the indicator is hidden; the list source and total label
                // keep their previous values.
                this.ActivatorProcess(false);
            }
        }

        private void Switcher_Toggled(object sender, ToggledEventArgs e)
        {
            // Clearing first means a search typed while the reload runs finds no rows from the
            // previous mode.
            this.AllParty = new List<Party>();
            // All-company mode needs the folder to exist; with the switch on but no folder, the
            // page loads the current company.
            if (e.Value && Directory.Exists(Constant.SelFolderPath))
            {
                this.ActivatorProcess(true);
                this.lblSwitch.Text = "All Company";
                this.UpdateAccount();
                return;
            }
            this.lblSwitch.Text = Constant.CurrentCompany;
            this.UpdateAccount();
        }

        private async void LstAccount_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Party party = (Party)e.Item;
            // The switch state, dates and overdue choice are passed on, so the invoice page
            // queries the same scope as this list.
            await this.Navigation.PushAsync(new PartyInvoicePage(party, Constant.SALDBN, this.switcher.IsToggled, this._fromDate, this._toDate, this.BillPicker.SelectedIndex == Constant.OnlyOverDueIndex));
        }

        private async void CallButton_Clicked(object sender, EventArgs e)
        {
            // Looks up the element named phonenum through the children of the tapped image's
            // parent StackLayout and takes the first result.
            Entry phoneEntry = (Entry)(from t in ((StackLayout)((Image)sender).Parent).Children select t.FindByName("phonenum")).FirstOrDefault();

            if (string.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await this.DisplayAlert("Error", "No phone number", "Ok");
            }
            else
            {
                // TryOpenAsync returns false instead of throwing when no app can handle the tel:
                // URI, and that result is ignored here.
                await Launcher.TryOpenAsync(new Uri(string.Format("tel:{0}", phoneEntry.Text)));
            }
        }

        private async void WapButton_Clicked(object sender, EventArgs e)
        {
            Entry phoneEntry = (Entry)(from t in ((StackLayout)((Image)sender).Parent).Children select t.FindByName("phonenum")).FirstOrDefault();

            if (string.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await this.DisplayAlert("Error", "No phone number", "Ok");
            }
            else if (!OpenWhatsApp.Open(phoneEntry.Text, "Hello,"))
            {
                OpenWhatsApp.OpenEmpty("Hello Sir,\n");
            }
        }

        private void DebitSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // An empty search restores the full loaded list, sorted by party name.
                this.DAccount.ItemsSource = from t in this.AllParty
                                            orderby t.PartyName
                                            select t;
                return;
            }
            // Matches the text case-insensitively against party name or address, working only on
            // rows already loaded.
            this.DAccount.ItemsSource = from t in (from x in this.AllParty
                                                   where x.PartyName.ToLower().Contains(e.NewTextValue.ToLower()) || x.Address.ToLower().Contains(e.NewTextValue.ToLower())
                                                   orderby x.PartyName
                                                   select x)
                                        orderby t.PartyName
                                        select t;
        }

        /// <summary>
        /// Shows and spins the busy indicator, or hides and stops it, in one call.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            this.indi.IsVisible = switchbtn;
            this.indi.IsRunning = switchbtn;
        }

        private void BillPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.isLoaded)
            {
                return;
            }
            this.UpdateAccount();
        }

        public async void pdfBtn_Clicked(object sender, EventArgs e)
        {
            if (!this.isLoaded)
            {
                return;
            }
            this.ActivatorProcess(true);
            this.ActivatorProcess(false);
        }
    }
}
