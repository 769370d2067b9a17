/*
 * Gathers the header data for one report: company and title names, party and delivery party,
 * broker, totals, an invoice or challan, date range and grouping choice. Totals and dates are held
 * as strings. HtmlTempModel adds a typed row list, so one header shape serves any row type.
 */
using System.Collections.Generic;
using SolriTor.Models.SQLite;
using SolriTor.Utility;
using Newtonsoft.Json;

namespace SolriTor.Models.TempModel
{
    public class BasicTempModel
    {
        public string CompNM { get; set; }
        public string TitleNM { get; set; }
        public string DtlNM { get; set; }
        public Party Party { get; set; }
        public Party DelParty { get; set; }
        public string BrokerNm { get; set; }
        public string PartyNM { get; set; }
        public string PartyGSTIN { get; set; }
        public string PartyAdd { get; set; }
        public string PartyMob { get; set; }
        public string TotalOs { get; set; }
        public string TotalInt { get; set; }
        public string NetAmount { get; set; }
        public Invoice invoice { get; set; }
        public Challan challan { get; set; }
        public Constant.WiseReport WiseBy { get; set; }
        public bool IsInterest { get; set; }
        public string AuthBy { get; set; }
        public string WiseName { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
    }

    /// <summary>
    /// T is the row type; TableBody stays null until assigned.
    /// </summary>
    public class HtmlTempModel<T> : BasicTempModel
    {
        public List<T> TableBody { get; set; }
    }
}
