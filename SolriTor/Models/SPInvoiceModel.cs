/*
 * Derives from Invoice and adds no members, giving Invoice's data a separate type.
 */
using SolriTor.Models.SQLite;


namespace SolriTor.Models
{
    public class SPInvoiceModel: Invoice
    {
    }
}
