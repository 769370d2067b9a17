/*
 * Drives the app headlessly through login, joining and syncing, then checks two things: the files
 * that land in the DEMO company folder on disk, and what the company list and company menu show.
 * The two helpers resolve that folder and return its file names in sorted order, so each test can
 * compare the downloaded set by plain array equality. Some tests seed files or stored settings
 * before the app starts, since the year lists here are read from local file names. Others sync
 * first and then inspect per-year lists, totals and the tiles a user's rights allow.
 */
using System.IO;
using System.Linq;
using SolriTor.Utility;
using SolriTor.Views.Menus;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SolriTor.Tests
{
    public class CompanyDataTests
    {
        /// <summary>
        /// Builds Documents/DEMO/&lt;folder&gt;; the default is the folder the admin sync fills and
        /// the year lists read.
        /// </summary>
        static string Folder(App app, string folder = "Textile") => Path.Combine(app.Documents, "DEMO", folder);

        /// <summary>
        /// Returns names only, sorted, so Assert.Equal does not depend on the order the file system
        /// enumerates them; Directory.GetFiles throws when the folder is absent, so callers must
        /// know it exists.
        /// </summary>
        static string[] Files(App app) => Directory.GetFiles(Folder(app)).Select(Path.GetFileName).OrderBy(f => f).ToArray();

        [Fact]
        public void TheExpiredSubscriptionBlocksSyncAndLeavesThePageFree()
        {
            using var app = new App().Start().LoginAsAdmin();
            App.WaitFor(() => App.Companies.IsnoticeVisible);

            app.Do("tap [sync]");

            Assert.Contains("Alert: Trial is expired. Please contact jalbevex Software.", HeadlessPlatform.Alerts);
            Assert.False(App.Companies.IsBusy);
            // Files throws on a missing folder, so this also requires the folder to exist while
            // staying empty.
            Assert.Empty(Files(app));
        }

        [Fact]
        public void AnAdminSyncDownloadsEveryCompanyOfTheFolder()
        {
            using var app = new App().Start().LoginAsAdmin().SyncBehindTheCheck();

            // The shared file sorts first, then one file per year prefix and company; the second
            // company has only the 26 file.
            Assert.Equal(new[] { "CommonOrder.sqlite", "fas25_Solri Textiles (ST).sqlite", "fas26_Solri Processors (SP).sqlite", "fas26_Solri Textiles (ST).sqlite" }, Files(app));
            Assert.False(App.Companies.IsBusy);
            app.Do("tap 26 - 27");
            var screen = app.Do("screen");
            Assert.Contains("0: Solri Processors (SP)\n    1: Solri Textiles (ST)", screen);
            // The list also shows a sync time stamp with two-digit date parts and a 12-hour clock.
            Assert.Matches(@"Label ""\d\d/\d\d/\d\d \d\d:\d\d [AP]M""", screen);
        }

        [Fact]
        public void AFolderTheServerNoLongerHasGivesWayToItsFirstFolder()
        {
            using var app = new App().Start().LoginAsAdmin();
            // "Tex" is part of "Textile", but no folder of the server's.
            HeadlessPlatform.Run(() => Xamarin.Forms.Application.Current.Properties[Constant.SelectedFolder] = "Tex");

            app.Do("menu", "row ListViewMenu 0");
            app.SyncBehindTheCheck();

            // Directory.Exists is checked first because Files would throw before the folder is
            // created; four files is the full admin set.
            App.WaitFor(() => Directory.Exists(Folder(app)) && Files(app).Length == 4);
            // The unknown setting is replaced by the first folder the server lists, which is
            // Textile.
            Assert.Equal("Textile", App.Property(Constant.SelectedFolder));
            Assert.Equal(4, Files(app).Length);
        }

        [Fact]
        public void AMemberSyncGetsOnlyItsCompaniesAndRights()
        {
            using var app = new App().Start().JoinAs("5a0c3e7d91b2f648").SyncBehindTheCheck();

            // A member receives the shared file but only one company's yearly files, and its menu
            // rights are stored as one comma-separated string.
            Assert.Equal(new[] { "CommonOrder.sqlite", "fas25_Solri Textiles (ST).sqlite", "fas26_Solri Textiles (ST).sqlite" }, Files(app));
            Assert.Equal("Sales,SalesOS,Contact", App.Property(Constant.AccessMenu));
            Assert.Contains("0: Solri Textiles (ST)\n", app.Do("screen"));
        }

        [Fact]
        public void AnInactiveMemberLosesItsLocalFiles()
        {
            using var app = new App();
            // The stale company file is written before Start, so it already exists when the app
            // checks the membership.
            var old = Path.Combine(app.Documents, "DEMO", "fas26_Old (O).sqlite");
            Directory.CreateDirectory(Path.GetDirectoryName(old));
            File.WriteAllText(old, "");

            app.Start().JoinAs("c41f09a8e2d7b365");
            App.WaitFor(() => HeadlessPlatform.Alerts.Count > 0);

            Assert.Contains("Alert: Your membership is not active. Please contact your admin.", HeadlessPlatform.Alerts);
            // An inactive membership both raises the alert and deletes the local company file.
            Assert.False(File.Exists(old));
        }

        [Fact]
        public void TheYearSwitchShowsThatYearsCompanies()
        {
            using var app = new App();
            Directory.CreateDirectory(Folder(app));
            // Empty files suffice: with no sync, the year lists come only from these file names.
            foreach (var file in new[] { "fas25_Solri Textiles (ST)", "fas26_Solri Textiles (ST)", "fas26_Solri Processors (SP)" })
                File.WriteAllText(Path.Combine(Folder(app), file + ".sqlite"), "");
            app.Start().LoginAsAdmin();

            var screen = app.Do("tap 26 - 27", "screen");
            Assert.Contains("ToolbarItem \"25 - 26\"", screen);
            Assert.Contains("0: Solri Processors (SP)\n    1: Solri Textiles (ST)\n", screen);
            Assert.Contains("\"26 - 27\"", screen);

            screen = app.Do("tap 25 - 26", "screen");
            Assert.Contains("0: Solri Textiles (ST)\n  ", screen);
            Assert.Contains("Label \"25 - 26\"", screen);
        }

        [Fact]
        public void ACompanyNamedWithoutItsCodeOpens()
        {
            using var app = App.OpenSampleCompany();
            // The copy has no parenthesised code in its name, yet it is listed, and opening it
            // sets CurrentCompany to the bare name.
            File.Copy(Path.Combine(Folder(app), "fas26_Solri Textiles (ST).sqlite"), Path.Combine(Folder(app), "fas26_Plain Mills.sqlite"));

            app.Do("back", "menu", "row ListViewMenu 0", "tap 26 - 27", "shows 0: Plain Mills", "row lst 0");

            Assert.IsType<CompanyMenuPage>(App.Top);
            Assert.Equal("Plain Mills", Constant.CurrentCompany);
        }

        [Fact]
        public void OpeningACompanyShowsItsTotalsAndItsTiles()
        {
            using var app = new App().Start().LoginAsAdmin().SyncBehindTheCheck();

            app.Do("tap 26 - 27", "row lst 1");
            // 37,250 is 85,000 less 47,750, the two totals checked below.
            var screen = app.Screen("₹37,250.00 Rec.");

            Assert.IsType<CompanyMenuPage>(App.Top);
            Assert.Contains("₹85,000.00", screen);
            Assert.Contains("₹47,750.00", screen);
            Assert.Contains("₹37,250.00 Rec.", screen);
            foreach (var tile in new[] { "SalesOs", "PurchaseOs", "Sales", "Purchase", "customers", "ledger", "bank", "so", "po", "Beam", "Stock", "Challan" })
                Assert.Contains($"Image \"[{tile}]\"", screen);
        }

        [Fact]
        public void AMembersCompanyShowsOnlyItsRights()
        {
            using var app = new App().Start().JoinAs("5a0c3e7d91b2f648").SyncBehindTheCheck();

            var screen = app.Do("tap 26 - 27", "row lst 0", "screen");

            var tiles = screen.Split('\n').Where(l => l.Contains("Image \"[")).Select(l => l.Trim()).ToArray();
            // The member's three rights map to three tiles, in this order, out of the twelve an
            // admin sees.
            Assert.Equal(new[] { "- Image \"[SalesOs]\"", "- Image \"[Sales]\"", "- Image \"[customers]\"" }, tiles);
        }
    }
}
