/*
 * Plain data holder with three strings: a client id, a company name and csvPassword.
 */
namespace SolriTor.Models
{
    public class ClientIdModel
    {
        public string ClientId { get; set; }
        public string CompanyName { get; set; }
        public string csvPassword { get; set; }
    }
}
