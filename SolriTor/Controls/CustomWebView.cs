/*
 * WebView subclass adding a bindable string Uri, stored through UriProperty, that binds two-way by
 * default and starts as null.
 */
using System;
using Xamarin.Forms;

namespace SolriTor.Controls
{
    public class CustomWebView : WebView
    {
        public CustomWebView() { }

        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(CustomWebView), defaultValue: default(string), defaultBindingMode: Xamarin.Forms.BindingMode.TwoWay);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
