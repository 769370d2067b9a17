/*
 * Builds the member page's list rows in code, each with a check box and a bold, word-wrapped name.
 * The three loaders share one builder and differ only in the property path the name label reads.
 * Every call creates fresh controls, so each row owns its own check box and label, both filled
 * through bindings to the row's item.
 */
using SolriTor.Models;
using SolriTor.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using CheckBox = SolriTor.Controls.CheckBox;

namespace SolriTor.Views.Member
{
    public partial class MemberPage : ContentPage
    {
        private object LoadAdminCompanyCell()
        {
            return CreateSelectableCell("CompanyName");
        }

        private object LoadMemberCompanyCell()
        {
            return CreateSelectableCell("CompanyName");
        }

        private object LoadAccessMenuCell()
        {
            return CreateSelectableCell("DisName");
        }

        private static ViewCell CreateSelectableCell(string namePath)
        {
            var checkBox = new CheckBox
            {
                Type = CheckBox.CheckType.Check,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(checkBox, 0);
            Grid.SetColumn(checkBox, 0);
            checkBox.SetValue(CheckBox.TextProperty, "");
            // The row item is expected to expose an IsChecked property, which drives this box's
            // checked state.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsChecked");
            checkBox.SetValue(CheckBox.ColorProperty, Color.White);

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                StyleClass = new List<string> { "party-name" },
                LineBreakMode = LineBreakMode.WordWrap
            };
            // namePath is a binding path on the row item, for example CompanyName for company rows
            // or DisName for access menu rows.
            nameLabel.SetBinding(Label.TextProperty, namePath);
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);

            var grid = new Grid
            {
                Padding = new Thickness(10),
                StyleClass = new List<string> { "list-cell" },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) }
                }
            };
            grid.Children.Add(checkBox);
            grid.Children.Add(nameLabel);

            var cell = new ViewCell { View = grid };

            // A separate name scope per cell lets every row register the same name without
            // clashing. A lookup by that name within a cell finds that row's check box.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("checkBoxBill", checkBox);
            if (checkBox.StyleId == null)
            {
                checkBox.StyleId = "checkBoxBill";
            }

            return cell;
        }
    }
}
