/*
 * Builds the company page, creates its view model with the page's navigation, binds it, then
 * fetches the client status. The status code becomes the global subscription state, and a
 * non-empty server message shows the notice, on a fixed hex color when the call succeeded and red
 * otherwise.
 */
using SolriTor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views
{
    public partial class CompanyPage : ContentPage
    {
        private bool mIsBusy;
        public bool isActive = true;
        public CompanyViewModel ViewModel { get; set; }
        public CompanyPage(INavigation nav)
        {
            InitializeComponent();
            ViewModel = new CompanyViewModel(nav);
            BindingContext = ViewModel;
            GetClientStatus();
        }
        public async void GetClientStatus()
        {
            var apiCall = new Utility.ApiCall();
            var apiRequest = await apiCall.GetAsync(Utility.ApiMethod.GetClientStatusUrl());

            if (apiRequest.Value.Data != null)
            {
                // Data must be a boxed long; the cast turns the raw number into the status enum
                // that both sync paths check for expiry.
                Utility.Constant.clientSubscription = (Utility.Constant.ClientStatus)((long)apiRequest.Value.Data);

                if (string.IsNullOrWhiteSpace(apiRequest.Value.Message))
                    ViewModel.IsnoticeVisible = false;
                else
                {
                    ViewModel.IsnoticeVisible = true;
                    if(apiRequest.Key == true)
                    {
                        ViewModel.NoticeBg = Color.FromHex("#4CBB17");
                    }
                    else
                        ViewModel.NoticeBg = Color.Red;
                    ViewModel.NoticeText = apiRequest.Value.Message;
                }
            }
        }
    }
}
