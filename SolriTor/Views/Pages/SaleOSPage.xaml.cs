using System.Linq;

namespace SolriTor.Views.Pages {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SaleOSPage : global::Xamarin.Forms.ContentPage {
        private global::System.Collections.Generic.List<global::SolriTor.Models.SQLite.Party> AllParty;
        private global::SolriTor.Utility.SQLiteUtil _database;
        private global::System.DateTime _fromDate;
        private global::System.DateTime _toDate;
        private bool isLoaded;
		
		public SaleOSPage(global::System.DateTime fromDate, global::System.DateTime toDate)
		{
			this.AllParty = new global::System.Collections.Generic.List<global::SolriTor.Models.SQLite.Party>();
			this._fromDate = fromDate;
			this._toDate = toDate;
			InitializeComponent();
            this.switcher.Toggled += this.Switcher_Toggled;
            this.DAccount.ItemTapped += this.LstAccount_ItemTapped;
            this.lblSwitch.Text = global::SolriTor.Utility.Constant.CurrentCompany;
            this.lblSwitch.TextColor = global::Xamarin.Forms.Color.White;
            // The list height is taken from the main page once, at construction time.
            this.DAccount.HeightRequest = global::Xamarin.Forms.Application.Current.MainPage.Height - 100;
            this.ActivatorProcess(true);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The list loads once per page instance, so coming back from the invoice page keeps
            // the current list, filter and search instead of querying again.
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
                global::System.Collections.Generic.List<global::SolriTor.Models.SQLite.Party> loaded = new global::System.Collections.Generic.List<global::SolriTor.Models.SQLite.Party>();
                // The mode is decided by the label text, not by the switch. If the company folder
                // is missing, the switch can be on while the label still shows the current
                // company.
                bool flag = this.lblSwitch.Text == "All Company";
                if (flag)
                {
                    global::System.Collections.Generic.IEnumerable<string> allCompanyPath = global::SolriTor.Utility.Constant.GetAllCompanyPath();
                    foreach (string current in allCompanyPath)
                    {
                        this._database = new global::SolriTor.Utility.SQLiteUtil(current);
                        // Picker index 1 is "Over Due", and the search text is also passed to the
                        // query here.
                        global::System.Collections.Generic.List<global::SolriTor.Models.SQLite.Party> list = await this._database.GetPartyOSAsync(current, global::SolriTor.Utility.Constant.DebtorType, this._fromDate, this._toDate, global::SolriTor.Utility.Constant.SALDBN, this.txtSearch.Text, this.BillPicker.SelectedIndex == 1);
                        loaded.AddRange(list);
                    }
                    // In all-company mode one customer can appear once per company, so rows are
                    // merged by Code. Balance is the sum across companies, and CompPath joins
                    // every source path with "|": paths "A" and "B" give "A|B". All other fields
                    // come from the first row in the group, so the name and address shown are
                    // those of whichever company was read first.
                    this.AllParty = (from t in (from t in loaded
                                                group t by t.Code)
                                     select new global::SolriTor.Models.SQLite.Party
                                     {
                                         Code = t.Key,
                                         PartyName = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().PartyName,
                                         Address = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().Address,
                                         Balance = t.Sum((global::SolriTor.Models.SQLite.Party x) => x.Balance),
                                         PhoneNum = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().PhoneNum,
                                         OwnerName = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().OwnerName,
                                         Gstin = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().Gstin,
                                         State = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().State,
                                         CDType = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().CDType,
                                         DisplayPartyName = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().DisplayPartyName,
                                         CompanyName = t.FirstOrDefault<global::SolriTor.Models.SQLite.Party>().CompanyName,
                                         CompPath = string.Join("|", from x in t
                                                                     select x.CompPath)
                                     }).ToList<global::SolriTor.Models.SQLite.Party>();
                }
                else
                {
                    this._database = new global::SolriTor.Utility.SQLiteUtil(global::SolriTor.Utility.Constant.CompanyPath);
                    global::System.Collections.Generic.List<global::SolriTor.Models.SQLite.Party> list2 = await this._database.GetPartyOSAsync(global::SolriTor.Utility.Constant.CompanyPath, global::SolriTor.Utility.Constant.DebtorType, this._fromDate, this._toDate, global::SolriTor.Utility.Constant.SALDBN, this.txtSearch.Text, this.BillPicker.SelectedIndex == 1);
                    this.AllParty = list2;
                }
                this.DAccount.ItemsSource = from t in this.AllParty
                                            orderby t.PartyName
                                            select t;
                // The "hi-IN" culture gives Indian currency formatting, so 123456.5 is shown as
                // ₹1,23,456.50. The total covers every loaded row, not only those matching the
                // search box.
                this.lblTotAmt.Text = string.Format(new global::System.Globalization.CultureInfo("hi-IN"), "{0:c}", this.AllParty.Sum((global::SolriTor.Models.SQLite.Party t) => t.Balance));
                this.ActivatorProcess(false);
            }
            catch (global::System.Exception)
            {
                this.ActivatorProcess(false);
            }
        }

