/*
 * Plain data holder for one item master row: code, two names, type, unit, quality type and HSNCD,
 * with no logic.
 */
using SQLite;

namespace SolriTor.Models.SQLite
{
    public class Items
    {
        public string ItemCode { get; set; }
        public string ItemName1 { get; set; }
        public string ItemName2 { get; set; }
        public string ItemType { get; set; }
        public string Unit { get; set; }
        public string QualityType { get; set; }
        public string HSNCD { get; set; }
    }
}
