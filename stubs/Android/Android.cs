// Stand-in for the parts of Mono.Android that the Android head calls: the application context
// with its assets, package details read from the head's AndroidManifest.xml, the device's
// Android ID and OS release, and the launcher activity.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    public class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Res.AssetManager Assets { get; } = new Res.AssetManager();
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public string PackageName => PM.PackageManager.Manifest.Attribute("package")?.Value;
    }

    public class ContentResolver
    {
    }
}

namespace Android.Content.Res
{
    /// <summary>Opens the files of the head's Assets folder, shipped beside the program.</summary>
    public class AssetManager
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }
}

namespace Android.Content.PM
{
    public class PackageInfo
    {
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class PackageManager
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        internal static XElement Manifest => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = Manifest;
            if (manifest.Attribute("package")?.Value != packageName)
                throw new ArgumentException("Package not installed: " + packageName);
            return new PackageInfo { VersionName = manifest.Attribute(android + "versionName")?.Value, VersionCode = int.Parse(manifest.Attribute(android + "versionCode")?.Value ?? "0") };
        }
    }
}

namespace Android.App
{
    public class Application
    {
        /// <summary>The context of the running app, set when its activity is created.</summary>
        public static Content.Context Context { get; internal set; }
    }

    public class Activity : Content.Context
    {
        public Activity()
        {
            Application.Context = this;
            // Android gives every app its data folder before it starts.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
        }

        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        /// <summary>Starts the activity as Android does after creating it.</summary>
        public void PerformCreate(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            public static string Release => Environment.OSVersion.Version.Major.ToString();
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The Android ID is made once per device: here a random 64-bit hex number kept in
            /// the device's data folder.
            /// </summary>
            public static string GetString(Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ".android_id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, string.Concat(Guid.NewGuid().ToByteArray().Take(8).Select(b => b.ToString("x2"))));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Resource ids are fixed in Resource.Designer.cs; nothing to update.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
