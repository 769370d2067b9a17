/*
 * Tests of what the sample company's reports hand to the phone: PDFs, e-mail, calls and WhatsApp
 * messages. Each test opens the company through App.OpenSampleCompany, walks to a report with
 * phone commands, taps an icon, and reads the printed [share], [email] or [open] line from
 * app.Output. For a PDF, SharedPdfPages takes the path from the last [share] line and pulls the
 * shown strings out of each page with iTextSharp, so a check sees the text as drawn, one string
 * per line. Tests that need more rows change the synced SQLite files with app.Sql after the sync
 * that OpenSampleCompany does and before walking to the report.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using SolriTor.Utility;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SolriTor.Tests
{
    /// <summary>PDF, share, e-mail, call and WhatsApp actions on the sample company's reports.</summary>
    public class ActionTests
    {
        /// <summary>The text of the file last handed to the share sheet, read back from the PDF.</summary>
        static string SharedPdf(App app) => string.Concat(SharedPdfPages(app));

        /// <summary>The text of each page of the file last handed to the share sheet.</summary>
        static string[] SharedPdfPages(App app)
        {
            // The lazy title stops at the first ": /", so group 1 is the absolute path; Last takes
            // the most recent share, because one test may share several PDFs.
            var path = Regex.Matches(app.Output, @"\[share\] .*?: (/.*\.pdf)").Last().Groups[1].Value;
            var reader = new PdfReader(path);
            var pages = new string[reader.NumberOfPages];
            // iText numbers pages from 1, so page n goes into index n - 1.
            for (var page = 1; page <= reader.NumberOfPages; page++)
            {
                var text = new StringBuilder();
                // Latin1 maps each byte to one char, so the content stream decodes byte for byte.
                // The pattern takes each parenthesised string shown with Tj, allowing escaped
                // characters such as \) inside; each string becomes one line after the parenthesis
                // and backslash escapes are undone.
                foreach (Match shown in Regex.Matches(Encoding.Latin1.GetString(reader.GetPageContent(page)), @"\(((?:\\.|[^\\)])*)\)\s*Tj"))
                    text.AppendLine(shown.Groups[1].Value.Replace(@"\(", "(").Replace(@"\)", ")").Replace(@"\\", @"\"));
                pages[page - 1] = text.ToString();
            }
            return pages;
        }

        /// <summary>A row source of the numbers 1 to n for INSERT ... SELECT.</summary>
        static string Numbers(int n) => $"(WITH RECURSIVE c(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM c WHERE n < {n}) SELECT n FROM c)";

        /// <summary>
        /// Checks each part separately, so a failure names the missing part and prints the whole
        /// text.
        /// </summary>
        static void ContainsAll(string text, params string[] parts)
        {
            foreach (var part in parts)
                Assert.True(text.Contains(part), part + " not in:\n" + text);
        }

        [Fact]
        public void OutstandingBillsOfAPartyGoToPdf()
        {
            using var app = App.OpenSampleCompany();

            // A shows command waits until the screen contains its text, because the report's query
            // can still be running off the main thread. checkAll ticks the listed bills before the
            // PDF is made.
            app.Do("tap [SalesOs]", "tap Generate Report", "shows 0: Asha Fabrics", "row DAccount 0", "shows 1: [ ]  | 102", "tap checkAll", "tap [pdf]");

            ContainsAll(SharedPdf(app), "Sales Outstanding Report", "Party Name :- Asha Fabrics(2)", "101", "102", "32,500.00", "Total Amount : 64,000.00");
        }

        [Fact]
        public void OutstandingBillsOfABrokerGoToPdf()
        {
            using var app = App.OpenSampleCompany();

            // Picker item 2 switches the report from parties to brokers, so row 1 is Mahesh Broker
            // and the PDF lists the party under him with its code.
            app.Do("tap [SalesOs]", "pick picker 2", "tap Generate Report", "shows 1: Mahesh Broker", "row DAccount 1", "shows | 102", "tap checkAll", "tap [pdf]");

            ContainsAll(SharedPdf(app), "Broker :- Mahesh Broker", "Asha Fabrics(P001)", "101", "102", "Total Amount : 64,000.00");
        }

        [Fact]
        public void BillWiseReportsGoToPdf()
        {
            using var app = App.OpenSampleCompany();

            // Picker item 1 gives the bill-wise view, which goes to the PDF without an account
            // being picked.
            app.Do("tap [SalesOs]", "pick picker 1", "tap Generate Report", "shows 2: Asha Fabrics", "tap [pdf]");
            ContainsAll(SharedPdf(app), "Bharat Traders", "103", "101", "52,500.00");

            // Two backs return to the dashboard; the sales report for the whole 2026-27 year shows
            // amounts in Indian digit grouping, as in 1,15,500.00, both on screen and in the PDF.
            app.Do("back", "back", "tap [Sales]", "pick GroupPicker 1", "date FromDate 2026-04-01", "date ToDate 2027-03-31", "shows ₹1,15,500.00", "tap [pdf]");
            ContainsAll(SharedPdf(app), "104", "10,500.00", "1,15,500.00");
        }

        [Fact]
        public void PartyWiseSalesGoToPdf()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [Sales]", "pick GroupPicker 0", "date FromDate 2026-04-01", "date ToDate 2027-03-31", "shows # Bharat Traders", "tap [pdf]");

            ContainsAll(SharedPdf(app), "Asha Fabrics", "Bharat Traders", "101", "104", "52,500.00");
        }

        [Fact]
        public void AnInvoiceGoesToPdfAndByEmail()
        {
            using var app = App.OpenSampleCompany();

            // Row 1 of the transactions opens invoice 102; waiting for its first item ensures the
            // invoice has loaded before the PDF is made.
            app.Do("tap [Sales]", "pick GroupPicker 0", "date FromDate 2026-04-01", "date ToDate 2027-03-31", "shows # Bharat Traders", "row lstTransactions 1", "shows 0: Cotton Poplin 58in", "tap [pdf]");
            var text = SharedPdf(app);
            ContainsAll(text, "#  TAX INVOICE  #", "Asha Fabrics", "Bill No   : ", "102", "Cotton Poplin 58in", "30000.00");
            // The ordinary layout has no terms block, whereas the service client's layout in the
            // next test has one.
            Assert.DoesNotContain("TERMS & CONDITIONS :", text);

            app.Do("tap [gmail48]");
            // The stub prints recipients, subject and attachment paths separated by commas, so
            // this checks the party's address, the bill number in the subject and an attached PDF.
            Assert.Matches(@"\[email\] asha@fabrics.example, Invoice No : 102 from Solri Textiles., /.*\.pdf", app.Output);
        }

        [Fact]
        public void TheServiceClientsInvoiceHasItsOwnLayout()
        {
            using var app = App.OpenSampleCompany();
            app.Do("tap [Sales]", "pick GroupPicker 0", "date FromDate 2026-04-01", "date ToDate 2027-03-31", "shows # Bharat Traders", "row lstTransactions 1", "shows 0: Cotton Poplin 58in");

            // The client id changes on the platform thread after the invoice has loaded, so only
            // the PDF layout follows the new id.
            HeadlessPlatform.Run(() => Xamarin.Forms.Application.Current.Properties[Constant.strClientId] = "76O003");
            app.Do("tap [pdf]");

            var text = SharedPdf(app);
            ContainsAll(text, "Asha Fabrics", "102", "Cotton Poplin 58in", "TERMS & CONDITIONS :");
        }

        [Fact]
        public void ALongServiceInvoiceGoesOnOverFreshPages()
        {
            using var app = App.OpenSampleCompany();
            app.Sql("fas26_Solri Textiles (ST).sqlite", $"INSERT INTO InvoiceItem SELECT '102', 'SA', 'P001', '2026-11-20 00:00:00', 'IS', 'SALSA', 1 + n, 'Q01', 'Service ' || n, 'Work ' || n, '9988', 1, 1, 1, 100, 5, 100 FROM {Numbers(19)}");
            app.Sql("fas26_Solri Textiles (ST).sqlite", "UPDATE Party SET Address = '5 Textile Market, Behind the Old Railway Goods Yard, Ring Road, Surat, Gujarat' WHERE Code = 'P001'");
            app.Do("tap [Sales]", "pick GroupPicker 0", "date FromDate 2026-04-01", "date ToDate 2027-03-31", "shows # Bharat Traders", "row lstTransactions 1", "shows 19: Service 19");

            HeadlessPlatform.Run(() => Xamarin.Forms.Application.Current.Properties[Constant.strClientId] = "76O003");
            app.Do("tap [pdf]");

            var pages = SharedPdfPages(app);
            // Each drawn string is one line, so the wrapped address breaks inside Gujarat; the
            // trailing newline stops Service 10 to 19 from matching Service 1.
            ContainsAll(pages[0], "5 Textile Market, Behind the Old Railway Goods Yard, Ring Road, Surat, G\nujarat", "Service 1\n");
            // Each page starts with the invoice's own header; the totals and terms come after the last item.
            Assert.All(pages, page => Assert.Contains("Billed to : ", page));
            // Service 19 is the last item, yet it falls on an earlier page than the terms, so the
            // terms follow on a page after the last item.
            ContainsAll(pages.Last(), "TERMS & CONDITIONS :");
            Assert.Contains("Service 19", string.Concat(pages.SkipLast(1)));
            Assert.DoesNotContain("TERMS & CONDITIONS :", string.Concat(pages.SkipLast(1)));
        }

        [Fact]
        public void LedgersGoToPdf()
        {
            using var app = App.OpenSampleCompany();

            // Row 0 is Asha Fabrics; the October to December range opens with the 72,500.00 Dr
            // balance carried in and closes at 74,000.00 Dr after the cheque entry.
            app.Do("tap [ledger]", "shows 3: ", "row lstAccount 0", "date FromDate 2026-10-01", "date ToDate 2026-12-31", "shows ₹74,000.00 Dr", "tap [pdf]");
            ContainsAll(SharedPdf(app), "Party Ledger", "Asha Fabrics", "Opening Balance", "72,500.00 Dr", "Received by cheque", "74,000.00 Dr");

            // Row 1 of the bank list is the current account; its PDF carries the balances and the
            // party's cheque entry.
            app.Do("back", "back", "tap [bank]", "shows 1: State Bank", "row lstAccount 1", "date FromDate 2026-04-01", "date ToDate 2026-12-31", "shows 0: 7 - 15/10/26", "tap [pdf]");
            ContainsAll(SharedPdf(app), "State Bank Current A/c", "2,30,000.00 Dr", "Asha Fabrics cheque", "2,50,000.00 Dr");
        }

        [Fact]
        public void OrdersGoToPdf()
        {
            using var app = App.OpenSampleCompany();

            // The order report opens on its party list directly, so no account is picked before
            // the PDF.
            app.Do("tap [so]", "shows 0: Asha Fabrics", "tap [pdf]");

            ContainsAll(SharedPdf(app), "Sales Party Order Report", "Asha Fabrics", "11", "1000", "700");
        }

        [Fact]
        public void AChallanGoesToPdfAndByEmail()
        {
            using var app = App.OpenSampleCompany();

            // Row 1 of the December challans is challan 201 for Asha Fabrics; the e-mail subject
            // uses the same Invoice No wording with the challan number.
            app.Do("tap [Challan]", "date FromDate 2026-12-01", "date ToDate 2026-12-31", "shows 1: Asha Fabrics", "row lstChallans 1", "shows Challan No : 201", "tap [pdf]");
            ContainsAll(SharedPdf(app), "DELIVERY CHALLAN", "Asha Fabrics", "201", "50.00", "52.00");

            app.Do("tap [gmail48]");
            Assert.Matches(@"\[email\] asha@fabrics.example, Invoice No : 201 from Solri Textiles., /.*\.pdf", app.Output);
        }

        [Fact]
        public void AChallanOfManyRollsCountsEveryRoll()
        {
            using var app = App.OpenSampleCompany();
            // Adds 160 rolls to challan 201; the total of 163 taka then means the challan already
            // held 3.
            app.Sql("CommonOrder.sqlite", $"INSERT INTO FSCH SELECT 'ST', 'SALSA', '201', '2026-12-09 00:00:00', 'DS', 'P001', 'Q01', 100 + n, 1, 1, 1, 0.5 FROM {Numbers(160)}");
            // The name is long enough that a wrapped copy would fail the whole-line match below.
            app.Sql("CommonOrder.sqlite", "UPDATE Party SET PartyName = 'Asha Fabrics and Garments Private Ltd' WHERE Code = 'P001'");

            app.Do("tap [Challan]", "date FromDate 2026-12-01", "date ToDate 2026-12-31", "shows 1: Asha Fabrics", "row lstChallans 1", "shows Challan No : 201", "tap [pdf]");

            var pages = SharedPdfPages(app);
            ContainsAll(pages.Last(), "Total Taka : 163, Total Meters : 310.00");
            // The long name is drawn once for the billed party and once for the consignee.
            Assert.Equal(2, Regex.Matches(pages[0], "^Asha Fabrics and Garments Private Ltd$", RegexOptions.Multiline).Count);
        }

        [Fact]
        public void CallAndWhatsAppIconsOpenThePartysNumber()
        {
            using var app = App.OpenSampleCompany();

            // The call icon opens a tel: URI with the party's number, and the WhatsApp icon opens
            // a send URI with +91 before the same ten digits.
            app.Do("tap [Sales]", "pick GroupPicker 0", "date FromDate 2026-04-01", "date ToDate 2027-03-31", "shows # Bharat Traders", "row lstTransactions 1", "shows 0: Cotton Poplin 58in", "tap [callwhite]", "tap [wapIcon]");

            Assert.Contains("[open] tel:9811111111", app.Output);
            Assert.Contains("[open] whatsapp://send/?phone=+919811111111", app.Output);
        }

        [Fact]
        public void ContactCardsAndOutstandingMessagesAreShared()
        {
            using var app = App.OpenSampleCompany();

            // Index 5 means at least six customer rows; the contact card marks its labels with
            // WhatsApp's *bold* asterisks.
            app.Do("tap [customers]", "shows 5: ", "tap [Wap]");
            Assert.Contains("*Contact Person :* Asha Shah", app.Output);

            // The interest calculator works on the checked bills up to the chosen last date; Share
            // opens a WhatsApp URI whose text is URL-encoded, so the last such line is decoded
            // before the check.
            app.Do("back", "tap [SalesOs]", "tap Generate Report", "shows 0: Asha Fabrics", "row DAccount 0", "shows 1: [ ]  | 102", "tap checkAll", "tap [calc]", "date LastDate 2026-12-31", "tap Apply", "tap Share");
            var message = WebUtility.UrlDecode(app.Output.Split('\n').Last(l => l.StartsWith("[open] whatsapp")));
            ContainsAll(message, "*To :* Asha Fabrics", "*Bill No :* 101", "*Total Interest :* ₹2,123.01", "*Net Amount :* ₹86,123.01");

            // From the broker view the message still addresses the bill's party, Asha Fabrics, and
            // this time no last date is set before sharing.
            app.Do("back", "back", "pick picker 2", "tap Generate Report", "shows 1: Mahesh Broker", "row DAccount 1", "shows | 102", "tap checkAll", "tap [calc]", "tap Share");
            message = WebUtility.UrlDecode(app.Output.Split('\n').Last(l => l.StartsWith("[open] whatsapp")));
            ContainsAll(message, "*To :* Asha Fabrics", "*Bill No :* 102");
        }
    }
}
