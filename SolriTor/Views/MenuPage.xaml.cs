/*
 * Builds the app's side menu and sends every menu choice to the root page's NavigateFromMenu,
 * which takes the item's menu type as an int. Members see three entries, and everyone else also
 * gets a Member entry. Two buttons navigate the same way, to the client ID page and the software
 * page. Logout asks for confirmation first. Members are logged out locally, while others need
 * internet and a successful logout request before the saved files, the filter list and the session
 * are cleared.
 */
using SolriTor.Utility;
using SolriTor.Views.Login;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		private ApiCall apiRequest = new ApiCall();
		/// <summary>
		/// Looked up on every use, so it always follows the current Application.Current.MainPage.
		/// </summary>
		MainPage RootPage { get => Application.Current.MainPage as MainPage; }
		List<Models.HomeMenuItem> menuItems;
		public MenuPage()
		{
			InitializeComponent();

			if (Constant.IsMember)
			{
				menuItems = new List<Models.HomeMenuItem>
				{
					new Models.HomeMenuItem {Id = Models.MenuItemType.Company, Title="Company",ImageSrc=Constant.HomeImg},
					new Models.HomeMenuItem {Id = Models.MenuItemType.About, Title="About",ImageSrc=Constant.AboutImg},
					new Models.HomeMenuItem {Id = Models.MenuItemType.Settings, Title="Settings"},
				};
			}
			else
			{
				menuItems = new List<Models.HomeMenuItem>
				{
					new Models.HomeMenuItem {Id = Models.MenuItemType.Company, Title="Company",ImageSrc=Constant.HomeImg},
					new Models.HomeMenuItem {Id = Models.MenuItemType.Member, Title="Member",ImageSrc=Constant.MemberImg},
					new Models.HomeMenuItem {Id = Models.MenuItemType.About, Title="About",ImageSrc=Constant.AboutImg},
					new Models.HomeMenuItem {Id = Models.MenuItemType.Settings, Title="Settings"},
				};
			}

			ListViewMenu.ItemsSource = menuItems;

			// The first item is selected before the ItemSelected handler is attached, so this
			// selection does not navigate.
			ListViewMenu.SelectedItem = menuItems[0];
			ListViewMenu.ItemSelected += async (sender, e) =>
			 {
				 // SelectedItem is null when the selection is cleared, and that does not count as
				 // a menu choice.
				 if (e.SelectedItem == null)
					 return;
				 var id = (int)((Models.HomeMenuItem)e.SelectedItem).Id;
				 await RootPage.NavigateFromMenu(id);
			 };
			headerImage.Source = Constant.SidePanelBG;

			// Adds the client ID after the button's existing text.
			btnMultiCId.Text += " " + Constant.ClientID;
			ChangeSoft.Clicked += ChangeSoft_Clicked;
			btnMultiCId.Clicked += BtnMultiCId_Clicked;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Refreshed each time the page appears, so the label shows a folder chosen elsewhere.
			ChangeSoft.Text = Constant.GetProperties(Constant.SelectedFolder);
		}

		private async void BtnMultiCId_Clicked(object sender, EventArgs e)
		{
			int id = (int)Models.MenuItemType.ChnageCId;
			await RootPage.NavigateFromMenu(id);
		}

		private async void ChangeSoft_Clicked(object sender, EventArgs e)
		{
			int id = (int)Models.MenuItemType.Software;
			await RootPage.NavigateFromMenu(id);
		}

		private async void BtnLogout_Clicked(object sender, EventArgs e)
		{
			bool ans = await DisplayAlert("Question?", "Do you want to logout?", "Yes", "No");

			if (ans)
			{
				// A member logout makes no server call and only clears local state.
				if (Constant.IsMember)
				{
					//Delete Selected File
					if (System.IO.Directory.Exists(Constant.SelFolderPath))
					{
						// Only files directly in the folder are deleted, and subfolders stay.
						string[] files = System.IO.Directory.GetFiles(Constant.SelFolderPath);
						foreach (var item in files)
						{
							System.IO.File.Delete(item);
						}
					}
					Constant.FilterCompanyList = null;
					Constant.Logout();
					Application.Current.MainPage = new NavigationPage(new LoginPage());
				}
				else
				{
					if (!FunAction.CheckInternet())
					{
						await DisplayAlert("Question?", "Do you want to logout?", "Ok");
						return;
					}

					// Key is the success flag. If it is false, nothing is cleared and the user
					// stays logged in.
					var (Key, Val) = await apiRequest.GetAsync(ApiMethod.GetLogoutUrl());

					if (Key)
					{
						//Delete Selected File
						if (System.IO.Directory.Exists(Constant.SelFolderPath))
						{
							string[] files = System.IO.Directory.GetFiles(Constant.SelFolderPath);
							foreach (var item in files)
							{
								System.IO.File.Delete(item);
							}
						}
						Constant.FilterCompanyList = null;

						Constant.Logout();
						// A new navigation stack with the login page replaces the whole root page,
						// menu included.
						Application.Current.MainPage = new NavigationPage(new LoginPage());
					}
					else
					{
						await DisplayAlert("Information", "Could not logout. Please try again.", "Ok");
					}
				}
			}
		}
	}
}
