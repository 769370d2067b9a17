/*
 * Lists software names read from a stored comma-separated property and, on tap, saves the chosen
 * name under the selected-folder key and makes a new MainPage the root page. The list loads in the
 * constructor; when the property is blank, an error alert appears instead and no items are set.
 */
using SolriTor.Models;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoftPage : ContentPage
    {
        public SoftPage()
        {
            InitializeComponent();
            Title = "Multi Software";
            LoadSoftList();

            softLst.ItemTapped += SoftLst_ItemTapped;
        }

        private void SoftLst_ItemTapped(Object sender, ItemTappedEventArgs e)
        {
            var data = e.Item as SoftModel;
            Constant.AddUpdateProperties(Constant.SelectedFolder, data.Name);

            Application.Current.MainPage = new MainPage();
        }

        public async void LoadSoftList()
        {
            var list = Constant.GetProperties(Constant.lstSoftPaths);

            if (String.IsNullOrWhiteSpace(list))
            {
                await DisplayAlert("Error", "Upload data from Software.", "Ok");
                return;
            }
            var result = new List<SoftModel>();
            // For example "A,B" yields two items; Split keeps empty entries, so "A,,B" also yields
            // one blank-named item.
            foreach (var item in list.Split(','))
            {
                result.Add(new SoftModel { Name = item });
            }

            softLst.ItemsSource = result;
        }

    }
}
