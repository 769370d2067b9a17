/*
 * Builds the list cells for the party invoice page in code: a group header cell and a bill row
 * cell, each returned as a plain object. The header cell puts one label, bound to the group's
 * GroupKey, in a grid sized by CellThickness. That field is read when CreateCell runs, so it must
 * be set before then. The bill row cell lays out a five-column grid: a checkbox and bill number
 * share the first column, and four bound labels fill the rest. Every binding resolves against the
 * item used as the cell's binding context.
 */
using SolriTor.Controls;
using SolriTor.Interfaces;
using SolriTor.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Pages
{
    public partial class PartyInvoicePage : ContentPage
    {
        private sealed class GroupHeaderTemplate
        {
            /// <summary>
            /// Applied three times per header: as label margin, grid padding and grid margin. A
            /// uniform 5 therefore puts 15 units between the cell edge and the text on each side.
            /// </summary>
            public Thickness CellThickness;

            internal object CreateCell()
            {
                var groupLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    HeightRequest = 19.5,
                    Margin = CellThickness,
                    TextColor = Color.FromHex("#2196F3")
                };
                // Resolved against the cell's binding context, the group object, so that object
                // needs a GroupKey property for text to appear.
                groupLabel.SetBinding(Label.TextProperty, "GroupKey");

                var headerGrid = new Grid
                {
                    Padding = CellThickness,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Margin = CellThickness,
                    HeightRequest = 19.5,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                headerGrid.Children.Add(groupLabel);

                // The 19.5 cell height matches the HeightRequest given to the label and grid
                // above; changing one without the others can clip or pad the header.
                return new ViewCell
                {
                    Height = 19.5,
                    View = headerGrid
                };
            }
        }

        private sealed class BillItemTemplate
        {
            internal object[] parentValues;
            internal PartyInvoicePage root;

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // Each call makes a fresh name scope, so every row can register "checkBoxBill"
                // without colliding with the same name in other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                // The star widths sum to 10: the first and last columns get 30% each of the width
                // inside the padding, the date 22%, due days 8% and overdue days 10%.
                var rowGrid = new Grid
                {
                    Padding = new Thickness(5),
                    StyleClass = new List<string> { "list-cell" },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2.2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                    }
                };
                // Row colour comes from the item's rwBackColor, so each bill can set its own
                // background.
                rowGrid.SetBinding(VisualElement.BackgroundColorProperty, "rwBackColor");

                var billStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(billStack, 0);
                Grid.SetColumn(billStack, 0);

                var checkBoxBill = new Controls.CheckBox();
                ((INameScope)nameScope).RegisterName("checkBoxBill", checkBoxBill);
                // StyleId is set to the registered name only when nothing has set it yet.
                if (checkBoxBill.StyleId == null)
                {
                    checkBoxBill.StyleId = "checkBoxBill";
                }
                checkBoxBill.SetValue(Controls.CheckBox.TextProperty, "");
                checkBoxBill.SetBinding(Controls.CheckBox.IsCheckedProperty, "IsChecked");
                checkBoxBill.Type = Controls.CheckBox.CheckType.Check;
                checkBoxBill.SetValue(Controls.CheckBox.ColorProperty, Color.White);
                checkBoxBill.HorizontalOptions = LayoutOptions.Start;
                checkBoxBill.VerticalOptions = LayoutOptions.Center;
                billStack.Children.Add(checkBoxBill);

                var billNoLabel = new Label
                {
                    TextColor = Color.FromHex("#DE592F"),
                    StyleClass = new List<string> { "small-font" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(2, 0, 0, 0)
                };
                billNoLabel.SetBinding(Label.TextProperty, "DisplayBillNo");
                billStack.Children.Add(billNoLabel);
                rowGrid.Children.Add(billStack);

                // Shared setup for the four text columns; highlighted labels get the blue text
                // colour, others keep the default.
                Label CreateColumnLabel(string path, int column, LayoutOptions horizontalOptions, bool highlighted)
                {
                    var label = new Label();
                    Grid.SetRow(label, 0);
                    Grid.SetColumn(label, column);
                    label.SetBinding(Label.TextProperty, path);
                    if (highlighted)
                    {
                        label.TextColor = Color.FromHex("#2196F3");
                    }
                    label.StyleClass = new List<string> { "small-font" };
                    label.VerticalOptions = LayoutOptions.Center;
                    label.HorizontalOptions = horizontalOptions;
                    return label;
                }

                // Columns 1 to 3 are centred and highlighted.
                rowGrid.Children.Add(CreateColumnLabel("DisplayBillDate", 1, LayoutOptions.Center, true));
                rowGrid.Children.Add(CreateColumnLabel("DisplayDueDays", 2, LayoutOptions.Center, true));
                rowGrid.Children.Add(CreateColumnLabel("OverDueDays", 3, LayoutOptions.Center, true));
                // The outstanding amount is aligned to the end of the widest column and uses the
                // default colour.
                rowGrid.Children.Add(CreateColumnLabel("DisplayOSBillAmount", 4, LayoutOptions.End, false));

                cell.View = rowGrid;
                return cell;
            }
        }
    }
}
