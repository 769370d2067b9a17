/*
 * Holds one stock row: Opening, Prod, Desp and Closing figures, each as a count and a quantity,
 * with header and party labels and visibility flags. Each Display property formats its number when
 * read, counts as whole numbers and quantities to three decimals.
 */
namespace SolriTor.Models
{
    public class StockItemModel
    {
        public string ItemName { get; set; }
        /// <summary>
        /// Both field flags start visible and PartyName starts empty, so a fresh row reads non-null
        /// text and shows both fields.
        /// </summary>
        public bool Is1stFldVisible { get; set; } = true;
        public bool Is2ndFldVisible { get; set; } = true;
        public bool IsTwoFld { get; set; }
        public bool IsPartyNameVisible { get; set; }
        public string HeaderField { get; set; }
        public string PartyName { get; set; } = string.Empty;
        public string PartyCode { get; set; }
        public double OpeningNos { get; set; } = 0;
        public double OpeningQnty { get; set; } = 0;
        public double ProdNos { get; set; } = 0;
        public double ProdQnty { get; set; } = 0;
        public double DespNos { get; set; } = 0;
        public double DespQnty { get; set; } = 0;
        public double ClosingNos { get; set; } = 0;
        public double ClosingQnty { get; set; } = 0;
        /// <summary>
        /// Example: OpeningNos 12.6 shows "13" and OpeningQnty 2.5 shows "2.500"; the decimal
        /// separator follows the current culture.
        /// </summary>
        public string DisplayOpeningNos { get { return OpeningNos.ToString("0"); } }
        public string DisplayOpeningQnty { get { return OpeningQnty.ToString("0.000"); } }
        public string DisplayProdNos { get { return ProdNos.ToString("0"); } }
        public string DisplayProdQnty { get { return ProdQnty.ToString("0.000"); } }
        public string DisplayDespNos { get { return DespNos.ToString("0"); } }
        public string DisplayDespQnty { get { return DespQnty.ToString("0.000"); } }
        public string DisplayClosingNos { get { return ClosingNos.ToString("0"); } }
        public string DisplayClosingQnty { get { return ClosingQnty.ToString("0.000"); } }
        public string WiseName { get; set; }
    }
}
