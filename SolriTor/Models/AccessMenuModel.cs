/*
 * Plain data holder pairing a Software string with a list of Menus strings.
 */
using System.Collections.Generic;

namespace SolriTor.Models
{
    public class AccessMenuModel
    {
        public string Software { get; set; }

        public List<string> Menus { get; set; }
    }
}
