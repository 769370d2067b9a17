/*
 * A list of Invoice rows that also carries report-wide fields such as party, company, quantity and
 * total.
 */
using System.Collections.Generic;
using SolriTor.Utility;
using static SolriTor.Utility.Constant;

namespace SolriTor.Models.SQLite
{
    public class InvoiceReport : List<Invoice>
    {
        public double Lstheight { get; set; }
        public string PartyName { get; set; }
        public bool IsPartyName { get; set; }
        public string CompanyName { get; set; }
        public bool IsCompanyName { get; set; }
        public string TQnty { get; set; }
        public double Qnty { get; set; }
        public decimal Total { get; set; }
        public string Address { get; set; }
        public string CompPath { get; set; }

        /// <summary>
        /// Returns the list itself, not a copy, so changes through either are shared.
        /// </summary>
        public List<Invoice> Invoices
        {
            get { return this; }
        }
    }
}
