/*
 * Plain model of a stock entry that holds its settings as strings plus a StockWise value and
 * computes a display name.
 */
using SolriTor.Utility;
using static SolriTor.Utility.Constant;
using SQLite;
using System;

namespace SolriTor.Models.SQLite
{
    public class StockMaster
    {
        public string Type { get; set; }
        public string BS { get; set; }
        public string Name { get; set; }
        public string RcType { get; set; }
        public string IsType { get; set; }
        public string CDBothType { get; set; }
        public string ItemType { get; set; }
        public string QualityType { get; set; }
        public string OF1 { get; set; }
        public string OF2 { get; set; }
        public string OF3 { get; set; }
        public string IF1 { get; set; }
        public string IF2 { get; set; }
        public string IF3 { get; set; }
        public string RF1 { get; set; }
        public string RF2 { get; set; }
        public string RF3 { get; set; }
        public string REF { get; set; }
        public string NoOfField { get; set; }
        /// <summary>
        /// Type is upper-cased before the compare, so Type "bs" with Name "Cotton" gives "Cotton -
        /// 2", any other Type gives " - 1", and a null Type throws.
        /// </summary>
        public string StockName { get { return Type.ToUpper() == "BS" ? Name + " - 2" : Name + " - 1"; } }
        public ItemStockWiseType StockWise { get; set; }
    }
}
