/*
 * Shows a searchable contact list from a local SQLite store and lets the user call, text, WhatsApp
 * or share a contact. The constructor opens the database at the company path, and every appearance
 * reloads all contacts into lstAccount and caches them in lstContact. The search bar swaps the
 * list source for a filtered query but leaves that cache alone. The call, WhatsApp and share
 * handlers climb from the tapped image to its StackLayout and read a named child from that row.
 * ActivatorProcess shows the busy indicator before each query and hides it afterwards.
 */
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        SQLiteUtil _database;
        /// <summary>
        /// Full, unfiltered result of the last InitLoad. Share_Clicked looks parties up here rather
        /// than in the filtered source currently on screen.
        /// </summary>
        List<Party> lstContact;
        public ContactPage()
        {
            InitializeComponent();

            _database = new SQLiteUtil(Constant.CompanyPath);

            // The indicator is turned on here and is only turned off once InitLoad, triggered from
            // OnAppearing, finishes or fails.
            ActivatorProcess(true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitLoad();
        }
        public async void InitLoad()
        {
            try
            {
                ActivatorProcess(true);

                // An empty filter asks the query for every contact.
                lstContact = await _database.GetContactsZenvaLiaAsync("");
                lstAccount.ItemsSource = lstContact;
                ActivatorProcess(false);
            }
            catch (Exception)
            {
                // On failure the indicator is hidden and the list keeps whatever source it had
                // before.
                ActivatorProcess(false);
            }
        }
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ActivatorProcess(true);

            // The old results are cleared before the await, so stale rows are not shown while the
            // query runs.
            lstAccount.ItemsSource = null;
            // An empty box, for example after clearing it, restores the full list. Otherwise the
            // text is lowercased before querying, so "ABC" and "abc" produce the same filter.
            if (string.IsNullOrEmpty(e.NewTextValue))
                lstAccount.ItemsSource = await _database.GetContactsZenvaLiaAsync("");
            else
                lstAccount.ItemsSource = await _database.GetContactsZenvaLiaAsync(e.NewTextValue.ToLower());
            ActivatorProcess(false);
        }
        private async void CallButton_Clicked(object sender, EventArgs e)
        {
            var image = (Image)sender;
            // The entry is found by the name "phonenum" through the first child of the tapped
            // row's StackLayout.
            var phoneEntry = (Entry)(((StackLayout)image.Parent).Children.Select(t => t.FindByName("phonenum")).FirstOrDefault());
            if (string.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await DisplayAlert("Error", "No phone number", "Ok");
            }
            else
            {
                // The number is placed in a tel: URI to hand it to the dialer. The result of
                // TryOpenAsync is not checked.
                await Xamarin.Essentials.Launcher.TryOpenAsync(new Uri($"tel:{phoneEntry.Text}"));
            }
        }
        private void SMSButton_Clicked(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one expects the button to sit in a Grid whose first
            // child is the phone entry.
            var phoneEntry = (Entry)((Grid)((Button)sender).Parent).Children[0];
            Launcher.TryOpenAsync(new Uri($"sms:{phoneEntry.Text}?body={"Test message"}"));
        }
        public void ActivatorProcess(bool switchbtn)
        {
            this.ActivityIndi.IsVisible = switchbtn;
            this.ActivityIndi.IsRunning = switchbtn;

        }
        private async void Share_Clicked(object sender, EventArgs e)
        {
            try
            {
                var row = ((StackLayout)((Image)sender).Parent);
                var message = "";

                // The party code comes from the label named "PartyCode" in the same row.
                var partyCode = ((Label)(row.Children.Select(t => t.FindByName("PartyCode")).FirstOrDefault())).Text.ToString();

                if (!string.IsNullOrWhiteSpace(partyCode))
                {
                    // The first cached party with a matching Code is used.
                    var party = lstContact.FirstOrDefault(t => t.Code == partyCode);
                    if (party != null)
                    {
                        // The message always starts with the name and then adds only the non-empty
                        // fields, each on its own starred line, e.g. "\n*Party Name :* X\n*Phone
                        // :* 123".
                        message += "\n*Party Name :* " + party.PartyName;
                        if (party.Gstin != null && party.Gstin != string.Empty)
                        {
                            message += "\n*Gstin :* " + party.Gstin;
                        }
                        if (party.Address != null && party.Address != string.Empty)
                        {
                            message += "\n*Address :* " + party.Address;
                        }
                        if (party.OwnerName != null && party.OwnerName != string.Empty)
                        {
                            message += "\n*Contact Person :* " + party.OwnerName;
                        }
                        if (party.PhoneNum != null && party.PhoneNum != string.Empty)
                        {
                            message += "\n*Phone :* " + party.PhoneNum;
                        }
                        if (party.EmailId != null && party.EmailId != string.Empty)
                        {
                            message += "\n*Email Id :* " + party.EmailId;
                        }
                        if (party.City != null && party.City != string.Empty)
                        {
                            message += "\n*City :* " + party.City;
                        }
                        if (party.PinCode != null && party.PinCode != string.Empty)
                        {
                            message += "\n*PinCode :* " + party.PinCode;
                        }
                    }
                }

                // If the code is blank or no match is found, message stays empty and the share
                // sheet still opens.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Title = Title,
                    Text = message
                });
            }
            catch (Exception)
            {
                // Any exception in the lookup or the share request ends up in this same alert.
                await DisplayAlert("Error", $"Whatsapp is not installed.", "Ok");
            }
        }
        private async void WapButton_Clicked(object sender, EventArgs e)
        {
            var phoneEntry = (Entry)(((StackLayout)((Image)sender).Parent).Children.Select(t => t.FindByName("phonenum")).FirstOrDefault());
            if (string.IsNullOrWhiteSpace(phoneEntry.Text))
            {
                await DisplayAlert("Error", "No phone number", "Ok");
            }
            else
            {
                // If Open with the row's number returns false, OpenEmpty is tried with the same
                // greeting and no number.
                if (!OpenWhatsApp.Open(phoneEntry.Text, "Hello,"))
                {
                    OpenWhatsApp.OpenEmpty("Hello,");
                }
            }
        }
    }
}
