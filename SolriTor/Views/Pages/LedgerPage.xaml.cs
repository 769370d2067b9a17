/*
 * Shows one party's ledger for a chosen period, with running balances, credit and debit totals,
 * and opening and closing balances, and shares it as a PDF. Changing the period picker sets both
 * date pickers and reloads the ledger once. LoadLedger carries the running balance in the shared
 * Constant.LGBalance, fills lgrColl and the bound ledgerList, and clears pdfPath. The PDF button
 * then turns lgrColl into a file, or reuses the file already made since the last load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using SolriTor.Controls;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Services;
using SolriTor.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LedgerPage : ContentPage {
        Party _partyModel;
        SQLiteUtil _database;
        /// <summary>
        /// Folder where generated PDFs are written.
        /// </summary>
        String path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        ObservableCollection<Models.SQLite.Ledger> ledgerList;

        public LedgerPage(Party partyModel) {
            InitializeComponent();
            _partyModel = partyModel;
            _database = new SQLiteUtil(Utility.Constant.CompanyPath);
            ledgerList = new ObservableCollection<Models.SQLite.Ledger>();
            DateIcon.Source = Utility.Constant.DateImg;
            // Index 2 is a period choice resolved by FunAction.GetDateRange. Setting it here can
            // raise PeriodPicker_SelectedIndexChanged, which fills the dates and loads the ledger.
            PeriodPicker.SelectedIndex = 2;
            lstLedger.ItemsSource = ledgerList;
            lblTitle.Text = partyModel.PartyName;
            pdfBtn.Source = Constant.PdfImg;
        }

        /// <summary>
        /// Sets the date pickers to dates fetched for the party, passing true for the From date and
        /// false for the To date. A null result leaves that picker unchanged.
        /// </summary>
        public async void SetFromToDate() {
            var frmDate = await _database.GetShortFirstLGDate(_partyModel.Code, true);
            if (frmDate != null) {
                FromDate.Date = DateTime.Parse(frmDate);
            }

            var toDate = await _database.GetShortFirstLGDate(_partyModel.Code, false);
            if (toDate != null) {
                ToDate.Date = DateTime.Parse(toDate);
            }
        }

        public async void LoadLedger() {
            try {
                ActivatorProcess(true);
                if (ledgerList != null) {
                    ledgerList.Clear();
                }

                // The effective opening balance is the party's base opening balance plus the
                // amount returned for the span up to FromDate.
                var _opbal = await _database.GetOpeningBalAsync(_partyModel.Code);
                var FrmOpBal = await _database.GetFromToOPeningBalAsync(_partyModel.Code, FromDate.Date);
                var CalOPBAL = _opbal + FrmOpBal;
                // A balance of zero or more is labelled Dr, a negative one Cr, with the amount
                // formatted as hi-IN currency.
                var opBal = string.Format(new CultureInfo("hi-IN"), "{0:c}", CalOPBAL);
                lblOpBal.Text = (CalOPBAL >= 0) ? opBal + " Dr" : opBal + " Cr";
                Constant.LGBalance = CalOPBAL;
                lgrColl = await _database.GetLedgerAsync(_partyModel.Code, FromDate.Date, ToDate.Date);
                if (lgrColl.Count > 0) {
                    // Running balance example: opening 1000, then a C entry of 300 gives 700, then
                    // a D entry of 200 gives 900, so the closing balance reads Dr 900.
                    for (int i = 0; i < lgrColl.Count; i++) {
                        var lgItemObj = lgrColl[i];
                        // Only "C" subtracts; every other CRDRType is added as a debit.
                        Constant.LGBalance = lgItemObj.CRDRType.Equals("C") ? Constant.LGBalance - lgItemObj.Amount : Constant.LGBalance + lgItemObj.Amount;
                        lgItemObj.Balance = Constant.LGBalance;
                        ledgerList.Add(lgItemObj);
                    }
                }

                var balanceVal = Constant.LGBalance;
                var balance = string.Format(new CultureInfo("hi-IN"), "{0:c}", balanceVal);
                // Totals cover only the loaded entries and exclude the opening balance.
                lblCrTotal.Text = lgrColl.Where(s => s.CRDRType.Equals("C")).Sum(t => t.Amount).ToString("n2");
                lblDrTotal.Text = lgrColl.Where(s => s.CRDRType.Equals("D")).Sum(t => t.Amount).ToString("n2");
                lblClBal.Text = (balanceVal >= 0) ? balance + " Dr" : balance + " Cr";
                // Clearing the path makes the next PDF request build a new file from the fresh
                // data.
                pdfPath = string.Empty;
                ActivatorProcess(false);
            } catch(Exception) { ActivatorProcess(false); }
        }
        /// <summary>
        /// Set to false while the period handler changes the dates, so the date handler does not
        /// reload the ledger a second time.
        /// </summary>
        bool iscall = true;
        List<Models.SQLite.Ledger> lgrColl = new List<Models.SQLite.Ledger>();

        public void FromDate_DateSelected(object sender, EventArgs e) {
            if (iscall)
                LoadLedger();
        }

        private void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e) {
            DateTime fromDate = DateTime.Now;
            DateTime toDate = DateTime.Now;
            FunAction.GetDateRange(PeriodPicker.SelectedIndex, ref fromDate, ref toDate);
            // The handler uses iscall to skip a second load when FromDate changes below, and
            // LoadLedger runs once after both dates are set.
            iscall = false;
            FromDate.Date = fromDate;
            ToDate.Date = toDate;
            LoadLedger();
            iscall = true;
        }

        public void ActivatorProcess(bool switchbtn) {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }

        string pdfPath = string.Empty;

        public async void pdfBtn_Clicked(object sender, EventArgs e) {
            ActivatorProcess(true);
            if (lgrColl == null || lgrColl.Count == 0) {
                // With no entries, the alert appears only when the opening label equals this exact
                // text. Any other opening balance still produces a PDF.
                if (lblOpBal.Text == "₹ 0.00 Dr") {
                    ActivatorProcess(false);
                    await DisplayAlert("", "No Ledger entries found.", "Ok");
                    return;
                }
            }

            var htmlTemp = new HtmlTempModel<Models.SQLite.Ledger>() {
                AuthBy = "Bluebird Systems",
                CompNM = Constant.objCurrenCom.CompanyName,
                PartyNM = _partyModel.DisplayPartyName,
                PartyAdd = _partyModel.Address,
                PartyMob = _partyModel.PhoneNum,
                DtlNM = "Gstin Number, phone no, address",
                TitleNM = "Party Ledger",
                TableBody = lgrColl,
                NetAmount = lblOpBal.Text
            };
            // A file is built again only if none exists since the last load or it was deleted. The
            // name is the party name made safe for paths plus a timestamp.
            if (string.IsNullOrEmpty(pdfPath) || !File.Exists(pdfPath)) {
                pdfPath = Path.Combine(path, FunAction.GetSafePath(_partyModel.PartyName) + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");
                DependencyService.Get<ICSPdfSharp>().LedgerToPdf(pdfPath, htmlTemp);
            }

            try {
                ShareFileRequest request = new ShareFileRequest();
                request.Title = Title;
                request.File = new ShareFile(pdfPath);
                await Share.RequestAsync(request);
            } catch(Exception) { }

            ActivatorProcess(false);
        }
    }
}
