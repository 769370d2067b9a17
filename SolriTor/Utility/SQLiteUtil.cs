/*
 * Reads a company's SQLite database for reports: parties and what they owe, item stock movement,
 * invoices, ledger balances, challans, beams and orders. Each public method builds its SQL as
 * text, pasting in dates as yyyy-MM-dd strings and caller-supplied IN lists, and binds search
 * words and codes as ? parameters in the order the placeholders appear. The rows are then mapped
 * through sqlite-net. Every query and close goes through the nested CompanyConnection, whose
 * static semaphore lets only one of them run at a time. Most methods close the connection once
 * their rows are read, and the two helpers at the end supply the shared SQL for an invoice's
 * remaining balance.
 */
using SolriTor.Models;
using System.Collections.Generic;
using System;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using SolriTor.Models.SQLite;
using SolriTor.ViewModels;
using System.Linq;

namespace SolriTor.Utility
{
    /// <summary>
    /// Runs only SELECT queries and closes; apart from the connection it keeps no state between
    /// calls, so the methods can be called in any order.
    /// </summary>
    public class SQLiteUtil
    {
        /// <summary>
        /// Typed as CompanyConnection rather than the base class, so each QueryAsync,
        /// ExecuteScalarAsync and CloseAsync call below binds to the hiding versions that wait
        /// their turn.
        /// </summary>
        private readonly CompanyConnection _database;
        /// <summary>
        /// SQL list pasted after Ref NOT IN in every ledger query, so rows with these Ref codes are
        /// kept out of ledger listings and debit/credit sums; the OPBAL rows it hides are read on
        /// their own by GetOpeningBalAsync.
        /// </summary>
        string LgrNotInCond = "('OPBAL','PLTEXP', 'BNKPMU' , 'BNKPMV', 'BNKPMX' , 'BNKPMY', 'BNKPMZ', 'BNKRCU' , 'BNKRCV', 'BNKRCX' , 'BNKRCY', 'BNKRCZ','ANKPMT','ANKRCT','ANKRCR','ANKPMR')";

        /// <summary>
        /// Each instance opens its own CompanyConnection on dbPath; no query runs here.
        /// </summary>
        public SQLiteUtil(string dbPath)
        {
            _database = new CompanyConnection(dbPath);
        }

        /// <summary>
        /// Every SQLiteUtil of a file shares one pooled connection, so a close must not land while
        /// another query runs on it: queries and closes take turns.
        /// </summary>
        class CompanyConnection : SQLiteAsyncConnection
        {
            /// <summary>
            /// Static, so one semaphore with a count of one is shared by every CompanyConnection in
            /// the process, whatever its path: two SQLiteUtil objects on different databases still
            /// wait for each other.
            /// </summary>
            static readonly SemaphoreSlim turn = new SemaphoreSlim(1);

            /// <summary>
            /// The second base argument is sqlite-net's storeDateTimeAsTicks flag.
            /// </summary>
            public CompanyConnection(string dbPath) : base(dbPath, true) { }

            /// <summary>
            /// Waits for the semaphore before calling work, so the query task is only started once
            /// the turn is held, and releases it in finally so a throwing query still frees the
            /// turn. Not reentrant: work that itself called InTurn would wait forever on the count
            /// of one.
            /// </summary>
            async Task<T> InTurn<T>(Func<Task<T>> work)
            {
                await turn.WaitAsync();
                try { return await work(); }
                finally { turn.Release(); }
            }

            /// <summary>
            /// These use new, not override, so they hide the base methods: only calls made through
            /// a CompanyConnection-typed reference take turns, while the same call through a
            /// SQLiteAsyncConnection reference would skip the semaphore.
            /// </summary>
            public new Task<List<T>> QueryAsync<T>(string query, params object[] args) where T : new() => InTurn(() => base.QueryAsync<T>(query, args));
            public new Task<T> ExecuteScalarAsync<T>(string query, params object[] args) => InTurn(() => base.ExecuteScalarAsync<T>(query, args));
            /// <summary>
            /// The close is wrapped in a lambda returning true only so it fits InTurn's
            /// Task&lt;T&gt; shape; callers see a plain Task.
            /// </summary>
            public new Task CloseAsync() => InTurn(async () => { await base.CloseAsync(); return true; });
        }

        #region "Company"
        /// <summary>
        /// Returns the first Company row, or null when the table is empty; the connection is left
        /// open.
        /// </summary>
        public async Task<CompanyModel> GetCompanyNameAsync()
        {
            var result = await _database.QueryAsync<CompanyModel>("SELECT CompanyName,ClientID,LastUpdated,IsComOrd FROM Company");
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Same first-row-or-null read as GetCompanyNameAsync over the full column set; the
        /// connection is left open.
        /// </summary>
        public async Task<Company> GetCompanyAsync()
        {
            var result = await _database.QueryAsync<Company>("SELECT ComId, CompanyName,ClientID,LastUpdated,IsComOrd,IsComProd,Address,GSTIN,PAN,Email,MobNo,State,Bank,Acno,IFSC,Branch,PID,SubPID FROM Company");
            return result.FirstOrDefault();
        }
        #endregion

        #region "Parties"

        /// <summary>
        /// Lists parties for a contact picker with PartyName rewritten as name plus code: a party
        /// named Abc with Code P01 comes back as 'Abc (P01)', while DisplayPartyName keeps 'Abc'.
        /// Ordering by PartyName uses that rewritten value, which still starts with the plain name.
        /// </summary>
        public async Task<List<Party>> GetContactsZenvaLiaAsync(string searchText = "")
        {
            var query = @"SELECT 
	                         Code
	                        ,PartyName || ' (' || Code || ')' as PartyName
	                        ,Address
	                        ,Balance
	                        ,PhoneNum
	                        ,OwnerName
	                        ,Gstin
	                        ,State
	                        ,CDType
                            ,EmailId
                            ,TINNO
                            ,PinCode
                            ,City
	                        ,PartyName AS DisplayPartyName
	                        FROM Party";

            var args = new List<object>();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                // Seven ? placeholders, so exactly seven copies of the pattern are added next; the
                // argument count must match the placeholder count. A search for ab becomes %ab%,
                // matching it anywhere in any listed column; a blank or whitespace-only search
                // adds no WHERE and returns every party.
                query += " WHERE PartyName LIKE ? OR Address LIKE ? OR Code LIKE ? OR OwnerName LIKE ? OR OwnerName LIKE ? OR PartyGroup LIKE ? OR PhoneNum LIKE ?";
                args.AddRange(Enumerable.Repeat<object>($"%{searchText}%", 7));
            }

            // GROUP BY Code folds rows sharing a code into one, so each code appears once.
            query += $" GROUP By Code Order By PartyName";
            var res = await _database.QueryAsync<Party>(query, args.ToArray());
            // Awaited, so the connection is closed before the rows are handed back.
            await _database.CloseAsync();
            return res;
        }
        /// <summary>
        /// Same search, grouping and close as GetContactsZenvaLiaAsync, but PartyName stays the
        /// plain name and fewer columns are read.
        /// </summary>
        public async Task<List<Party>> GetContactsAsync(string searchText = "")
        {
            var query = @"SELECT 
	                         Code
	                        ,PartyName
	                        ,Address
	                        ,Balance
	                        ,PhoneNum
	                        ,OwnerName
	                        ,Gstin
	                        ,State
	                        ,CDType
                            ,EmailId
	                        ,PartyName AS DisplayPartyName
	                        FROM Party";

            var args = new List<object>();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                query += " WHERE PartyName LIKE ? OR Address LIKE ? OR Code LIKE ? OR OwnerName LIKE ? OR OwnerName LIKE ? OR PartyGroup LIKE ? OR PhoneNum LIKE ?";
                args.AddRange(Enumerable.Repeat<object>($"%{searchText}%", 7));
            }

            query += $" GROUP By Code Order By PartyName";
            var res = await _database.QueryAsync<Party>(query, args.ToArray());
            await _database.CloseAsync();
            return res;
        }

