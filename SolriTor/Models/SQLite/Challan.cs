/*
 * Holds one challan header with party, broker and LrNo, VhclNo and LrTrnsNm fields, and formats
 * its date, quantity and count for display. The date is kept as a string and parsed on every read
 * of _ChnDate, which DisplayChnDate then formats as day/month/two-digit year.
 */
using SolriTor.Utility;
using System;

namespace SolriTor.Models.SQLite
{
    public class Challan
    {
        public string ChnNo { get; set; }
        public string ChnDate { get; set; }
        public DateTime _ChnDate
        {
            get
            {
                try
                {
                    // DateTime.Parse reads ChnDate under the current culture, so its day and month
                    // order must match that culture.
                    return DateTime.Parse(ChnDate.ToString());
                }
                catch (Exception)
                {
                    return DateTime.Parse(ChnDate.ToString());
                }
            }
        }
        public string DisplayChnDate { get { return this._ChnDate.ToString("dd/MM/yy"); } }

        public string PartyCode { get; set; }
        public string DelPartyCode { get; set; }
        public string BookId { get; set; }

        public int Nos { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Always two decimals: a Quantity of 12.5 becomes "12.50".
        /// </summary>
        public string DisplayChnQnty { get { return this.Quantity.ToString("0.00"); } }
        public string DisplayChnNos { get { return this.Nos.ToString("0"); } }

        public string TxnType { get; set; }

        public string PartyName { get; set; }
        public string PartyAddress { get; set; }
        public string CompanyName { get; set; }
        public string BrokerName { get; set; }
        public string BrokerPhno { get; set; }

        public string LrNo { get; set; }
        public string VhclNo { get; set; }
        public string LrTrnsNm { get; set; }
    }
}
