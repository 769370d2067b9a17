/*
 * Shows a sales or purchase report for a date range, either grouped by party or listed bill by
 * bill, read from the current company database or from every company path combined when the switch
 * is on. Period, date, switch and group-picker changes all lead to LoadPartyWise or LoadBillWise,
 * chosen by GroupPicker's index (0 party-wise, 1 bill-wise). Those loaders fill invoiceReport or
 * BillReport, bind the result to lstTransactions and put the amount and quantity totals into the
 * labels. Searching filters the loaded list in memory, the PDF button renders it to a shared file,
 * and tapping a row opens the invoice detail page.
 */
using SolriTor.Controls;
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Services;
using SolriTor.Utility;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.SalPur
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SalPurPage : ContentPage
	{
		/// <summary>
		/// Used with Contains to pick the total caption, with equality to pick the PDF title, and
		/// passed unchanged to the database queries.
		/// </summary>
		string _TxnType = "";
		string _CDType = Constant.DebtorType;
		/// <summary>
		/// Set only by ToggleSwitch; when true, both report queries loop over every company path
		/// instead of using Constant.CompanyPath.
		/// </summary>
		bool IsAllCompany = false;
		/// <summary>
		/// Replaced with a new SQLiteUtil for each company path queried.
		/// </summary>
		SQLiteUtil _database;
		/// <summary>
		/// The search filter, PDF export and row tap all read this last loaded party-wise list.
		/// </summary>
		List<InvoiceReport> _invoiceReport;public List<InvoiceReport> invoiceReport {
			get { return _invoiceReport; }
			set { _invoiceReport = value; OnPropertyChanged("invoiceReport"); }
		}

		List<SPInvoiceModel> _billReport;public List<SPInvoiceModel> BillReport {
			get { return _billReport; }
			set { _billReport = value; OnPropertyChanged("BillReport"); }
		}

		public SalPurPage(string TxnType, string CDType)
		{
			_TxnType = TxnType;
			_CDType = CDType;
			InitializeComponent();
			pdfBtn.Source = Constant.PdfImg;
			if (Device.RuntimePlatform == Device.Android)
			{
                lblTotAmt.FontSize = 12;
                lblTotQty.FontSize = 12;
			}
            lblSwitch.Text = Constant.CurrentCompany;
            lblSwitch.TextColor = Color.White;
            switcher.Toggled += Switcher_Toggled;
            // These checks are independent, so a type containing both markers ends with the
            // purchase caption because it is checked last.
            if (TxnType.Contains(Constant.SAL))
			{
				lblTotalSalPur.Text = "Total Sales";
			}

			if (TxnType.Contains(Constant.PUR))
			{
				lblTotalSalPur.Text = "Total Purchase";
			}
			DateIcon.Source = Constant.DateImg;
        }


        #region "Load DatabAse"
        /// <summary>
        /// Bill-wise load: the list is flat (grouping off), ordered newest bill first, and the
        /// totals cover every loaded bill.
        /// </summary>
        async void LoadBillWise()
        {
			ActivatorProcess(true);
			decimal TotAmt = 0;
			double TotQty = 0;
			BillReport = await GetBillWiseReportByDate();
			TotAmt = BillReport.Sum(t => t.BillAmount);
			TotQty = BillReport.Sum(t => t.Quantity);
			lstTransactions.ItemsSource = BillReport.OrderByDescending(t => t.BillDate);
			lstTransactions.IsGroupingEnabled = false;
			lstTransactions.HeightRequest = Application.Current.MainPage.Height;
			// Formats the amount as currency under the hi-IN culture whatever the device culture
			// is.
			lblTotAmt.Text = string.Format(new System.Globalization.CultureInfo("hi-IN"), "{0:c}", TotAmt) ?? "";
			lstTransactions.IsVisible = false;
			lstTransactions.IsVisible = true;
            lblTotQty.Text = TotQty.ToString("0.00");
            ActivatorProcess(false);
		}

		/// <summary>
		/// Party-wise load: grouping is on, so each InvoiceReport is a group of invoices, and the
		/// total sums each group's Total, which GetReportByDate keeps non-zero only on a party's
		/// first group.
		/// </summary>
		async void LoadPartyWise()
		{
			ActivatorProcess(true);
			decimal TotAmt = 0; double TotQty = 0;
			invoiceReport = await GetReportByDate(FromDate.Date, ToDate.Date);
			TotAmt = invoiceReport.Sum(t => t.Total);
			TotQty = invoiceReport.Sum(t => t.Qnty);
			lstTransactions.ItemsSource = invoiceReport;
			lstTransactions.IsGroupingEnabled = true;
			lstTransactions.HeightRequest = Application.Current.MainPage.Height;
			lblTotAmt.Text = string.Format(new System.Globalization.CultureInfo("hi-IN"), "{0:c}", TotAmt) ?? "";
			lblTotQty.Text = TotQty.ToString("0.00");
            ActivatorProcess(false);
        }

		/// <summary>
		/// In all-company mode the results of each path are concatenated, skipping null or empty
		/// ones; if a query throws, an alert is shown and the bills gathered so far are returned.
		/// </summary>
		async Task<List<SPInvoiceModel>> GetBillWiseReportByDate()
		{
			if (IsAllCompany == false)
			{
				_database = new SQLiteUtil(Constant.CompanyPath);
				return await _database.GetSPReportBillWiseAsync(FromDate.Date, ToDate.Date, _TxnType, _CDType, Constant.CompanyPath);
			}
			else
			{
				List<SPInvoiceModel> resultSPReport = new List<SPInvoiceModel>();
				try
				{
					foreach (var item in Constant.GetAllCompanyPath())
					{
						_database = new SQLiteUtil(item);
						var spSPReport = await _database.GetSPReportBillWiseAsync(FromDate.Date, ToDate.Date, _TxnType, _CDType, item);
						if (spSPReport != null && spSPReport.Count > 0)
						{
							resultSPReport.AddRange(spSPReport);
						}

					}
				}
				catch (Exception ex)
				{
					await DisplayAlert("Error", ex.Message, "Ok");
				}
				return resultSPReport;
			}
		}

		/// <summary>
		/// Single-company mode returns the query result as is; all-company mode merges every
		/// company's rows by party name and rebuilds one InvoiceReport per invoice group.
		/// </summary>
		async Task<List<InvoiceReport>> GetReportByDate(DateTime fromDate, DateTime toDate)
		{
			if (IsAllCompany == false)
			{
				_database = new SQLiteUtil(Constant.CompanyPath);
				return await _database.GetSPReportAsync(fromDate, toDate, _TxnType, _CDType, Constant.CompanyPath);
			}
			else
			{
				List<InvoiceReport> result = new List<InvoiceReport>();
				List<InvoiceReport> resultSPReport = new List<InvoiceReport>();
				try
				{
					foreach (var item in Constant.GetAllCompanyPath())
					{
						_database = new SQLiteUtil(item);
						var spSPReport = await _database.GetSPReportAsync(fromDate, toDate, _TxnType, _CDType, item);
						if (spSPReport != null && spSPReport.Count > 0)
						{
							resultSPReport.AddRange(spSPReport);
						}

					}
					// Keeps the first row seen for each party name; it supplies the address and
					// CompPath for all of that party's groups.
					var sPReports = resultSPReport.GroupBy(t => t.PartyName).Select(t => t.FirstOrDefault()).ToList();
					foreach (var party in sPReports.OrderBy(t => t.PartyName))
					{
						// Gathers this party's invoices from every company, so one party spread
						// across companies becomes a single set.
						var invoiceByParty = resultSPReport.Where(t => t.PartyName == party.PartyName).SelectMany(t => t.Invoices);
						var InvoiceGrp = await GetInvoiceGroup(invoiceByParty);
						decimal TotAmt = invoiceByParty.Sum(t => t.BillAmount);
						double Totqnty = invoiceByParty.Sum(x => x.Quantity);
						var TotalQnty = "T.Qty : " + Totqnty.ToString();
						// Estimated list height of 19.5 per invoice row plus 19.5 per group
						// header, e.g. 4 invoices in 2 groups give 78 + 39 = 117.
						var height = 19.5 * invoiceByParty.Count() + 19.5 * InvoiceGrp.Count();
						// Only the party's first group shows the party name, so the name heads the
						// party once.
						bool TypeWisePartyName = true;
						foreach (var item in InvoiceGrp)
						{
							var inRep = new InvoiceReport();
							inRep.AddRange(item.ToList());
							inRep.PartyName = party.PartyName;
							inRep.IsPartyName = TypeWisePartyName;
							inRep.Address = party.Address;
							inRep.Total = TotAmt;
							inRep.TQnty = TotalQnty;
							inRep.Qnty = Totqnty;
							inRep.Lstheight = height;
							inRep.CompPath = party.CompPath;
							inRep.CompanyName = item.GroupKey;
							inRep.IsCompanyName = true;
							TypeWisePartyName = false;
							result.Add(inRep);
							// After the first group the totals are zeroed, so summing Total in
							// LoadPartyWise counts each party once: three groups for a party worth
							// 500 carry 500, 0 and 0. TQnty still holds the full quantity text on
							// every group.
							TotAmt = 0;
							Totqnty = 0;
						}
					}
				}
				catch (Exception ex)
				{
					await DisplayAlert("Error", ex.Message, "Ok");
				}
				return result;
			}
		}

		/// <summary>
		/// Orders invoices by bill date, groups them by date and BookId, then splits each group by
		/// company name, giving one Grouping keyed by company name (or an empty string) per date,
		/// book and company.
		/// </summary>
		private async Task<List<Grouping<string, Invoice>>> GetInvoiceGroup(IEnumerable<Invoice> invoiceList)
		{
			List<Grouping<string, Invoice>> groups = new List<Grouping<string, Invoice>>();
			await invoiceList.OrderBy(t => t._BillDate)
				.GroupBy(t => new { t._BillDate, t.BookId })
				.ForEachAsync(async item =>
				{
					var invoiceCompanyWise = item.GroupBy(t => new { t.CompanyName });
					await invoiceCompanyWise.ForEachAsync(async companyWise =>
					{
						await Task.Run(() =>
						{
							string company = companyWise.FirstOrDefault().CompanyName ?? "";
							groups.Add(new Grouping<string, Invoice>(company, companyWise.ToList()));
						});
					});
				});
			return groups;
		}



		#endregion

		#region "On Events
		/// <summary>
		/// Both date handlers are detached while the dates are set, so the two assignments don't
		/// each trigger a reload; one UpdateAccount call follows, then the handlers are attached
		/// again.
		/// </summary>
		private void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			FromDate.DateSelected -= FromDate_DateSelected;
			ToDate.DateSelected -= FromDate_DateSelected;
			DateTime frmDt = DateTime.Now;
			DateTime toDt = DateTime.Now;
			// Both dates start at now and are overwritten by ref from the chosen period index.
			FunAction.GetDateRange(PeriodPicker.SelectedIndex, ref frmDt, ref toDt);
			FromDate.Date = frmDt;
			ToDate.Date = toDt;
			UpdateAccount();
			FromDate.DateSelected += FromDate_DateSelected;
			ToDate.DateSelected += FromDate_DateSelected;
		}

		/// <summary>
		/// Empty text reloads from the database; other text filters the loaded list
		/// case-insensitively by party name, and in bill-wise mode also by displayed bill number.
		/// </summary>
		private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			switch (GroupPicker.SelectedIndex)
			{
				case 0:
					if (string.IsNullOrEmpty(e.NewTextValue))
						LoadPartyWise();
					else
						lstTransactions.ItemsSource = invoiceReport.Where(x => x.PartyName.ToLower().Contains(e.NewTextValue.ToLower()));
					break;
				case 1:
					if (string.IsNullOrEmpty(e.NewTextValue))
						LoadBillWise();
					else
						lstTransactions.ItemsSource = BillReport.Where(x => x.PartyName.ToLower().Contains(e.NewTextValue.ToLower()) ||
					x.DisplayBillNo.ToLower().Contains(e.NewTextValue.ToLower())).OrderByDescending(t => t.BillDate);
					break;
			}

		}

		/// <summary>
		/// Exports the loaded list for the current grouping; an empty or missing list shows an
		/// alert instead. The net amount comes from the label and the table from the full list, not
		/// from any search filter.
		/// </summary>
		public async void pdfBtn_Clicked(object sender, EventArgs e)
		{
			if (GroupPicker.SelectedIndex == 0)
			{
				if (invoiceReport == null || invoiceReport.Count == 0)
				{
					await DisplayAlert("Error", "Data is not available", "Ok");
					return;
				}

				var data = new Models.TempModel.HtmlTempModel<InvoiceReport>
				{
					AuthBy = "Jalbevex Software",
					CompNM = Constant.CurrentCompany,
					NetAmount = lblTotAmt.Text,
					DtlNM = "Gstin Number, phone no, address",
					TitleNM = _TxnType == Constant.SAL ? "Party wise sales report" : "Party wise purchase report",
					TableBody = invoiceReport.ToList()
				};
				// The file is written to the documents folder, named from the sanitised company
				// name and a timestamp to the second.
				string docPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), FunAction.GetSafePath(data.CompNM) + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");
				DependencyService.Get<ICSPdfSharp>().SalesToPdf(docPath, data);

				await Share.RequestAsync(new ShareFileRequest
				{
					Title = Title,
					File = new ShareFile(docPath)
				});
			}
			else if (GroupPicker.SelectedIndex == 1)
			{
				if (BillReport == null || BillReport.Count == 0)
				{
					await DisplayAlert("Error", "Data is not available", "Ok");
					return;
				}
				var data = new Models.TempModel.HtmlTempModel<SPInvoiceModel>
				{
					AuthBy = "Jalbevex Software",
					CompNM = Constant.CurrentCompany,
					NetAmount = lblTotAmt.Text,
					DtlNM = "Gstin Number, phone no, address",
					TitleNM = _TxnType == Constant.SAL ? "Billwise Sales Report" : "Purchase Report",
					TableBody = BillReport.ToList()
				};
				string docPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), FunAction.GetSafePath(data.CompNM) + "_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");
				DependencyService.Get<ICSPdfSharp>().BillsToPdf(docPath, data, 
					Models.TempModel.TableTempModel.GetSaleBillWiseTemp());

				await Share.RequestAsync(new ShareFileRequest
				{
					Title = Title,
					File = new ShareFile(docPath)
				});
			}
		}

		/// <summary>
		/// Handles date changes from both date pickers.
		/// </summary>
		private void FromDate_DateSelected(object sender, DateChangedEventArgs e)
		{
			UpdateAccount();
		}

		void Switcher_Toggled(object sender, ToggledEventArgs e)
		{
			ToggleSwitch(e.Value);
			UpdateAccount();
		}

		private void UpdateAccount()
		{
			switch (GroupPicker.SelectedIndex)
			{
				case 0:
					LoadPartyWise();
					break;
				case 1:
					LoadBillWise();
					break;
			}
		}

		/// <summary>
		/// All-company mode needs both the switch on and Constant.SelFolderPath to exist; otherwise
		/// the page falls back to the current company.
		/// </summary>
		private void ToggleSwitch(bool isOn)
		{
			ActivatorProcess(true);
			if (isOn == true && Directory.Exists(Constant.SelFolderPath))
			{
                IsAllCompany = true;
                lblSwitch.Text = "All Company";
            }
			else
			{
				lblSwitch.Text = Constant.CurrentCompany;
				IsAllCompany = false;
			}
			ActivatorProcess(false);
		}

		public void ActivatorProcess(bool switchbtn)
		{
			ActivityIndi.IsVisible = switchbtn;
			ActivityIndi.IsRunning = switchbtn;
		}
		private void GroupPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch (GroupPicker.SelectedIndex)
			{
				case 0:
					LoadPartyWise();
					break;
				case 1:
					LoadBillWise();
					break;
			}
		}

		/// <summary>
		/// Party-wise mode finds the group containing the tapped invoice for its party name and
		/// address; bill-wise mode matches the bill on display number and party code.
		/// </summary>
		private async void LstInvoice_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			Invoice viewModel = e.Item as Invoice;
			switch (GroupPicker.SelectedIndex)
			{
				case 0:
					InvoiceReport invRep = invoiceReport.Where(t => t.Invoices.Contains(viewModel)).FirstOrDefault();
					await Navigation.PushAsync(new InvoiceItemPage(viewModel, invRep.PartyName, invRep.Address, null) { Title = "Invoice : " + viewModel.InvoiceNumber });
					break;
				case 1:
					SPInvoiceModel spInvoice = BillReport.Where(t => t.DisplayBillNo == viewModel.DisplayBillNo &&
					t.PartyCode == viewModel.PartyCode).FirstOrDefault();
					await Navigation.PushAsync(new InvoiceItemPage(viewModel, spInvoice.PartyName, spInvoice.PartyAddress, null)
					{ Title = "Invoice : " + viewModel.InvoiceNumber });
					break;
			}
		}

		private async void BtnCharting_Clicked(object sender, EventArgs e)
		{
		}
		#endregion

	}
}
