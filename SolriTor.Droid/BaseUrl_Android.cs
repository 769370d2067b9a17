/*
 * Implements IBaseUrl on Android by returning a fixed URL to an HTML page bundled with the app.
 */
using SolriTor.Droid;
using SolriTor.Services;

namespace SolriTor.Droid
{
    public class BaseUrl_Android : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/Template/Web/GenerateHtmlToPdfPageCode.html";
        }

    }
}
