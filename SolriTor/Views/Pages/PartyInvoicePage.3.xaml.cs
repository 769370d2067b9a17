using Xamarin.Forms;

namespace SolriTor.Views.Pages

{
    public partial class PartyInvoicePage : ContentPage
    {
    }
}
