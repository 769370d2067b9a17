/*
 * Holds one order's header and item fields and derives display text and balances from them. The
 * order date is parsed from the ODt string on each read. The count and quantity views show
 * balances only for the measure the line uses, so a line whose Nos is zero shows zero in its count
 * columns.
 */
using System;
using SolriTor.Models.SQLite;
using SolriTor.Services;
using SolriTor.Utility;
using Xamarin.Forms;

namespace SolriTor.Models
{
    public class OrderModel
    {
        public string PartyName { get; set; }
        public string PurPartyName { get; set; }
        public string Address { get; set; }
        public string ORef { get; set; }
        public string ONo { get; set; }
        public string ODt { get; set; }
        /// <summary>
        /// If parsing the whole string fails, only the first 10 characters are parsed, so a value
        /// with a trailing part that Parse rejects still yields its date; a null or shorter ODt
        /// makes the fallback throw.
        /// </summary>
        public DateTime _OrderDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(this.ODt);
                }
                catch (Exception ex)
                {
                    return DateTime.Parse(this.ODt.Substring(0, 10));
                }
            }
        }
        public string OBrk { get; set; }
        public string OGrpac { get; set; }
        public string OPGrpac { get; set; }
        public string Owgt { get; set; }
        public string OrderGrade { get; set; }
        public string OItmCd { get; set; }
        public decimal ONos { get; set; }
        public decimal OQnty { get; set; }
        public string DisplayONo
        {
            get { return "Odr No:" + this.ONo; }
        }
        public string DisplayOrderDate { get { return this._OrderDate.ToString("dd/MM/yy"); } }
        public int SrNo { get; set; }
        public string ItmCd { get; set; }
        public string ItmNm { get; set; }
        public string ItmRef { get; set; }
        public string OrdNo { get; set; }
        public string RefType { get; set; }
        public string Gwgt { get; set; }
        public string ItemGrade { get; set; }
        public decimal Nos { get; set; }
        public decimal ItmQty { get; set; }
        public decimal ItmQty1 { get; set; }
        public string ItmRate { get; set; }
        public decimal BalNos { get; set; }
        public decimal BalQty { get; set; }
        public bool IsPending { get; set; }
        public bool IsNos { get { return this.Nos > 0; } }
        public bool IsQty { get { return this.ItmQty > 0; } }
        /// <summary>
        /// Example: Nos 10 and BalNos 4 give DSPNos 4 and DisBalNos 6; with Nos 0, both are 0
        /// whatever BalNos holds. The Qty pair works the same way on ItmQty and BalQty.
        /// </summary>
        public decimal DSPNos { get { if (this.Nos > 0) { return this.BalNos; } else { return 0; } } }
        public decimal DSPQty { get { if (this.ItmQty > 0) { return this.BalQty; } else { return 0; } } }
        public decimal DisBalNos { get { if (this.Nos > 0) { return this.Nos - this.BalNos; } else { return 0; } } }
        public decimal DisBalQty { get { if (this.ItmQty > 0) { return this.ItmQty - this.BalQty; } else { return 0; } } }
        public string DisplayItmRate { get { return "Rate :" + this.ItmRate; } }
        /// <summary>
        /// Keeps Owgt up to its first dot, so "48.50" and "48" both show "Ends : 48"; a null Owgt
        /// throws on read.
        /// </summary>
        public string DSPEnds
        {
            get
            {
                int dotIndex = this.Owgt.IndexOf('.');
                return "Ends : " + (dotIndex >= 0 ? this.Owgt.Substring(0, dotIndex) : this.Owgt);
            }
        }
        public int BBK { get; set; }
        /// <summary>
        /// True only when BBK is 2; any other value, including the default 0, gives false.
        /// </summary>
        public bool IsSizingOrd { get => this.BBK == 2; }
    }
}
