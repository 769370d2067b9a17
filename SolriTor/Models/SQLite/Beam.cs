/*
 * Holds one beam record and derives its display strings and weights from stored totals. Balance
 * metres and taka are totals minus production, balance weight comes from YDnr, balance metres and
 * Ends, and produced weight is total weight minus that balance. Dates are kept as strings and
 * converted only when a display property is read, and RptType picks which date DispDate shows.
 */
using SolriTor.Utility;
using SQLite;
using System;

namespace SolriTor.Models.SQLite
{
    public class Beam
    {
        public string BeamNo { get; set; }
        public string DispBeamNo { get { return "Bm.No : " + BeamNo; } }

        public string McNo { get; set; }
        public string DispMcNo { get { return "Mc.No : " + McNo; } }

        public string GodownDate { get; set; }
        /// <summary>
        /// Convert.ToDateTime turns a null string into DateTime.MinValue and throws FormatException
        /// on text it cannot parse under the current culture; the other Disp date properties share
        /// this behaviour.
        /// </summary>
        public string DispGodownDate { get { return Convert.ToDateTime(GodownDate).ToString("dd/MM/yy"); } }

        public string LoadDate { get; set; }
        public string DispLoadDate { get { return Convert.ToDateTime(LoadDate).ToString("dd/MM/yy"); } }

        public string BhidanDate { get; set; }
        public string DispBhidanDate { get { return Convert.ToDateTime(BhidanDate).ToString("dd/MM/yy"); } }

        public string IssueDate { get; set; }
        public string DispIssueDate { get { return Convert.ToDateTime(IssueDate).ToString("dd/MM/yy"); } }

        public string IsBhidan { get; set; }
        public double Ends { get; set; }
        public string DispEnds { get { return string.Format("Ends : {0}", Ends); } }

        public string GItmCode { get; set; }
        public string YItmCode { get; set; }

        public string YItemName { get; set; }
        public string GItemName { get; set; }

        public double Srtg { get; set; }
        public double YDnr { get; set; }

        public double TotMtr { get; set; }
        public double TotTaka { get; set; }
        public double TotWgt { get; set; }

        public double ProdMtr { get; set; }
        public double ProdTaka { get; set; }
        /// <summary>
        /// Produced weight is not stored: it is total weight less the weight still on the beam, so
        /// it changes through BalWgt whenever ProdMtr changes.
        /// </summary>
        public double ProdWgt { get { return this.TotWgt - this.BalWgt; } }
        public string DispProdWgt { get { return string.Format("{0:N2}",ProdWgt); } }



        public double BalMtr { get { return this.TotMtr - ProdMtr; } }
        public double BalTaka { get { return this.TotTaka - ProdTaka; } }
        /// <summary>
        /// Worked example: YDnr 100, BalMtr 900 and Ends 1000 give 100 x 900 x 1000 / 9000000 = 10.
        /// </summary>
        public double BalWgt { get { return (this.YDnr * this.BalMtr * this.Ends / 9000000); } }
        public string DispBalWgt { get { return string.Format("{0:N2}", BalWgt); } }

        public string PartyCode { get; set; }
        public string PartyName { get; set; }

        public Constant.BeamRptType RptType { get; set; }
        public string DispDate
        {
            get
            {
                // Only the three listed report types produce text, each with its own prefix; any
                // other RptType value yields an empty string.
                switch (RptType)
                {
                    case Constant.BeamRptType.Bhidan:
                        return "B.Dt:" + Convert.ToDateTime(this.BhidanDate).ToString("dd/MM/yy");
                    case Constant.BeamRptType.Godown:
                        return "G.Dt:" + Convert.ToDateTime(this.GodownDate).ToString("dd/MM/yy");
                    case Constant.BeamRptType.OnMachine:
                        return "L.Dt:" + Convert.ToDateTime(this.LoadDate).ToString("dd/MM/yy");
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
