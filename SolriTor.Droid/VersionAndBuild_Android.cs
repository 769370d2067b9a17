/*
 * Reads this app's package info from the Android package manager to report its version name and
 * its numeric version code, converted to text.
 */
using SolriTor.Services;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace SolriTor.Droid
{
    public class VersionAndBuild_Android : IAppVersionAndBuild
    {
        public string GetVersionNumber()
        {
            var context = Android.App.Application.Context;
            // Passing 0 as flags asks only for the basic package info, with no extra details.
            var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            return info.VersionName;
        }
        public string GetBuildNumber()
        {
            // This app's version code, such as "125".
            var context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
        }
    }
}
