/*
 * Opens the synced sample company and walks each report page, checking rows and totals against the
 * sample data. The pages cover outstanding by party, bill, broker, area, group and collector, plus
 * sales, purchase, challans, contacts, ledgers, orders, stock and beams. Rows pulls the list rows
 * out of a screen dump, and many assertions keep only a row's first few fields so that only those
 * fields are compared. A few tests first change the company database through SQL to cover returns,
 * TDS and a load failure. The last test calls the date range helper directly.
 */
using System;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SolriTor.Tests
{
    /// <summary>The reports of Solri Textiles (ST) 2026-27, the sample company, after a sync.</summary>
    public class ReportTests
    {
        /// <summary>
        /// Keeps, in order and trimmed, only lines indented by at least four spaces; these hold the
        /// list rows and group headers (#), and every other screen line is dropped.
        /// </summary>
        static string[] Rows(string screen) => screen.Split('\n').Where(l => l.StartsWith("    ")).Select(l => l.Trim()).ToArray();

        [Fact]
        public void SalesOutstandingListsPartiesThenTheirBillsWithInterest()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [SalesOs]", "tap Generate Report");
            var parties = app.Screen("lblTotAmt Label \"₹85,000.00\"", "1: Bharat Traders");
            // The two party balances, 64,000 and 21,000, add up to the 85,000 total.
            Assert.Equal(new[] { "0: Asha Fabrics | ₹64,000.00 | 5 Textile Market, Surat", "1: Bharat Traders | ₹21,000.00 | 22 Kalbadevi Road, Mumbai" }, Rows(parties));
            app.Do("type txtSearch bhar");
            // A lowercase fragment of the second party's name keeps only that party, so the search
            // ignores case.
            Assert.Equal(new[] { "0: Bharat Traders | ₹21,000.00 | 22 Kalbadevi Road, Mumbai" }, Rows(app.Screen("0: Bharat Traders")));
            // Bill 101 of Asha Fabrics is overdue since October 2026.
            app.Do("type txtSearch ", "pick BillPicker 1");
            // With the search cleared and the overdue filter on, the list must still show the
            // party that owns the overdue bill.
            app.Screen("0: Asha Fabrics");

            // A sort keeps the overdue filter.
            app.Do("pick BillPicker 0", "row DAccount 0", "shows 1: [ ]  | 102", "pick BillPicker 1", "tap Date~");
            // The filter is set before the date sort is tapped; a single row, bill 101, shows the
            // sort did not bring back bill 102.
            Assert.StartsWith("0: [ ]  | 101", Assert.Single(Rows(app.Do("screen"))));
            app.Do("back", "row DAccount 0", "tap Amount~");
            var bills = app.Screen("1: [ ]  | 101", "lastPaidDate Label \"08/12/2026\"");
            // The amount sort puts 102 before 101; only the first four fields are compared.
            Assert.Equal(new[] { "0: [ ]  | 102 | 20/11/26 | 45", "1: [ ]  | 101 | 10/09/26 | 30" }, Rows(bills).Select(r => string.Join(" | ", r.Split(" | ").Take(4))));
            Assert.Contains("lastPaidDate Label \"08/12/2026\"", bills);
            // Checks every bill, opens the interest calculator, sets the last date and applies it.
            app.Do("tap checkAll", "tap [calc]", "date LastDate 2026-12-31", "tap Apply");
            // Interest of 2,123.01 on top of 84,000 gives the net 86,123.01; the same 84,000 base
            // reappears below once the rate is not a number.
            var interest = app.Screen("NetAmount Label \"₹86,123.01\"");
            Assert.Contains("0: [x]", interest);
            Assert.Contains("UnPaidAmount Entry \"₹64,000.00\"", interest);
            Assert.Contains("totalCalc Label \"₹2,123.01\"", interest);
            Assert.Contains("NetAmount Label \"₹86,123.01\"", interest);
            // A rate that is not a number counts as no interest.
            app.Do("type InsertRate abc", "tap Apply");
            // With no interest the net is just the 84,000 base and the interest total is zero.
            Assert.Contains("NetAmount Label \"₹84,000.00\"", app.Screen("totalCalc Label \"₹0.00\""));
        }

        [Fact]
        public void AnOutstandingBillOpensWithItsItems()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [SalesOs]", "tap Generate Report", "shows 0: Asha Fabrics", "row DAccount 0", "shows 0: [ ]  | 101", "row lstInventory 0");
            var invoice = app.Screen("1: Rayon Slub");

            Assert.Contains("lblTitle Label \"Invoice No : 101\"", invoice);
            Assert.Contains("0: Cotton Poplin 58in | White, 120 GSM", invoice);
            Assert.Contains("1: Rayon Slub | Dyed navy", invoice);
            // 52,500 is bill 101's full value. After the 20,000 receipt, 32,500 of it stays due,
            // and with bill 102's 31,500 that makes the party's 64,000.
            Assert.Contains("BillAmt Label \"₹52,500.00\"", invoice);
        }

        [Fact]
        public void PurchaseReportOpensTheInvoiceWithItsItems()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [Purchase]", "date FromDate 2026-04-01", "date ToDate 2027-03-31", "shows 0: Deepak Yarns | PG | 502", "row lstTransactions 0");
            var invoice = app.Screen("0: Viscose Yarn 30s");

            Assert.Contains("lblTitle Label \"Invoice No : 502\"", invoice);
            Assert.Contains("0: Viscose Yarn 30s | Raw white", invoice);
            // The bill amount equals the second supplier's 15,750 outstanding.
            Assert.Contains("BillAmt Label \"₹15,750.00\"", invoice);
        }

        [Fact]
        public void BillWiseOutstandingListsEveryUnpaidBill()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [SalesOs]", "pick picker 1", "tap Generate Report");
            var screen = app.Screen("2: Asha Fabrics | SA | 101", "lblTotAmt Label \"₹85,000.00\"");

            // Bill-wise rows run from the highest bill number down and are compared on party, type
            // and number only.
            Assert.Equal(new[] { "0: Bharat Traders | SA | 103", "1: Asha Fabrics | SA | 102", "2: Asha Fabrics | SA | 101" }, Rows(screen).Select(r => string.Join(" | ", r.Split(" | ").Take(3))));
            Assert.Contains("lblTotAmt Label \"₹85,000.00\"", screen);

            // With every company listed, each bill opens with its own company's party.
            app.Do("tap switcher", "shows 4: Asha Fabrics", "row lstTransactions 0", "shows Mehul Prints", "back", "row lstTransactions 4");
            // Row 4 of the all-company list is the sample's bill 101, whose invoice must name its
            // own party.
            Assert.Contains("- Label \"Asha Fabrics\"", app.Screen("Invoice No : 101"));
        }

        [Fact]
        public void OutstandingByBrokerAndAreaOpensTheirBills()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [SalesOs]", "pick picker 2", "tap Generate Report");
            var brokers = app.Screen("1: Mahesh Broker");
            // Each grouping in this test splits the same 85,000 into 21,000 and 64,000.
            Assert.Equal(new[] { "0: Direct | ₹21,000.00", "1: Mahesh Broker | ₹64,000.00" }, Rows(brokers));
            app.Do("row DAccount 1");
            var bills = app.Screen("# Asha Fabrics", "| 102");
            Assert.Contains("FBroker Label \"BrokerWise : Mahesh Broker\"", bills);
            Assert.Contains("# Asha Fabrics", bills);
            // Counts the broker's bill rows, leaving out the party header; both of that party's
            // bills are listed.
            Assert.Equal(2, Rows(bills).Count(r => r.Contains("Asha") == false && r.Contains("| 10")));
            app.Do("pick BillPicker 1", "tap Date~");
            // With the overdue filter and a date sort, only the party header and bill 101 remain.
            Assert.Equal(new[] { "# Asha Fabrics", "0: [ ]  | 101" }, Rows(app.Do("screen")).Select(r => string.Join(" | ", r.Split(" | ").Take(2))));

            // All companies stay listed when the bill option changes.
            app.Do("back", "tap switcher", "shows 0: Direct | ₹27,300.00", "pick BillPicker 1");
            // Under the bill option the two brokers show 6,300 and 52,500 across all companies,
            // against 27,300 for the first broker before the change.
            Assert.Equal(new[] { "0: Direct | ₹6,300.00", "1: Mahesh Broker | ₹52,500.00" }, Rows(app.Screen("0: Direct | ₹6,300.00")));
            // After two date sorts, only the party's first bill carries its name.
            app.Do("row DAccount 1", "shows | 61", "tap Date~", "tap Date~");
            // Exactly one row carries the party name, and it is bill 101's row.
            Assert.StartsWith("0: Asha Fabrics | [ ]  | 101", Assert.Single(Rows(app.Do("screen")), r => r.Contains("Asha Fabrics")));

            app.Do("back", "back", "pick picker 3", "tap Generate Report");
            var areas = app.Screen("1: Ring Road");
            Assert.Equal(new[] { "0: Kalbadevi | ₹21,000.00", "1: Ring Road | ₹64,000.00" }, Rows(areas));
            app.Do("back", "pick picker 4", "tap Generate Report");
            var groups = app.Screen("1: Wholesale");
            Assert.Equal(new[] { "0: Retail | ₹64,000.00", "1: Wholesale | ₹21,000.00" }, Rows(groups));
            app.Do("back", "pick picker 5", "tap Generate Report");
            var collectors = app.Screen("1: Kiran");
            Assert.Equal(new[] { "0: Other | ₹21,000.00", "1: Kiran | ₹64,000.00" }, Rows(collectors));
        }

        [Fact]
        public void ABrokersBillsOfEveryCompanyNetTheirReturnsAndTds()
        {
            using var app = App.OpenSampleCompany();
            // The edit lands in the sample's database before the report opens, so the broker's
            // bill total reads it.
            app.Sql("fas26_Solri Textiles (ST).sqlite", "UPDATE Invoice SET ReturnAmount = 1000, TdsAmt = 500 WHERE InvoiceNumber = '101'");

            // The switcher is tapped before the broker row, so the bills come from every company
            // and not only the sample.
            app.Do("tap [SalesOs]", "pick picker 2", "tap Generate Report", "shows 1: Mahesh Broker", "tap switcher", "shows All Company", "shows 0: Direct | ₹27,300.00", "row DAccount 1");

            // 20,000 + 32,500 + 31,500 due, less the return and the TDS of bill 101.
            app.Screen("# Solri Textiles", "totalAmtInvoice Label \"₹82,500.00\"");
        }

        [Fact]
        public void ABrokersBillsThatCannotLoadSaySoAndStopWaiting()
        {
            using var app = App.OpenSampleCompany();
            // Deleting every Company row leaves the broker's bills unable to load.
            app.Sql("fas26_Solri Textiles (ST).sqlite", "DELETE FROM Company");

            app.Do("tap [SalesOs]", "pick picker 2", "tap Generate Report", "shows 1: Mahesh Broker", "row DAccount 1");
            App.WaitFor(() => HeadlessPlatform.Alerts.Count > 0);

            Assert.StartsWith("Error: ", Assert.Single(HeadlessPlatform.Alerts));
            // Exactly one alert starting with "Error: " appears and the activity indicator is
            // gone, so the page does not stay waiting.
            Assert.DoesNotContain("ActivityIndi", app.Do("screen"));
        }

        [Fact]
        public void PurchaseOutstandingOpensTheSuppliersBills()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [PurchaseOs]");
            var parties = app.Screen("1: Deepak Yarns");
            Assert.Equal(new[] { "0: Chetan Silk Mills | ₹32,000.00 | Plot 7 GIDC, Sachin", "1: Deepak Yarns | ₹15,750.00 | 14 Yarn Bazar, Bhiwandi" }, Rows(parties));
            app.Do("row DAccount 0");
            var bills = app.Screen("0: [ ]  | 501");
            Assert.Contains("lblSubTitle Label \"Chetan Silk Mills\"", bills);
            // The first supplier has a single open bill, 501.
            Assert.StartsWith("0: [ ]  | 501 | 05/10/26", Assert.Single(Rows(bills)));
        }

        [Fact]
        public void SalesReportGroupsByPartyOrBillAndOpensTheInvoice()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [Sales]", "pick GroupPicker 1", "date FromDate 2026-04-01", "date ToDate 2027-03-31");
            // Group option 1 lists bills: four rows totalling 1,15,500 in Indian digit grouping.
            var bills = app.Screen("lblTotAmt Label \"₹1,15,500.00\"", "3: ");
            Assert.Contains("lblTotAmt Label \"₹1,15,500.00\"", bills);
            Assert.Equal(4, Rows(bills).Length);
            app.Do("pick GroupPicker 0");
            var parties = app.Screen("# Asha Fabrics", "# Bharat Traders");
            Assert.Contains("# Asha Fabrics | T.Qty : 800 | 84000", parties);
            // Party grouping shows each party's quantity and amount; 84,000 plus 31,500 makes the
            // same 1,15,500.
            Assert.Contains("# Bharat Traders | T.Qty : 300 | 31500", parties);

            app.Do("row lstTransactions 1");
            var invoice = app.Screen("0: Cotton Poplin 58in");
            Assert.Contains("lblTitle Label \"Invoice No : 102\"", invoice);
            Assert.Contains("0: Cotton Poplin 58in | White, 120 GSM", invoice);
            Assert.Contains("lblPaid Label \"UnPaid\"", invoice);
            Assert.Contains("BillAmt Label \"₹31,500.00\"", invoice);
        }

        [Fact]
        public void ChallansListThePeriodAndOpenTheirPieces()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [Challan]", "date FromDate 2026-12-01", "date ToDate 2026-12-31");
            var screen = app.Screen("1: Asha Fabrics", "Label \"245.50\"");
            // The two challans, 150.00 and 95.50 with 3 and 2 pieces, give the footer totals
            // 245.50 and 5.
            Assert.Equal(new[] { "0: Bharat Traders | SA | 202 | 11/12/26 | 95.50 | 2", "1: Asha Fabrics | SA | 201 | 09/12/26 | 150.00 | 3" }, Rows(screen));
            Assert.Contains("Label \"5\"", screen);
            Assert.Contains("Label \"245.50\"", screen);
            app.Do("type txtSearch asha");
            Assert.Single(Rows(app.Screen("0: Asha Fabrics")));

            app.Do("row lstChallans 0");
            var pieces = app.Screen("Challan No : 201", "2: ");
            Assert.Contains("Challan No : 201", pieces);
            // Opening challan 201 lists its three pieces.
            Assert.Equal(3, Rows(pieces).Length);
        }

        [Fact]
        public void ContactsAreSearchable()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [customers]");
            Assert.Equal(6, Rows(app.Screen("5: ")).Length);
            app.Do("type SearchBar kalbadevi");
            var found = Rows(app.Screen("0: Bharat Traders"));

            // The search matches address text, so a city word finds the party even though its name
            // lacks it.
            Assert.StartsWith("0: Bharat Traders (P002) | 22 Kalbadevi Road, Mumbai Mumbai 400002", Assert.Single(found));
        }

        [Fact]
        public void PartyLedgerRunsFromTheOpeningToTheClosingBalance()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [ledger]");
            var parties = app.Screen("3: ");
            Assert.Equal(4, Rows(parties).Length);
            app.Do("row lstAccount 0", "date FromDate 2026-10-01", "date ToDate 2026-12-31");
            var ledger = app.Screen("2: 9 | 08/12/26", "lblClBal Label \"₹74,000.00 Dr\"");

            Assert.Contains("lblOpBal Label \"₹72,500.00 Dr\"", ledger);
            // The running balance starts from the 72,500 Dr opening. Less the 20,000 receipt it is
            // 52,500, plus bill 102's 31,500 it is 84,000, and less the 10,000 receipt it reaches
            // the 74,000 Dr close.
            Assert.Equal(new[] { "0: 7 | 15/10/26 | ₹20,000.00 | (₹52,500.00)", "1: 102 | 20/11/26 | ₹31,500.00 | (₹84,000.00)", "2: 9 | 08/12/26 | ₹10,000.00 | (₹74,000.00)" },
                Rows(ledger).Select(r => string.Join(" | ", r.Split(" | ").Take(4))));
            Assert.Contains("lblClBal Label \"₹74,000.00 Dr\"", ledger);
        }

        [Fact]
        public void CashAndBankLedgerShowsTheOtherParty()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [bank]");
            var accounts = app.Screen("1: State Bank");
            Assert.Equal(new[] { "0: Cash | Office   | ₹12,000.00", "1: State Bank Current A/c | Ring Road Branch   | ₹2,50,000.00" }, Rows(accounts));
            app.Do("row lstAccount 1", "date FromDate 2026-04-01", "date ToDate 2026-12-31");
            var ledger = app.Screen("0: 7 - 15/10/26", "lblClBal Label \"₹2,50,000.00 Dr\"");

            Assert.Contains("lblOpBal Label \"₹2,30,000.00 Dr\"", ledger);
            // The bank's 2,30,000 Dr opening plus the party's 20,000 receipt reaches the 2,50,000
            // Dr close, and the row names that party.
            Assert.StartsWith("0: 7 - 15/10/26 | Asha Fabrics | ₹20,000.00 | (₹2,50,000.00)", Rows(ledger)[0]);
            Assert.Contains("lblClBal Label \"₹2,50,000.00 Dr\"", ledger);
        }

        [Fact]
        public void OrdersShowWhatIsPendingAndTheirDispatches()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [so]");
            var pending = app.Screen("0: Asha Fabrics", "lblTDisBalQty Label \"700\"");
            // The default period shows one pending order with 700 left to dispatch.
            Assert.StartsWith("0: Asha Fabrics | Chetan Silk Mills | 11 | 01/11/26", Assert.Single(Rows(pending)));
            Assert.Contains("lblTDisBalQty Label \"700\"", pending);
            app.Do("pick PeriodPicker 0");
            // Period option 0 widens the list to two orders; option 2 shows the other party's
            // order.
            Assert.Equal(2, Rows(app.Screen("1: ")).Length);
            app.Do("pick PeriodPicker 2");
            app.Screen("0: Bharat Traders");

            app.Do("pick PeriodPicker 1", "shows 0: Asha Fabrics", "row lstAccount 0");
            var dispatches = app.Screen("0: 102");
            // The single dispatch row is bill 102, the same bill the sales invoice tests open.
            Assert.Equal("0: 102 | 20/11/26 | 3 | 300 | 300 | 100", Assert.Single(Rows(dispatches)));

            app.Do("back", "back", "tap [po]");
            Assert.StartsWith("0: Chetan Silk Mills | 31", Assert.Single(Rows(app.Screen("0: Chetan Silk Mills"))));
        }

        [Fact]
        public void StockRunsFromOpeningThroughInwardAndOutwardToClosing()
        {
            using var app = App.OpenSampleCompany();

            app.Do("tap [Stock]", "shows 0: ", "row lstStock 0", "date FromDate 2026-04-01", "date ToDate 2026-12-31");
            var stock = app.Screen("1: Rayon Slub | 10 | 500.000 | 8", "totClosingQnty Label \"600.00\"");

            // Each row reads opening, inward, outward and closing as pairs. The quantities work
            // out as 800 + 0 − 700 = 100 and 500 + 400 − 400 = 500, so the closing quantity totals
            // 600.
            Assert.Equal(new[] { "0: Cotton Poplin 58in | 20 | 800.000 | 0 | 0.000 | 18 | 700.000 | 2 | 100.000", "1: Rayon Slub | 10 | 500.000 | 8 | 400.000 | 10 | 400.000 | 8 | 500.000" }, Rows(stock));
            Assert.Contains("totClosingQnty Label \"600.00\"", stock);
            app.Do("row lstStockItems 1");
            app.Screen("Rayon Slub");
        }

        [Fact]
        public void BeamsAreListedByWhereTheyAre()
        {
            using var app = App.OpenSampleCompany();
            app.Do("tap [Beam]");

            app.Do("pick PeriodPicker 0");
            // Each of the four period options shows its own beam first; the last option holds two
            // beams.
            Assert.Single(Rows(app.Screen("Bm.No : B001")));
            app.Do("pick PeriodPicker 1");
            Assert.Single(Rows(app.Screen("Bm.No : B002")));
            app.Do("pick PeriodPicker 2");
            Assert.Single(Rows(app.Screen("Bm.No : B003")));
            app.Do("pick PeriodPicker 3");
            Assert.Equal(2, Rows(app.Screen("Bm.No : B004")).Length);
        }

        [Fact]
        public void NextYearAndAllCoverTheirWholeRange()
        {
            DateTime from = DateTime.Now, to = DateTime.Now;
            // GetDateRange overwrites both ref arguments; the start it gives for option 5 is kept
            // as the reference.
            SolriTor.Utility.FunAction.GetDateRange(5, ref from, ref to);
            var thisYear = from;

            SolriTor.Utility.FunAction.GetDateRange(6, ref from, ref to);
            // Option 6 must run from one year after that start to the day before two years after
            // it.
            Assert.Equal((thisYear.AddYears(1), thisYear.AddYears(2).AddDays(-1)), (from, to));
            SolriTor.Utility.FunAction.GetDateRange(7, ref from, ref to);
            // Option 7 must reach back further than a year before that start.
            Assert.True(from < thisYear.AddYears(-1));
        }
    }
}
