/*
 * Code-behind for a page bound to a CompanyViewModel: it copies the view model's FasYearItems into
 * the toolbar and recopies them whenever that property changes. Toolbar clicks set selectedFasYear
 * and call FilterJSon, list taps run ItemTappedCommand, and each appearance starts status calls on
 * a background task if CheckInternet passes.
 */
using SolriTor.Utility;
using SolriTor.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyPage : ContentPage
    {
        public int selectedFasYear;
        public CompanyPage()
        {
            InitializeComponent();   
            BindingContext = new CompanyViewModel(Navigation);
            if (Device.RuntimePlatform == "iOS")
            {
                Padding = new Thickness(0, 0, 0, 20);
            }
            lst.ItemTapped += Lst_ItemTapped;
            var viewModel = (CompanyViewModel)BindingContext;
            ShowFasYears(viewModel.FasYearItems);
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(CompanyViewModel.FasYearItems)) ShowFasYears(viewModel.FasYearItems); };
        }
        void ShowFasYears(System.Collections.Generic.List<ToolbarItem> items)
        {
            // Clearing first makes the toolbar match the latest list instead of adding to the
            // earlier items.
            ToolbarItems.Clear();
            foreach (var item in items)
            {
                item.Clicked += SubCompFas_Clicked;
                ToolbarItems.Add(item);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Task.Run(async () => { if (FunAction.CheckInternet()) { (BindingContext as CompanyViewModel).LastUploadStatus(); (BindingContext as CompanyViewModel).GetClientStatus(); (BindingContext as CompanyViewModel).checkMemberActive(); } });
        }
        /// <summary>
        /// Only the first two characters of the item text are parsed, so "21-22" gives 21; text
        /// shorter than two characters makes Substring throw, and a non-numeric start makes
        /// int.Parse throw.
        /// </summary>
        void SubCompFas_Clicked(object sender, EventArgs e)
        {
            (BindingContext as CompanyViewModel).selectedFasYear = int.Parse(((ToolbarItem)sender).Text.Substring(0, 2));
            (BindingContext as CompanyViewModel).FilterJSon();
        }
        void Lst_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (BindingContext as CompanyViewModel).ItemTappedCommand.Execute(e);
        }
    }
}
