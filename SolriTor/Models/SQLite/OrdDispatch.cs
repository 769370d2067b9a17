/*
 * Holds one dispatched order line with item, quantities, rate and bill reference, parsing BillDate
 * from its string form for display.
 */
using System;

namespace SolriTor.Models.SQLite
{
    public class OrdDispatch
    {
        public int SrNo { get; set; }
        public string ItmCd { get; set; }
        public string ItmNm { get; set; }
        public string ItmRef { get; set; }
        public string BillNo { get; set; }
        public string Gwgt { get; set; }
        public string Grade { get; set; }
        public decimal Nos { get; set; }
        public decimal ItmQty { get; set; }
        public decimal ItmQty1 { get; set; }
        public string ItmRate { get; set; }

        public string BillDate { get; set; }

        public DateTime _BillDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(this.BillDate);
                }
                catch (Exception)
                {
                    // When the full string fails to parse, only the first ten characters are
                    // parsed; a BillDate shorter than ten characters makes Substring throw
                    // instead.
                    return DateTime.Parse(this.BillDate.Substring(0, 10));
                }
            }
        }
        public string INNo { get; set; }
        public string INRef { get; set; }
        public int ISrNo { get; set; }
        /// <summary>
        /// Reads _BillDate, so a bill date that cannot be parsed throws here.
        /// </summary>
        public string DisplayBillDate { get { return this._BillDate.ToString("dd/MM/yy"); } }
    }
}
