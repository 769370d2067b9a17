/*
 * Represents one ledger entry and turns it into display text: date, cheque-aware description,
 * debit or credit amount and balance. CRDRType decides which column Amount appears in, and Balance
 * is stored as given rather than computed here. Amounts are formatted as currency with the hi-IN
 * culture.
 */
using System;
using System.Globalization;

namespace SolriTor.Models.SQLite
{
    public class Ledger
    {
        public string Ref { get; set; }
        public string LGDate { get; set; }
        public DateTime _LGDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(this.LGDate);
                }
                catch (Exception)
                {
                    // If the whole string does not parse, only its first ten characters are tried,
                    // which drops text trailing the date; a string shorter than ten characters
                    // makes Substring throw.
                    return DateTime.Parse(this.LGDate.Substring(0, 10));
                }
            }
        }
        public string DocNo { get; set; }

        public string PartyCode { get; set; }
        public string RealPartyCode { get; set; }
        public string PartyName { get; set; }

        public decimal Amount { get; set; }
        public string Description { get; set; }

        public string ChqNo { get; set; }
        public string BookCode { get; set; }
        public string CRDRType { get; set; }

        public decimal _Balance = 0;

        public decimal Balance { get { return this._Balance; } set { this._Balance = value; } }

        public string DescriptionChq { get { return (string.IsNullOrEmpty(this.ChqNo) ? this.Description ?? "" : this.Description + " Chq - " + this.ChqNo); } }


        public string DisplayLGDate { get { return this._LGDate.ToString("dd/MM/yy"); } }
        public string DisplayRefBookCodeDesc { get { return this.Ref + " (" + this.BookCode + "): " + this.Description; } }

        public string DisplayChqNo { get { return (string.IsNullOrEmpty(this.ChqNo) ? string.Empty : "Chq - " + this.ChqNo); } }

        public string DisplayCrAmount
        {
            get
            {
                // CRDRType must be non-null; any value other than "C" leaves the credit column
                // blank, and DisplayDrAmount mirrors this for "D".
                return (this.CRDRType.Equals("C") ? string.Format(new CultureInfo("hi-IN"), "{0:c}", this.Amount) : string.Empty);
            }
        }
        public string DisplayDrAmount
        {
            get
            {
                return (this.CRDRType.Equals("D") ? string.Format(new CultureInfo("hi-IN"), "{0:c}", this.Amount) : string.Empty);
            }
        }

        public string DisplayBalance { get { return "(" + string.Format(new CultureInfo("hi-IN"), "{0:c}", this.Balance) + ")"; } }

        /// <summary>
        /// The sign is shown as a suffix instead: -1500 prints as 1,500 with "Cr", 1500 as 1,500
        /// with "Dr", and zero falls to "Cr".
        /// </summary>
        public string DisplayBal { get { return string.Format(new CultureInfo("hi-IN"), "{0:c}", this.Balance < 0 ? this.Balance * -1 : this.Balance) + " " + string.Format("{0}", this.Balance > 0 ? "Dr" : "Cr"); } }

        public string DisplayVochNoDate { get { return this.DocNo + " - " + this.DisplayLGDate; } }

    }
}
