/*
 * Gives shared code an HttpClient, creating a fresh instance on every call.
 */
using System.Net.Http;
using SolriTor.Services;

namespace SolriTor.Droid
{
    public class CSHTTPRequestProvider : ICSHTTPRequestProvider
    {
        public HttpClient GetHTTPClient()
        {
            return new HttpClient();
        }
    }
}