        /// <summary>
        /// Lists parties for a ledger choice: LGCashBank takes only parties that appear as
        /// BkAccountCd of a daybook row whose BBook is one of the two listed codes, and LGParty
        /// takes parties whose Code does not start with '36'.
        /// </summary>
        public async Task<List<Party>> GetLedgerPartyAsync(Constant.LedgerType LGoption, string searchText = "")
        {
            string query = "";
            
            // The join can match one party to several daybook rows; the GROUP BY pt.Code added
            // below folds those back to one row per party.
            if (LGoption == Constant.LedgerType.LGCashBank)
            {
                query = @"SELECT pt.Code,pt.PartyName,pt.Address,pt.Balance,pt.PhoneNum,pt.OwnerName,pt.Gstin,pt.State,pt.CDType,pt.PartyName AS DisplayPartyName
                      FROM Party pt
                      join daybook db ON db.BkAccountCd = pt.Code 
                      WHERE db.BBook In ('15','11')";
            }
            else if (LGoption == Constant.LedgerType.LGParty)
            {
                // Both branches end in a WHERE clause and alias Party as pt, which the search
                // below relies on: it is appended with AND and names pt columns.
                query = @"SELECT 
	                         Code
	                        ,PartyName
	                        ,Address
	                        ,Balance
	                        ,PhoneNum
	                        ,OwnerName
	                        ,Gstin
	                        ,State
	                        ,CDType                            
	                        ,PartyName AS DisplayPartyName
	                        FROM Party pt WHERE substr(Code,1,2) != '36'";
            }

            var args = new List<object>();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                // Two placeholders, two copies of the %text% pattern, matching the party name or
                // the address.
                query += " AND (pt.PartyName LIKE ? OR pt.Address LIKE ?)";
                args.Add($"%{searchText}%");
                args.Add($"%{searchText}%");
            }

