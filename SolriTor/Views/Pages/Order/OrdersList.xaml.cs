/*
 * Builds an XAML-compiled orders list page bound to an OrdersListViewModel, adding bottom padding
 * on iOS only.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolriTor.Utility;
using SolriTor.ViewModels;

namespace SolriTor.Views.Pages.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersList : ContentPage
    {
        public OrdersList(string cdType, Constant.OrderWiseReport wiseType = Constant.OrderWiseReport.OrderNoWise)
        {
            InitializeComponent();
            // Hands this page's own Navigation to the view model; XAML bindings resolve against
            // it.
            BindingContext = new OrdersListViewModel(Navigation);
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Only iOS gets 20 units of bottom padding; other platforms keep the layout's
                // default.
                Padding= new Thickness(0, 0, 0, 20);
            }

        }

        void PeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
          
        }
   
    }

  
}
