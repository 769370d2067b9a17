/*
 * Builds the report page in code: a title bar with a PDF button, a totals header, search and bill
 * filters, a bill list with tappable column headers, and a hidden full-page interest-calculation
 * popup.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages.OS
{
    public partial class ReportPage : ContentPage
    {
        private Label lblTitle, FBroker, totalAmtInvoice, totalCalc, NetAmount;
        private ImageButton pdfBtn, ApplyBtn;
        private Picker BillPicker, CalcOnPicker;
        private ListView lstInventory;
        private SolriTor.Controls.CheckBox checkAll;
        /// <summary>
        /// Added to the root layout after the main stack and sized to fill it, so it covers the
        /// list when made visible.
        /// </summary>
        private ContentView popupView;
        private Entry BillAmount, UnPaidAmount, TaxableAmount, InsertRate, tbDays, tbFixDays;
        private DatePicker LastDate;
        private ActivityIndicator ActivityIndi;
        private void InitializeComponent()
        {
            lblTitle = new Label();
            pdfBtn = new ImageButton();
            FBroker = new Label();
            totalAmtInvoice = new Label();
            BillPicker = new Picker();
            lstInventory = new ListView(ListViewCachingStrategy.RecycleElement);
            checkAll = new SolriTor.Controls.CheckBox();
            popupView = new ContentView();
            BillAmount = new Entry();
            UnPaidAmount = new Entry();
            TaxableAmount = new Entry();
            InsertRate = new Entry();
            tbDays = new Entry();
            LastDate = new DatePicker();
            tbFixDays = new Entry();
            CalcOnPicker = new Picker();
            totalCalc = new Label();
            NetAmount = new Label();
            ApplyBtn = new ImageButton();
            ActivityIndi = new ActivityIndicator();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }
            Register("lblTitle", lblTitle);
            Register("pdfBtn", pdfBtn);
            Register("FBroker", FBroker);
            Register("totalAmtInvoice", totalAmtInvoice);
            Register("BillPicker", BillPicker);
            Register("lstInventory", lstInventory);
            Register("checkAll", checkAll);
            Register("popupView", popupView);
            Register("BillAmount", BillAmount);
            Register("UnPaidAmount", UnPaidAmount);
            Register("TaxableAmount", TaxableAmount);
            Register("InsertRate", InsertRate);
            Register("tbDays", tbDays);
            Register("LastDate", LastDate);
            Register("tbFixDays", tbFixDays);
            Register("CalcOnPicker", CalcOnPicker);
            Register("totalCalc", totalCalc);
            Register("NetAmount", NetAmount);
            Register("ApplyBtn", ApplyBtn);
            Register("ActivityIndi", ActivityIndi);

            var headerBlue = Color.FromHex("#2072EF");
            var captionBlue = Color.FromHex("#2196F3");

            // Navigation title bar
            var titleGrid = new Grid
            {
                StyleClass = new List<string> { "list-cell" },
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("8*,2*"),
                Padding = new Thickness(1),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(lblTitle, 0);
            lblTitle.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            lblTitle.VerticalOptions = LayoutOptions.Center;
            lblTitle.HorizontalOptions = LayoutOptions.StartAndExpand;
            lblTitle.LineBreakMode = LineBreakMode.TailTruncation;
            lblTitle.FontAttributes = FontAttributes.Italic;
            lblTitle.TextColor = Color.White;
            titleGrid.Children.Add(lblTitle);
            Grid.SetColumn(pdfBtn, 1);
            pdfBtn.Padding = new Thickness(0, 0, 3, 1);
            pdfBtn.BackgroundColor = Color.Transparent;
            pdfBtn.HeightRequest = 35;
            pdfBtn.VerticalOptions = LayoutOptions.Center;
            pdfBtn.Clicked += pdfBtn_Clicked;
            titleGrid.Children.Add(pdfBtn);
            NavigationPage.SetTitleView(this, titleGrid);

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };

            var mainStack = new StackLayout();
            AbsoluteLayout.SetLayoutFlags(mainStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainStack, new Rectangle(0, 0, 1, 1));
            mainStack.Spacing = 0;

            var brokerHeader = new ContentView
            {
                BackgroundColor = headerBlue,
                Padding = new Thickness(8, 3, 8, 3)
            };
            FBroker.HorizontalOptions = LayoutOptions.FillAndExpand;
            FBroker.TextColor = Color.White;
            FBroker.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            brokerHeader.Content = FBroker;
            mainStack.Children.Add(brokerHeader);

            var totalCaptionRow = new StackLayout
            {
                BackgroundColor = headerBlue,
                Padding = new Thickness(8, 3, 8, 0),
                Orientation = StackOrientation.Horizontal
            };
            var lblTotal = new Label
            {
                Text = "Total Amount",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#92BAF7"),
                VerticalOptions = LayoutOptions.End,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            totalCaptionRow.Children.Add(lblTotal);
            mainStack.Children.Add(totalCaptionRow);

            var totalValueRow = new StackLayout
            {
                BackgroundColor = headerBlue,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(8, 1, 8, 3)
            };
            totalAmtInvoice.HorizontalOptions = LayoutOptions.StartAndExpand;
            totalAmtInvoice.VerticalOptions = LayoutOptions.StartAndExpand;
            totalAmtInvoice.TextColor = Color.White;
            totalAmtInvoice.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            totalValueRow.Children.Add(totalAmtInvoice);
            mainStack.Children.Add(totalValueRow);

            var filterLayout = new FlexLayout
            {
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Center,
                JustifyContent = FlexJustify.SpaceEvenly
            };
            var searchBar = new SearchBar { Placeholder = "Search Invoice..." };
            searchBar.TextChanged += SearchBar_TextChanged;
            FlexLayout.SetBasis(searchBar, new FlexBasis(0.8f, true));
            searchBar.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar));
            filterLayout.Children.Add(searchBar);
            BillPicker.SelectedIndexChanged += BillPicker_SelectedIndexChanged;
            FlexLayout.SetBasis(BillPicker, new FlexBasis(0.2f, true));
            BillPicker.HorizontalOptions = LayoutOptions.CenterAndExpand;
            BillPicker.TextColor = Color.Red;
            BillPicker.Margin = new Thickness(0, 0, 0, -3);
            BillPicker.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Picker));
            BillPicker.Title = "Bill Options";
            BillPicker.HeightRequest = 38;
            BillPicker.ItemsSource = new[] { "All", "Only Over Due" };
            BillPicker.SelectedIndex = 0;
            filterLayout.Children.Add(BillPicker);
            mainStack.Children.Add(filterLayout);

            // Bill list
            lstInventory.HasUnevenRows = true;
            lstInventory.VerticalOptions = LayoutOptions.FillAndExpand;
            lstInventory.IsPullToRefreshEnabled = false;
            lstInventory.ItemTapped += lstInventory_ItemTapped;

            var listHeader = new Grid
            {
                StyleClass = new List<string> { "list-cell" },
                Padding = new Thickness(5),
                BackgroundColor = Color.FromHex("#1959BB"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("1*,1.8*,2.2*,0.8*,1.2*,3*")
            };
            Grid.SetRow(checkAll, 0);
            Grid.SetColumn(checkAll, 0);
            checkAll.SetValue(SolriTor.Controls.CheckBox.TextProperty, "");
            checkAll.SetValue(SolriTor.Controls.CheckBox.IsCheckedProperty, false);
            checkAll.Type = SolriTor.Controls.CheckBox.CheckType.Check;
            checkAll.SetValue(SolriTor.Controls.CheckBox.ColorProperty, Color.White);
            checkAll.PropertyChanged += CheckAll_CheckedChanged;
            checkAll.HorizontalOptions = LayoutOptions.Center;
            checkAll.VerticalOptions = LayoutOptions.Center;
            listHeader.Children.Add(checkAll);

            Label HeaderLabel(string text, int column, LayoutOptions horizontal, bool truncate)
            {
                var label = new Label { Text = text };
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, column);
                if (truncate)
                    label.LineBreakMode = LineBreakMode.TailTruncation;
                label.TextColor = Color.White;
                label.StyleClass = new List<string> { "small-font" };
                label.VerticalOptions = LayoutOptions.Center;
                label.HorizontalOptions = horizontal;
                return label;
            }
            void AddTap(View view, EventHandler handler)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += handler;
                tap.NumberOfTapsRequired = 1;
                view.GestureRecognizers.Add(tap);
            }

            listHeader.Children.Add(HeaderLabel("Bill No", 1, LayoutOptions.Start, false));
            var dateHeader = HeaderLabel("Date~", 2, LayoutOptions.Center, true);
            AddTap(dateHeader, Date_Tapped);
            listHeader.Children.Add(dateHeader);
            listHeader.Children.Add(HeaderLabel("Fix", 3, LayoutOptions.Center, false));
            var dueHeader = HeaderLabel("Due~", 4, LayoutOptions.Center, true);
            AddTap(dueHeader, DueDay_Tapped);
            listHeader.Children.Add(dueHeader);
            var amountHeader = HeaderLabel("Amt~", 5, LayoutOptions.End, true);
            AddTap(amountHeader, Amount_Tapped);
            listHeader.Children.Add(amountHeader);
            lstInventory.Header = listHeader;

            var itemTemplate = new DataTemplate(new BillItemTemplate().LoadDataTemplate);
            lstInventory.ItemTemplate = itemTemplate;
            mainStack.Children.Add(lstInventory);
            rootLayout.Children.Add(mainStack);

            // Interest calculation popup
            popupView.BackgroundColor = Color.FromHex("#C0808080");
            popupView.Padding = new Thickness(10, 0);
            popupView.IsVisible = false;
            AbsoluteLayout.SetLayoutBounds(popupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupView, AbsoluteLayoutFlags.All);

            var popupStack = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Center
            };
            var popupTitleBar = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10),
                Margin = new Thickness(0, 0, 0, -6),
                BackgroundColor = captionBlue
            };
            popupTitleBar.Children.Add(new Label
            {
                Text = "Interest Calculation",
                TextColor = Color.White,
                StyleClass = new List<string> { "font-parent" }
            });
            popupStack.Children.Add(popupTitleBar);

            var popupBody = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White
            };
            var calcGrid = new Grid
            {
                Padding = new Thickness(10),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,*,*,*,*,*,*,*,*,*"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("6*,4*")
            };

            void AddCaption(string text, int row)
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Text = text,
                    TextColor = captionBlue,
                    StyleClass = new List<string> { "small-font" }
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                calcGrid.Children.Add(label);
            }
            void AddValue(View view, int row)
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, 1);
                calcGrid.Children.Add(view);
            }
            void SetUpEntry(Entry entry, string text)
            {
                entry.Keyboard = Keyboard.Numeric;
                if (text != null)
                    entry.Text = text;
                entry.VerticalOptions = LayoutOptions.Center;
                entry.HorizontalOptions = LayoutOptions.FillAndExpand;
                entry.StyleClass = new List<string> { "small-font" };
            }
            void SetUpResult(Label label)
            {
                label.VerticalOptions = LayoutOptions.Center;
                label.HorizontalOptions = LayoutOptions.FillAndExpand;
                label.TextColor = Color.Red;
                label.Text = "0.00";
                label.StyleClass = new List<string> { "big-font" };
            }

            AddCaption("Bill Amount", 0);
            SetUpEntry(BillAmount, null);
            AddValue(BillAmount, 0);
            AddCaption("Unpaid Amount", 1);
            SetUpEntry(UnPaidAmount, null);
            AddValue(UnPaidAmount, 1);
            AddCaption("Taxable Amount", 2);
            SetUpEntry(TaxableAmount, null);
            AddValue(TaxableAmount, 2);
            AddCaption("Intrest Rate.(%)", 3);
            SetUpEntry(InsertRate, "18");
            AddValue(InsertRate, 3);
            AddCaption("Days/Annum", 4);
            SetUpEntry(tbDays, "365");
            AddValue(tbDays, 4);
            AddCaption("Upto Date", 5);
            LastDate.VerticalOptions = LayoutOptions.Center;
            LastDate.HorizontalOptions = LayoutOptions.FillAndExpand;
            LastDate.StyleClass = new List<string> { "small-font" };
            AddValue(LastDate, 5);
            AddCaption("Fix Dhara", 6);
            SetUpEntry(tbFixDays, null);
            AddValue(tbFixDays, 6);
            AddCaption("Interest On", 7);
            CalcOnPicker.Title = "Interest On";
            CalcOnPicker.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker));
            CalcOnPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            CalcOnPicker.ItemsSource = new[] { "Bill Amount", "Taxable Amount" };
            AddValue(CalcOnPicker, 7);
            AddCaption("Interest Amount", 8);
            SetUpResult(totalCalc);
            AddValue(totalCalc, 8);
            AddCaption("Net Amount", 9);
            SetUpResult(NetAmount);
            AddValue(NetAmount, 9);

            var buttonRow = new StackLayout();
            Grid.SetRow(buttonRow, 10);
            Grid.SetColumnSpan(buttonRow, 3);
            buttonRow.Orientation = StackOrientation.Horizontal;
            buttonRow.HorizontalOptions = LayoutOptions.Center;
            Button PopupButton(string text, EventHandler handler)
            {
                var button = new Button
                {
                    StyleClass = new List<string> { "button-style" },
                    Text = text
                };
                button.Clicked += handler;
#pragma warning disable 0618
                button.BorderRadius = 8;
#pragma warning restore 0618
                button.Padding = new Thickness(10, 5, 10, 5);
                return button;
            }
            buttonRow.Children.Add(PopupButton("Apply", Apply_Clicked));
            buttonRow.Children.Add(PopupButton("Cancel", Close_Clicked));
            buttonRow.Children.Add(PopupButton("Share", Share_Clicked));
            calcGrid.Children.Add(buttonRow);

            popupBody.Children.Add(calcGrid);
            popupStack.Children.Add(popupBody);
            popupView.Content = popupStack;
            rootLayout.Children.Add(popupView);

            ApplyBtn.Opacity = 0.5;
            ApplyBtn.IsVisible = false;
            ApplyBtn.BackgroundColor = Color.Transparent;
            ApplyBtn.HeightRequest = 20;
            ApplyBtn.WidthRequest = 20;
            AbsoluteLayout.SetLayoutFlags(ApplyBtn, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(ApplyBtn, new Rectangle(0.95, 0.95, 60, 60));
            ApplyBtn.Clicked += Handle_Clicked;
            rootLayout.Children.Add(ApplyBtn);

            AbsoluteLayout.SetLayoutBounds(ActivityIndi, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ActivityIndi, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(ActivityIndi);

            Content = rootLayout;
        }
    }
}
