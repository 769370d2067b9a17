/*
 * Chooses a report row template by each item's runtime type: SPInvoiceModel items get
 * BillWiseTemplate and Invoice items get PartyWiseTemplate.
 */
using SolriTor.Models;
using SolriTor.Models.SQLite;
using Xamarin.Forms;

namespace SolriTor.Views.Pages.SalPur
{
    public class SPReportTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PartyWiseTemplate { get; set; }
        public DataTemplate BillWiseTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // This check runs first, so an item matching both types gets the bill-wise template.
            if (item is SPInvoiceModel)
                return BillWiseTemplate;
            else if (item is Invoice)
                return PartyWiseTemplate;
            // A null item or any other type gets no template.
            return null;
        }
    }

}
