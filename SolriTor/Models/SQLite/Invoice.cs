/*
 * Holds one invoice row as plain settable string, decimal and double fields, and derives display
 * text from them through read-only properties: dates are parsed from strings on every read,
 * amounts are combined and formatted as Indian-culture currency, and the row colour depends on the
 * transaction type. Only IsChecked raises PropertyChanged; the other properties raise no change
 * events, so a bound view refreshes them only when it reads them again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using SolriTor.Utility;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolriTor.Models.SQLite {
    public class Invoice : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name when no name is passed, so a
        /// setter can call this with no argument.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string PartyCode { get; set; }
        public string DelPartyCode { get; set; }
        public string PartyName { get; set; }
        public string PartyAddress { get; set; }
        public string DelPartyName { get; set; }

        public string InvoiceNumber { get; set; }
        public decimal BillAmount { get; set; }

        public string BookId { get; set; }
        public string BillDate { get; set; }
        public string ChnDate { get; set; }

        public string BrokerName { get; set; } = string.Empty;

        public string DispBrokerName
        {
            get
            {
                // Cuts the name to its first 17 characters; a null name stays null, because the
                // null-conditional comparison is false.
                return BrokerName?.Length > 17 ? BrokerName.Substring(0, 17) : BrokerName;
            }
        }

        public string BookInvoiceNumber
        {
            get
            {
                return $"{BookId} {InvoiceNumber}";
            }
        }

        public DateTime _BillDate
        {
            get
            {
                // DateTime.Parse uses the current culture; if the whole string fails to parse,
                // only its first ten characters are tried, so a string shorter than ten characters
                // makes the fallback throw as well.
                try
                {
                    return DateTime.Parse(BillDate);
                }
                catch (Exception)
                {
                    return DateTime.Parse(BillDate.Substring(0, 10));
                }

            }
        }
        public DateTime _ChnDate
        {
            get
            {
                // Parsed again on every read, with the same ten-character fallback as _BillDate.
                try
                {
                    return DateTime.Parse(ChnDate);
                }
                catch (Exception)
                {
                    return DateTime.Parse(ChnDate.Substring(0, 10));
                }
            }
        }

        public string LastPaymentDate { get; set; }
        public DateTime _LastPaymentDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(LastPaymentDate);
                }
                catch (Exception)
                {
                    return DateTime.Parse(LastPaymentDate.Substring(0, 10));
                }
            }
        }

        public double Quantity { get; set; }

        public decimal DueAmount { get; set; }

        public decimal PaidAmount { get; set; }

        public decimal DueDays { get; set; }
        public string DueDate { get; set; }

        public decimal DueWithFixDays { get; set; }

        public decimal ReturnAmount { get; set; }

        public string BrokerPhno { get; set; }

        private bool _isChecked;
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Raises the event on every assignment, even when the value has not changed.
                _isChecked = value;
                this.NotifyPropertyChanged("IsChecked");
            }
        }

        public string OverDueDays
        {
            get
            {
                // Whole days elapsed since the bill date minus DueDays, truncated toward zero: a
                // bill 45 days old with DueDays 30 gives "15", and a bill not yet due gives a
                // negative number.
                return $"{decimal.ToInt32((DateTime.Now - _BillDate).Days - DueDays)}";
            }
        }

        public string OverDueWithFixDays { get; set; }

        public decimal DisplayDueDays
        {
            get
            {
                // Drops the fractional part, so 30.7 days shows as 30.
                return decimal.ToInt32(DueDays);
            }
        }

        public string DisplayDueDate
        {
            get
            {
                // Throws if DueDate is null or not parseable in the current culture.
                return DateTime.Parse(DueDate).ToString("dd/MM/yy");
            }
        }
        public string DisplayDueAmount
        {
            get
            {
                // The outstanding amount is the bill less payments, returns and TDS; hi-IN
                // currency formatting uses the rupee sign and Indian digit grouping, so 123456.5
                // shows as ₹1,23,456.50.
                return String.Format(new CultureInfo("hi-IN"), "{0:c}", BillAmount - PaidAmount - ReturnAmount - TdsAmt);
            }
        }
        public string DisplayPaidAmount
        {
            get
            {
                // Returns count as paid here, so this total plus DisplayDueAmount equals the bill
                // less TDS.
                return String.Format(new CultureInfo("hi-IN"), "{0:c}", PaidAmount + ReturnAmount);
            }
        }
        public string DisplayBillNo
        {
            get
            {
                return InvoiceNumber;
            }
        }
        public string DisplayBillAmount
        {
            get
            {
                return String.Format(new CultureInfo("hi-IN"), "{0:c}", BillAmount);
            }
        }

        public string DisplayOSBillAmount
        {
            get
            {
                // Same value as DisplayDueAmount, with the terms subtracted in a different order.
                return String.Format(new CultureInfo("hi-IN"), "{0:c}", BillAmount - ReturnAmount - PaidAmount - TdsAmt);
            }
        }
        public string DisplayLastPaymentDate
        {
            get
            {
                // A parsed date before 1 January 2010 shows as a dash instead of a date.
                return _LastPaymentDate < new DateTime(2010, 1, 1)?  "-" : _LastPaymentDate.ToString("dd/MM/yy");
            }
        }
        public string DisplayBillDate
        {
            get
            {
                return _BillDate.ToString("dd/MM/yy");
            }
        }
        public string DisplayQuantity
        {
            get
            {
                return String.Format("{0:N2}", Quantity);
            }
        }

        public Color rwBackColor
        {
            get
            {
                // Debit and credit note rows (DBN, CDN) take the red from Constant; every other
                // type, including null, is white.
                return (TxnType == "DBN" || TxnType == "CDN") ? (Color)Constant.RedColor : Color.White;
            }
        }

        public decimal SGSTRT { get; set; }
        public decimal SGSTAM { get; set; }
        public decimal CGSTRT { get; set; }
        public decimal CGSTAM { get; set; }
        public decimal IGSTRT { get; set; }
        public decimal IGSTAM { get; set; }
        public IList<InvoiceItem> ItemCollection { get; set; }
        public decimal TaxableAmount { get; set; }
        public string TxnType { get; set; }
        public string CompanyName { get; set; }
        public string FPAID { get; set; }
        public decimal Interest { get; set; }
        public decimal TdsAmt { get; set; }
        public string ICompPath { get; set; }
        public bool HeaderVisible { get; set; }
        public string EwbNo { get; set; }
        public decimal TCSRt { get; set; }
        public decimal TCSAmt { get; set; }
        public string LrNo { get; set; }
        public string LrDt { get; set; }
        public DateTime _LrDt
        {
            get
            {
                try
                {
                    // Same parse-then-first-ten-characters fallback as the other date properties.
                    return DateTime.Parse(LrDt);
                }
                catch (Exception)
                {
                    return DateTime.Parse(LrDt.Substring(0, 10));
                }
            }
        }
        public string DisplayLrDt
        {
            get
            {
                // Requires a year above 2010, so a date in 2010 itself shows empty, unlike the
                // cut-off in DisplayLastPaymentDate.
                return _LrDt.Year > 2010 ? _LrDt.ToString("dd/MM/yyyy") : string.Empty;
            }
        }
        public string LrTrnsNm { get; set; }
    }
}
