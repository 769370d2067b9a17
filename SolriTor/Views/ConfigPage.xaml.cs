/*
 * A settings page whose switch shows the current pin flag from Constant and writes each change
 * back as a property.
 */
using SolriTor.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigPage : ContentPage
    {
        public ConfigPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the switch exists only once the XAML is
            // loaded.
            this.toggleDisablePin.IsToggled = Constant.ENABLEPIN;
        }

        private void OnToggled(object sender, ToggledEventArgs e)
        {
            // The flag is stored as text, "True" or "False", from bool.ToString.
            Constant.AddUpdateProperties(Constant.ENABLEPIN_TAG, e.Value.ToString());
        }

    }
}
