/*
 * Data holder for a company name, client id, last-update time and IsComOrd flag, plus its Party
 * list, which stays null until assigned.
 */
using SolriTor.Models.SQLite;

using System;
using System.Collections.Generic;

namespace SolriTor.Models
{
    public class CompanyModel
    {
        public string CompanyName { get; set; }
        public string ClientID { get; set; }
        public DateTime LastUpdated { get; set; }
        public IList<Party> PartyCollection { get; set; }
        public bool IsComOrd { get; set; }
    }
}
