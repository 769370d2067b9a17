/*
 * Returns the device's Android ID from secure settings, read through the application context's
 * content resolver.
 */
using SolriTor.Services;
using Android.Provider;
using Android.App;

namespace SolriTor.Droid
{
    public class UniqueIdAndroid : IDevice
    {
        public string GetIdentifier()
        {
            return Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
