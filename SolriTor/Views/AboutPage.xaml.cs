/*
 * Shows the about page, with the app version from Constant placed in spVersion.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolriTor.Utility;
namespace SolriTor.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage ()
        {
            InitializeComponent ();
            spVersion.Text = Constant.AppVersion;
        }
    }
}
