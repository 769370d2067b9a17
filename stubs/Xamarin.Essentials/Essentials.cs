// Stand-in for Xamarin.Essentials: the device features SolriTor calls (network state, main
// thread, launcher, share sheet, e-mail). A phone's launcher, share sheet and mail app are a
// device here: each prints one line and answers as a phone would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { None = 1, Internet = 4 }

    public static class Connectivity
    {
        /// <summary>Internet while any network interface is up; loopback counts, as the server runs there.</summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => Xamarin.Forms.Device.InvokeOnMainThreadAsync(funcTask);
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[open] {uri}");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Always answers true here; the real Launcher.TryOpenAsync returns false when no app on
        /// the device can open the URI.
        /// </summary>
        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Console.WriteLine($"[open] {uri}");
            return Task.FromResult(true);
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {request.Text}");
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
        public List<EmailAttachment> Attachments { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public static class Email
    {
        /// <summary>
        /// Never throws here; the real Email.ComposeAsync throws FeatureNotSupportedException when
        /// the device cannot compose mail.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"[email] {string.Join(";", message.To ?? new List<string>())}, {message.Subject}, {string.Join(";", (message.Attachments ?? new List<EmailAttachment>()).Select(a => a.FullPath))}");
            return Task.CompletedTask;
        }
    }
}
