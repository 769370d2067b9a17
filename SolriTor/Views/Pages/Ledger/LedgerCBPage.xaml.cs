/*
 * Shows one party's ledger between two dates, with a running balance, credit and debit totals and
 * opening and closing balances, and exports it as a shareable PDF. LoadLedger fills the bound
 * collection and keeps the fetched rows in lgrColl, which the PDF handler reuses. The running
 * balance lives in Constant.LGBalance. Each reload clears pdfPath, so the next export writes a new
 * file. The iscall flag stops the date handler from reloading while the period picker assigns both
 * dates.
 */
using SolriTor.Controls;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Services;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SolriTor.Views.Pages.Ledger
{
	public partial class LedgerCBPage : ContentPage
	{
		Models.SQLite.Party _partyModel;
		List<Models.SQLite.Ledger> lgrColl = new List<Models.SQLite.Ledger>();
		SQLiteUtil _database;
		ObservableCollection<Models.SQLite.Ledger> ledgerList;
		/// <summary>
		/// When false, FromDate_DateSelected skips its reload; PeriodPicker_SelectedIndexChanged
		/// clears it while setting dates so only its own LoadLedger call runs.
		/// </summary>
		bool iscall = true;
		#region Path
		string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		string pdfPath = string.Empty;
		#endregion
		public LedgerCBPage(Models.SQLite.Party partyModel)
		{
			InitializeComponent();
			_partyModel = partyModel;
			_database = new SQLiteUtil(Constant.CompanyPath);
			ledgerList = new ObservableCollection<Models.SQLite.Ledger>();
			DateIcon.Source = Constant.DateImg;
			PeriodPicker.SelectedIndex = 2;
			lstLedger.ItemsSource = ledgerList;
			lblTitle.Text = partyModel.PartyName;
			pdfBtn.Source = Constant.PdfImg;
		}
		public async void SetFromToDate()
		{
			// Queried twice with a true/false flag; a null result leaves that date as it is,
			// otherwise the text is parsed with the current culture.
			var firstDate = await _database.GetShortFirstLGDate(_partyModel.Code, true);
			if (firstDate != null)
			{
				FromDate.Date = DateTime.Parse(firstDate);
			}
			var lastDate = await _database.GetShortFirstLGDate(_partyModel.Code, false);
			if (lastDate != null)
			{
				ToDate.Date = DateTime.Parse(lastDate);
			}
		}
		public async void LoadLedger()
		{
			ActivatorProcess(true);
			if (ledgerList != null)
			{
				ledgerList.Clear();
			}
			// The opening balance is the stored balance plus the amount returned for FromDate,
			// e.g. 1000 + 250 = 1250, shown as Dr because any non-negative value counts as debit.
			var opBal = await _database.GetOpeningBalAsync(_partyModel.Code);
			var CNBOpeningBal = await _database.GetCNBFromToOPeningBalAsync(_partyModel.Code, FromDate.Date);
			decimal resBalnce = opBal + CNBOpeningBal;
			string strResAmount = string.Format(new CultureInfo("hi-IN"), "{0:c}", resBalnce);
			lblOpBal.Text = resBalnce >= 0 ? strResAmount + " Dr" : strResAmount + " Cr";
			Constant.LGBalance = resBalnce;
			lgrColl = await _database.GetLedgerPartyNameAsync(_partyModel.Code, FromDate.Date, ToDate.Date);
			if (lgrColl.Count > 0)
			{
				for (int i = 0; i < lgrColl.Count; i++)
				{
					var entry = lgrColl[i];
					// Credits subtract and every other type adds, e.g. from 1250, a C of 300 gives
					// 950 and then a D of 100 gives 1050; each row stores the balance after
					// itself.
					Constant.LGBalance = entry.CRDRType.Equals("C") ? Constant.LGBalance - entry.Amount : Constant.LGBalance + entry.Amount;
					entry.Balance = Constant.LGBalance;
					ledgerList.Add(entry);
				}
			}
			var rAmount = Constant.LGBalance;
			var rAt = string.Format(new CultureInfo("hi-IN"), "{0:c}", rAmount);
			// The "#.##" format drops trailing zeros (1500.50 shows as "1500.5") and gives an
			// empty string for a zero total.
			lblCrTotal.Text = lgrColl.Where(s => s.CRDRType.Equals("C")).Sum(t => t.Amount).ToString("#.##");
			lblDrTotal.Text = lgrColl.Where(s => s.CRDRType.Equals("D")).Sum(t => t.Amount).ToString("#.##");
			lblClBal.Text = rAmount >= 0 ? rAt + " Dr" : rAt + " Cr";
			// A reload invalidates any earlier PDF, so the next export regenerates it.
			pdfPath = string.Empty;
			ActivatorProcess(false);
		}
		public void FromDate_DateSelected(object sender, EventArgs e)
		{
			if (iscall)
			{
				LoadLedger();
			} 
		}

		private void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			DateTime fromDate = DateTime.Now;
			DateTime toDate = DateTime.Now;
			FunAction.GetDateRange(PeriodPicker.SelectedIndex, ref fromDate, ref toDate);
			iscall = false;
			FromDate.Date = fromDate;
			ToDate.Date = toDate;
			LoadLedger();
			iscall = true;
		}

		public void ActivatorProcess(bool switchbtn)
		{
			ActivityIndi.IsVisible = switchbtn;
			ActivityIndi.IsRunning = switchbtn;
		}
		public async void pdfBtn_Clicked(object sender, EventArgs e)
		{
			ActivatorProcess(true);
			// Exports the rows from the last load, not a fresh query.
			if (lgrColl == null || lgrColl.Count == 0)
			{
				ActivatorProcess(false);
				await DisplayAlert("", "No Ledger entries found.", "Ok");
				return;
			}
			var htmlMod = new HtmlTempModel<Models.SQLite.Ledger>
			{
				AuthBy = "Bluefield Books",
				CompNM = Constant.objCurrenCom.CompanyName,
				PartyNM = _partyModel.DisplayPartyName,
				PartyAdd = _partyModel.Address,
				PartyMob = _partyModel.PhoneNum,
				DtlNM = "Gstin Number, phone no, address",
				TitleNM = "Party Ledger",
				TableBody = lgrColl,
				NetAmount = lblOpBal.Text
			};
			// An existing file is reused while it is still on disk; a new name joins the path-safe
			// party name with a timestamp to the second.
			if (string.IsNullOrEmpty(pdfPath) || !File.Exists(pdfPath))
			{
				pdfPath = Path.Combine(path, FunAction.GetSafePath(_partyModel.PartyName) + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");
				DependencyService.Get<ICSPdfSharp>().LedgerToPdf<Models.SQLite.Ledger>(pdfPath, htmlMod);
			}
			// Errors from the share sheet are caught and ignored, so the activity indicator is
			// still hidden afterwards.
			try
			{
				var req = new ShareFileRequest
				{
					Title = Title,
					File = new ShareFile(pdfPath)
				};
				await Share.RequestAsync(req);
			}
			catch (Exception)
			{
			}
			ActivatorProcess(false);
		}
	}
}
