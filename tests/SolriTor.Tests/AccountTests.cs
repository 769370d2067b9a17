using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Loader;
using Newtonsoft.Json.Linq;
using SolriTor.Utility;
using SolriTor.Views;
using SolriTor.Views.Login;
using SolriTor.Views.Member;
using SolriTor.Views.UtilityPages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SolriTor.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Matches the company file created in DEMO/Textile in the member test and the CompanyName
        /// the server returns in that member's access list.
        /// </summary>
        const string Company = "Solri Textiles (ST)";

        [Fact]
        public void AdminLoginChecksTheFieldsAndPasswordThenOpensTheMainPage()
        {
            using var app = new App().Start();

            // Tapping login with empty fields raises the first alert and the wrong password the
            // second; Take(2) checks both in that order, and the client id stays empty because
            // neither attempt succeeded.
            app.Do("tap btnLogin");
            app.LoginAsAdmin(password: "wrong");
            Assert.Equal(new[] { "Opps...: Please enter ClientId and Password", "Error: Invalid Client Id or Password." }, HeadlessPlatform.Alerts.Take(2));
            Assert.Equal("", App.Property(Constant.strClientId));

            // A good login stores the client id, the comma-joined folder list and the first of
            // those folders, Textile, as the selected one.
            app.LoginAsAdmin();
            Assert.Equal("DEMO", App.Property(Constant.strClientId));
            Assert.Equal("Textile,Trading", App.Property(Constant.lstSoftPaths));
            Assert.Equal("Textile", App.Property(Constant.SelectedFolder));
            Assert.IsType<MenuPage>(Assert.IsType<MainPage>(Application.Current.MainPage).Flyout);
            Assert.IsType<CompanyPage>(App.Top);
        }

        [Fact]
        public void AnOlderAppOpensTheStoreInsteadOfSigningIn()
        {
            // The harness rewrites the server's accounts.json with V9.0 in place of V1.25, the
            // version the About page shows, so the app is behind and opens the store link while
            // the login page stays on top.
            using var app = new App(appVersion: "V9.0").Start();

            app.LoginAsAdmin();

            Assert.Contains("[open] https://play.google.com/store/apps/details?id=com.example.mobileapp", app.Output);
            Assert.IsType<LoginPage>(App.Top);
        }

        [Fact]
        public void JoiningSendsTheDeviceToTheServerAsAMemberRequest()
        {
            using var app = new App().Start();

            // The first send lacks a phone number and only raises the alert; the second send gets
            // half a second for its server call.
            app.Do("tap lblJoin", "type clientId DEMO", "type userName Asha", "tap btnSent");
            Assert.Contains("Error: Please fill all the details", HeadlessPlatform.Alerts);
            app.Do("type phoneNo 9800000009", "tap btnSent", "wait 0.5");

            var deviceId = App.Property(Constant.IMEINO);
            // The stored device id is 16 lowercase hex digits and equals Constant.UniqueName read
            // on the platform thread.
            Assert.Matches("^[0-9a-f]{16}$", deviceId);
            Assert.Equal(deviceId, HeadlessPlatform.Run(() => Constant.UniqueName));
            Assert.IsType<MainPage>(Application.Current.MainPage);
            // Single fails if Asha is missing or listed twice; the joined member carries this
            // device's id and is not yet active.
            var members = (JArray)new ApiCall().GetAsync(ApiMethod.MemberByClientUrl()).Result.Value.Data;
            var asha = members.Single(m => (string)m["UserName"] == "Asha");
            Assert.Equal(deviceId, (string)asha["IMEINumber"]);
            Assert.False((bool)asha["IsActive"]);
        }

        [Fact]
        public void TheSideMenuOpensEachPage()
        {
            using var app = new App().Start().LoginAsAdmin();

            // An admin's menu includes a Member row; a member's menu, shown in the local sign-out
            // test, does not.
            Assert.Contains("0: Company\n    1: Member\n    2: About", app.Do("menu", "screen"));
            // Row 2 opens About, which shows the app version.
            Assert.Contains("V1.25", app.Do("row ListViewMenu 2", "screen"));
            app.Do("menu", "row ListViewMenu 1");
            Assert.IsType<MemberPage>(App.Top);
            app.Do("menu", "tap btnMultiCId");
            Assert.IsType<MultiClientIdPage>(App.Top);
            app.Do("menu", "tap ChangeSoft");
            Assert.IsType<SoftPage>(App.Top);
            app.Do("menu", "row ListViewMenu 0");
            Assert.IsType<CompanyPage>(App.Top);
        }

        [Fact]
        public void PickingADataFolderStoresItAndReopensTheMainPage()
        {
            using var app = new App().Start().LoginAsAdmin();

            // The folders are listed in stored order; choosing row 1 stores Trading and reopens
            // the main page, whose ChangeSoft button then shows the new folder.
            Assert.Contains("0: Textile\n    1: Trading", app.Do("menu", "tap ChangeSoft", "screen"));
            app.Do("row softLst 1");

            Assert.Equal("Trading", App.Property(Constant.SelectedFolder));
            Assert.IsType<CompanyPage>(App.Top);
            Assert.Contains("ChangeSoft Button \"Trading\"", app.Do("menu", "screen"));
        }

        [Fact]
        public void AnAdminAddsSwitchesAndDeletesClientIds()
        {
            using var app = new App().Start().LoginAsAdmin();
            // A wrong password for SHOP adds nothing, so the stored list keeps only DEMO.
            app.Do("menu", "tap btnMultiCId", "tap btnAdd", "type ClientEntry SHOP", "type PasswordEntry bad", "tap btnLogin", "wait 0.3");
            Assert.Equal("DEMO", App.Property(Constant.csvClids));

            // Only the right password appends SHOP, and the list keeps the order in which ids were
            // added.
            app.Do("tap btnAdd", "type PasswordEntry shop456", "tap btnLogin", "wait 0.3");
            Assert.Equal("DEMO,SHOP", App.Property(Constant.csvClids));

            // Switching to row 1 makes SHOP current and selects SHOP's own folder, Retail.
            app.Do("row LstCId 1", "wait 0.3");
            Assert.Equal("SHOP", App.Property(Constant.strClientId));
            Assert.Equal("Retail", App.Property(Constant.SelectedFolder));

            // The delete removes DEMO from both comma lists, leaving SHOP and its password as the
            // only entries.
            app.Do("menu", "tap btnMultiCId", "tap Button");
            Assert.Equal("SHOP", App.Property(Constant.csvClids));
            Assert.Equal("shop456", App.Property(Constant.csvPassword));
        }

        [Fact]
        public void AMemberAddsAnotherClientIdByJoiningIt()
        {
            using var app = new App().Start();
            app.Do("tap lblJoin", "type clientId DEMO", "type userName Asha", "type phoneNo 9800000009", "tap btnSent", "wait 0.3");

            // The member types shop in lower case; it is stored upper case as SHOP and becomes the
            // current client.
            app.Do("menu", "tap btnMultiCId", "tap btnAdd", "type clientId shop", "type userName Asha", "type phoneNo 9800000009", "tap btnSent", "wait 0.3");

            Assert.Equal("DEMO,SHOP", App.Property(Constant.csvClids));
            Assert.Equal("SHOP", App.Property(Constant.strClientId));
            // The server's member list for SHOP, now the current client, holds exactly one entry,
            // and it carries this device's id.
            var members = (JArray)new ApiCall().GetAsync(ApiMethod.MemberByClientUrl()).Result.Value.Data;
            Assert.Equal(App.Property(Constant.IMEINO), (string)members.Single()["IMEINumber"]);
        }

        [Fact]
        public void AnAdminManagesMembersAndTheMemberReadsWhatWasSaved()
        {
            using var app = new App();
            // Created before Start, so when the app starts it already finds an empty company file
            // named after Company in DEMO/Textile.
            Directory.CreateDirectory(Path.Combine(app.Documents, "DEMO", "Textile"));
            File.WriteAllText(Path.Combine(app.Documents, "DEMO", "Textile", $"fas24_{Company}.sqlite"), "");
            app.Start().LoginAsAdmin();
            // Row 1 of the menu opens the member list, which the server fills during the wait.
            var list = app.Do("menu", "row ListViewMenu 1", "wait 0.3", "screen");
            Assert.Contains("0: Ravi", list);
            Assert.Contains("1: Meena", list);

            // Each change waits 0.3 seconds for its server call before the next tap.
            app.Do("tap btnActive", "wait 0.3", "tap btnInActive", "wait 0.3");
            Assert.Contains("Alert: Member activated.", HeadlessPlatform.Alerts);
            Assert.Contains("Alert: Member deactivated.", HeadlessPlatform.Alerts);

            // The first check box on each page is ticked and saved: companies first, then rights.
            app.Do("tap Companies", "tap CheckBox", "tap Save", "wait 0.3", "tap Rights", "tap CheckBox", "tap Save", "wait 0.3");
            Assert.Contains("Alert: Companies saved.", HeadlessPlatform.Alerts);
            Assert.Contains("Alert: Rights saved.", HeadlessPlatform.Alerts);
            // The member is activated again before the test reads the server's access list
            // directly.
            app.Do("tap btnActive", "wait 0.3");
            using (var http = new HttpClient())
            {
                // The query names a fixed device id in folder Textile; the saved rights must equal
                // the menu names that Constant.GetMenuList gives for an empty array, joined by
                // commas.
                var access = JObject.Parse(http.GetStringAsync(ApiCall.BaseAddress + "api/GetAccessList?clientId=DEMO&imeiNumber=5a0c3e7d91b2f648&folder=Textile").Result)["Data"];
                Assert.Equal(Company, (string)access["CompanyName"]);
                Assert.Equal(string.Join(",", Constant.GetMenuList(new string[0]).Select(m => m.MenuName)), (string)access["AccessMenues"]);
            }

            // Admin settings are kept in the AdminComps property as the chosen company's name.
            app.Do("tap Admin Settings", "tap CheckBox", "tap Save");
            Assert.Equal(Company, App.Property(Constant.AdminComps));

            app.Do("tap \uE804", "wait 0.3");
            Assert.DoesNotContain("Ravi", app.Do("screen"));
        }

        [Fact]
        public void LogoutClearsTheClientAndItsFiles()
        {
            using var app = new App().Start().LoginAsAdmin();
            // Written after login, once the client's Textile folder exists; logout must delete
            // this file even though it was never synced.
            var file = Path.Combine(app.Documents, "DEMO", "Textile", "fas24_Old (O).sqlite");
            File.WriteAllText(file, "");

            app.Do("menu", "tap Logout", "wait 0.3");

            Assert.False(File.Exists(file));
            Assert.Equal("", App.Property(Constant.strClientId));
            Assert.IsType<LoginPage>(App.Top);
        }

        [Fact]
        public void AMemberSignsOutLocallyAndSeesNoMemberPage()
        {
            using var app = new App().Start();
            app.Do("tap lblJoin", "type clientId DEMO", "type userName Asha", "type phoneNo 9800000009", "tap btnSent", "wait 0.3");

            // A member's menu has no Member row, and its logout also clears the stored device id.
            Assert.Contains("0: Company\n    1: About\n", app.Do("menu", "screen"));
            app.Do("tap Logout", "wait 0.3");

            Assert.Equal("", App.Property(Constant.strClientId));
            Assert.Equal("", App.Property(Constant.IMEINO));
            Assert.IsType<LoginPage>(App.Top);
        }

        [Fact]
        public void TheExpiredSubscriptionShowsARedNoticeAndBlocksEvenAnImmediateSync()
        {
            using var app = new App().Start().LoginAsAdmin();

            // The status arrives from the server after login; Expired shows the notice on a red
            // background, with the expiry text on screen.
            var vm = ((CompanyPage)App.Top).BindingContext as ViewModels.CompanyViewModel;
            Assert.Equal(Constant.ClientStatus.Expired, Constant.clientSubscription);
            Assert.True(vm.IsnoticeVisible);
            Assert.Equal(Color.Red, vm.NoticeBg);
            Assert.Contains("subscription has expired", app.Do("screen"));

            // Started again, signed in, as a new process whose status the server has not
            // answered yet: sync is the first tap.
            app.Server.StopAsync().Wait();
            // A second, collectible load context holds a fresh copy of the app assembly, so its
            // static field still has its initial value. The enum is cast through int because the
            // two copies' enum types differ, and writing that value back makes Constant look as it
            // would in a new process.
            var fresh = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(Constant).Assembly.Location);
            Constant.clientSubscription = (Constant.ClientStatus)(int)fresh.GetType(typeof(Constant).FullName).GetField(nameof(Constant.clientSubscription)).GetValue(null);
            // With the server stopped, the restarted app gets no status answer, so sync is tapped
            // first; it must still raise the expiry alert and leave no company file downloaded.
            app.Start().Do("tap [sync]");

            Assert.Contains("Alert: Trial is expired. Please contact jalbevex Software.", HeadlessPlatform.Alerts);
            Assert.Empty(Directory.GetFiles(app.Documents, "*.sqlite", SearchOption.AllDirectories));
        }
    }
}
