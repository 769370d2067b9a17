/*
 * Handles the outstanding-bill report's taps and buttons: re-sorting the shown bills by due days
 * or amount, computing simple interest on the checked bills, and sending them as a WhatsApp
 * message or a shared PDF. The checked bills come from OverDueList when isOnlyOverDue is set,
 * otherwise from invoiceList. Handle_Clicked opens the interest popup and stores the selection's
 * totals in the sctd fields. calcIntrest needs sctdbillAmount from those totals, and it fills
 * msgTotalInterest and msgNetAmount, which the message and the PDF then read. Tapping a bill opens
 * its detail page using that bill's own company database.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Utility;
using SolriTor.Controls;
using System;
using System.Linq;
using Xamarin.Essentials;
using SolriTor.Services;
using System.IO;
using System.Globalization;
using System.ComponentModel;

namespace SolriTor.Views.Pages.OS
{
    public partial class ReportPage : ContentPage
    {
        private void DueDay_Tapped(object sender, EventArgs e)
        {
            // Re-sorting shows the apply button again and resets its image, so the user can reopen
            // the interest popup on the re-grouped list.
            ApplyBtn.IsVisible = true;
            if (!IsAllCompany)
            {
                // SortDueDay chooses the direction and is flipped afterwards, so taps alternate:
                // true gives ascending, then the next tap gives descending.
                AllPartyWiseGroup(SortDueDay ? shownList.OrderBy(t => t.DueDays).ToList() : shownList.OrderByDescending(t => t.DueDays).ToList());
            }
            else
            {
                // All-company mode groups by company and party instead of by party alone; the same
                // sorted copy of shownList is passed either way.
                AllCompPartyWiseGroup(SortDueDay ? shownList.OrderBy(t => t.DueDays).ToList() : shownList.OrderByDescending(t => t.DueDays).ToList());
            }

            SortDueDay = !SortDueDay;
            ApplyBtn.Source = Constant.CalcIntImg;
            // The list is sized from the main page's current height each time it is rebuilt.
            lstInventory.HeightRequest = Application.Current.MainPage.Height - 150;
        }

        private void Amount_Tapped(object sender, EventArgs e)
        {
            ApplyBtn.IsVisible = true;
            if (!IsAllCompany)
            {
                // Works like the due-days sort, with sortAmount toggling between ascending and
                // descending BillAmount.
                AllPartyWiseGroup(sortAmount ? shownList.OrderBy(t => t.BillAmount).ToList() : shownList.OrderByDescending(t => t.BillAmount).ToList());
            }
            else
            {
                AllCompPartyWiseGroup(sortAmount ? shownList.OrderBy(t => t.BillAmount).ToList() : shownList.OrderByDescending(t => t.BillAmount).ToList());
            }
            sortAmount = !sortAmount;
            ApplyBtn.Source = Constant.CalcIntImg;
            lstInventory.HeightRequest = Application.Current.MainPage.Height - 150;
        }

        private void Apply_Clicked(object sender, EventArgs e)
        {
            // isInterest stays true until Close_Clicked, and pdfBtn_Clicked passes it to the
            // report as IsInterest.
            isInterest = true;
            var selectedList = isOnlyOverDue ? OverDueList.Where(t => t.IsChecked).ToList() : invoiceList.Where(t => t.IsChecked).ToList();
            // The result is not kept here; calcIntrest writes each bill's Interest and the total
            // labels itself.
            calcIntrest(selectedList);
        }

        private void Close_Clicked(object sender, EventArgs e)
        {
            isInterest = false;
            // Closing clears both totals and brings the apply button back, the reverse of what
            // Handle_Clicked sets up.
            NetAmount.Text = totalCalc.Text = "0.00";
            ApplyBtn.IsVisible = true;
            popupView.IsVisible = false;
        }

        private void Share_Clicked(object sender, EventArgs e)
        {
            try
            {
                var tempList = !isOnlyOverDue ? invoiceList.Where(t => t.IsChecked).ToList() : OverDueList.Where(t => t.IsChecked).ToList();
                string msgInvoice = "*From :* " + Constant.CurrentCompany;
                if (tempList.Count > 0)
                {
                    // The recipient line is added only when at least one bill is checked; with
                    // none checked, the message holds just the sender and the totals.
                    msgInvoice = msgInvoice + "\n*To :* " + _PartyModel.PartyName + "\n\n";
                }

                // The extra fixed days entered by the user are subtracted from each bill's overdue
                // count, as in calcIntrest.
                decimal dueDays = string.IsNullOrWhiteSpace(tbFixDays.Text) ? 0 : Convert.ToDecimal(tbFixDays.Text);
                foreach (Invoice invoiceViewModel in tempList)
                {
                    if (IsAllCompany)
                    {
                        msgInvoice += "*Company*:" + invoiceViewModel.CompanyName + "\n";
                    }
                    // Each bill's Interest is the value left by the last calcIntrest run, so it is
                    // current only if interest was applied to this selection.
                    msgInvoice += string.Format("*Bill No :* {0}\n*Bill Date :* {1}\n*Bill Amount :* {2}\n*Unpaid Amount :* {3}\n*Due Days :* {4}\n*Interest Amount :* {5}\n*Broker  :* {6}\n\n",
                                                invoiceViewModel.DisplayBillNo,
                                                invoiceViewModel.DisplayBillDate,
                                                invoiceViewModel.DisplayBillAmount,
                                                invoiceViewModel.DisplayDueAmount,
                                                ((LastDate.Date - invoiceViewModel._BillDate.Date).Days - invoiceViewModel.DueDays - dueDays).ToString(),
                                                invoiceViewModel.Interest,
                                                invoiceViewModel.BrokerName
                                               );
                }

                // The totals are the strings stored by the last calcIntrest call.
                msgInvoice = msgInvoice + "*Total Interest :* " + msgTotalInterest + "\n*Net Amount :* " + msgNetAmount;

                // A party with no number gets the not-found alert.
                if (_PartyModel != null && !string.IsNullOrEmpty(_PartyModel.PhoneNum))
                {
                    // When the party's number cannot be opened, the same message is sent without a
                    // recipient.
                    if (!OpenWhatsApp.Open(_PartyModel.PhoneNum, msgInvoice))
                        OpenWhatsApp.OpenEmpty(msgInvoice);
                }
                else
                {
                    DisplayAlert("Error", "Mobile Number not found!", "Ok");
                    OpenWhatsApp.OpenEmpty(msgInvoice);
                }
            }
            catch (Exception)
            {
                DisplayAlert("Error", "Whats app id not installed.", "Ok");
            }
        }

        private List<Invoice> calcIntrest(List<Invoice> selectedList)
        {
            // With no selected bill amount, nothing is calculated and the list comes back
            // unchanged, with its old Interest values.
            if (sctdbillAmount > 0)
            {
                // A blank rate is written back as "0" so the field and the calculation agree; a rate
                // or day count that is not a number counts as 0.
                InsertRate.Text = (string.IsNullOrWhiteSpace(InsertRate.Text) ? "0" : InsertRate.Text.Trim());
                decimal.TryParse(InsertRate.Text, out decimal interestRate);
                decimal.TryParse(tbFixDays.Text, out decimal dueDays);
                decimal interestAmount = 0;
                // A 365-day year is used unless tbDays holds a positive number.
                decimal YearlyDays = new decimal(365);
                if (decimal.TryParse(tbDays.Text, out decimal days) && days > 0)
                {
                    YearlyDays = days;
                }
                selectedList.ForEach(t =>
                {
                    DateTime billDT = t._BillDate;
                    // When the bill's change date has a year after 2010, it replaces the bill date
                    // as the start for counting overdue days.
                    if (t._ChnDate.Year > 2010)
                        billDT = t._ChnDate;
                    // DueWithFixDays and OverDueWithFixDays are stored on each bill for display
                    // alongside its interest.
                    t.DueWithFixDays = t.DueDays + dueDays;
                    var overDiffDays = (LastDate.Date - billDT).Days - t.DueDays - dueDays;
                    t.OverDueWithFixDays = overDiffDays.ToString();
                    // Picker index 0 charges interest on the full bill amount; any other choice
                    // uses the taxable amount.
                    if (CalcOnPicker.SelectedIndex == 0)
                    {
                        // Simple interest, rounded to two places, with negative overdue days
                        // counted as 0. For example, 100000 at 18 for 30 days over 365 days gives
                        // 54000000 / 36500 = 1479.45.
                        t.Interest = Math.Round((t.BillAmount * interestRate * (overDiffDays > 0 ? overDiffDays : 0)) / (YearlyDays * 100), 2);
                        interestAmount += t.Interest;
                    }
                    else
                    {
                        t.Interest = Math.Round((t.TaxableAmount * interestRate * (overDiffDays > 0 ? overDiffDays : 0)) / (YearlyDays * 100), 2);
                        interestAmount += t.Interest;
                    }
                });

                // Totals are formatted as hi-IN currency and kept both in the labels and in the
                // msg fields that the share message and the PDF use.
                msgTotalInterest = totalCalc.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", interestAmount);
                // The net amount is the summed interest plus the selected bills' total bill
                // amount.
                msgNetAmount = NetAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", interestAmount + sctdbillAmount);
            }

            return selectedList;
        }

        public void ActivatorProcess(bool switchbtn)
        {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }

        public async void Handle_Clicked(object sender, EventArgs e)
        {
            var selectedList = isOnlyOverDue ? OverDueList.Where(t => t.IsChecked).ToList() : invoiceList.Where(t => t.IsChecked).ToList();
            if (selectedList == null || selectedList.Count == 0)
            {
                await DisplayAlert("Error", "No Bill Selected", "Ok");
                return;
            }

            // The popup and the apply button are shown in turn; Close_Clicked swaps them back.
            popupView.IsVisible = true;
            ApplyBtn.IsVisible = false;
            // These sums are kept in fields because calcIntrest and the PDF export read them
            // later, not just this popup.
            sctdbillAmount = selectedList.Sum(t => t.BillAmount);
            sctdtaxableAmount = selectedList.Sum(t => t.TaxableAmount);
            sctdpaidAmount = selectedList.Sum(t => t.PaidAmount);
            sctdTdsAmount = selectedList.Sum(t => t.TdsAmt);
            sctdreturnAmount = selectedList.Sum(t => t.ReturnAmount);
            BillAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", sctdbillAmount);
            TaxableAmount.Text = string.Format(new CultureInfo("hi-IN"), "{0:c}", sctdtaxableAmount);
        }

        public async void pdfBtn_Clicked(object sender, EventArgs e)
        {
            // The activity indicator is switched off on both exits: the empty selection and the
            // end of the export.
            ActivatorProcess(true);
            var selectedList = isOnlyOverDue ? OverDueList.Where(t => t.IsChecked).ToList() : invoiceList.Where(t => t.IsChecked).ToList();

            if (selectedList == null || selectedList.Count == 0)
            {
                ActivatorProcess(false);
                await DisplayAlert("Error", "No Bill Selected", "Ok");
                return;
            }

            // The taxable sum is not refreshed here; calcIntrest uses each bill's own
            // TaxableAmount.
            sctdbillAmount = selectedList.Sum(t => t.BillAmount);
            sctdpaidAmount = selectedList.Sum(t => t.PaidAmount);
            sctdTdsAmount = selectedList.Sum(t => t.TdsAmt);
            sctdreturnAmount = selectedList.Sum(t => t.ReturnAmount);

            // Interest is recalculated so that msgTotalInterest and msgNetAmount match this
            // selection before they go into the report.
            selectedList = calcIntrest(selectedList);

            HtmlTempModel<Invoice> reportModel = new HtmlTempModel<Invoice>()
            {
                AuthBy = "Jalbevex Software",
                CompNM = _company.CompanyName,
                PartyNM = _PartyModel.DisplayPartyName,
                PartyAdd = _PartyModel.Address,
                PartyMob = _PartyModel.PhoneNum,
                TotalOs = "Total Amount : " + string.Format(new CultureInfo("hi-IN"), "{0:c}", sctdbillAmount - sctdpaidAmount - sctdreturnAmount - sctdTdsAmount),
                TotalInt = msgTotalInterest,
                NetAmount = msgNetAmount,
                DtlNM = "Gstin Number, phone no, address",
                TitleNM = txntype.Contains(Constant.SAL) ? "Sales Outstanding Report" : "Purchase Outstanding Report",
                TableBody = selectedList.ToList(),
                IsInterest = isInterest,
                WiseName = _PartyModel.WiseName,
                WiseBy = WiseBy,
                fromDate = _fromDate.ToString("dd/MM/yyyy"),
                toDate = _toDate.ToString("dd/MM/yyyy")
            };

            // A time stamp to the second, on a 24-hour clock, keeps repeated exports from
            // overwriting one another.
            string targetFile = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
                        reportModel.WiseName + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");

            // The PDF is written to targetFile through the platform's registered service before
            // the share sheet is opened.
            DependencyService.Get<ICSPdfSharp>().OsToPdfWise(targetFile, reportModel, WiseBy);

            try
            {
                // Any failure while sharing is ignored, so the indicator is still switched off
                // below.
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = Title,
                    File = new ShareFile(targetFile)
                });
            }
            catch (Exception)
            {
            }

            ActivatorProcess(false);
        }

        private void CheckAll_CheckedChanged(object sender, PropertyChangedEventArgs e)
        {
            // The header checkbox sets IsChecked on every bill in invoiceList to match its own
            // state.
            if (invoiceList != null)
            {
                if (((SolriTor.Controls.CheckBox)sender).IsChecked)
                {
                    invoiceList?.ForEach(t => t.IsChecked = true);
                }
                else
                {
                    invoiceList?.ForEach(t => t.IsChecked = false);
                }
            }
        }

        private async void lstInventory_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Invoice viewModel = (Invoice)e.Item;

            // The company database is picked by matching the company name, with slashes removed,
            // against the known company paths, the open company's file first.
            viewModel.ICompPath = Constant.GetAllCompanyPath().Where(t => t.Contains(viewModel.CompanyName.Replace("/", string.Empty))).OrderBy(t => Path.GetFileName(t) != Path.GetFileName(Constant.CompanyPath)).FirstOrDefault();
            // The party and the company are read from the tapped bill's company database; the
            // page's own _database stays as it is.
            var billDatabase = new SQLiteUtil(viewModel.ICompPath);
            // The party is looked up by the bill's party code, and its name and address are passed
            // to the detail page.
            Party party = await billDatabase.GetPartyByCodeAsync(viewModel.PartyCode);
            var invoiceCompany = await billDatabase.GetCompanyAsync();
            await Navigation.PushAsync(new InvoiceItemPage(viewModel, party.PartyName, party.Address, invoiceCompany) { Title = "Invoice : " + viewModel.InvoiceNumber });
        }
    }
}