            query += $" GROUP By pt.Code Order By pt.PartyName";
            var res = await _database.QueryAsync<Party>(query, args.ToArray());
            await _database.CloseAsync();
            return res;
        }

        /// <summary>
        /// Finds the party's newest ledger row whose Ref is one of the four payment or receipt
        /// constants and returns its date as dd/MM/yyyy, or an empty string when there is none. The
        /// connection is left open.
        /// </summary>
        public async Task<string> getLastPaidDate(Party partyModel)
        {
            // The constants are pasted into the IN list as SQL text, so each must already be a
            // quoted SQL literal; only the party code is bound. ORDER BY LGDate DESC with LIMIT 1
            // keeps just the latest row.
            var query = "SELECT * from Ledger where partycode = ? and Ref IN (" + Constant.BNKPMT + "," + Constant.BNKRCT + "," + Constant.CASRCT + "," + Constant.CASPMT + ") order by LGDate DESC LIMIT 1"; 
            var liledger = await _database.QueryAsync<Ledger>(query, partyModel.Code);
            if (liledger.Count == 0)
            {
                return "";
            }
            // The list is non-empty here, so FirstOrDefault yields a row, and its _LGDate is the
            // value formatted.
            return liledger.FirstOrDefault()._LGDate.ToString("dd/MM/yyyy");
        }
        /// <summary>
        /// Builds the outstanding list by party: each row is a party with unpaid invoices of the
        /// given types billed within the range, Balance being their summed remainder and
        /// DisplayPartyName carrying the invoice count, as in 'Abc(3)'.
        /// </summary>
        public async Task<List<Party>> GetPartyOSAsync(string comPath, string cdType, DateTime fromDate, DateTime toDate, string txntype, string searchText = "", bool isOnlyOverDue = false)
        {
            // Dates are formatted yyyy-MM-dd and pasted in, then compared through SQLite date(),
            // so time of day is dropped and BETWEEN includes both end days.
            var _fromDate = fromDate.ToString("yyyy-MM-dd");
            var _toDate = toDate.ToString("yyyy-MM-dd");

            // The balance helper sums BillAmount - ReturnAmount - PaidAmount - TdsAmt over the
            // grouped invoices, and the paid test keeps only invoices with a positive remainder: a
            // bill of 1000 with 100 returned, 300 paid and no TdsAmt leaves 600 and counts, while
            // a fully paid one leaves 0 and is skipped. txntype is pasted raw, so it must be a
            // ready SQL list.
            var query = $@" SELECT 
	                        Code
	                        ,PartyName
	                        ,Address
	                        ,{GetInvBalanceQuery()} as Balance
	                        ,PhoneNum
	                        ,OwnerName
	                        ,Gstin
	                        ,State
	                        ,CDType
                            ,? AS CompPath
	                        ,(PartyName || '(' || COUNT(InvoiceNumber) || ')') AS DisplayPartyName
	                        FROM Party 
	                        INNER JOIN Invoice 
	                        ON Party.Code = Invoice.PartyCode 
                            WHERE {GetInvIsPaidQuery("Invoice")} AND TxnType IN ({txntype})";
            // comPath is the first argument because the CompPath placeholder is the first ? in the
            // text; the search pair is added after it, in the same order as their placeholders.
            var args = new List<object> { comPath };

            if (isOnlyOverDue)
            {
                // Overdue means the days since the bill, less one, exceed DueDays: a bill 40 days
                // old with 30 due days gives 39 > 30 and is kept, while one 31 days old gives 30
                // and is not.
                query += " AND (julianday('now') - 1- julianday(Invoice.billdate)) > Invoice.duedays";
            }

            // Built here but appended after the search clause; all the pieces are joined with AND,
            // so their order does not change which rows match.
            var fromToQuery = $" AND date(Invoice.BillDate) BETWEEN date('{_fromDate}') AND date('{_toDate}')";
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                query += " AND (PartyName LIKE ? OR Address LIKE ?)";
                args.Add($"%{searchText}%");
                args.Add($"%{searchText}%");
            }
            query += fromToQuery;
            query += " Group By Code";

            var result = new List<Party>();
            try
            {
                // If the query throws, the empty list created above is what gets returned.
                result = await _database.QueryAsync<Party>(query, args.ToArray());
            }
            catch (System.Exception ex)
            {
            
            }
            finally
            {
                // In finally, so the connection is closed whether the query succeeded or threw.
                await _database.CloseAsync();
            }
            return result;
        }

        /// <summary>
        /// Outstanding unpaid invoices grouped by the chosen wise: party, broker, area, party group
        /// or collection person. Blank or space-only broker names read as 'Direct', and blank
        /// group, area or collection person as 'Other'; a NULL stays NULL, since trim(NULL) matches
        /// no WHEN. GroupWise carries the wise's integer value as text, so each row says how it was
        /// grouped.
        /// </summary>
        public async Task<List<Party>> GetBrokerOSAsync(string comPath, string cdType, string txntype, string searchText = "", bool isOnlyOverDue = false, Constant.WiseReport wise = Constant.WiseReport.PartyWise, DateTime _fromDate = default(DateTime), DateTime _toDate = default(DateTime))
        {
            var fromDate = _fromDate.ToString("yyyy-MM-dd");
            var toDate = _toDate.ToString("yyyy-MM-dd");
            // The date range is placed inside the base query text, ahead of the overdue test and
            // the search clause appended later.
            var fromToQuery = $" AND date(Invoice.BillDate) BETWEEN date('{fromDate}') AND date('{toDate}')";

            var query = $@" SELECT 
	                        Code
	                        ,PartyName
	                        ,CDType
                            ,? AS CompPath
                            ,(case  trim(Invoice.BrokerName) WHEN '' THEN 'Direct' ELSE trim(Invoice.BrokerName) END)AS BrokerName
                            ,(case  trim(Party.PartyGroup) WHEN '' THEN 'Other' ELSE trim(Party.PartyGroup) END)AS PartyGroup
                            ,(case  trim(Party.Area) WHEN '' THEN 'Other' ELSE trim(Party.Area) END)AS Area
                            ,(case  trim(Party.CollPerson) WHEN '' THEN 'Other' ELSE trim(Party.CollPerson) END)AS CollPerson
                            ,Invoice.BrokerPhno
                            ,'{(int)wise}' AS GroupWise
                            ,{GetInvBalanceQuery()} As Balance
	                        FROM Party 
	                        INNER JOIN Invoice 
	                        ON Party.Code = Invoice.PartyCode 
                            WHERE {GetInvIsPaidQuery("Invoice")} AND TxnType IN ({txntype}) {fromToQuery} ";
            // As in GetPartyOSAsync, comPath binds the first ?, the CompPath column.
            var args = new List<object> { comPath };

            if (isOnlyOverDue)
            {
                query += " AND (julianday('now') - 1- julianday(Invoice.billdate)) > Invoice.duedays";
            }

            // Each case adds its own search columns, always with Address as the second, then
            // groups by the column it searches: a broker-wise search for ab matches broker names
            // or addresses containing ab and yields one row per broker. A wise value outside these
            // cases adds no GROUP BY, so the sum folds every matching invoice into a single row.
            switch (wise)
            {
                case Constant.WiseReport.PartyWise:
                    if (!string.IsNullOrWhiteSpace(searchText))
                    {
                        query += " AND (PartyName LIKE ? OR Address LIKE ?)";
                        args.Add($"%{searchText}%");
                        args.Add($"%{searchText}%");
                    }
                    query += $" Group By Party.Code";
                    break;

                case Constant.WiseReport.BrokerWise:
                     if (!string.IsNullOrWhiteSpace(searchText))
                    {
                        query += " AND (Invoice.BrokerName LIKE ? OR Address LIKE ?)";
                        args.Add($"%{searchText}%");
                        args.Add($"%{searchText}%");
                    }
                    query += $" Group By Invoice.BrokerName";

                    break;

                case Constant.WiseReport.AreaWise:
                    if (!string.IsNullOrWhiteSpace(searchText))
                    {
                        query += " AND (Party.Area LIKE ? OR Address LIKE ?)";
                        args.Add($"%{searchText}%");
                        args.Add($"%{searchText}%");
                    }
                    query += $" Group By Party.Area";
                    break;

                case Constant.WiseReport.PaeryGroupWise:
                    if (!string.IsNullOrWhiteSpace(searchText))
                    {
                        query += " AND (Party.PartyGroup LIKE ? OR Address LIKE ?)";
                        args.Add($"%{searchText}%");
                        args.Add($"%{searchText}%");
                    }
                    query += $" Group By Party.PartyGroup";

                    break;

                case Constant.WiseReport.CollPersonWise:
                    if (!string.IsNullOrWhiteSpace(searchText))
                    {
                        query += " AND (Party.CollPerson LIKE ? OR Address LIKE ?)";
                        args.Add($"%{searchText}%");
                        args.Add($"%{searchText}%");
                    }
                    query += $" Group By Party.CollPerson";

                    break;
            }

            var data = await _database.QueryAsync<Party>(query, args.ToArray());
            await _database.CloseAsync();
            return data;
        }
        #endregion

        #region "StockMaster"
        /// <summary>
        /// Returns every StockMaster row; unlike most readers here it does not close the
        /// connection.
        /// </summary>
        public async Task<List<StockMaster>> GetStockListAsync()
        {
            var query = $@"SELECT * FROM StockMaster";
            return await _database.QueryAsync<StockMaster>(query);
        }

        /// <summary>
        /// Builds a stock movement report from one StockMaster definition: opening, production (P),
        /// dispatch (D) and closing figures in two measures, nos and quantity, per item, per party,
        /// or per item and party. StockMaster supplies the entry-type lists, the item and quality
        /// filters, the table to read and the column each measure comes from; all of it is pasted
        /// into the SQL as text, so its list fields must be ready SQL lists.
        /// </summary>
        public async Task<List<StockItemModel>> GetItemStockListAsync(StockMaster objStockMstr , DateTime fromDate, DateTime toDate, Constant.ItemStockWiseType WiseType, bool isDetailItemQuery = false)
        {
            try
            {
                // Groupby2 is the GROUP BY of the result step, and Groupby becomes HeaderField and
                // the ORDER BY. A detail query groups by item and party but still heads and orders
                // rows by the wise column.
                var Groupby = "";
                var Groupby2 = "ItemName";
                if (isDetailItemQuery)
                {
                    Groupby2 = "ItemName, PartyName" ;
                }
                else if (WiseType == Constant.ItemStockWiseType.QltyWise)
                {
                    Groupby2 = "ItemName";
                }
                else if (WiseType == Constant.ItemStockWiseType.PartyWise)
                {
                    Groupby2 = "PartyName";
                }


                // Groupby must be set here; a WiseType other than QltyWise or PartyWise leaves it
                // empty, the final SELECT then has no HeaderField expression, and the catch
                // returns an empty list.
                if (WiseType == Constant.ItemStockWiseType.QltyWise)
                {
                    Groupby = "ItemName";
                }
                else if (WiseType == Constant.ItemStockWiseType.PartyWise)
                {
                    Groupby = "PartyName";
                }


                var _fromDate = fromDate.ToString("yyyy-MM-dd");
                var _toDate = toDate.ToString("yyyy-MM-dd");

                // CDBothType lists the entry types counted as dispatch and RcType those counted as
                // production; both go into EntryType IN (...) tests.
                var _EFTYPE = objStockMstr.CDBothType; 
                var _REF = objStockMstr.RcType; 
                var _QUALITY = objStockMstr.QualityType;
                var _ITMTYPE = objStockMstr.ItemType;
                var _D_R = objStockMstr.BS;
                var _RPTYPE = objStockMstr.Type;
                var _IsTwoFld = "0";
                var _headerWise = "";

                var qt1 = "";

                // NoOfField must be non-null, as must IF1, IF2, RF1 and RF2 below; a null one
                // throws and the catch returns an empty list. IsTwoFld goes out as '1' only for a
                // trimmed value of "2".
                if (objStockMstr.NoOfField.Trim() == "2")
                {
                    _IsTwoFld = "1";

                }

                // cl1/cl2 name the nos and quantity columns for dispatch entries and op1/op2 those
                // for production entries; each is later prefixed with I, so "gqty" reads column
                // IGqty. A setting other than nos, qnty or gqty, in any letter case, keeps these
                // defaults.
                var cl1 = "nos";
                var cl2 = "qnty";
                var op1 = "nos";
                var op2 = "qnty"; 

                var newPrHeaderQuery = "";
                var newDeHeaderQuery = "";

                string plusone = "";
                string plustwo = "";


                // Case-insensitive: an IF1 of "QNTY" gives cl1 = "qnty", so dispatch nos are read
                // from Iqnty under the alias DqntyNos; SQLite matches names without regard to
                // case, so the later sum(dqntyNos) finds it.
                switch (objStockMstr.IF1.ToLower())
                {
                    case "nos":
                        cl1 = "nos";
                        break;
                    case "qnty":
                        cl1 = "qnty";
                        break;
                    case "gqty":
                        cl1 = "Gqty";
                        break;
                    default:
                        break;
                }

                switch (objStockMstr.IF2.ToLower())
                {
                    case "nos":
                        cl2 = "nos";
                        break;
                    case "qnty":
                        cl2 = "qnty";
                        break;
                    case "gqty":
                        cl2 = "Gqty";
                        break;
                    default:
                        break;
                }

                switch (objStockMstr.RF1.ToLower())
                {
                    case "nos":
                        op1 = "nos";
                        break;
                    case "qnty":
                        op1 = "qnty";
                        break;
                    case "gqty":
                        op1 = "Gqty";
                        break;
                    default:
                        break;
                }

                switch (objStockMstr.RF2.ToLower())
                {
                    case "nos":
                        op2 = "nos";
                        break;
                    case "qnty":
                        op2 = "qnty";
                        break;
                    case "gqty":
                        op2 = "Gqty";
                        break;
                    default:
                        break;
                }

                // Picks the source table and the opening and period columns. This branch is tested
                // first, so Type RP with BS P reads FSCH here and only RP with BS C or S reaches
                // the third branch. In FSCH rows, refs starting C or M take quantity from the op2
                // column before the range and from IQnty within it, while refs starting G take
                // IMeters in both.
                if ((_RPTYPE == "BS" || _RPTYPE == "RP") && _D_R == "P")
                {
                    qt1 = "FSCH";
                    // Each CASE yields a value only for a row of the right entry type dated before
                    // fromDate and NULL otherwise, so the sum() over it in the result step is a
                    // filtered sum. substr(Date,0,11) keeps the first ten characters, the
                    // yyyy-MM-dd part of a text date-time.
                    newPrHeaderQuery = $" ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') \r\n                                          THEN I{op1} END AS OP{op1}Nos\r\n                                     ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') AND (trim({qt1}.ref) like 'C%' OR trim({qt1}.ref) like 'M%')\r\n                                          THEN I{op2}\r\n                                        WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') AND trim({qt1}.ref) like 'G%'\r\n                                          THEN IMeters\r\n                                        END AS OP{op2}\r\n                                     ,case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') \r\n                                          THEN I{cl1} END AS OPDes{cl1}Nos\r\n                                     ,case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}')\r\n                                          THEN I{cl2} END AS OPDes{cl2}";

                    newDeHeaderQuery = $@" ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) BETWEEN date('{_fromDate}') AND date('{_toDate}') AND (trim({qt1}.ref) like 'C%' OR trim({qt1}.ref) like 'M%')
                                                THEN IQnty
                                            WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) BETWEEN date('{_fromDate}') AND date('{_toDate}') AND trim({qt1}.ref) like 'G%'
                                                THEN IMeters
                                            END AS P{op2}";
                }
                else if (_RPTYPE == "BS" && _D_R == "Q")
                {

                    // InvoiceItem is read the same way but with no ref-prefix split: period
                    // quantity always comes from IQnty.
                    qt1 = "InvoiceItem";
                    newPrHeaderQuery = $" ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') \r\n                                          THEN I{op1} END AS OP{op1}Nos\r\n                                     ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}')\r\n                                           THEN I{op2} END AS OP{op2}\r\n                                     ,case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') \r\n                                          THEN I{cl1} END AS OPDes{cl1}Nos\r\n                                     ,case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}')\r\n                                          THEN I{cl2} END AS OPDes{cl2}";

                    newDeHeaderQuery = $@" ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) BETWEEN date('{_fromDate}') AND date('{_toDate}')
                                                THEN IQnty END AS P{op2}";
                }
                else if (_RPTYPE == "RP")
                {
                    // Only BS C or S set anything under RP; with any other pairing qt1 and the
                    // header parts stay empty, the SQL cannot run, and the catch returns an empty
                    // list.
                    if (_D_R == "C" || _D_R == "S")
                    {

                        qt1 = "InvoiceItem";

                        newPrHeaderQuery = $" ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') \r\n                                          THEN I{op1} END AS OP{op1}Nos\r\n                                     ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}')\r\n                                          THEN I{op2} END AS OP{op2}\r\n                                     ,case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}') \r\n                                          THEN I{cl1} END AS OPDes{cl1}Nos\r\n                                     ,case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) < date('{_fromDate}')\r\n                                          THEN I{cl2} END AS OPDes{cl2}";

                        newDeHeaderQuery = $@" ,case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) BETWEEN date('{_fromDate}') AND date('{_toDate}')
                                                THEN IQnty END AS P{op2}";

                        // Appended to both the opening and the closing expressions of the result
                        // step, bringing in the item master's own opening nos and quantity through
                        // the IMOP columns each txns row carries.
                        plusone = $" + ifnull(IMOPNos,0) - ifnull(sum(OPDes{cl1}Nos),0)";
                        plustwo = $" + ifnull(IMOPQnty,0) - ifnull(sum(OPDes{cl2}),0)";
                    }
                }

                // Narrows by part of the entry REF when the master's REF text names a substr
                // position: the codes between its first pair of single quotes, split on dots, are
                // requoted into an IN list. A REF holding 'AB.CD' gives 'AB','CD', tested against
                // Substr(REF,4,2). A REF with no single quote makes the [1] index throw, and the
                // catch returns an empty list.
                if (!string.IsNullOrWhiteSpace(objStockMstr.REF) && objStockMstr.REF.Contains("4,2"))
                {
                    var reffValues = string.Join(",", objStockMstr.REF.Split('\'')[1].Split('.').Select(t => $"'{t}'").ToList());
                    _headerWise = $" AND Substr(REF,4,2) IN({reffValues})";
                }
                else if (!string.IsNullOrWhiteSpace(objStockMstr.REF) && objStockMstr.REF.Contains("1,5"))
                {
                    var reffValues = string.Join(",", objStockMstr.REF.Split('\'')[1].Split('.').Select(t => $"'{t}'").ToList());
                    _headerWise = $" AND SUBSTR(REF,1,5) IN({reffValues})";
                }
                
                // The quality filter is dropped for two program ids of the current company, so
                // Constant.objCurrenCom must be set before this runs.
                var itemare = $" AND Items.QualityType IN({_QUALITY}) ";
                if (Constant.objCurrenCom.PID == Constant.ProgIdUPI || Constant.objCurrenCom.PID == Constant.ProgIdENG)
                {
                    itemare = "";
                }

                // txns has one row per item and transaction: the left joins keep items with no
                // entries, whose CASE columns are all NULL and sum to 0 through ifnull. result
                // sums per group, closing being production minus dispatch plus opening: 10 in and
                // 4 out before the range, 5 produced and 3 dispatched give 8. The last SELECT
                // keeps a row when the nos total or the quantity total of opening, production and
                // dispatch is non-zero.
                var query = $@"with txns AS (
                                  select Items.ItemName, party.PartyName,party.Code as 'PartyCode',
                                  (Select It.OpNos from Items It Where It.ItemCode = Items.ItemCode) AS IMOPNos,
                                  (Select It.OpQnty from Items It Where It.ItemCode = Items.ItemCode) AS IMOPQnty
                                  {newPrHeaderQuery},
                                  case WHEN EntryType IN({_REF}) AND date(substr({qt1}.Date,0,11)) BETWEEN date('{_fromDate}') AND date('{_toDate}')
                                      THEN I{op1} END AS P{op1}Nos
                                  {newDeHeaderQuery},
                                  case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) BETWEEN date('{_fromDate}') AND date('{_toDate}')
                                      THEN I{cl1} END AS D{cl1}Nos,
                                  case WHEN EntryType IN({_EFTYPE}) AND date(substr({qt1}.Date,0,11)) BETWEEN date('{_fromDate}') AND date('{_toDate}')
                                      THEN I{cl2} END AS D{cl2}
                                  from Items
                                  left join {qt1} ON {qt1}.ItemCode = Items.ItemCode
                                  left join party on party.code = {qt1}.PartyCode
                                  where Items.ItemType IN({_ITMTYPE}) {itemare} {_headerWise}),
                                  result as
                                  (
                                        select
                                        ItemName, PartyName, PartyCode,
                                        ifnull(sum(op{op1}Nos), 0) - ifnull(sum(opDES{cl1}Nos), 0) {plusone} as OpeningNos,
                                        ifnull(sum(op{op2}), 0) - ifnull(sum(opDES{cl2}), 0) {plustwo} as OpeningQnty,
                                        ifnull(sum(p{op1}Nos), 0) as ProdNos,
                                        ifnull(sum(p{op2}), 0) as ProdQnty,
                                        ifnull(sum(d{cl1}Nos), 0) as DespNos,
                                        ifnull(sum(d{cl2}), 0) as DespQnty,
                                        ifnull(sum(p{op1}Nos), 0) - ifnull(sum(d{cl1}Nos), 0) + ifnull(sum(op{op1}Nos), 0) - ifnull(sum(opDES{cl1}Nos), 0) {plusone} as ClosingNos,
                                        ifnull(sum(p{op2}), 0) - ifnull(sum(d{cl2}), 0) + ifnull(sum(op{op2}), 0) - ifnull(sum(opDES{cl2}), 0) {plustwo} as ClosingQnty,
                                        '{_IsTwoFld}' AS IsTwoFld
                                        from txns
                                        group by {Groupby2}
                                  )
                                  select *, {Groupby} as HeaderField from result
                                  where (OpeningNos + ProdNos + DespNos) !=0 OR (OpeningQnty + ProdQnty + DespQnty) != 0
								  order by {Groupby}";
                var result = await _database.QueryAsync<StockItemModel>(query);
                await _database.CloseAsync();
                return result;
            }
            catch (Exception ex)
            {
                // Reached on any failure while building or running the SQL, including the null or
                // missing settings noted above.
                return new List<StockItemModel>();            
            }
        }
        #endregion
        

        #region "Invoice Report" 

        /// <summary>
        /// Lists unpaid invoices of the given types. Only with a party code is there an ORDER BY:
        /// newest bill first, then invoice number cast to a number, so '10' sorts after '9' rather
        /// than before it; without one, rows come in whatever order SQLite returns them.
        /// </summary>
        public async Task<List<Invoice>> GetInvoiceAsync(string txnType, string partyCode = "")
        {
            var query = $"SELECT * FROM Invoice WHERE {GetInvIsPaidQuery("Invoice")}  AND TxnType IN ({txnType})";
            var args = new List<object>();
            if (!string.IsNullOrWhiteSpace(partyCode))
            {
                query += " AND PartyCode = ? order by BillDate DESC, CAST(InvoiceNumber as unsigned)";
                args.Add(partyCode);
            }
            var res = await _database.QueryAsync<Invoice>(query, args.ToArray());
            await _database.CloseAsync();
            return res;
        }

        /// <summary>
        /// Unpaid invoices of the given types billed within the range, each with its party's name,
        /// newest bill first and higher invoice numbers first within a day.
        /// </summary>
        public async Task<List<Invoice>> GetSPOSBillWiseAsync(DateTime fromDate, DateTime toDate, string txntype, string cdType, string comPath)
        {
            var _fromDate = fromDate.ToString("yyyy-MM-dd");
            var _toDate = toDate.ToString("yyyy-MM-dd");

            var query = $"SELECT I.*, P.PartyName FROM Invoice I Join Party P ON P.Code = I.PartyCode WHERE {GetInvIsPaidQuery("I")}  AND I.TxnType IN ({txntype})";
            query += $" AND date(I.BillDate) BETWEEN date('{_fromDate}') AND date('{_toDate}') order by I.BillDate DESC, CAST(I.InvoiceNumber as unsigned) DESC";
            var res = await _database.QueryAsync<Invoice>(query);
            await _database.CloseAsync();
            return res;
        }

        /// <summary>
        /// Unpaid invoices for one group value: the wise picks the column, both sides are trimmed
        /// before the equality test, and FieldValue must be non-null. A wise outside these cases
        /// adds no filter. Rows come oldest bill first.
        /// </summary>
        public async Task<List<Invoice>> GetInvoicebyWiseAsync(string txnType , string FieldValue, Constant.WiseReport wise)
        {
            var query = $"SELECT * FROM Invoice Inner JOIN Party ON Party.Code = Invoice.PartyCode WHERE {GetInvIsPaidQuery("Invoice")}  AND Invoice.TxnType IN ({txnType})";
            var args = new List<object>();
            switch (wise)
            {
                case Constant.WiseReport.PartyWise:
                    query += " AND Trim(Invoice.PartyCode) = ?" ;
                    args.Add(FieldValue.Trim());
                    break;

                case Constant.WiseReport.BrokerWise:
                    query += " AND Trim(Invoice.BrokerName) = ?";
                    args.Add(FieldValue.Trim());
                    break;
                case Constant.WiseReport.AreaWise:
                    query += " AND Trim(Party.Area) = ?";
                    args.Add(FieldValue.Trim());

                    break;
                case Constant.WiseReport.PaeryGroupWise:
                    query += " AND Trim(Party.PartyGroup) = ?";
                    args.Add(FieldValue.Trim());
                    break;
                case Constant.WiseReport.CollPersonWise:
                    query += " AND Trim(Party.CollPerson) = ?";
                    args.Add(FieldValue.Trim());

                    break;
            }

            query += " Order by Invoice.BillDate";
            var res = await _database.QueryAsync<Invoice>(query, args.ToArray());
            await _database.CloseAsync();
            return res;
        }

        /// <summary>
        /// Loads an invoice's item lines. The entry type follows the invoice: sales read IS lines,
        /// purchases read PG lines for book PG in any letter case and RP lines otherwise, and lines
        /// marked OLD are taken either way. Other transaction types add no entry-type filter.
        /// </summary>
        public async Task<List<InvoiceItem>> GetInvoiceItemAsync(Invoice invoice)
        {
            string _EFTYPE = "";
            if (invoice.TxnType == Constant.SAL)
            {
                _EFTYPE = "IS";
            }
            else if (invoice.TxnType == Constant.PUR)
            {
                if (invoice.BookId.ToUpper() == "PG")
                {
                    _EFTYPE = "PG";
                }
                else
                {
                    _EFTYPE = "RP";
                }
            }

            var query = "SELECT * FROM InvoiceItem II WHERE InvoiceNo = ? AND BookId = ? AND PartyCode = ? AND II.Date = ?";
            // Every value is bound as its string form, so the Date comparison is against that
            // text; this list and the placeholders must stay in step.
            var args = new List<object> { $"{invoice.InvoiceNumber}", $"{invoice.BookId}", $"{invoice.PartyCode}", $"{invoice.BillDate}" };
            if (!string.IsNullOrWhiteSpace(_EFTYPE))
            {
                // Adds a second Date placeholder, so the bill date is bound again to keep the
                // counts equal.
                query += $" AND EntryType IN ('{_EFTYPE}','OLD') AND II.Date = ?";
                args.Add($"{invoice.BillDate}");
            }

            var res = await _database.QueryAsync<InvoiceItem>(query, args.ToArray());
            await _database.CloseAsync();
            return res;
        }

        /// <summary>
        /// First DayBook row with this code, or null when none matches.
        /// </summary>
        public async Task<Daybook> GetDayBookByCodeAsync(string Code)
        {
            var query = "SELECT * FROM DayBook where Code = ?";
            var result = await _database.QueryAsync<Daybook>(query, Code);
            await _database.CloseAsync();
            return result.FirstOrDefault();
        }

        /// <summary>
        /// First Party row with this code, or null when none matches.
        /// </summary>
        public async Task<Party> GetPartyByCodeAsync(string Code)
        {
            var query = "SELECT * FROM Party where Code = ?";
            var result = await _database.QueryAsync<Party>(query, Code);
            await _database.CloseAsync();
            return result.FirstOrDefault();
        }
        /// <summary>
        /// Counts parties by loading every row and counting them in memory; a failure returns 0.
        /// </summary>
        public async Task<int> GetTotalPartyAsync()
        {
            try
            {
                var query = $"SELECT * FROM Party";
                var result = await _database.QueryAsync<Party>(query);
                await _database.CloseAsync();
                return result.Count();
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Counts all invoices, paid or not, optionally for one party only, by loading the rows and
        /// counting them.
        /// </summary>
        public async Task<int> GetTotalInvoiceAsync(string partyCode = "")
        {
            var query = $"SELECT * FROM Invoice";
            var args = new List<object>();
            if (!string.IsNullOrWhiteSpace(partyCode))
            {
                query += " WHERE PartyCode = ?";
                args.Add(partyCode);
            }
            var result = await _database.QueryAsync<Invoice>(query, args.ToArray());
            await _database.CloseAsync();
            return result.Count();
        }

        /// <summary>
        /// Sum of the remaining balance over unpaid invoices of the given types; invoices whose
        /// PartyCode has no Party row are left out by the join.
        /// </summary>
        public async Task<decimal> GetTotalAmountInvoiceAsync(string txnType)
        {
            var query = $@"select Sum(BillAmount - PaidAmount - ReturnAmount - TdsAmt) from Invoice 
                             Join Party ON Party.code = Invoice.PartyCode
                             WHERE TxnType IN({txnType}) AND {GetInvIsPaidQuery("Invoice")}";
            var result = await _database.ExecuteScalarAsync<decimal>(query);
            await _database.CloseAsync();
            return result;
        }
        /// <summary>
        /// The Constant.SALDBN total minus the Constant.PURCDN total: 5000 and 1200 give 3800. Each
        /// call runs its own query and close in turn.
        /// </summary>
        public async Task<decimal> GetTotalAmountAsync()
        {
            var salresult = await GetTotalAmountInvoiceAsync(Constant.SALDBN);
            var resresult = await GetTotalAmountInvoiceAsync(Constant.PURCDN);

            return salresult - resresult;
        }

        /// <summary>
        /// Builds chart data for the period in two queries, first the distinct parties with
        /// matching invoices, then all those invoices, and splits the invoices by party code in
        /// memory. Invoices of book PG are kept only while unpaid; other books are kept whatever
        /// their balance.
        /// </summary>
        public async Task<List<InvoiceReport>> GetSPChartResultAsync(DateTime fromDate, DateTime toDate, string txntype, string _CDType, string comPath)
        {
            var result = new List<InvoiceReport>();

            var strFrmDt = fromDate.ToString("yyyy-MM-dd");
            var strToDt = toDate.ToString("yyyy-MM-dd");
            try
            {
                var partyQuery = $@"SELECT distinct PartyName,Address,Balance,Code,PhoneNum,OwnerName,Gstin,State,CDType,? AS CompPath
                                FROM Party P INNER JOIN Invoice I ON P.Code = I.PartyCode WHERE TxnType= ? AND Date(I.BillDate)>='{strFrmDt}' AND(BookId != 'PG' OR ({GetInvIsPaidQuery("I")}  AND BookId = 'PG')) AND Date(I.BillDate)<='{strToDt}'";
                // Arguments go comPath then txntype, the order of the CompPath and TxnType
                // placeholders in the text.
                var PartyList = await _database.QueryAsync<Party>(partyQuery, comPath, txntype);

                var invQuery = $@"SELECT distinct PartyCode,DelPartyCode,BookId,InvoiceNumber,BillAmount,BillDate,LastPaymentDate,Quantity,DueAmount,PaidAmount,DueDays, I.LrNo as LrNo, I.LrDt as LrDt, I.LrTrnsNm as LrTrnsNm,
                                 DueDate,ReturnAmount,SGSTRT,SGSTAM,CGSTRT,CGSTAM,IGSTRT,IGSTAM,TaxableAmount,TxnType,CompanyName,BrokerName,BrokerPhno,FPAID, ? As ICompPath
                                 FROM Party P INNER JOIN Invoice I ON P.Code = I.PartyCode WHERE TxnType= ? AND Date(I.BillDate) BETWEEN Date('{strFrmDt}') AND Date('{strToDt}') AND (BookId != 'PG' OR ({GetInvIsPaidQuery("I")}  AND BookId = 'PG')) ORDER BY Date(I.BillDate)";
                var combinedInv = await _database.QueryAsync<Invoice>(invQuery, comPath, txntype);

                // One group for each party, with its invoices and their total.
                PartyList.ForEach(party =>
                {
                    var invoices = combinedInv.Where(t => t.PartyCode == party.Code).ToList();
                    var invReport = new InvoiceReport();
                    invReport.AddRange(invoices);
                    invReport.PartyName = party.PartyName;
                    invReport.Total = invoices.Sum(t => t.BillAmount);
                    result.Add(invReport);
                });
            }
            catch (Exception ex)
            {
            }
            // Outside the try, so it runs after success or after a caught failure; a failure
            // partway through returns whatever groups were added before it.
            await _database.CloseAsync();
            return result;
        }

        /// <summary>
        /// Same two-query shape as GetSPChartResultAsync without the PG test, each party group also
        /// carrying its address, a quantity total and a height for its list.
        /// </summary>
        public async Task<List<InvoiceReport>> GetSPReportAsync(DateTime fromDate, DateTime toDate, string txntype, string _CDType, string comPath)
        {
            var result = new List<InvoiceReport>();

            var strFrmDt = fromDate.ToString("yyyy-MM-dd");
            var strToDt = toDate.ToString("yyyy-MM-dd");
            try
            {
                //Select Distinct All party list bwtween date
                var partyQuery = $@"SELECT distinct PartyName,Address,Balance,Code,PhoneNum,OwnerName,Gstin,State,CDType,? AS CompPath
                                FROM Party P INNER JOIN Invoice I ON P.Code = I.PartyCode 
                                WHERE TxnType= ? AND Date(I.BillDate)>='{strFrmDt}' AND Date(I.BillDate)<='{strToDt}'";
                var PartyList = await _database.QueryAsync<Party>(partyQuery, comPath, txntype);

                //Create Invoice Report with combine all party
                var invQuery = $@"SELECT distinct PartyCode,DelPartyCode,BookId,InvoiceNumber,BillAmount,BillDate,LastPaymentDate,Quantity,DueAmount,PaidAmount,DueDays,
                                 DueDate,ReturnAmount,TaxableAmount,SGSTRT,SGSTAM,CGSTRT,CGSTAM,IGSTRT,IGSTAM,TaxableAmount,TxnType,CompanyName,BrokerName,BrokerPhno,FPAID, ? As ICompPath
                                 FROM Party P INNER JOIN Invoice I ON P.Code = I.PartyCode 
                                 WHERE TxnType= ? AND Date(I.BillDate)>='{strFrmDt}' AND Date(I.BillDate)<='{strToDt}'
                                 ORDER BY Date(I.BillDate)";
                var combinedInv = await _database.QueryAsync<Invoice>(invQuery, comPath, txntype);

                if (PartyList != null && PartyList.Count > 0)
                {
                    // Parties are sorted by name before grouping, so the report reads
                    // alphabetically.
                    PartyList.OrderBy(t => t.PartyName).ToList().ForEach(party =>
                    {
                        var invoices = combinedInv.Where(t => t.PartyCode == party.Code);

                        var invReport = new InvoiceReport();
                        invReport.AddRange(invoices.ToList());
                        invReport.PartyName = party.PartyName;
                        invReport.IsPartyName = true;
                        invReport.Address = party.Address;
                        invReport.Total = invoices.Sum(t => t.BillAmount);
                        invReport.Qnty = invoices.Sum(x => x.Quantity);
                        // The label is 'T.Qty : ' followed by the total, so a total of 42 reads
                        // 'T.Qty : 42'.
                        invReport.TQnty = "T.Qty : " + invReport.Qnty.ToString();
                        // 19.5 per invoice row: four invoices give 78.
                        invReport.Lstheight = 19.5 * invoices.Count();
                        // CompPath comes from the party row, where the query set it to comPath.
                        invReport.CompPath = party.CompPath;
                        result.Add(invReport);
                    });
                }
            }
            catch (Exception ex)
            {
            }
            await _database.CloseAsync();
            return result;
        }

        /// <summary>
        /// Flat list of invoices of one type in the range, with party name and address, newest bill
        /// first and by InvoiceNumber descending within a day; a failure returns the empty list.
        /// </summary>
        public async Task<List<SPInvoiceModel>> GetSPReportBillWiseAsync(DateTime fromDate, DateTime toDate, string txntype, string _CDType, string comPath)
        {
            var result = new List<SPInvoiceModel>();

            var strFrmDt = fromDate.ToString("yyyy-MM-dd");
            var strToDt = toDate.ToString("yyyy-MM-dd");
            try
            {
                //Create Invoice Report with combine all party
                var invQuery = $@"SELECT PartyCode,DelPartyCode,PartyName,BookId,InvoiceNumber,BillAmount,BillDate,LastPaymentDate,Quantity,DueAmount,PaidAmount,DueDays,
                                     DueDate,ReturnAmount,TaxableAmount,SGSTRT,SGSTAM,CGSTRT,CGSTAM,IGSTRT,IGSTAM,TaxableAmount,TxnType,CompanyName,BrokerName,BrokerPhno,TCSRt,TCSAmt,p.Address as 'PartyAddress',I.LrNo as LrNo,I.LrDt as LrDt, I.LrTrnsNm as LrTrnsNm,
                                     FPAID, ? As ICompPath
                                     FROM Invoice I
                                     JOIN Party p ON I.PartyCode = P.Code
                                     WHERE TxnType= ? AND Date(I.BillDate) >='{strFrmDt}' AND Date(I.BillDate)<='{strToDt}'";
                invQuery += "ORDER BY Date(I.BillDate) DESC, InvoiceNumber DESC";
                result = await _database.QueryAsync<SPInvoiceModel>(invQuery, comPath, txntype);
            }
            catch (Exception ex)
            {
            }
            await _database.CloseAsync();
            return result;
        }

        #endregion
        #region "Ledger Report"

        /// <summary>
        /// A party's ledger rows between the two dates, both days included, oldest first, leaving
        /// out the Ref codes in LgrNotInCond. Dates come from FunAction.ConvertDateToSqlite and are
        /// compared through Date().
        /// </summary>
        public async Task<List<Ledger>> GetLedgerAsync(string partyCode, DateTime fromDt, DateTime toDt)
        {
            var _fromDt = FunAction.ConvertDateToSqlite(fromDt);
            var _toDt = FunAction.ConvertDateToSqlite(toDt);
            var query = $"SELECT Ref,LGDate,DocNo,PartyCode,RealPartyCode,Amount,Description,ChqNo,BookCode,CRDRType FROM Ledger WHERE PartyCode = ? AND Ref NOT IN {LgrNotInCond} AND Date(LGDate) >= Date('{_fromDt}') AND Date(LGDate) <= Date('{_toDt}') ORDER BY LGDate";
            var data = await _database.QueryAsync<Ledger>(query, partyCode);
            await _database.CloseAsync();
            return data;
        }

        /// <summary>
        /// Same rows as GetLedgerAsync less those whose Ref starts with E, each with the name of
        /// the party in RealPartyCode. The inner join drops rows whose RealPartyCode has no Party
        /// row.
        /// </summary>
        public async Task<List<Ledger>> GetLedgerPartyNameAsync(string partyCode, DateTime fromDt, DateTime toDt)
        {
            var _fromDt = FunAction.ConvertDateToSqlite(fromDt);
            var _toDt = FunAction.ConvertDateToSqlite(toDt);
            var query = $"SELECT Ref,LGDate,DocNo,PartyCode,RealPartyCode, pty.PartyName as PartyName,Amount,Description,ChqNo,BookCode,CRDRType FROM Ledger lgr JOIN Party pty ON lgr.RealPartyCode == pty.Code WHERE PartyCode = ? AND Ref NOT IN {LgrNotInCond} AND SUBSTR(Ref,1,1) != 'E'  AND Date(LGDate) >= Date('{_fromDt}') AND Date(LGDate) <= Date('{_toDt}') ORDER BY LGDate";
            var data = await _database.QueryAsync<Ledger>(query, partyCode);
            await _database.CloseAsync();
            return data;
        }

        /// <summary>
        /// Net balance of the party over the range, debits minus credits: debits of 800 and credits
        /// of 300 give 500, and a negative result means credits exceed debits.
        /// </summary>
        public async Task<decimal> GetLedgerBalAsync(string partyCode, DateTime fromDt, DateTime toDt)
        {
            var _fromDt = FunAction.ConvertDateToSqlite(fromDt);
            var _toDt = FunAction.ConvertDateToSqlite(toDt);
            // RealPartyCode != 'NULL' compares with the text NULL; a row whose column is SQL NULL
            // also fails the test, since no comparison with NULL is true, so both kinds are left
            // out. ifnull turns an empty sum into 0.
            var cquery = $"SELECT ifnull(SUM(Amount),0) FROM Ledger WHERE PartyCode = ? AND Ref NOT IN {LgrNotInCond} AND CRDRType = 'C' AND Date(LGDate) >= Date('{_fromDt}') AND Date(LGDate) <= Date('{_toDt}') AND RealPartyCode != 'NULL'";
            var dquery = $"SELECT ifnull(SUM(Amount),0) FROM Ledger WHERE PartyCode = ? AND Ref NOT IN {LgrNotInCond} AND CRDRType = 'D' AND Date(LGDate) >= Date('{_fromDt}') AND Date(LGDate) <= Date('{_toDt}') AND RealPartyCode != 'NULL'";

            var CTotal = await _database.ExecuteScalarAsync<decimal>(cquery, partyCode);
            var DTotal = await _database.ExecuteScalarAsync<decimal>(dquery, partyCode);
            await _database.CloseAsync();
            return DTotal - CTotal;
        }

        /// <summary>
        /// Opening balance from the party's OPBAL row, negated when its CRDRType is the creditor
        /// type: a creditor amount of 250 gives -250. Only the first such row counts, and with none
        /// the result is 0. The connection is left open.
        /// </summary>
        public async Task<decimal> GetOpeningBalAsync(string partyCode)
        {
            var query = "SELECT * FROM Ledger WHERE PartyCode = ? AND Ref = 'OPBAL'";
            var result = await _database.QueryAsync<Ledger>(query, partyCode);
            if (result != null && result.Count > 0)
            {
                if (result.FirstOrDefault().CRDRType == Constant.CreditorType)
                {
                    return (result.FirstOrDefault().Amount) * -1;
                }
                return result.FirstOrDefault().Amount;
            }
            return 0;
        }

        /// <summary>
        /// Net debit minus credit over every ledger row strictly before fromDt, with the same Ref
        /// and RealPartyCode filters as GetLedgerBalAsync; since that method starts at fromDt
        /// inclusive, the two do not overlap. Any failure returns 0.
        /// </summary>
        public async Task<decimal> GetCNBFromToOPeningBalAsync(string partyCode, DateTime fromDt)
        {
            var _fromDt = FunAction.ConvertDateToSqlite(fromDt);
            var cquery = $"SELECT ifnull(SUM(Amount),0) FROM Ledger WHERE PartyCode = ? AND RealPartyCode != 'NULL' AND CRDRType = 'C' AND Ref NOT IN {LgrNotInCond} AND Date(LGDate) < Date('{ _fromDt }' )";
            var dquery = $"SELECT ifnull(SUM(Amount),0) FROM Ledger WHERE PartyCode = ? AND RealPartyCode != 'NULL' AND CRDRType = 'D' AND Ref NOT IN {LgrNotInCond} AND Date(LGDate) < Date('{ _fromDt }' )";
            try
            {
                var CTotal = await _database.ExecuteScalarAsync<decimal>(cquery, partyCode);
                var DTotal = await _database.ExecuteScalarAsync<decimal>(dquery, partyCode);
                await _database.CloseAsync();
                return DTotal - CTotal;

            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Same brought-forward sum as GetCNBFromToOPeningBalAsync without the RealPartyCode test,
        /// so rows count whatever their RealPartyCode; errors here are not caught.
        /// </summary>
        public async Task<decimal> GetFromToOPeningBalAsync(string partyCode, DateTime fromDt)
        {
            var _fromDt = FunAction.ConvertDateToSqlite(fromDt);
            var cquery = $"SELECT ifnull(SUM(Amount),0) FROM Ledger WHERE PartyCode = ? AND CRDRType = 'C' AND Ref NOT IN {LgrNotInCond} AND Date(LGDate) <  Date('{ _fromDt }' )";
            var dquery = $"SELECT ifnull(SUM(Amount),0) FROM Ledger WHERE PartyCode = ? AND CRDRType = 'D' AND Ref NOT IN {LgrNotInCond} AND Date(LGDate) <  Date('{ _fromDt }' )";
            var CTotal = await _database.ExecuteScalarAsync<decimal>(cquery, partyCode);
            var DTotal = await _database.ExecuteScalarAsync<decimal>(dquery, partyCode);
            await _database.CloseAsync();
            return DTotal - CTotal;
        }
        /// <summary>
        /// Returns the LGDate of the first row in date order, the earliest by default and the
        /// latest when isAsc is false, since ExecuteScalarAsync reads the first column of the first
        /// row. The connection is left open.
        /// </summary>
        public async Task<string> GetShortFirstLGDate(string partyCode, bool isAsc = true)
        {
            var query = "SELECT LGDate FROM Ledger WHERE PartyCode = ?";
            query += isAsc ? " ORDER By Date(LGDate)" : " ORDER By Date(LGDate) DESC";
            return await _database.ExecuteScalarAsync<string>(query, partyCode);
        }

        #endregion

        #region "Challan"
        /// <summary>
        /// Lists one challan's lines from FSCH, numbered 1, 2, 3 by row_number in ItemNo order;
        /// ItemNo, IQnty and IMeters come out as TakaNo, Meter and Weight. A failure returns null,
        /// not an empty list.
        /// </summary>
        public async Task<List<ChnLI>> GetChallanItemAsync(Challan challan)
        {
            // In SQLite || binds tighter than =, so REF must equal TxnType and BookId joined: a
            // TxnType of AB and a BookId of CD match a REF of ABCD.
            var query = $@"SELECT Items.ItemName, row_number() Over ( order by FSCH.ItemNo) As SrNo,ItemNo AS TakaNo, IQnty AS Meter, IMeters AS Weight
                            FROM FSCH
                            LEFT JOIN Party ON Party.Code = FSCH.PartyCode
                            LEFT JOIN Items ON Items.ItemCode = FSCH.ItemCode
                            WHERE FSCH.ChNo = ? AND fsch.REF = ? || ? AND fsch.ComID = ?";
            try
            {
                // Four values bound as strings in placeholder order: challan number, the two REF
                // parts, then the current company's ComId.
                var res = await _database.QueryAsync<ChnLI>(query, $"{challan.ChnNo}", $"{challan.TxnType}", $"{challan.BookId}", $"{Constant.objCurrenCom.ComId}");
                await _database.CloseAsync();
                return res;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Challans dated within the range with party name and address, newest first and by ChnNo
        /// descending within a day; a failure returns the empty list.
        /// </summary>
        public async Task<List<Challan>> GetChnReportChnNoWiseAsync(DateTime fromDate, DateTime toDate, string comPath)
        {
            var result = new List<Challan>();

            var strFrmDt = fromDate.ToString("yyyy-MM-dd");
            var strToDt = toDate.ToString("yyyy-MM-dd");
            try
            {
                var invQuery = $@"SELECT PartyCode,DelPartyCode,PartyName,BookId,ChnNo,Nos,ChnDate,Quantity,
                                     TxnType,CompanyName,BrokerName,BrokerPhno,p.Address as 'PartyAddress',C.LrNo as LrNo, C.LrTrnsNm as LrTrnsNm,
                                     ? As ICompPath
                                     FROM Challan C
                                     JOIN Party p ON C.PartyCode = P.Code
                                     WHERE Date(C.ChnDate)>='{strFrmDt}' AND Date(C.ChnDate)<='{strToDt}'";
                invQuery += "ORDER BY Date(C.ChnDate) DESC, ChnNo DESC";
                result = await _database.QueryAsync<Challan>(invQuery, comPath);
            }
            catch (Exception ex)
            {
            }
            await _database.CloseAsync();
            return result;
        }

        #endregion

        #region "Beam Report" 
        /// <summary>
        /// Lists beams with their party name, filtered by report type and an optional search.
        /// RptType is pasted in as the enum's integer so each row says which list it came from, and
        /// the metre, taka and weight totals read 0 when NULL.
        /// </summary>
        public async Task<List<Beam>> GetBeamModelAsync(string searchText, Constant.BeamRptType rptType)
        {
            var query = $@"SELECT  
                           Bm.BeamNo,
                           Bm.McNo,
                           Bm.GodownDate,
                           Bm.LoadDate,
                           Bm.BhidanDate,
                           Bm.IsBhidan,
                           Bm.Ends,
                           Bm.GItmCode,
                           Bm.GItemName,
                           Bm.YItemName,
                           Bm.Ydnr,
                           Bm.Srtg,
                           {(int)rptType} As RptType,
                           Bm.YItmCode,
                           ifnull(Bm.TotMtr,0) As TotMtr,
                           ifnull(Bm.TotTaka,0) As TotTaka,
                           ifnull(Bm.ProdMtr,0) As ProdMtr,
                           ifnull(Bm.ProdTaka,0) As ProdTaka,
                           ifnull(Bm.TotWgt,0) As TotWgt,
                           Bm.PartyCode,
                           P.PartyName
                           FROM Beam Bm
                           JOIN Party P on P.code = Bm.PartyCode";
            // The types split on the IsBhidan flag and the load year: on machine means flag N, a
            // year after 2000 and a machine number; unloaded means flag N, a year before 2000 and
            // no machine, so a beam loaded in 2000 itself fits neither. Another type value adds no
            // WHERE, leaving the search's AND with nothing to join.
            switch (rptType)
            {
                case Constant.BeamRptType.OnMachine:
                    query += $" WHERE Trim(Bm.IsBhidan) = 'N' AND CAST(strftime('%Y',Bm.LoadDate) AS INTEGER) > 2000 AND Trim(Bm.McNo) != ''";
                    break;
                case Constant.BeamRptType.Godown:
                    // Godown beams have flag N and both LoadDate and IssueDate on the fixed date
                    // written in the query.
                    query += $" WHERE Trim(Bm.IsBhidan) = 'N' AND Date(Bm.LoadDate) = Date('1899-12-30') AND Date(Bm.IssueDate) = Date('1899-12-30')";
                    break;
                case Constant.BeamRptType.Bhidan:
                    query += $" WHERE Trim(Bm.IsBhidan) = 'Y'";
                    break;
                case Constant.BeamRptType.Unloaded:
                    query += $" WHERE Trim(Bm.IsBhidan) = 'N' AND CAST(strftime('%Y',Bm.LoadDate) AS INTEGER) < 2000 AND Trim(Bm.McNo) == ''";
                    break;
            }

            var args = new List<object>();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                // Four placeholders, four copies of %text%.
                query += " AND (P.PartyName LIKE ? OR Bm.GItemName LIKE ? OR Bm.YItemName LIKE ? OR Bm.BeamNo LIKE ?)";
                args.AddRange(Enumerable.Repeat<object>($"%{searchText}%", 4));
            }

            // Ordered by machine number as stored.
            query += $" ORDER BY Bm.McNo";
            var res = await _database.QueryAsync<Beam>(query, args.ToArray());
            await _database.CloseAsync();
            return res;
        }
        #endregion

        #region "Order"
        /// <summary>
        /// Dispatch rows for one order line, with the serial number bound as a string; the
        /// connection is left open.
        /// </summary>
        public async Task<List<OrdDispatch>> GetOrdDispatchAsync(string inno, int insrNO, string inref)
        {
            var query = "SELECT * FROM OrdDispatch WHERE INNo = ? AND ISrNo = ? AND INRef= ?";
            return await _database.QueryAsync<OrdDispatch>(query, inno, insrNO.ToString(), inref);
        }
        /// <summary>
        /// Orders placed by one party between the two dates, both included, with the party's name,
        /// oldest first; the connection is left open.
        /// </summary>
        public async Task<List<PartyOrder>> GetOrderAsync(string partyCode, DateTime fromDt, DateTime toDt)
        {
            var _fromDt = FunAction.ConvertDateToSqlite(fromDt);
            var _toDt = FunAction.ConvertDateToSqlite(toDt);
            var query = $"SELECT ORef,ONo,ODt,OBrk, OGrpac,pty.PartyName as PartyName,Owgt,Grade,OItmCd,ONos,OQnty FROM PartyOrder porder inner JOIN Party pty on porder.OGrpac = pty.Code WHERE OGrpac = ? AND Date(ODt) >= Date('{_fromDt}') AND Date(ODt) <= Date('{_toDt}') ORDER BY ODt";
            return await _database.QueryAsync<PartyOrder>(query, partyCode);
        }
        /// <summary>
        /// Item lines of one order matching the ref, order number and serial, with the serial bound
        /// as a string; the connection is left open.
        /// </summary>
        public async Task<List<OrderItem>> GetOrderItemAsync(string ORef, string ONo, int srNo)
        {
            var query = "SELECT SrNo,ItmCd,ItmNm,ItmRef,OrdNo,RefType,Gwgt,Grade,Nos,ItmQty,ItmQty1,ItmRate,IsPending FROM OrderItem WHERE ItmRef = ? AND OrdNo = ? AND SrNo = ? ORDER BY SrNo";
            return await _database.QueryAsync<OrderItem>(query, ORef, ONo, srNo.ToString());
        }
        /// <summary>
        /// One row per order line for parties of the given CDType, joining order header, item line,
        /// summed dispatches and the order book's daybook row. BalNos is the total Nos dispatched
        /// against the line, 0 when nothing has been dispatched; BalQty sums dispatched ItmQty1
        /// when that daybook's BBK is '2' and ItmQty otherwise. A failure returns null.
        /// </summary>
        public async Task<List<OrderModel>> GetOrderModelAsync(string cdType, string searchText, int? isPending = null)
        {
            try
            {
                // DayBook is matched on characters 4 and 5 of the order ref, restricted to BBOOK
                // '06'.
                var query = $@"SELECT DB.BBK,P.PartyName as PartyName, Purp.PartyName as PurPartyName,P.Address AS Address, PO.ORef AS ORef, PO.ONo AS ONo, PO.ODt AS ODt, PO.OBrk AS OBrk, PO.OGrpac AS OGrpac, PO.Owgt as Owgt, PO.Grade AS 'OrderGrade', PO.OItmCd AS OItmCd, PO.ONos AS ONos, PO.OQnty AS OQnty
                             , OI.SrNo AS SrNo, OI.ItmCd AS ItmCd, OI.ItmNm AS ItmNm, OI.ItmRef AS ItmRef, OI.OrdNo AS OrdNo
                             , OI.RefType AS RefType
                             , OI.Gwgt AS Gwgt
                             , OI.Grade AS 'ItemGrade'
                             , OI.Nos AS Nos
                             , OI.ItmQty AS ItmQty
                             , OI.ItmQty1 AS ItmQty1
                             , OI.ItmRate AS ItmRate 
                             , ifnull(sum(ods.Nos), 0) AS BalNos
                             , CASE DB.BBK 
                                 WHEN '2'
                                     THEN ifnull(sum(ods.ItmQty1), 0)
                                     ELSE
                                     ifnull(sum(ods.ItmQty), 0)
                                 END BalQty
                             , OI.IsPending AS IsPending
                             FROM PartyOrder PO
                             INNER JOIN Party P ON PO.OGrpac = P.Code
                             LEFT JOIN Party PurP ON PO.OPGrpac = PurP.Code
                             LEFT JOIN OrderItem OI ON OI.OrdNo = PO.ONo AND OI.ItmRef = PO.ORef
                             LEFT JOIN OrdDispatch ods on OI.OrdNo = ods.INNo and  OI.SrNo = ods.ISrNo AND OI.ItmRef = ods.INRef
        LEFT JOIN DayBook DB ON DB.Code = substr(PO.ORef, 4, 2) AND DB.BBOOK = '06'
                             WHERE P.CDType = ?";
                var args = new List<object> { cdType };

                // isPending is written into the SQL as its number; null adds no pending filter.
                if (isPending.HasValue)
                {
                    query += string.Format(" AND OI.IsPending = {0}", isPending);
                }

                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    query += " AND (P.PartyName LIKE ? OR PO.ONo LIKE ? OR OI.ItmNm LIKE ? OR PO.Owgt LIKE ?)";
                    args.Add($"%{searchText}%");
                    args.Add($"%{searchText}%");
                    args.Add($"%{searchText}%");
                    // Owgt is matched by prefix only: a search of 12 matches 125 but not 312,
                    // while the other three columns match anywhere.
                    args.Add($"{searchText}%");
                }

                // Grouping by order number and serial gives one row per item line, with the
                // dispatch sums folding its OrdDispatch rows. Newest orders come first, then order
                // number as a number within a day.
                query += " GROUP BY PO.ONo, OI.SrNo ORDER by Date(PO.ODt) DESC, CAST(PO.ONo as unsigned) DESC";

                var data1 = await _database.QueryAsync<OrderModel>(query, args.ToArray());
                await _database.CloseAsync();
                return data1;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// async void: the caller gets no task, so this returns before the close finishes; the
        /// close still waits its turn on the semaphore.
        /// </summary>
        public async void CloseDbConnection()
        {
            await _database.CloseAsync();
        }

        #region " Query "

        /// <summary>
        /// SQL aggregate of the remaining balance over a group's invoices; the query must name or
        /// alias its table Invoice. A bill of 1000 with 100 returned, 300 paid and a TdsAmt of 50
        /// adds 550.
        /// </summary>
        public string GetInvBalanceQuery()
        {
            return "sum(Invoice.BillAmount - Invoice.ReturnAmount - Invoice.PaidAmount - Invoice.TdsAmt)";
        }

        /// <summary>
        /// SQL test that an invoice still has a positive remainder, for the table name or alias
        /// given as prefix: 1000 billed and 1000 paid gives 0 and fails, so the invoice is left
        /// out. If any of the four amounts is NULL the difference is NULL and the row is left out
        /// too.
        /// </summary>
        public string GetInvIsPaidQuery(string prefix)
        {
            return $"({prefix}.BillAmount - {prefix}.ReturnAmount - {prefix}.PaidAmount - {prefix}.TdsAmt) > 0";
        }
        #endregion
    }
}
