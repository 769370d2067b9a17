/*
 * Contract that hands out an HttpClient for making HTTP requests.
 */
using System.Net.Http;
namespace SolriTor.Services
{
    public interface ICSHTTPRequestProvider
    {
        HttpClient GetHTTPClient();
    }
}
