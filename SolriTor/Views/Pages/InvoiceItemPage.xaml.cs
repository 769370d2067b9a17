/*
 * Shows one invoice: its header, tax split, paid status and line items, and lets the user share it
 * as a PDF, email it, or contact the party. The constructor fills the header straight from the
 * passed Invoice. It then starts updateItem without awaiting it. updateItem loads the line items,
 * column captions and full party records from the invoice's own SQLite file. The PDF and email
 * handlers reuse _lineItems, _party, _Delparty and _BillAmt from that load, so they depend on it
 * having finished.
 */
using System.Collections.Generic;
using System.Linq;
using SolriTor.Controls;
using SolriTor.Models;
using SolriTor.Models.SQLite;
using SolriTor.Models.TempModel;
using SolriTor.Services;
using SolriTor.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SolriTor.Views.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceItemPage : ContentPage {
        private Invoice _invoice;
        /// <summary>
        /// Filled only by updateItem; the PDF model passes it as the table body.
        /// </summary>
        private List<InvoiceItem> _lineItems;
        private SQLiteUtil _database;
        /// <summary>
        /// Display strings cached for export; _BillAmt becomes the model's NetAmount.
        /// </summary>
        private string _BillAmt, _IGSTAmt, _CGSTAmt, _SGSTAmt;
        /// <summary>
        /// _party starts as a stub holding only the passed name. updateItem swaps it for the stored
        /// record that has EmailId and PhoneNum.
        /// </summary>
        private Party _party, _Delparty;
        private Company _company;
        public InvoiceItemPage(Invoice invoice, string PartyName, string Address, Company company = null) {
            InitializeComponent();
            callBtn.Source = Constant.CallWhiteImg;
            wapBtn.Source = Constant.WapIcon;
            pdfBtn.Source = Constant.PdfImg;
            emailBtn.Source = Constant.EmlImg;
            lblTitle.Text = string.Concat("Invoice No : ", invoice.InvoiceNumber);
            _invoice = invoice;
            // Each invoice carries the path of its company database, so all lookups go to that
            // file rather than a shared one.
            _database = new SQLiteUtil(_invoice.ICompPath);
            _party = new Party();
            _party.PartyName = PartyName;
            _company = company;
            // The page binds to a party whose collection holds just this invoice.
            _party.InvoiceCollection = new List<SolriTor.Models.SQLite.Invoice>() { invoice };
            BindingContext = _party;
            this.FindByName<Label>("lblAddress").Text = Address;
            this.FindByName<Label>("lblDate").Text = invoice.DisplayBillDate;
            this.FindByName<Label>("lblBroker").Text ="Broker : "+ invoice.BrokerName;
            // Sizes the list to the main page height minus 300 units, leaving room for the header
            // and totals.
            lstItems.HeightRequest = Application.Current.MainPage.Height - 300;
            // CGST takes precedence. Without it, the IGST amount reuses the CGST label pair and
            // the SGST slot is blanked. With both at zero, the labels keep their XAML text.
            if (invoice.CGSTAM > 0) {
                lblCgst.Text = "CGST";
                lblSgst.Text = "SGST";
                _CGSTAmt = this.FindByName<Label>("CGSTAM").Text = invoice.CGSTAM.ToString();
                _SGSTAmt = this.FindByName<Label>("SGSTAM").Text = invoice.SGSTAM.ToString();
            }
            else if (invoice.IGSTAM > 0) {
                lblCgst.Text = "IGST";
                lblSgst.Text = "";
                _IGSTAmt = this.FindByName<Label>("CGSTAM").Text = invoice.IGSTAM.ToString();
                this.FindByName<Label>("SGSTAM").Text = "";
            }
            // Outstanding balance after returns, payments and TDS; for example, 1000 - 100 - 850 -
            // 50 = 0 counts as Paid. Only a positive remainder shows UnPaid.
            if (invoice.BillAmount - invoice.ReturnAmount - invoice.PaidAmount - invoice.TdsAmt > 0) {
                lblPaid.TextColor = Color.PaleVioletRed;
                lblPaid.Text = "UnPaid";
            }
            else {
                lblPaid.TextColor = Color.Green;
                lblPaid.Text = "Paid ("+ _invoice._LastPaymentDate.ToString("dd/MM/yyyy") +")";
            }
            BillAmt.Text = _BillAmt = invoice.DisplayBillAmount;
            updateItem();
        }
        public async void updateItem() {
            // The day book of the invoice supplies optional custom captions for the count and
            // quantity columns.
            Daybook _dayBook = await _database.GetDayBookByCodeAsync(_invoice.BookId);
            _lineItems = await _database.GetInvoiceItemAsync(_invoice);
            // A blank caption falls back to "Nos" or "Quantity". Every item gets the same caption
            // so the list template can bind per row.
            if (_dayBook.TtlBNOS != null && !string.IsNullOrEmpty(_dayBook.TtlBNOS)) {
                _lineItems.ForEach((t) => { t.NosLbl = _dayBook.TtlBNOS; });
            }
            else {
                _lineItems.ForEach((t) => { t.NosLbl = "Nos"; });
            }
            if (_dayBook.TtlBQTY != null && !string.IsNullOrEmpty(_dayBook.TtlBQTY)) {
                _lineItems.ForEach((t) => { t.QntyLbl = _dayBook.TtlBQTY; });
            }
            else {
                _lineItems.ForEach((t) => { t.QntyLbl = "Quantity"; });
            }
            this.FindByName<ListView>("lstItems").ItemsSource = _lineItems;
            // Any gap between the taxable amount and the summed item amounts is shown as an
            // adjustment. For example, 1000 taxable against items of 950 gives +50, labelled as
            // freight or other addition. Items of 1020 give -20, labelled as discount or other
            // less.
            var addLess = _invoice.TaxableAmount - _lineItems.Sum(t => t.ItemAmount);
            // At zero, the adjustment labels keep whatever the XAML set.
            if (addLess != 0) {
                if (addLess > 0) {
                    this.FindByName<Label>("lblAddLess").Text = _IGSTAmt = "Freight/Otr.Add";
                }
                else {
                    this.FindByName<Label>("lblAddLess").Text = _IGSTAmt = "Disc./Otr.less";
                }
                this.FindByName<Label>("ADDLESSAMT").Text = addLess.ToString();
            }
            // Replaces the stub party, so the email, WhatsApp and call handlers see the stored
            // contact details once this completes.
            _party = await _database.GetPartyByCodeAsync(_invoice.PartyCode);
            _Delparty = await _database.GetPartyByCodeAsync(_invoice.DelPartyCode);
        }
        public async void pdfBtn_Clicked(object sender, System.EventArgs e) {
            if (_invoice == null) {
                await DisplayAlert("error", "no bill selected", "ok");
                return;
            }
            var model = new HtmlTempModel<InvoiceItem>() {
                AuthBy = "jalbevex software",
                CompNM = Constant.CurrentCompany,
                NetAmount = _BillAmt,
                TitleNM = "TAX INVOICE",
                TableBody = _lineItems,
                Party = _party,
                invoice = _invoice,
                DelParty = _Delparty
            };
            var dataBase = new SQLiteUtil(_invoice.ICompPath);
            // This local shadows the field. The PDF therefore uses the company record read from
            // the invoice's database, not the one passed to the constructor.
            var _company = await dataBase.GetCompanyAsync();
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            string partyName = FunAction.GetSafePath(model.Party.PartyName);
            // The file lands in the personal documents folder. Its name is the path-safe party
            // name plus a ddMMyyHHmmss timestamp, so repeated exports do not overwrite each other.
            string filename = System.IO.Path.Combine(folder, partyName + "_" + System.DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");
            // One specific client code selects the alternate CS layout of the same PDF service;
            // every other client gets the standard invoice layout.
            if (Constant.ClientID == "76O003") {
                DependencyService.Get<ICSPdfSharp>().CSInvoiceToPdf<InvoiceItem>(filename, model, _company);
            }
            else {
                DependencyService.Get<ICSPdfSharp>().InvoiceToPdf<InvoiceItem>(filename, model, _company);
            }
            // Failures from the system share sheet are swallowed, leaving the PDF on disk.
            try {
                await Share.RequestAsync(new ShareFileRequest {
                    Title = Title,
                    File = new ShareFile(filename)
                });
            }
            catch (System.Exception) {
            }
        }
        public async void emailBtn_Clicked(object sender, System.EventArgs e) {
            try {
                // Requires the loaded party record to have an email address; the stub from the
                // constructor has none.
                if (string.IsNullOrWhiteSpace(_party.EmailId)) {
                    await DisplayAlert("Info", "Email Id not found", "Ok");
                    return;
                }
                var model = new HtmlTempModel<InvoiceItem>() {
                    AuthBy = "Jalbevex software",
                    CompNM = Constant.CurrentCompany,
                    NetAmount = _BillAmt,
                    TitleNM = "TAX INVOICE",
                    TableBody = _lineItems,
                    Party = _party,
                    invoice = _invoice,
                    DelParty = _Delparty
                };
                var _company = await new SQLiteUtil(_invoice.ICompPath).GetCompanyAsync();
                // Builds the same PDF as the share button, so the attachment matches what is
                // shown.
                string filename = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
          FunAction.GetSafePath(model.Party.PartyName) + "_" + System.DateTime.Now.ToString("ddMMyyHHmmss") + ".pdf");
                if (Constant.ClientID == "76O003") {
                    DependencyService.Get<ICSPdfSharp>().CSInvoiceToPdf<InvoiceItem>(filename, model, _company);
                }
                else {
                    DependencyService.Get<ICSPdfSharp>().InvoiceToPdf<InvoiceItem>(filename, model, _company);
                }
                List<string> lstrecipients = new List<string>();
                lstrecipients.Add(_party.EmailId);
                // The signature takes the company name, mobile number and GSTIN from the database
                // company record.
                var message = new EmailMessage {
                    Subject = "Invoice No : " + _invoice.InvoiceNumber+" from "+_invoice.CompanyName+".",
                    Body = "Dear Sir/Madam,\r\nPlease find the attached invoice copy of bill no "+_invoice.InvoiceNumber+ " for your reference.\r\n\r\nRegards,\r\n" + _company.CompanyName+",\r\n"+_company.MobNo+"\r\n"+_company.GSTIN+"\r\n\r\n\r\nSent from Jalbevex Software Mobile App.",
                    To = lstrecipients,
                    Attachments = new List<EmailAttachment>() { new EmailAttachment(filename) }
                };
                // Opens the device mail composer rather than sending directly. Missing mail
                // support and any other error end silently.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException) {
            }
            catch (System.Exception) {
            }
        }
        async void wapBtn_Clicked(object sender, System.EventArgs e) {
            string mob = _party.PhoneNum;
            if (string.IsNullOrWhiteSpace(mob)) {
                await DisplayAlert("Error", "No phone number", "Ok");
                return;
            }
            // If the number cannot be opened in WhatsApp directly, the app opens a chat without a
            // recipient and a slightly different greeting.
            if (!OpenWhatsApp.Open(mob, "Hello,")) { OpenWhatsApp.OpenEmpty("Hello Sir,\n"); }
        }
        async void callBtn_Clicked(object sender, System.EventArgs e) {
            string mob = _party.PhoneNum;
            if (string.IsNullOrWhiteSpace(mob)) {
                await DisplayAlert("Error", "No phone number", "Ok");
                return;
            }
            // TryOpenAsync hands the tel: URI to the dialer and returns false, not throwing, when
            // nothing can handle it.
            await Launcher.TryOpenAsync(new System.Uri(string.Format("tel:{0}", mob)));
        }
    }
}
