/*
 * Plain data holder pairing a Software string with a list of Companys strings.
 */
using System.Collections.Generic;

namespace SolriTor.Models
{
    public class AccessCompanyModel
    {
        public string Software { get; set; }
        public List<string> Companys { get; set; }
    }
}
