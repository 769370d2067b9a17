/*
 * Builds in code a rounded card for one member: a four-row, two-column grid whose name, phone and
 * last-sync labels, status buttons and hidden entries bind to properties of whatever binding
 * context the card inherits. GetCustomFont resolves the icon font, preferring page resources over
 * application resources, and every glyph-bearing label and button calls it. CreateFooterButton
 * gives the three footer buttons shared styling and attaches a handler from this partial class.
 * LoadMemberTemplate assembles everything and returns the frame with a name scope holding four
 * named elements.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using SolriTor.Views.Member;


namespace SolriTor.Views.Member
{
    public partial class MemberPage : ContentPage
    {
        /// <summary>
        /// The lookup is repeated on every call, once per glyph element built, with no caching.
        /// </summary>
        private string GetCustomFont()
        {
            object value;
            // Page resources are checked first. Without a page entry, the application dictionary
            // indexer throws if "CustomFont" is missing there too. App.xaml keeps it as an
            // OnPlatform<string>, whose implicit conversion gives this platform's value.
            if (Resources == null || !Resources.TryGetValue("CustomFont", out value))
                value = Application.Current.Resources["CustomFont"];
            // A plain string resource is cast directly, and a null value gives null. A resource of
            // any other type makes the cast throw.
            return value is OnPlatform<string> onPlatform ? onPlatform : (string)value;
        }

        /// <summary>
        /// The font is set because footer texts start with a glyph character that only renders in
        /// the icon font. The padding is horizontal only; height comes from the 35-unit footer row.
        /// </summary>
        private Button CreateFooterButton(string text, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                FontFamily = GetCustomFont(),
                StyleClass = new List<string> { "button-secondary" },
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                Padding = new Thickness(15, 0, 15, 0)
            };
            button.Clicked += clicked;
            return button;
        }

        private object LoadMemberTemplate()
        {
            var frame = new Frame
            {
                CornerRadius = 25,
                HasShadow = false,
                Margin = new Thickness(5, 10, 10, 10),
                BorderColor = Color.FromHex("#F0F8FF")
            };

            var grid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*,*,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("6*,4*")
            };

            var userName = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#535257"),
                FontSize = 20
            };
            userName.SetBinding(Label.TextProperty, "DisplayUserName");
            Grid.SetRow(userName, 0);
            Grid.SetColumn(userName, 0);
            grid.Children.Add(userName);

            // The icon and the phone number share row 1, column 0; the number's 30-unit left
            // margin keeps its text clear of the glyph.
            var phoneIcon = new Label
            {
                Text = "\uE807",
                FontFamily = GetCustomFont(),
                TextColor = Color.Silver,
                FontSize = 18
            };
            Grid.SetRow(phoneIcon, 1);
            Grid.SetColumn(phoneIcon, 0);
            grid.Children.Add(phoneIcon);

            var phoneNo = new Label
            {
                Margin = new Thickness(30, 0, 0, 0),
                TextColor = Color.Silver,
                FontSize = 18
            };
            phoneNo.SetBinding(Label.TextProperty, "DisplayPhoneNo");
            Grid.SetRow(phoneNo, 1);
            Grid.SetColumn(phoneNo, 0);
            grid.Children.Add(phoneNo);

            // The same icon-plus-offset-text pairing as the phone row is used here in row 2.
            var syncIcon = new Label
            {
                Text = "\uE832",
                FontFamily = GetCustomFont(),
                TextColor = Color.Silver,
                FontSize = 18
            };
            Grid.SetRow(syncIcon, 2);
            Grid.SetColumn(syncIcon, 0);
            grid.Children.Add(syncIcon);

            var lastSynched = new Label
            {
                Margin = new Thickness(30, 0, 0, 0),
                TextColor = Color.Silver,
                FontSize = 18
            };
            lastSynched.SetBinding(Label.TextProperty, "DisplayLstSynched");
            Grid.SetRow(lastSynched, 2);
            Grid.SetColumn(lastSynched, 0);
            grid.Children.Add(lastSynched);

            var statusLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10)
            };
            Grid.SetRow(statusLayout, 0);
            Grid.SetColumn(statusLayout, 1);
            // Spanning rows 0 and 1 keeps the status buttons beside both the name and the phone
            // line.
            Grid.SetRowSpan(statusLayout, 2);

            var btnActive = new Button
            {
                StyleId = "btnActive",
                Text = "\uE80B",
                HeightRequest = 10,
                WidthRequest = 50,
                Padding = new Thickness(15),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                FontFamily = GetCustomFont(),
                BorderColor = Color.Green,
                BorderWidth = 1,
                TextColor = Color.LimeGreen
            };
            // Colour and enabled state come from the bound item, so the item, not this code,
            // decides which status button can be clicked.
            btnActive.SetBinding(VisualElement.BackgroundColorProperty, "btnIsActiveColor");
            btnActive.SetBinding(VisualElement.IsEnabledProperty, "btnIsActiveStatus");
            btnActive.Clicked += btnActive_Clicked;
            statusLayout.Children.Add(btnActive);

            var btnInActive = new Button
            {
                StyleId = "btnInActive",
                Text = "\uE80A",
                HeightRequest = 10,
                WidthRequest = 50,
                Padding = new Thickness(15),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                FontFamily = GetCustomFont(),
                BorderColor = Color.Red,
                BorderWidth = 1,
                TextColor = Color.Tomato,
                Margin = new Thickness(-6, 0, 0, 0)
            };
            btnInActive.SetBinding(VisualElement.BackgroundColorProperty, "btnIsInActiveColor");
            btnInActive.SetBinding(VisualElement.IsEnabledProperty, "btnIsInActiveStatus");
            btnInActive.Clicked += btnInActive_Clicked;
            statusLayout.Children.Add(btnInActive);

            grid.Children.Add(statusLayout);

            // Without Grid.SetRow or Grid.SetColumn, this entry and the next fall into row 0,
            // column 0. Being invisible and disabled, they only hold bound values that the name
            // scope exposes.
            var clientId = new Entry
            {
                StyleId = "clientId",
                IsVisible = false,
                IsEnabled = false,
                Placeholder = "clientId"
            };
            clientId.SetBinding(Entry.TextProperty, "ClientId");
            grid.Children.Add(clientId);

            var imeiNumber = new Entry
            {
                StyleId = "imeiNumber",
                IsVisible = false,
                IsEnabled = false,
                Placeholder = "phonenum"
            };
            imeiNumber.SetBinding(Entry.TextProperty, "IMEINumber");
            grid.Children.Add(imeiNumber);

            var footerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 35,
                Margin = new Thickness(0, 10, 0, 0)
            };
            Grid.SetRow(footerLayout, 3);
            // Spanning both columns with End alignment pushes the footer buttons against the right
            // edge.
            Grid.SetColumnSpan(footerLayout, 2);

            footerLayout.Children.Add(CreateFooterButton("\uE803   Companies", btnLstMemberCompanies_Clicked));
            footerLayout.Children.Add(CreateFooterButton("\uF132   Rights", btnOpenAccessList_CLicked));
            // This button has only a glyph and no label.
            footerLayout.Children.Add(CreateFooterButton("\uE804", Delete_Clicked));

            grid.Children.Add(footerLayout);

            frame.Content = grid;

            var scope = new NameScope();
            // The scope sits on the frame, so name lookups from the card or its children resolve
            // only the four names registered below.
            NameScope.SetNameScope(frame, scope);
            ((INameScope)scope).RegisterName("btnActive", btnActive);
            ((INameScope)scope).RegisterName("btnInActive", btnInActive);
            ((INameScope)scope).RegisterName("clientId", clientId);
            ((INameScope)scope).RegisterName("imeiNumber", imeiNumber);

            // The return type is object rather than Frame.
            return frame;
        }
    }
}
