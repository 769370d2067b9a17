/*
 * Builds the member page's layout in code: a member list, then three hidden full-screen pop-ups
 * (admin companies, member companies, access menus), each with a select-all checkbox and
 * Save/Cancel buttons.
 */
namespace SolriTor.Views.Member {
    using System.Collections.Generic;
    using Xamarin.Forms;

    public partial class MemberPage : ContentPage {
        private CollectionView lstMember;
        private ActivityIndicator ActivityIndi;
        private ContentView adminPopupView, popupView, AccessListpopupView;
        private ListView adminlstCompany, lstCompany, lstMenues;
        private SolriTor.Controls.CheckBox CheckAll, MemCheckAll, PrmsnCheckAll;

        /// <summary>
        /// Children are added to the AbsoluteLayout in order, and later children draw on top, so
        /// each pop-up, once made visible, covers the list and the activity indicator.
        /// </summary>
        private void InitializeComponent() {
            this.BackgroundColor = new Color(0.9529411792755127, 0.95686274766922, 0.9647058844566345, 1);

            var rootLayout = new AbsoluteLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Member list
            var memberLayout = new StackLayout();
            AbsoluteLayout.SetLayoutFlags(memberLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(memberLayout, new Rectangle(0.0, 0.0, 1.0, 1.0));

            var adminSettingsButton = new Button {
                Text = "Admin Settings"
            };
            adminSettingsButton.Clicked += AdminComp_Clicked;
            adminSettingsButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            memberLayout.Children.Add(adminSettingsButton);

            lstMember = new CollectionView {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start
            };
            var memberTemplate = new DataTemplate(LoadMemberTemplate);
            lstMember.ItemTemplate = memberTemplate;
            memberLayout.Children.Add(lstMember);
            rootLayout.Children.Add(memberLayout);

            ActivityIndi = new ActivityIndicator();
            AbsoluteLayout.SetLayoutBounds(ActivityIndi, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(ActivityIndi, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(ActivityIndi);

            // Admin company pop-up
            adminPopupView = new ContentView {
                BackgroundColor = new Color(0.501960813999176, 0.501960813999176, 0.501960813999176, 0.7529411911964417),
                Padding = new Thickness(10.0, 0.0),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(adminPopupView, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(adminPopupView, AbsoluteLayoutFlags.All);

            var adminPopupLayout = new StackLayout {
                Margin = new Thickness(0.0, 10.0, 0.0, 10.0),
                HorizontalOptions = LayoutOptions.Center
            };

            var adminHeader = new StackLayout {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10.0),
                Margin = new Thickness(0.0, 0.0, 0.0, -6.0),
                BackgroundColor = new Color(0.12941177189350128, 0.5882353186607361, 0.9529411792755127, 1),
                Orientation = StackOrientation.Horizontal
            };
            CheckAll = new SolriTor.Controls.CheckBox();
            CheckAll.SetValue(SolriTor.Controls.CheckBox.TextProperty, "");
            CheckAll.Type = SolriTor.Controls.CheckBox.CheckType.Check;
            CheckAll.SetValue(SolriTor.Controls.CheckBox.ColorProperty, Color.White);
            CheckAll.PropertyChanged += CheckAdminCmpLstAll_CheckedChanged;
            CheckAll.VerticalOptions = LayoutOptions.Center;
            adminHeader.Children.Add(CheckAll);
            adminHeader.Children.Add(new Label {
                Text = "Company List",
                TextColor = new Color(1.0, 1.0, 1.0, 1.0),
                StyleClass = new List<string> { "font-parent" }
            });
            adminPopupLayout.Children.Add(adminHeader);

            var adminBody = new StackLayout {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White
            };
            adminlstCompany = new ListView(ListViewCachingStrategy.RecycleElement) {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            var adminCompanyTemplate = new DataTemplate(LoadAdminCompanyCell);
            adminlstCompany.ItemTemplate = adminCompanyTemplate;
            adminBody.Children.Add(adminlstCompany);

            var adminButtons = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0.0, 0.0, 0.0, 10.0),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(adminButtons, 8);
            Grid.SetColumnSpan(adminButtons, 5);

            var adminSaveButton = new Button {
                StyleClass = new List<string> { "button-style" },
                Text = "\uE808   Save"
            };
            adminSaveButton.SetDynamicResource(Button.FontFamilyProperty, "CustomFont");
            adminSaveButton.Clicked += adminSave_Clicked;
            adminSaveButton.SetValue(Button.BorderRadiusProperty, 8);
            adminSaveButton.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
            adminButtons.Children.Add(adminSaveButton);

            var adminCancelButton = new Button {
                StyleClass = new List<string> { "button-style" },
                Text = "\uE809   Cancel"
            };
            adminCancelButton.SetDynamicResource(Button.FontFamilyProperty, "CustomFont");
            adminCancelButton.Clicked += Close_Clicked;
            adminCancelButton.SetValue(Button.BorderRadiusProperty, 8);
            adminCancelButton.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
            adminButtons.Children.Add(adminCancelButton);

            adminBody.Children.Add(adminButtons);
            adminPopupLayout.Children.Add(adminBody);
            adminPopupView.Content = adminPopupLayout;
            rootLayout.Children.Add(adminPopupView);

            // Member company pop-up
            popupView = new ContentView {
                BackgroundColor = new Color(0.501960813999176, 0.501960813999176, 0.501960813999176, 0.7529411911964417),
                Padding = new Thickness(10.0, 0.0),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(popupView, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(popupView, AbsoluteLayoutFlags.All);

            var popupLayout = new StackLayout {
                Margin = new Thickness(0.0, 10.0, 0.0, 10.0),
                HorizontalOptions = LayoutOptions.Center
            };

            var popupHeader = new StackLayout {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10.0),
                Margin = new Thickness(0.0, 0.0, 0.0, -6.0),
                BackgroundColor = new Color(0.12941177189350128, 0.5882353186607361, 0.9529411792755127, 1),
                Orientation = StackOrientation.Horizontal
            };
            MemCheckAll = new SolriTor.Controls.CheckBox();
            MemCheckAll.SetValue(SolriTor.Controls.CheckBox.TextProperty, "");
            MemCheckAll.Type = SolriTor.Controls.CheckBox.CheckType.Check;
            MemCheckAll.SetValue(SolriTor.Controls.CheckBox.ColorProperty, Color.White);
            MemCheckAll.PropertyChanged += CheckAll_CheckedChanged;
            MemCheckAll.VerticalOptions = LayoutOptions.Center;
            popupHeader.Children.Add(MemCheckAll);
            popupHeader.Children.Add(new Label {
                Text = "Company List",
                TextColor = new Color(1.0, 1.0, 1.0, 1.0),
                StyleClass = new List<string> { "font-parent" }
            });
            popupLayout.Children.Add(popupHeader);

            var popupBody = new StackLayout {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White
            };
            lstCompany = new ListView(ListViewCachingStrategy.RecycleElement) {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            var companyTemplate = new DataTemplate(LoadMemberCompanyCell);
            lstCompany.ItemTemplate = companyTemplate;
            popupBody.Children.Add(lstCompany);

            var popupButtons = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0.0, 0.0, 0.0, 10.0),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(popupButtons, 8);
            Grid.SetColumnSpan(popupButtons, 5);

            var saveButton = new Button {
                StyleClass = new List<string> { "button-style" },
                Text = "\uE808   Save"
            };
            saveButton.SetDynamicResource(Button.FontFamilyProperty, "CustomFont");
            saveButton.Clicked += Save_Clicked;
            saveButton.SetValue(Button.BorderRadiusProperty, 8);
            saveButton.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
            popupButtons.Children.Add(saveButton);

            var cancelButton = new Button {
                StyleClass = new List<string> { "button-style" },
                Text = "\uE809   Cancel"
            };
            cancelButton.SetDynamicResource(Button.FontFamilyProperty, "CustomFont");
            cancelButton.Clicked += Close_Clicked;
            cancelButton.SetValue(Button.BorderRadiusProperty, 8);
            cancelButton.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
            popupButtons.Children.Add(cancelButton);

            popupBody.Children.Add(popupButtons);
            popupLayout.Children.Add(popupBody);
            popupView.Content = popupLayout;
            rootLayout.Children.Add(popupView);

            // Access menu pop-up
            AccessListpopupView = new ContentView {
                BackgroundColor = new Color(0.501960813999176, 0.501960813999176, 0.501960813999176, 0.7529411911964417),
                Padding = new Thickness(10.0, 0.0),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(AccessListpopupView, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(AccessListpopupView, AbsoluteLayoutFlags.All);

            var accessLayout = new StackLayout {
                Margin = new Thickness(0.0, 10.0, 0.0, 10.0),
                HorizontalOptions = LayoutOptions.Center
            };

            var accessHeader = new StackLayout {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10.0),
                Margin = new Thickness(0.0, 0.0, 0.0, -6.0),
                BackgroundColor = new Color(0.12941177189350128, 0.5882353186607361, 0.9529411792755127, 1),
                Orientation = StackOrientation.Horizontal
            };
            PrmsnCheckAll = new SolriTor.Controls.CheckBox();
            PrmsnCheckAll.SetValue(SolriTor.Controls.CheckBox.TextProperty, "");
            PrmsnCheckAll.Type = SolriTor.Controls.CheckBox.CheckType.Check;
            PrmsnCheckAll.SetValue(SolriTor.Controls.CheckBox.ColorProperty, Color.White);
            PrmsnCheckAll.PropertyChanged += CheckAllPrmsn_CheckedChanged;
            PrmsnCheckAll.VerticalOptions = LayoutOptions.Center;
            accessHeader.Children.Add(PrmsnCheckAll);
            accessHeader.Children.Add(new Label {
                Text = "Access Menu List",
                TextColor = new Color(1.0, 1.0, 1.0, 1.0),
                StyleClass = new List<string> { "font-parent" }
            });
            accessLayout.Children.Add(accessHeader);

            var accessBody = new StackLayout {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White
            };
            lstMenues = new ListView(ListViewCachingStrategy.RecycleElement) {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            var menuTemplate = new DataTemplate(LoadAccessMenuCell);
            lstMenues.ItemTemplate = menuTemplate;
            accessBody.Children.Add(lstMenues);

            var accessButtons = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0.0, 0.0, 0.0, 10.0),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(accessButtons, 8);
            Grid.SetColumnSpan(accessButtons, 3);

            var accessSaveButton = new Button {
                StyleClass = new List<string> { "button-style" },
                Text = "\uE808   Save"
            };
            accessSaveButton.SetDynamicResource(Button.FontFamilyProperty, "CustomFont");
            accessSaveButton.Clicked += SaveAccessList_Clicked;
            accessSaveButton.SetValue(Button.BorderRadiusProperty, 8);
            accessSaveButton.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
            accessButtons.Children.Add(accessSaveButton);

            var accessCancelButton = new Button {
                StyleClass = new List<string> { "button-style" },
                Text = "\uE809   Cancel"
            };
            accessCancelButton.SetDynamicResource(Button.FontFamilyProperty, "CustomFont");
            accessCancelButton.Clicked += MenuClose_Clicked;
            accessCancelButton.SetValue(Button.BorderRadiusProperty, 8);
            accessCancelButton.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
            accessButtons.Children.Add(accessCancelButton);

            accessBody.Children.Add(accessButtons);
            accessLayout.Children.Add(accessBody);
            AccessListpopupView.Content = accessLayout;
            rootLayout.Children.Add(AccessListpopupView);

            this.Content = rootLayout;
        }
    }
}
