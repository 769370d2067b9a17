/*
 * Picks the first page at startup from stored settings: a user with a non-blank client ID goes to
 * PIN registration, PIN entry or the main page, depending on the PIN settings, and anyone else
 * sees a splash screen.
 */
using SolriTor.Interfaces;
using SolriTor.Views;
using SolriTor.Views.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace SolriTor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private const int smallWidthResolution = 768;
        private const int smallHeightResolution = 1280;

        /// <summary>
        /// A client ID that is null, empty or only whitespace counts as logged out.
        /// </summary>
        public static bool IsUserLoggedIn => !string.IsNullOrWhiteSpace(Utility.Constant.ClientID);

        public App()
        {
            try
            {
                // Registered before any page is built, so the pages created below can already
                // resolve the message service.
                DependencyService.Register<IMessageService, Services.MessageService>();
                InitializeComponent();
                if (IsUserLoggedIn)
                {
                    // With the PIN lock on, a new PIN is registered first, later ones are checked.
                    if (Utility.Constant.ENABLEPIN)
                        MainPage = new NavigationPage(string.IsNullOrEmpty(Utility.Constant.AuthPIN) ? (Page)new Views.PinAuth.RegPinPage() : new Views.PinAuth.PinAuthPage());
                    else
                        MainPage = new MainPage();
                }
                else
                {
                    MainPage = new NavigationPage(new SplashScreenApp());
                }
            }
            catch (System.Exception)
            {

            }

        }
    }
}
