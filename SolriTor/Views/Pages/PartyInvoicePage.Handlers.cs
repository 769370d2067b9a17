/*
 * Handles user actions on the party invoice page: sorting the bill list, switching between all
 * bills and only overdue bills, checking bills, sharing the checked bills, and opening a tapped
 * bill. When IsAllCompany is set, each reordered list is passed to AllPartyWiseGroup for grouping;
 * otherwise the ordered sequence is bound straight to lstInventory. Each sort handler has its own
 * toggle field, so repeated taps flip between ascending and descending order. The picker sets
 * isOnlyOverDue, and both share handlers read it to choose between OverDueList and invoiceList.
 * Checked bills are sent either as a PDF built from an HTML template model or as a formatted text
 * message.
 */
using SolriTor.Controls;
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Services;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    public partial class PartyInvoicePage : ContentPage
    {
        #region View events
        /// <summary>
        /// Sorts the shown bills by bill date: oldest first when sortDated is true, newest first
        /// when it is false. The flag is then flipped, so the next tap reverses the order.
        /// </summary>
        void Date_Tapped(object sender, EventArgs e)
        {
            // After a re-sort, the apply button is made visible with the interest-calculation
            // image.
            ApplyBtn.Source = Constant.CalcIntImg;
            ApplyBtn.IsVisible = true;
            // Single-company mode binds the lazy ordered sequence directly. All-company mode turns
            // it into a list first, because AllPartyWiseGroup takes a List.
            if (!IsAllCompany)
                lstInventory.ItemsSource = sortDated ? shownList.OrderBy(t => t.BillDate) : shownList.OrderByDescending(t => t.BillDate);
            else
                AllPartyWiseGroup(sortDated ? shownList.OrderBy(t => t.BillDate).ToList() : shownList.OrderByDescending(t => t.BillDate).ToList());
            sortDated = !sortDated;
            // After the list is rebound, the address label is found by name and refilled from
            // _PartyModel.
            this.FindByName<Label>(nameof(FAddress)).Text = _PartyModel.Address;
            // The list height is set to the main page height minus 150 units.
            lstInventory.HeightRequest = Application.Current.MainPage.Height - 150;
        }

        /// <summary>
        /// Follows the same toggle pattern as the date sort, keyed on DueDays with its own
        /// SortDueDay flag.
        /// </summary>
        void DueDay_Tapped(object sender, EventArgs e)
        {
            ApplyBtn.Source = Constant.CalcIntImg;
            ApplyBtn.IsVisible = true;
            if (!IsAllCompany)
                lstInventory.ItemsSource = SortDueDay ? shownList.OrderBy(t => t.DueDays) : shownList.OrderByDescending(t => t.DueDays);
            else
                AllPartyWiseGroup(SortDueDay ? shownList.OrderBy(t => t.DueDays).ToList() : shownList.OrderByDescending(t => t.DueDays).ToList());
            SortDueDay = !SortDueDay;
            this.FindByName<Label>(nameof(FAddress)).Text = _PartyModel.Address;
            lstInventory.HeightRequest = Application.Current.MainPage.Height - 150;
        }

        /// <summary>
        /// Follows the same toggle pattern keyed on BillAmount, but here the apply button image is
        /// set after the list is rebound.
        /// </summary>
        void Amount_Tapped(object sender, EventArgs e)
        {
            ApplyBtn.IsVisible = true;
            if (!IsAllCompany)
                lstInventory.ItemsSource = sortAmount ? shownList.OrderBy(t => t.BillAmount) : shownList.OrderByDescending(t => t.BillAmount);
            else
                AllPartyWiseGroup(sortAmount ? shownList.OrderBy(t => t.BillAmount).ToList() : shownList.OrderByDescending(t => t.BillAmount).ToList());
            sortAmount = !sortAmount;
            this.FindByName<Label>(nameof(FAddress)).Text = _PartyModel.Address;
            ApplyBtn.Source = Constant.CalcIntImg;
            lstInventory.HeightRequest = Application.Current.MainPage.Height - 150;
        }
        #endregion

        /// <summary>
        /// Builds the group header row as a single blue label bound to each group's GroupKey,
        /// placed in a grid. The label, the grid and the ViewCell are all 19.5 units tall, so every
        /// header row has the same height.
        /// </summary>
        public DataTemplate BuildHeaderTemplate()
        {
            var defaultMargin = new Thickness(0, 0, 0, 0);
            return new DataTemplate(() =>
            {
                var label = new Label()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    HeightRequest = 19.5,
                    Margin = defaultMargin,
                    TextColor = Color.FromHex("#2196F3")
                };

                label.SetBinding(Label.TextProperty, "GroupKey");


                var headerGrid = new Grid
                {
                    Padding = defaultMargin,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Margin = defaultMargin,
                    HeightRequest = 19.5,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Children =
                    {
                        label
                    }
                };


                return new ViewCell
                {
                    Height = 19.5,
                    View = headerGrid
                };
            });
        }

        /// <summary>
        /// True shows and starts the activity indicator, and false hides and stops it. The PDF
        /// handler calls it with false on each of its exits.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }

        /// <summary>
        /// Copies the check-all box state to every bill in invoiceList. Nothing happens while
        /// invoiceList is null.
        /// </summary>
        void CheckAll_CheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (invoiceList != null)
            {
                if (((Controls.CheckBox)sender).IsChecked)
                    invoiceList?.ForEach(t => t.IsChecked = true);
                else
                    invoiceList?.ForEach(t => t.IsChecked = false);

            }
        }

        void BillPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores picker changes raised before the page has finished loading.
            if (!isLoaded) return;
            // Index 0 shows all bills and clears isOnlyOverDue. Constant.OnlyOverDueIndex shows
            // OverDueList and sets the flag. Any other index leaves both the list and the flag
            // unchanged.
            if (BillPicker.SelectedIndex == 0)
            {
                isOnlyOverDue = false;
                if (IsAllCompany)
                    AllPartyWiseGroup(invoiceList);
                else
                    lstInventory.ItemsSource = invoiceList;
            }
            else if (BillPicker.SelectedIndex == Constant.OnlyOverDueIndex)
            {
                isOnlyOverDue = true;
                if (IsAllCompany)
                    AllPartyWiseGroup(OverDueList);
                else
                    lstInventory.ItemsSource = OverDueList;
            }
            // Every picker change clears the check-all box and every bill's check, so a selection
            // never carries over from one list view to the other.
            if (invoiceList != null)
            {
                checkAll.IsChecked = false;
                invoiceList?.ForEach(t => t.IsChecked = false);
            }
        }

        #region  Pdf share
        /// <summary>
        /// Makes a PDF of the checked bills from the list the picker selected and offers it through
        /// the system share sheet.
        /// </summary>
        public async void pdfBtn_Clicked(object sender, EventArgs e)
        {
            ActivatorProcess(true);
            List<Invoice> lstArrayReport;
            if (isOnlyOverDue)
                lstArrayReport = OverDueList.Where(t => t.IsChecked).ToList();
            else
                lstArrayReport = invoiceList.Where(t => t.IsChecked).ToList();

            // If no bill is checked, the spinner is stopped and an error is shown before anything
            // is built.
            if (lstArrayReport == null || lstArrayReport.Count == 0)
            {
                ActivatorProcess(false);
                await DisplayAlert("Error", "No Bill Selected", "Ok");
                return;
            }

            // The totals are taken from the checked bills before calcIntrest replaces the list.
            // The outstanding figure is bill minus paid, return and TDS amounts; for example,
            // 10,000 − 6,000 − 500 − 100 gives 3,400.
            sctdbillAmount = lstArrayReport.Sum(t => t.BillAmount);
            sctdpaidAmount = lstArrayReport.Sum(t => t.PaidAmount);
            sctdTdsAmount = lstArrayReport.Sum(t => t.TdsAmt);
            sctdreturnAmount = lstArrayReport.Sum(t => t.ReturnAmount);

            //for Interest
            lstArrayReport = calcIntrest(lstArrayReport);

            // The template reads msgTotalInterest and msgNetAmount as they are at this point. The
            // broker name comes from the first bill in invoiceList, whichever list is shown. The
            // title depends on whether txntype contains the sales constant.
            var htmlmodel = new HtmlTempModel<Invoice>
            {
                AuthBy = "Jalbevex Software",
                CompNM = Constant.CurrentCompany,
                PartyNM = _PartyModel.DisplayPartyName,
                PartyAdd = _PartyModel.Address,
                PartyMob = _PartyModel.PhoneNum,
                TotalOs = "Total Amount : " + string.Format(new CultureInfo("hi-IN"), "{0:c}", (sctdbillAmount - sctdpaidAmount - sctdreturnAmount - sctdTdsAmount)),
                TotalInt = msgTotalInterest,
                NetAmount = msgNetAmount,
                DtlNM = $"Gstin Number, phone no, address",
                TitleNM = txntype.Contains(Constant.SAL) ? "Sales Outstanding Report" : "Purchase Outstanding Report",
                TableBody = lstArrayReport.ToList(),
                IsInterest = isInterest,
                BrokerNm = invoiceList[0].BrokerName,
                fromDate = _fromDate.ToString("dd/MM/yyyy"),
                toDate = _toDate.ToString("dd/MM/yyyy"),
            };

            // The timestamp, on a 24-hour clock, makes each file name unique per second.
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), $"{FunAction.GetSafePath(_PartyModel.PartyName)}_{DateTime.Now.ToString("ddMMyyHHmmss")}.pdf");

            // The platform implementation resolved through DependencyService writes the PDF to
            // filePath before the share request refers to that file.
            DependencyService.Get<ICSPdfSharp>().OsToPdf(filePath, htmlmodel);
            try
            {
                // Errors from the share request are caught, so the spinner is still stopped
                // afterward.
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = Title,
                    File = new ShareFile(filePath)
                });
            }
            catch (Exception ex)
            {

            }
            ActivatorProcess(false);
        }
        #endregion

        /// <summary>
        /// Builds a text message of the checked bills, with labels in asterisk-bold, and sends it
        /// through OpenWhatsApp.
        /// </summary>
        void Share_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<Invoice> lstArrayReport;
                if (isOnlyOverDue)
                    lstArrayReport = OverDueList.Where(t => t.IsChecked).ToList();
                else
                    lstArrayReport = invoiceList.Where(t => t.IsChecked).ToList();

                var msg = $"*From :* {Constant.CurrentCompany}";
                // The "To" line is added only when at least one bill is checked; otherwise the
                // message holds only the sender line and the totals.
                if (lstArrayReport.Count > 0)
                    msg += $"\n*To :* {_PartyModel.PartyName}\n\n";

                // A blank fixed-days box counts as zero. Text that is not a number makes
                // Convert.ToDecimal throw, and the catch below shows that message.
                var tempDays = (string.IsNullOrWhiteSpace(tbFixDays.Text)) ? decimal.Zero : Convert.ToDecimal(tbFixDays.Text);
                foreach (var item in lstArrayReport)
                {
                    // Shown due days are the days from the bill date to LastDate, minus the bill's
                    // DueDays, minus the fixed days. For example, a bill dated 40 days before
                    // LastDate with DueDays 30 and 5 fixed days shows 5.
                    var billText = $"*Bill No :* {item.DisplayBillNo}\n*Bill Date :* {item.DisplayBillDate}\n*Bill Amount :* {item.DisplayBillAmount}\n" +
                    $"*Due Days :* {(LastDate.Date - item._BillDate.Date).Days - item.DueDays - tempDays}\n";

                    var interestText = string.Empty;
                    var companyText = string.Empty;
                    var brokerText = $"*Broker  :* {item.BrokerName}\n\n";
                    // An interest line is added only for bills with positive interest.
                    if (item.Interest > decimal.Zero)
                    {
                        interestText = $"*Interest Amount: * {item.Interest}\n";
                    }
                    // In all-company mode, each bill's block starts with its company name.
                    if (IsAllCompany)
                    {
                        companyText = $"*Company*:{item.CompanyName}\n";
                        msg += $"{companyText}{billText}{interestText}{brokerText}";
                    }
                    else
                        msg += $"{billText}{interestText}{brokerText}";
                }
                // The total interest line is added only when msgTotalInterest has non-blank text.
                // The net amount line is always added.
                if (!string.IsNullOrWhiteSpace(msgTotalInterest.Trim()))
                {
                    msg += $"*Total Interest :* {msgTotalInterest}\n";
                }
                msg += $"*Net Amount :* {msgNetAmount}";
                // With a phone number, it tries to open a chat for that number and falls back to
                // OpenEmpty when Open returns false. Without a number, it shows an alert and then
                // calls OpenEmpty.
                if (_PartyModel != null && _PartyModel.PhoneNum.ToString() != string.Empty)
                {
                    if (!OpenWhatsApp.Open(_PartyModel.PhoneNum, msg))
                    {
                        OpenWhatsApp.OpenEmpty(msg);
                    }
                }
                else
                {
                    DisplayAlert("Error", "Mobile Number not found!", "Ok");
                    OpenWhatsApp.OpenEmpty(msg);
                }

            }
            catch (Exception ex)
            {
                // Any exception while the message is built or sent is shown to the user as an
                // alert.
                DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Opens the item page for the tapped bill, reading its party and company from that bill's
        /// own company database.
        /// </summary>
        private async void lstInventory_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // An item that is not an Invoice throws on this cast and goes to the catch, so no
                // page opens.
                var viewModel = (Invoice)e.Item;
                // The company database path is the one whose name holds "_" plus the company name
                // with "/" removed, and the current company id in brackets; the open company's file
                // (the year the bill was read from) comes first.
                viewModel.ICompPath = Constant.GetAllCompanyPath().Where(t => t.Contains($"_{viewModel.CompanyName.Replace("/", string.Empty)}") && t.Contains($"({Constant.objCurrenCom.ComId})")).OrderBy(t => Path.GetFileName(t) != Path.GetFileName(Constant.CompanyPath)).FirstOrDefault();
                // The party and the company are read from the tapped bill's company database.
                var billDatabase = new SQLiteUtil(viewModel.ICompPath);
                // The party is looked up by the bill's party code. If no party is found, null name
                // and address go to InvoiceItemPage, whose title shows the invoice number.
                var party = await billDatabase.GetPartyByCodeAsync(viewModel.PartyCode);
                Company comp = await billDatabase.GetCompanyAsync();
                // go to invoice page
                await Navigation.PushAsync(new InvoiceItemPage(viewModel, party?.PartyName, party?.Address, comp) { Title = $"Invoice : {viewModel.InvoiceNumber}" });
            }
            catch (Exception ex)
            {
            }
        }
    }
}
