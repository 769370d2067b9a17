using SolriTor.Utility;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SolriTor.Models.SQLite
{
    public class Party
    {       
        public decimal Balance { get; set; }
        public string Code { get; set; }
        public string PhoneNum { get; set; }
        public string OwnerName { get; set; }
        public string State { get; set; }
        public string CDType { get; set; }
        public string EmailId { get; set; }
        public string TINNO { get; set; }
        /// <summary>
        /// Invoice Collection
        /// </summary>
        public IList<Invoice> InvoiceCollection { get; set; }

        /// <summary>
        /// Only Address is trimmed, so a null Address or City leaves extra spaces. WiseName can
        /// blank Address before this is read, leaving only City and PinCode.
        /// </summary>
        public string DisplayAddress => $"{Address?.Trim()} {City} {PinCode}";
        public string DisplayPartyName { get; set; }

        /// <summary>
        /// Address defaults to "", so this stays false until a non-blank address is set, and again
        /// after WiseName clears it.
        /// </summary>
        public bool IsAddress => !string.IsNullOrWhiteSpace(Address);
        public bool IsOwnerName => !string.IsNullOrWhiteSpace(OwnerName);
        public bool IsTINNO => !string.IsNullOrWhiteSpace(TINNO);

        /// <summary>
        /// Formats Balance as currency under the hi-IN culture, whatever the device culture is.
        /// </summary>
        public string DisplayBalance => string.Format(new CultureInfo("hi-IN"), "{0:c}", Balance);
        public Xamarin.Forms.ImageSource CallUrl => Constant.CallImg;
        public string CompanyName { get; set; }
        public string BrokerName { get; set; }
        public string BrokerPhno { get; set; }
        public string City { get; set; }
        public string PinCode { get; set; }
        public string Area { get; set; }
        public string PartyGroup { get; set; }
        public int GroupWise { get; set; }
        public Xamarin.Forms.ImageSource ShareImg => Constant.WapImg;
        public Xamarin.Forms.ImageSource iconWap => Constant.WapIcon;
        public bool IsCall => !string.IsNullOrWhiteSpace(PhoneNum);
        /// <summary>
        /// CDType is matched exactly against the constants, so a value equal to neither makes both
        /// IsCredit and IsDebit false.
        /// </summary>
        public bool IsCredit => CDType == Constant.CreditorType;
        public bool IsDebit => CDType == Constant.DebtorType;
        public string CompPath { get; set; }
        /// <summary>
        /// Picks the grouping label by GroupWise, and a GroupWise matching no case falls back to
        /// PartyName. Reading this has a side effect: every grouping other than party-wise sets
        /// Address to empty. That changes DisplayAddress and IsAddress for any later read, so the
        /// order of bindings matters.
        /// </summary>
        public string WiseName
        {
            get
            {
                switch (GroupWise)
                {
                    case (int)Constant.WiseReport.PartyWise:
                        return PartyName;
                    case (int)Constant.WiseReport.BrokerWise:
                        Address = string.Empty;
                        return BrokerName;
                    case (int)Constant.WiseReport.AreaWise:
                        Address = string.Empty;
                        return Area;
                    case (int)Constant.WiseReport.PaeryGroupWise:
                        Address = string.Empty;
                        return PartyGroup;
                    case (int)Constant.WiseReport.CollPersonWise:
                        Address = string.Empty;
                        return CollPerson;
                    default:
                        return PartyName;
                }
            }
        }
        public string PartyName { get; set; } = "";
        public string Address { get; set; } = "";
        public string Gstin { get; set; } = "";
        public string CollPerson { get; set; } = "";
    }

    public class PartyOrder
    {
        public string ORef { get; set; }
        public string ONo { get; set; }
        public string ODt { get; set; }
        /// <summary>
        /// Parses ODt with the current culture. If that throws, it retries on the first 10
        /// characters only, which drops a trailing time part. A null ODt, or one shorter than 10
        /// characters, makes the retry throw as well.
        /// </summary>
        public System.DateTime _OrderDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(ODt);
                }
                catch (Exception)
                {
                    return DateTime.Parse(ODt.Substring(0, 10));
                }
            }

        }
        public string OBrk { get; set; }
        public string OGrpac { get; set; }
        public string Owgt { get; set; }
        public string Grade { get; set; }
        public string OItmCd { get; set; }
        public decimal ONos { get; set; }
        public decimal OQnty { get; set; }
        public string DisplayONo => "Odr No:" + this.ONo;
        /// <summary>
        /// Depends on _OrderDate, so any parse failure there surfaces here. The output has a
        /// two-digit year, day first.
        /// </summary>
        public string DisplayOrderDate => _OrderDate.ToString("dd/MM/yy");
        public string OPGrpac { get; set; }
    }
}
