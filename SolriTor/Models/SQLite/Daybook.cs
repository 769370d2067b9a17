/*
 * Plain data holder for a day book: its code, name and account code plus several total fields, all
 * kept as unparsed strings.
 */
namespace SolriTor.Models.SQLite
{
    public class Daybook
    {
        public string code { get; set; }
        public string BkName { get; set; }
        public string BkAccountCd { get; set; }

        public string BBook { get; set; }
        public string TtlBNOS { get; set; }
        public string TtlBQTY { get; set; }
        public string TtlBGRD { get; set; }
        public string BBK { get; set; }
    }
}
