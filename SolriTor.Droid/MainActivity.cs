/*
 * Registers the Android implementations of the shared code's services with Xamarin.Forms'
 * DependencyService, then starts the Forms app from the launcher activity.
 */
using Android.App;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(SolriTor.Droid.CSPdfSharp))]
[assembly: Xamarin.Forms.Dependency(typeof(SolriTor.Droid.UniqueIdAndroid))]
[assembly: Xamarin.Forms.Dependency(typeof(SolriTor.Droid.BaseUrl_Android))]
[assembly: Xamarin.Forms.Dependency(typeof(SolriTor.Droid.VersionAndBuild_Android))]
[assembly: Xamarin.Forms.Dependency(typeof(SolriTor.Droid.CSHTTPRequestProvider))]

namespace SolriTor.Droid
{
    [Activity(Label = "SolriTor", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Forms.Init has to run before new App(), because Forms elements created earlier would
            // find no platform set up.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
