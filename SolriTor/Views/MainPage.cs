/*
 * Holds the signed-in shell, which opens on CompanyPage. NavigateFromMenu swaps the detail for a
 * new navigation stack rooted at the chosen page and closes the menu.
 */
using SolriTor.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolriTor.Views
{
    /// <summary>
    /// The signed-in shell: the side menu as flyout and the chosen page as detail.
    /// </summary>
    public class MainPage : FlyoutPage
    {
        public MainPage()
        {
            Flyout = new MenuPage();
            Detail = new NavigationPage(new CompanyPage());
        }

        public Task NavigateFromMenu(int id)
        {
            Page page;
            // The id is cast to MenuItemType, and an id with no case leaves both the detail and
            // the menu as they were.
            switch ((MenuItemType)id)
            {
                case MenuItemType.Company: page = new CompanyPage(); break;
                case MenuItemType.Member: page = new Member.MemberPage(); break;
                case MenuItemType.About: page = new AboutPage(); break;
                case MenuItemType.ChnageCId: page = new UtilityPages.MultiClientIdPage(); break;
                case MenuItemType.Software: page = new SoftPage(); break;
                case MenuItemType.Settings: page = new ConfigPage(); break;
                default: return Task.CompletedTask;
            }
            // Each choice builds a fresh page inside a new NavigationPage, so any pages pushed on
            // the old detail are dropped.
            Detail = new NavigationPage(page);
            IsPresented = false;
            return Task.CompletedTask;
        }
    }
}