        private void Switcher_Toggled(object sender, global::Xamarin.Forms.ToggledEventArgs e)
        {
            this.AllParty = new global::System.Collections.Generic.List<global::SolriTor.Models.SQLite.Party>();
            // Merged mode is entered only when the selected folder exists. Otherwise the page
            // falls back to the current company even though the toggle is on.
            if (e.Value && global::System.IO.Directory.Exists(global::SolriTor.Utility.Constant.SelFolderPath))
            {
                this.ActivatorProcess(true);
                this.lblSwitch.Text = "All Company";
                this.UpdateAccount();
                return;
            }
            this.lblSwitch.Text = global::SolriTor.Utility.Constant.CurrentCompany;
            this.UpdateAccount();
        }

        private async void LstAccount_ItemTapped(object sender, global::Xamarin.Forms.ItemTappedEventArgs e)
        {
            global::SolriTor.Models.SQLite.Party party = (global::SolriTor.Models.SQLite.Party)e.Item;
            // The switch state and the overdue flag are passed on so the invoice page can work in
            // the same mode. A merged row carries the "|"-joined paths in CompPath.
            await this.Navigation.PushAsync(new global::SolriTor.Views.Pages.PartyInvoicePage(party, global::SolriTor.Utility.Constant.SALDBN, this.switcher.IsToggled, this._fromDate, this._toDate, this.BillPicker.SelectedIndex == 1));
        }

        private async void CallButton_Clicked(object sender, global::System.EventArgs e)
        {
            // Each row template holds a hidden "phonenum" Entry next to the tapped image. The
            // number is read from that sibling rather than from the bound item.
            global::Xamarin.Forms.Entry phoneEntry = (global::Xamarin.Forms.Entry)(from t in ((global::Xamarin.Forms.StackLayout)((global::Xamarin.Forms.Image)sender).Parent).Children select (object)t.FindByName("phonenum")).FirstOrDefault<object>();

            if (string.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await this.DisplayAlert("Error", "No phone number", "Ok");
            }
            else
            {
                await global::Xamarin.Essentials.Launcher.TryOpenAsync(new global::System.Uri(string.Format("tel:{0}", phoneEntry.Text)));
            }
        }

        private async void WapButton_Clicked(object sender, global::System.EventArgs e)
        {
            global::Xamarin.Forms.Entry phoneEntry = (global::Xamarin.Forms.Entry)(from t in ((global::Xamarin.Forms.StackLayout)((global::Xamarin.Forms.Image)sender).Parent).Children select (object)t.FindByName("phonenum")).FirstOrDefault<object>();

            if (string.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await this.DisplayAlert("Error", "No phone number", "Ok");
            }
            else if (!global::SolriTor.Utility.OpenWhatsApp.Open(phoneEntry.Text, "Hello,"))
            {
                global::SolriTor.Utility.OpenWhatsApp.OpenEmpty("Hello Sir,\n");
            }
        }

        private void DebitSearchBar_TextChanged(object sender, global::Xamarin.Forms.TextChangedEventArgs e)
        {
            // Typing only filters the rows already loaded, in memory. It matches name or address
            // without regard to case, and an empty box restores the full list sorted by name.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                this.DAccount.ItemsSource = from t in this.AllParty
                                            orderby t.PartyName
                                            select t;
                return;
            }
            this.DAccount.ItemsSource = from t in (from x in this.AllParty
                                                   where x.PartyName.ToLower().Contains(e.NewTextValue.ToLower()) || x.Address.ToLower().Contains(e.NewTextValue.ToLower())
                                                   orderby x.PartyName
                                                   select x)
                                        orderby t.PartyName
                                        select t;
        }

        public void ActivatorProcess(bool switchbtn)
        {
            this.indi.IsVisible = switchbtn;
            this.indi.IsRunning = switchbtn;
        }

        private void BillPicker_SelectedIndexChanged(object sender, global::System.EventArgs e)
        {
            // The picker's SelectedIndex is set in XAML, so this handler can fire while the page
            // is being built. Loading is left to OnAppearing until the first load has run.
            if (!this.isLoaded)
            {
                return;
            }
            this.UpdateAccount();
        }

        public async void pdfBtn_Clicked(object sender, global::System.EventArgs e)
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
