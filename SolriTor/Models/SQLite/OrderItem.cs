/*
 * Plain data holder for one order line: item details, ordered quantities, balance quantities and a
 * pending flag, with no logic.
 */
namespace SolriTor.Models.SQLite
{
    public class OrderItem
    {
        public int SrNo { get; set; }
        public string ItmCd { get; set; }
        public string ItmNm { get; set; }
        public string ItmRef { get; set; }
        public string OrdNo { get; set; }
        public string RefType { get; set; }
        public string Gwgt { get; set; }
        public string Grade { get; set; }
        public decimal Nos { get; set; }
        public decimal ItmQty { get; set; }
        public decimal ItmQty1 { get; set; }
        public string ItmRate { get; set; }
        /// <summary>
        /// Balance fields are stored values, not derived from Nos or ItmQty.
        /// </summary>
        public decimal BalNos { get; set; }
        public decimal BalQty { get; set; }
        public int IsPending { get; set; }
    }
}
