/*
 * Builds the report page's interface in code. One method loads the page's XAML and stores its
 * named controls in fields. Three nested classes each build a fresh list cell every time
 * LoadDataTemplate is called. Two of them build group header cells that bind their text to
 * GroupKey. The third builds a bill row whose check box, labels and background all bind to
 * properties of the row's data item. The classes share no state; each header class reads only its
 * own headerPadding, so that value must be set before LoadDataTemplate runs to affect the cell.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolriTor.Views.Pages.OS
{
    public partial class ReportPage : ContentPage
    {
        /// <summary>
        /// Loads the XAML first, because the named elements only exist once that tree is built.
        /// After that, each field is filled by looking up its name. Any control that code reads
        /// later must have its name listed here, or its field stays unassigned.
        /// </summary>
        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ReportPage));
            lblTitle = this.FindByName<Label>("lblTitle");
            pdfBtn = this.FindByName<ImageButton>("pdfBtn");
            FBroker = this.FindByName<Label>("FBroker");
            totalAmtInvoice = this.FindByName<Label>("totalAmtInvoice");
            BillPicker = this.FindByName<Picker>("BillPicker");
            lstInventory = this.FindByName<ListView>("lstInventory");
            checkAll = this.FindByName<SolriTor.Controls.CheckBox>("checkAll");
            popupView = this.FindByName<ContentView>("popupView");
            BillAmount = this.FindByName<Entry>("BillAmount");
            UnPaidAmount = this.FindByName<Entry>("UnPaidAmount");
            TaxableAmount = this.FindByName<Entry>("TaxableAmount");
            InsertRate = this.FindByName<Entry>("InsertRate");
            tbDays = this.FindByName<Entry>("tbDays");
            LastDate = this.FindByName<DatePicker>("LastDate");
            tbFixDays = this.FindByName<Entry>("tbFixDays");
            CalcOnPicker = this.FindByName<Picker>("CalcOnPicker");
            totalCalc = this.FindByName<Label>("totalCalc");
            NetAmount = this.FindByName<Label>("NetAmount");
            ApplyBtn = this.FindByName<ImageButton>("ApplyBtn");
            ActivityIndi = this.FindByName<ActivityIndicator>("ActivityIndi");
        }

        /// <summary>
        /// Builds the group header cell: a single blue label showing the group's key.
        /// headerPadding is assigned by the caller, and while unset it is a zero thickness.
        /// </summary>
        private sealed class GroupHeaderTemplate
        {
            public Thickness headerPadding;

            /// <summary>
            /// The same headerPadding is used three times: as the label's margin, the grid's
            /// padding and the grid's margin. With a padding of 5 on every side, the text sits 5 +
            /// 5 + 5 = 15 units in from the cell edge.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var groupKeyLabel = new Label()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 16d,
                    HeightRequest = 25d,
                    Margin = headerPadding,
                    TextColor = Color.FromHex("#2196F3")
                };
                groupKeyLabel.SetBinding(Label.TextProperty, "GroupKey");

                var headerGrid = new Grid()
                {
                    Padding = headerPadding,
                    ColumnSpacing = 0d,
                    RowSpacing = 0d,
                    Margin = headerPadding,
                    HeightRequest = 19.5d,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                headerGrid.Children.Add(groupKeyLabel);

                // A ViewCell's Height is only used by a ListView whose rows are uneven. Otherwise
                // the list's own row height applies.
                var viewcell = new ViewCell() { Height = 20d, View = headerGrid };
                return viewcell;
            }
        }

        /// <summary>
        /// Builds the same single-label header as GroupHeaderTemplate, with three differences. The
        /// label is pinned to the top instead of centred. The grid requests 25 in height instead of
        /// 19.5. The cell height is 25 instead of 20.
        /// </summary>
        private sealed class AllCompanyGroupHeaderTemplate
        {
            public Thickness headerPadding;

            /// <summary>
            /// As in the other header, headerPadding is applied as the label margin, the grid
            /// padding and the grid margin, so its effect on the inset is tripled.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var groupKeyLabel = new Label()
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 16d,
                    HeightRequest = 25d,
                    Margin = headerPadding,
                    TextColor = Color.FromHex("#2196F3")
                };
                groupKeyLabel.SetBinding(Label.TextProperty, "GroupKey");

                var headerGrid = new Grid()
                {
                    Padding = headerPadding,
                    ColumnSpacing = 0d,
                    RowSpacing = 0d,
                    Margin = headerPadding,
                    HeightRequest = 25d,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                headerGrid.Children.Add(groupKeyLabel);

                var viewcell = new ViewCell() { Height = 25d, View = headerGrid };
                return viewcell;
            }
        }

        /// <summary>
        /// Builds one two-row bill cell. Row 0 shows the party name across all five columns, and
        /// only when the item's HeaderVisible is true. Row 1 holds the bill's check box and values.
        /// </summary>
        private sealed class BillItemTemplate
        {
            internal object LoadDataTemplate()
            {
                var rowGrid = new Grid()
                {
                    Padding = new Thickness(5d),
                    StyleClass = new List<string>() { "list-cell" }
                };
                rowGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto"));
                // The star widths add up to 9 (2 + 2.2 + 0.8 + 1 + 3). After the 5-unit padding on
                // each side, the amount column gets 3/9, or one third, of the width. The due-days
                // column gets 0.8/9, about 9 percent.
                rowGrid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("2*,2.2*,0.8*,1*,3*"));
                // Each row's background comes from the item's rwBackColor, so the colour can
                // differ from row to row.
                rowGrid.SetBinding(VisualElement.BackgroundColorProperty, "rwBackColor");

                var partyNameLabel = new Label();
                partyNameLabel.SetBinding(Label.TextProperty, "PartyName");
                partyNameLabel.SetBinding(VisualElement.IsVisibleProperty, "HeaderVisible");
                partyNameLabel.SetValue(Grid.RowProperty, 0);
                // Spanning all five columns keeps the party name from being squeezed into the
                // narrow first column.
                partyNameLabel.SetValue(Grid.ColumnSpanProperty, 5);
                rowGrid.Children.Add(partyNameLabel);

                // The check box and the bill number share column 0 by stacking side by side inside
                // it.
                var billNoStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                billNoStack.SetValue(Grid.RowProperty, 1);
                billNoStack.SetValue(Grid.ColumnProperty, 0);

                var checkBoxBill = new SolriTor.Controls.CheckBox()
                {
                    StyleId = "checkBoxBill",
                    Type = SolriTor.Controls.CheckBox.CheckType.Check,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                checkBoxBill.SetValue(SolriTor.Controls.CheckBox.TextProperty, "");
                // The box's checked state is taken from the item's IsChecked, so each row reflects
                // its own item.
                checkBoxBill.SetBinding(SolriTor.Controls.CheckBox.IsCheckedProperty, "IsChecked");
                checkBoxBill.SetValue(SolriTor.Controls.CheckBox.ColorProperty, Color.White);
                billNoStack.Children.Add(checkBoxBill);

                var billNoLabel = new Label()
                {
                    TextColor = new Color(0.8705882430076599, 0.3490196168422699, 0.18431372940540314, 1d),
                    StyleClass = new List<string>() { "small-font" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(2d, 0d, 0d, 0d)
                };
                billNoLabel.SetBinding(Label.TextProperty, "DisplayBillNo");
                billNoStack.Children.Add(billNoLabel);
                rowGrid.Children.Add(billNoStack);

                // The date, due-days and overdue-days labels use identical styling and differ only
                // in column and bound property.
                var billDateLabel = new Label()
                {
                    TextColor = new Color(0.12941177189350128, 0.5882353186607361, 0.9529411792755127, 1d),
                    StyleClass = new List<string>() { "small-font" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                billDateLabel.SetValue(Grid.RowProperty, 1);
                billDateLabel.SetValue(Grid.ColumnProperty, 1);
                billDateLabel.SetBinding(Label.TextProperty, "DisplayBillDate");
                rowGrid.Children.Add(billDateLabel);

                var dueDaysLabel = new Label()
                {
                    TextColor = new Color(0.12941177189350128, 0.5882353186607361, 0.9529411792755127, 1d),
                    StyleClass = new List<string>() { "small-font" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                dueDaysLabel.SetValue(Grid.RowProperty, 1);
                dueDaysLabel.SetValue(Grid.ColumnProperty, 2);
                dueDaysLabel.SetBinding(Label.TextProperty, "DisplayDueDays");
                rowGrid.Children.Add(dueDaysLabel);

                var overDueDaysLabel = new Label()
                {
                    TextColor = new Color(0.12941177189350128, 0.5882353186607361, 0.9529411792755127, 1d),
                    StyleClass = new List<string>() { "small-font" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                overDueDaysLabel.SetValue(Grid.RowProperty, 1);
                overDueDaysLabel.SetValue(Grid.ColumnProperty, 3);
                overDueDaysLabel.SetBinding(Label.TextProperty, "OverDueDays");
                rowGrid.Children.Add(overDueDaysLabel);

                var billAmountLabel = new Label()
                {
                    StyleClass = new List<string>() { "small-font" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                // The amount label is end-aligned, so amounts of different lengths line up on
                // their right edge down the list.
                billAmountLabel.SetValue(Grid.RowProperty, 1);
                billAmountLabel.SetValue(Grid.ColumnProperty, 4);
                billAmountLabel.SetBinding(Label.TextProperty, "DisplayOSBillAmount");
                rowGrid.Children.Add(billAmountLabel);

                var viewcell = new ViewCell() { View = rowGrid };
                // Each cell gets its own name scope. This way "checkBoxBill" can be registered in
                // every row without the names clashing. A lookup by that name then finds the box
                // belonging to one particular cell.
                var nameScope = new NameScope();
                NameScope.SetNameScope(viewcell, nameScope);
                ((INameScope)nameScope).RegisterName("checkBoxBill", checkBoxBill);
                return viewcell;
            }
        }
    }
}
