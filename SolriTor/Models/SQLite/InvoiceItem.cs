/*
 * Holds one invoice line, with quantities, rate, tax rate and amount as decimals, plus display
 * strings and column labels.
 */
namespace SolriTor.Models.SQLite
{
    public class InvoiceItem
    {
        public string InvoiceNo { get; set; }
        public decimal SerialNo { get; set; }
        public string BookId { get; set; }

        public string ItemName { get; set; }
        public string ItemDesc { get; set; }
        public string HSNCD { get; set; }

        public decimal IQnty { get; set; }
        public decimal INos { get; set; }
        public decimal IGqty { get; set; }

        public decimal Rate { get; set; }
        public decimal TaxRate { get; set; }
        public decimal ItemAmount { get; set; }

        /// <summary>
        /// The "#" format drops a zero entirely and rounds fractions, so SerialNo 0 shows as an
        /// empty string and 3 shows as "3"; DisplayTaxRate behaves the same.
        /// </summary>
        public string DisplaySerialNo { get { return SerialNo.ToString("#"); } }
        public string DisplayTaxRate { get { return TaxRate.ToString("#"); } }

        public string QntyLbl { get; set; } = "Quantity";
        public string NosLbl { get; set; } = "Nos";
    }
}
