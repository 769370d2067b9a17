/*
 * Plain data holder carrying a single Name string.
 */
namespace SolriTor.Models
{
    public class SoftModel
    {
        public string Name { get; set; }
    }
}
