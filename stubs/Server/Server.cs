// Stand-in for the vendor's server: client sign-in, member requests and rights, the
// subscription status (always Expired: this stand-in is the licence side) and each data
// folder's company files. State starts from Data/accounts.json and lives in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace SolriTor.Server
{
    public class Client
    {
        public string ClientId { get; set; }
        public string Password { get; set; }
        public List<string> Folders { get; set; } = new List<string>();
        public bool SignedIn { get; set; }
    }

    public class Member
    {
        public string ClientId { get; set; }
        public string IMEINumber { get; set; }
        public string UserName { get; set; }
        public string PhoneNo { get; set; }
        public bool IsActive { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime LstSynched { get; set; }
        public Dictionary<string, List<string>> Companies { get; set; } = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> Menus { get; set; } = new Dictionary<string, List<string>>();
    }

    public class Accounts
    {
        public string AppVersion { get; set; }
        public List<Client> Clients { get; set; } = new List<Client>();
        public List<Member> Members { get; set; } = new List<Member>();
    }

    /// <summary>What the app posts: a member, with a folder's companies or menus as JSON text.</summary>
    public class MemberPost
    {
        public string ClientId { get; set; }
        public string UserName { get; set; }
        public string PhoneNo { get; set; }
        public string IMEINumber { get; set; }
        public string CompanyName { get; set; }
        public string AccessMenues { get; set; }
    }

    public class FolderList
    {
        public string Software { get; set; }
        public List<string> Companys { get; set; }
        public List<string> Menus { get; set; }
    }

    public static class ServerApp
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public static WebApplication Build(string url, string dataFolder)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var accounts = JsonSerializer.Deserialize<Accounts>(File.ReadAllText(Path.Combine(dataFolder, "accounts.json")), json);
            Map(app, accounts, new CompanyFiles(Path.Combine(dataFolder, "companies")));
            return app;
        }

        static IResult Ok(object data = null, string message = null) => Results.Json(new { Data = data, Message = message, Error = (string)null });
        static IResult Fail(int status, string error, object data = null, string message = null) => Results.Json(new { Data = data, Message = message, Error = error }, statusCode: status);

        static Version Parse(string version) => Version.TryParse((version ?? "").TrimStart('V', 'v'), out var v) ? v : new Version(0, 0);

        static void Map(WebApplication app, Accounts accounts, CompanyFiles files)
        {
            Client ClientOf(HttpRequest request) => accounts.Clients.FirstOrDefault(c => c.ClientId == request.Query["clientId"]);
            Member MemberOf(HttpRequest request) => accounts.Members.FirstOrDefault(m => m.ClientId == request.Query["clientId"] && m.IMEINumber == request.Query["imeiNumber"]);
            const string noClient = "Client Id not found.";
            const string noMember = "Member not found.";

            app.MapGet("/api/Login", (HttpRequest r) =>
            {
                var client = ClientOf(r);
                if (client == null || client.Password != ((string)r.Query["password"] ?? "").ToUpperInvariant())
                    return Fail(401, "Invalid Client Id or Password.");
                client.SignedIn = true;
                return Ok(string.Join(",", client.Folders));
            });
            app.MapGet("/api/Logout", (HttpRequest r) =>
            {
                var client = ClientOf(r);
                if (client == null)
                    return Fail(404, noClient);
                client.SignedIn = false;
                return Ok(message: "Logged out.");
            });
            app.MapGet("/api/CheckAppVersion", (HttpRequest r) =>
                Parse(r.Query["appVersion"]) >= Parse(accounts.AppVersion) ? Ok(accounts.AppVersion) : Fail(426, "Please update the app to " + accounts.AppVersion + ".", accounts.AppVersion));
            app.MapGet("/api/GetClientStatus", (HttpRequest r) =>
                ClientOf(r) == null ? Fail(404, noClient) : Fail(402, "Subscription expired.", 2, "Your subscription has expired. Please contact the vendor to renew it."));
            app.MapGet("/api/GetSyncPaths", (HttpRequest r) => ClientOf(r) is Client c ? Ok(string.Join(",", c.Folders)) : Fail(404, noClient));
            app.MapGet("/api/GetSoftPaths", (HttpRequest r) => ClientOf(r) is Client c ? Ok(string.Join(",", c.Folders)) : Fail(404, noClient));

            app.MapPost("/api/Join", (MemberPost post) =>
            {
                if (!accounts.Clients.Any(c => c.ClientId == post.ClientId))
                    return Fail(404, noClient);
                if (string.IsNullOrWhiteSpace(post.IMEINumber))
                    return Fail(400, "Device id is missing.");
                var member = accounts.Members.FirstOrDefault(m => m.ClientId == post.ClientId && m.IMEINumber == post.IMEINumber);
                if (member != null)
                    return Ok(message: "Request already sent.");
                if (string.IsNullOrWhiteSpace(post.UserName) || string.IsNullOrWhiteSpace(post.PhoneNo))
                    return Fail(400, "Name and phone are required.");
                accounts.Members.Add(new Member { ClientId = post.ClientId, IMEINumber = post.IMEINumber, UserName = post.UserName, PhoneNo = post.PhoneNo, RegisterDate = DateTime.Now, ModifiedDate = DateTime.Now, LstSynched = DateTime.Now });
                return Ok(message: "Request sent to the admin.");
            });
            app.MapGet("/api/MemberByClient", (HttpRequest r) =>
                ClientOf(r) == null ? Fail(404, noClient) : Ok(accounts.Members.Where(m => m.ClientId == r.Query["clientId"]).Select((m, i) => new
                {
                    Id = i + 1,
                    m.ClientId,
                    m.UserName,
                    m.IMEINumber,
                    m.PhoneNo,
                    CompanyName = JsonSerializer.Serialize(m.Companies.Select(f => new { Software = f.Key, Companys = f.Value })),
                    AccessMenues = JsonSerializer.Serialize(m.Menus.Select(f => new { Software = f.Key, Menus = f.Value })),
                    m.IsActive,
                    m.RegisterDate,
                    m.ModifiedDate,
                    m.LstSynched
                }).ToList()));
            app.MapGet("/api/IsActiveMember", (HttpRequest r) => SetActive(MemberOf(r), true));
            app.MapGet("/api/IsInActiveMember", (HttpRequest r) => SetActive(MemberOf(r), false));
            IResult SetActive(Member member, bool active)
            {
                if (member == null)
                    return Fail(404, noMember);
                member.IsActive = active;
                member.ModifiedDate = DateTime.Now;
                return Ok(message: active ? "Member activated." : "Member deactivated.");
            }
            app.MapGet("/api/CheckActiveMember", (HttpRequest r) =>
                MemberOf(r) is Member m && m.IsActive ? Ok(true) : Fail(403, "Your membership is not active. Please contact your admin."));
            app.MapGet("/api/DeleteMember", (HttpRequest r) =>
                MemberOf(r) is Member m && accounts.Members.Remove(m) ? Ok(message: "Member deleted.") : Fail(404, noMember));
            app.MapPost("/api/SaveMemberCompany", (MemberPost post) => SaveList(post, post.CompanyName, l => l.Companys, m => m.Companies, "Companies saved."));
            app.MapPost("/api/SaveAccessMenues", (MemberPost post) => SaveList(post, post.AccessMenues, l => l.Menus, m => m.Menus, "Rights saved."));
            IResult SaveList(MemberPost post, string text, Func<FolderList, List<string>> names, Func<Member, Dictionary<string, List<string>>> lists, string message)
            {
                var member = accounts.Members.FirstOrDefault(m => m.ClientId == post.ClientId && m.IMEINumber == post.IMEINumber);
                if (member == null)
                    return Fail(404, noMember);
                var list = JsonSerializer.Deserialize<FolderList>(text ?? "null", json);
                if (list?.Software == null)
                    return Fail(400, "No data folder given.");
                lists(member)[list.Software] = names(list) ?? new List<string>();
                member.ModifiedDate = DateTime.Now;
                return Ok(message: message);
            }
            string Url(HttpRequest r, string relative) => $"{r.Scheme}://{r.Host}/files/{Uri.EscapeDataString(relative).Replace("%2F", "/")}";
            app.MapGet("/files/{**path}", (string path) =>
                files.ServedFile(path) is string file ? Results.File(file, "application/zip") : Results.NotFound());
            app.MapGet("/api/Download", (HttpRequest r) =>
            {
                var client = ClientOf(r);
                string folder = r.Query["folder"];
                if (client == null || !client.Folders.Contains(folder))
                    return Fail(404, "Data folder not found.");
                return Ok(Url(r, files.Zip(client.ClientId, folder)));
            });
            app.MapGet("/api/MemberDownload", (HttpRequest r) =>
            {
                var member = MemberOf(r);
                string folder = r.Query["folder"];
                if (member == null || !member.IsActive)
                    return Fail(403, "Your membership is not active. Please contact your admin.");
                if (!accounts.Clients.Any(c => c.ClientId == member.ClientId && c.Folders.Contains(folder)))
                    return Fail(404, "Data folder not found.");
                member.LstSynched = DateTime.Now;
                return Ok(Url(r, files.Zip(member.ClientId, folder, member.Companies.GetValueOrDefault(folder) ?? new List<string>(), $"{folder}-{member.IMEINumber}")));
            });
            app.MapGet("/api/LastSync", (HttpRequest r) =>
                ClientOf(r) != null && files.LastUpload(r.Query["clientId"], r.Query["folder"]) is DateTime last
                    ? Ok(last.ToString("yyyy-MM-dd HH:mm:ss")) : Fail(404, "No data uploaded."));
            app.MapGet("/api/DeleteCompany", (HttpRequest r) =>
                ClientOf(r) != null && files.Delete(r.Query["clientId"], r.Query["folder"], r.Query["company"])
                    ? Ok(message: "Company deleted.") : Fail(404, "Company not found."));
            app.MapGet("/api/GetAccessList", (HttpRequest r) =>
            {
                var member = MemberOf(r);
                if (member == null || !member.IsActive)
                    return Fail(403, "Your membership is not active. Please contact your admin.");
                string folder = r.Query["folder"];
                return Ok(new
                {
                    member.ClientId,
                    member.UserName,
                    member.IMEINumber,
                    member.PhoneNo,
                    SoftPath = folder,
                    CompanyName = string.Join(",", member.Companies.GetValueOrDefault(folder) ?? new List<string>()),
                    AccessMenues = string.Join(",", member.Menus.GetValueOrDefault(folder) ?? new List<string>()),
                    member.IsActive
                });
            });
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = Environment.GetEnvironmentVariable("SOLRITOR_SERVER") ?? "http://localhost:5080/";
            ServerApp.Build(url, Path.Combine(AppContext.BaseDirectory, "Data")).Run();
        }
    }
}
