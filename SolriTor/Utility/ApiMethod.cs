/*
 * Builds the relative URLs of the server's API that ApiCall sends. Every query value is escaped
 * with Uri.EscapeDataString, so an ampersand or space in an id or password stays inside its own
 * parameter. The methods read the client id, device number and selected folder from Constant at
 * the moment they are called, so a URL reflects the current values. The three URL properties carry
 * no query.
 */
using static System.Uri;

namespace SolriTor.Utility
{
    /// <summary>
    /// The server's endpoints, relative to ApiCall.BaseAddress. Each carries the signed-in client
    /// id; the POST ones take their values in the body.
    /// </summary>
    public static class ApiMethod
    {
        /// <summary>
        /// Constant.ClientID is read again on each call, for example an id of "A&amp;B" becomes
        /// "clientId=A%26B". A null id makes EscapeDataString throw ArgumentNullException.
        /// </summary>
        static string Client => $"clientId={EscapeDataString(Constant.ClientID)}";

        /// <summary>
        /// These POST endpoints have no query string, and their values travel in the JSON body that
        /// ApiCall.PostAsync builds.
        /// </summary>
        public static string JoinUrl => "api/Join";
        public static string SaveMemberCompanyUrl => "api/SaveMemberCompany";
        public static string SaveAccessMenuesUrl => "api/SaveAccessMenues";

        /// <summary>
        /// LoginUrl and DeleteMemberUrl take the client id as an argument instead of reading
        /// Constant.ClientID, so they can name an id other than the signed-in one.
        /// </summary>
        public static string LoginUrl(string clientId, string password) => $"api/Login?clientId={EscapeDataString(clientId)}&password={EscapeDataString(password)}";
        public static string CheckAppVersionUrl() => $"api/CheckAppVersion?{Client}&appVersion={EscapeDataString(Constant.AppVersion)}";
        public static string GetSyncPathsUrl() => $"api/GetSyncPaths?{Client}";
        public static string GetSoftPathsUrl() => $"api/GetSoftPaths?{Client}&imeiNumber={EscapeDataString(Constant.IMEINumber)}";
        public static string DownloadUrl(string folder) => $"api/Download?{Client}&folder={EscapeDataString(folder)}";
        public static string MemberUrl(string folder) => $"api/MemberDownload?{Client}&imeiNumber={EscapeDataString(Constant.IMEINumber)}&folder={EscapeDataString(folder)}";
        public static string GetAccessListUrl(string folder) => $"api/GetAccessList?{Client}&imeiNumber={EscapeDataString(Constant.IMEINumber)}&folder={EscapeDataString(folder)}";
        /// <summary>
        /// DeleteUrl and LastSyncUrl look up the folder stored under Constant.SelectedFolder
        /// through Constant.GetProperties, while the other folder URLs take the folder as an
        /// argument.
        /// </summary>
        public static string DeleteUrl(string company) => $"api/DeleteCompany?{Client}&folder={EscapeDataString(Constant.GetProperties(Constant.SelectedFolder))}&company={EscapeDataString(company)}";
        public static string LastSyncUrl() => $"api/LastSync?{Client}&folder={EscapeDataString(Constant.GetProperties(Constant.SelectedFolder))}";
        /// <summary>
        /// These three take the device number as an argument, whereas GetSoftPaths, MemberDownload
        /// and GetAccessList read Constant.IMEINumber.
        /// </summary>
        public static string CheckActiveMemberUrl(string deviceId) => $"api/CheckActiveMember?{Client}&imeiNumber={EscapeDataString(deviceId)}";
        public static string GetClientStatusUrl() => $"api/GetClientStatus?{Client}";
        public static string IsActiveMemberUrl(string imei) => $"api/IsActiveMember?{Client}&imeiNumber={EscapeDataString(imei)}";
        public static string IsInActiveMemberUrl(string imei) => $"api/IsInActiveMember?{Client}&imeiNumber={EscapeDataString(imei)}";
        public static string MemberByClientUrl() => $"api/MemberByClient?{Client}";
        public static string DeleteMemberUrl(string clientId, string imei) => $"api/DeleteMember?clientId={EscapeDataString(clientId)}&imeiNumber={EscapeDataString(imei)}";
        public static string GetLogoutUrl() => $"api/Logout?{Client}";
    }
}
