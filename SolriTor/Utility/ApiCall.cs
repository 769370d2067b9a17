using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SolriTor.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SolriTor.Utility
{
    /// <summary>
    /// The server's answer: Data is read as object, so numbers arrive as long and lists or
    /// objects as JSON.
    /// </summary>
    public class ApiResponse
    {
        public object Data { get; set; }
        public string Message { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// Sends the relative ApiMethod URLs to the server. Key is whether the HTTP status was a
    /// success; Value is never null, and on an exception its Error holds the message.
    /// </summary>
    public class ApiCall
    {
        /// <summary>
        /// The server's address: SOLRITOR_SERVER when set, else this machine.
        /// </summary>
        public static string BaseAddress = Environment.GetEnvironmentVariable("SOLRITOR_SERVER") ?? "http://localhost:5080/";

        public Task<KeyValuePair<bool, ApiResponse>> GetAsync(string url)
        {
            return SendAsync(client => client.GetAsync(url));
        }

        /// <summary>
        /// Posts data as JSON. A model's view members (images, colours, commands) are left out:
        /// the server takes only data, and the images' getters loop.
        /// </summary>
        public Task<KeyValuePair<bool, ApiResponse>> PostAsync(string url, object data)
        {
            var json = JsonConvert.SerializeObject(data, new JsonSerializerSettings { ContractResolver = new DataOnlyResolver() });
            return SendAsync(client => client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")));
        }

        class DataOnlyResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyType.Namespace == typeof(Color).Namespace || typeof(ICommand).IsAssignableFrom(property.PropertyType))
                    property.ShouldSerialize = _ => false;
                return property;
            }
        }

        async Task<KeyValuePair<bool, ApiResponse>> SendAsync(Func<HttpClient, Task<HttpResponseMessage>> send)
        {
            try
            {
                using (var client = DependencyService.Get<ICSHTTPRequestProvider>().GetHTTPClient())
                {
                    client.BaseAddress = new Uri(BaseAddress);
                    var response = await send(client);
                    var body = await response.Content.ReadAsStringAsync();
                    var result = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<ApiResponse>(body);
                    return new KeyValuePair<bool, ApiResponse>(response.IsSuccessStatusCode, result ?? new ApiResponse { Error = response.ReasonPhrase });
                }
            }
            catch (Exception ex)
            {
                return new KeyValuePair<bool, ApiResponse>(false, new ApiResponse { Error = ex.Message });
            }
        }
    }
}
