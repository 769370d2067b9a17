/*
 * Shows a web view whose address comes from the platform-registered IBaseUrl service, set up in
 * code after the XAML loads.
 */
using SolriTor.Controls;
using SolriTor.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFPage : ContentPage
    {
        public PDFPage()
        {
            InitializeComponent();

            CustomWebView content = new CustomWebView();
            content.Uri = DependencyService.Get<IBaseUrl>().Get();

            // Replaces any content that InitializeComponent built.
            Content = content;
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
        }
    }
}
