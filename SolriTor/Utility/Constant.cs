/*
 * Holds the app's shared static state: theme colours, program and voucher codes, embedded images,
 * and the keys used with Application.Current.Properties, the persisted key-value store. The
 * key-backed properties read the store on every access and fall back to an empty string, false or
 * "-" when a key is absent, so none of them is cached. Values go in through AddUpdateProperties,
 * which also saves, or through the SyncStatus and MemberJson setters, which only change the
 * in-memory dictionary. ClientID and the selected folder shape SelFolderPath and the company
 * database paths. The comma-separated AccessMenu value drives the Is* flags, AccessMenuArray and
 * the check marks in GetMenuList.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using SolriTor.Models;
using SolriTor.Services;
using System.IO;
using Xamarin.Forms.Internals;

namespace SolriTor.Utility
{
    public static class Constant
    {
        // Change Only Application Version
        public static string AppVersion { get { return isProd ? "V1.25" : $"Test"; } }
        /// <summary>
        /// Only controls AppVersion: true gives "V1.25" and false gives "Test". AppV and strAppV
        /// below do not depend on it.
        /// </summary>
        private static bool isProd = true;

        public static Color BarColor = Color.FromHex("#2072EF");
        public static Color ActiveButtonColor = Color.FromHex("#BCE34F");
        public static Color MainThemeColor { get; set; } = Color.FromHex("#2072EF");
        public static Color RedColor { get; set; } = Color.FromHex("#FFCCCC");

        // Program ID New
        public static string ProgIdWST = "WST";
        public static string ProgIdFIS = "FIS";
        public static string ProgIdDNG = "DNG";
        public static string ProgIdEMB = "EMB";
        public static string ProgIdUPI = "UPI";
        public static string ProgIdMKT = "MKT";
        public static string ProgIdENG = "ENG";

        /// <summary>
        /// Resolved through DependencyService on every read and never stored, so each access asks
        /// the platform IDevice implementation again.
        /// </summary>
        public static string UniqueName { get { return DependencyService.Get<IDevice>().GetIdentifier(); } }

        // Client subscription details
        public static ClientStatus clientSubscription = ClientStatus.Expired;

        public static string TempAuthPIN { get; set; }
        public static int OnlyOverDueIndex = 1;

        #region Global Objects
        /// <summary>
        /// Set by other code. When the user is not a member, AccessMenuArray reads its PID and
        /// SubPID to choose the default menu set, and a null value selects the smallest set.
        /// </summary>
        public static Company objCurrenCom;

        /// <summary>
        /// These totals and paths are plain mutable statics, so every page that reads them sees
        /// whatever was last assigned.
        /// </summary>
        public static string CurrentCompany = "";
        public static string CompanyPath = string.Empty;
        public static string OrderPath = string.Empty;
        public static int TotalParty = 0;
        public static int TotalNoOfBills = 0;
        public static decimal TotalOsAmount = decimal.Zero;
        public static decimal SaleTotalOsAmount = decimal.Zero;
        public static decimal PurchaseTotalOsAmount = decimal.Zero;
        #endregion

        // Filter all company pth whose fasyear between selected fyyear
        public static List<Company> FilterCompanyList;
        /// <summary>
        /// Unlike FilterCompanyList, GetAllCompanyPath does not read this list.
        /// </summary>
        public static List<Company> CompanyList;
        public static bool IsCommonOrd = false;      // For Common Order Account
        public static bool IsCommonProd = false;     // For common Product
        public static string CreditorType = "C";     // For Creditor Type
        public static string DebtorType = "D";       // For Debtor Type
        public static string OldSyncStatus = string.Empty; // Check is app in offline or online mode
        public static string OldCompanyPath = string.Empty;
        public static string SAL = "SAL";
        public static string PUR = "PUR";
        /// <summary>
        /// Unlike SAL and PUR, these values carry their own single quotes and commas, so they are
        /// already in quoted, comma-separated form.
        /// </summary>
        public static string PURCDN = "'PUR','CDN'";
        public static string SALDBN = "'SAL','DBN'";
        public static string BNKPMT = "'BNKPMT'";
        public static string BNKRCT = "'BNKRCT'";
        public static string CASRCT = "'CASRCT'";
        public static string CASPMT = "'CASPMT'";
        /// <summary>
        /// GetAllCompanyPath appends this after the company name, so changing it changes every
        /// generated database file name.
        /// </summary>
        public static string FlExt = ".sqlite"; // Company file extension
        public static int PageSize = 1;         // For Pagination
        public static decimal LGBalance = decimal.Zero; // Ledger Balance

        #region Images path
        /// <summary>
        /// Each ImageSource is created once, when the class is first used, and the same instance is
        /// shared by every page that binds it. The names follow the embedded-resource form of
        /// namespace, folder and file.
        /// </summary>
        public static ImageSource SplashImg = ImageSource.FromResource("SolriTor.Images.splash.png");
        public static ImageSource UserImg = ImageSource.FromResource("SolriTor.Images.user.png");
        public static ImageSource LockImg = ImageSource.FromResource("SolriTor.Images.lock.png");
        public static ImageSource EyeImg = ImageSource.FromResource("SolriTor.Images.eye.png");
        public static ImageSource EyeOpenImg = ImageSource.FromResource("SolriTor.Images.eyeO.png");
        public static ImageSource CallWhiteImg = ImageSource.FromResource("SolriTor.Images.callwhite.png");
        public static ImageSource CallImg = ImageSource.FromResource("SolriTor.Images.call.png");
        public static ImageSource PhoneImg = ImageSource.FromResource("SolriTor.Images.call-48.png");
        public static ImageSource CompanyImg = ImageSource.FromResource("SolriTor.Images.company.png");
        public static ImageSource CustomerImg = ImageSource.FromResource("SolriTor.Images.customers.png");
        public static ImageSource OutStandingImg = ImageSource.FromResource("SolriTor.Images.SalesOs.png");
        public static ImageSource PurchaseOSImg = ImageSource.FromResource("SolriTor.Images.PurchaseOs.png");
        public static ImageSource SalesImg = ImageSource.FromResource("SolriTor.Images.Sales.png");
        public static ImageSource PurchaseImg = ImageSource.FromResource("SolriTor.Images.Purchase.png");
        public static ImageSource InvoiceImg = ImageSource.FromResource("SolriTor.Images.invoice.png");
        public static ImageSource BeamRptImg = ImageSource.FromResource("SolriTor.Images.Beam.png");
        public static ImageSource StockRptImg = ImageSource.FromResource("SolriTor.Images.Stock.png");
        public static ImageSource ChallanImg = ImageSource.FromResource("SolriTor.Images.Challan.png");
        public static ImageSource BankImg = ImageSource.FromResource("SolriTor.Images.bank.png");
        public static ImageSource LedgerImg = ImageSource.FromResource("SolriTor.Images.ledger.png");
        public static ImageSource OrderImg = ImageSource.FromResource("SolriTor.Images.so.png");
        public static ImageSource PurOrderImg = ImageSource.FromResource("SolriTor.Images.po.png");
        public static ImageSource CalcIntImg = ImageSource.FromResource("SolriTor.Images.calc.png");
        public static ImageSource PleaseWaitImg = ImageSource.FromResource("SolriTor.Images.PleaseWait.png");
        public static ImageSource BtnAddImg = ImageSource.FromResource("SolriTor.Images.Add.png");
        public static ImageSource DownloadImg = ImageSource.FromResource("SolriTor.Images.download.png");
        public static ImageSource UploadImg = ImageSource.FromResource("SolriTor.Images.upload.png");
        public static ImageSource AvtarImg = ImageSource.FromResource("SolriTor.Images.avtar.png");
        public static ImageSource SyncImg = ImageSource.FromResource("SolriTor.Images.sync.png");
        public static ImageSource DateImg = ImageSource.FromResource("SolriTor.Images.date.png");
        public static ImageSource DeleteBtnImg = ImageSource.FromResource("SolriTor.Images.delete.png");
        public static ImageSource InActiveBtnImg = ImageSource.FromResource("SolriTor.Images.cancel.png");
        public static ImageSource ActiveBtnImg = ImageSource.FromResource("SolriTor.Images.right.png");
        public static ImageSource HomeImg = ImageSource.FromResource("SolriTor.Images.home.png");
        public static ImageSource MemberImg = ImageSource.FromResource("SolriTor.Images.member.png");
        public static ImageSource AboutImg = ImageSource.FromResource("SolriTor.Images.about.png");
        public static ImageSource SidePanelBG = ImageSource.FromResource("SolriTor.Images.SidePanelBG.jpeg");
        public static ImageSource PrintImg = ImageSource.FromResource("SolriTor.Images.print.png");
        public static ImageSource PdfImg = ImageSource.FromResource("SolriTor.Images.pdf.png");
        public static ImageSource GraphImg = ImageSource.FromResource("SolriTor.Images.graph64.png");
        public static ImageSource EmlImg = ImageSource.FromResource("SolriTor.Images.gmail48.png");
        public static ImageSource WapImg = ImageSource.FromResource("SolriTor.Images.Wap.png");
        public static ImageSource WapIcon = ImageSource.FromResource("SolriTor.Images.wapIcon.png");
        #endregion


        //Constant Tags
        public static string strClientId = "ClientID";
        /// <summary>
        /// These strings are keys into Application.Current.Properties rather than values. Renaming
        /// one leaves any data saved under the old key unreachable.
        /// </summary>
        public static string lstSoftPaths = "lstSoftPaths";
        public static string csvClids = "csvClids";
        public static string csvPassword = "csvPassword";
        public static string SelectedFolder = "SelectedSoft";
        public static string BrokerWise = "BROKERWISE";
        public static string AdminComps = "AdminCompnies";
        public static string AccessMenu = "AccessMenu";
        public static string IMEINO = "IMEINumber";
        public static string LastSyncDate = "LastSyncDate";
        public static string AuthPIN_TAG = "AuthPIN";
        public static string ENABLEPIN_TAG = "ENABLEPIN_TAG";

        public static string AuthPIN
        {
            get
            {
                // Empty when the key was never stored. The "as string" cast yields null if
                // something other than a string was stored under the key.
                return Application.Current.Properties.ContainsKey(AuthPIN_TAG) ? Application.Current.Properties[AuthPIN_TAG] as string : string.Empty;
            }
        }

        public static bool ENABLEPIN
        {
            get
            {
                // The flag is stored as text and parsed with bool.Parse, which accepts "True" or
                // "false" in any case. Other text throws FormatException. A non-string value
                // becomes null through "as string" and makes bool.Parse throw. A missing key gives
                // false.
                return Application.Current.Properties.ContainsKey(ENABLEPIN_TAG) ? bool.Parse(Application.Current.Properties[ENABLEPIN_TAG] as string) : false;
            }
        }

        #region Manage Current Linked client Id
        public static string ClientID
        {
            get
            {
                // Empty when no client is linked. SelFolderPath embeds this value in every company
                // path, and Logout resets it to empty.
                return Application.Current.Properties.ContainsKey(strClientId) ? Application.Current.Properties[strClientId] as string : string.Empty;
            }
        }
        #endregion

        public static string AdminCompnies
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AdminComps) ? Application.Current.Properties[AdminComps] as string : string.Empty;
            }
        }

        #region Menu Access Name
        /// <summary>
        /// These exact strings are matched against the entries of the stored AccessMenu value and
        /// used as MenuName in GetMenuList. Changing one changes which saved permissions match it.
        /// </summary>
        public static string TOTALMU = "totalHeader";
        public static string CHNMU = "Challan";
        public static string SALEMU = "Sales";
        public static string PURMU = "Purchase";
        public static string CONMU = "Contact";
        public static string BEAMMU = "BeamReprot";
        public static string STCKMU = "StockReprot";
        public static string PUROSMU = "PurchaseOS";
        public static string SALOSMU = "SalesOS";
        public static string LEDMU = "Ledger";
        public static string BNKMU = "Bank";
        public static string SALORDMU = "SALOrder";
        public static string PURORDMU = "PUROrder";
        #endregion

        #region Access Menu Bool
        public static bool IsSales
        {
            get
            {
                // Each Is* flag re-reads AccessMenu, splits it on commas and needs an exact,
                // case-sensitive match. For "Sales,Ledger", IsSales is true. For "Sales, Ledger",
                // the entry " Ledger" keeps its space, so IsLedger is false. Unlike
                // AccessMenuArray, these flags ignore IsMember and objCurrenCom, and they give
                // false whenever the key is absent.
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), SALEMU) > -1 : false;
            }
        }
        public static bool IsPurchase
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), PURMU) > -1 : false;
            }
        }
        public static bool IsContact
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), CONMU) > -1 : false;
            }
        }        
        public static bool IsPurchaseOS
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), PUROSMU) > -1 : false;
            }
        }
        /// <summary>
        /// Tests SALOSMU ("SalesOS"), even though the property name differs from the menu
        /// constant's name.
        /// </summary>
        public static bool IsOutstanding
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), SALOSMU) > -1 : false;
            }
        }
        public static bool IsLedger
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), LEDMU) > -1 : false;
            }
        }
        public static bool IsBank
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), BNKMU) > -1 : false;
            }
        }
        public static bool IsSALOrder
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), SALORDMU) > -1 : false;
            }
        }
        public static bool IsPUROrder
        {
            get
            {
                return Application.Current.Properties.ContainsKey(AccessMenu) ? Array.IndexOf(Application.Current.Properties[AccessMenu].ToString().Split(','), PURORDMU) > -1 : false;
            }
        }
        #endregion

        #region Member IMEI Number
        public static string IMEINumber
        {
            get
            {
                return Application.Current.Properties.ContainsKey(IMEINO) ? Application.Current.Properties[IMEINO] as string : string.Empty;
            }
        }

        /// <summary>
        /// Blank or whitespace counts as no member. Logout clears the stored number when this is
        /// true, so the flag becomes false afterwards.
        /// </summary>
        public static bool IsMember
        {
            get { return !string.IsNullOrWhiteSpace(IMEINumber); }
        }
        #endregion

        #region Appwise Path
        public static string SelFolderPath
        {
            get
            {
                // Reads the stored folder name saved under the SelectedFolder key on every call.
                var path = GetProperties(SelectedFolder);
                // Worked cases with RootPath "/docs": ClientID "42" and folder "A" give
                // "/docs/42/A" with no trailing slash. Folder blank gives "/docs/42/". ClientID
                // blank gives "/docs//" whatever the folder is. GetAllCompanyPath then adds its
                // own "/", so a blank folder yields a double slash in the result.
                if (string.IsNullOrWhiteSpace(ClientID) || string.IsNullOrWhiteSpace(path))
                    return $"{RootPath}/{ClientID}/";
                else
                    return $"{RootPath}/{ClientID}/{path}";
            }
        }

        public static string RootPath
        {
            // .NET resolves this per platform, and the result is the base of every client and
            // company path built here.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
        }
        #endregion

        #region Last Sync Date                
        public static string AppV = "1.1";
        public static string strAppV = "1.15";

        public static string SyncStatus
        {
            get
            {
                // "-" means no sync time has been recorded yet.
                if (((IDictionary<string, object>)Application.Current.Properties).ContainsKey(LastSyncDate))
                    return ((IDictionary<string, object>)Application.Current.Properties)[LastSyncDate] as string;
                else
                    return "-";
            }
            set
            {
                // Adds the key or overwrites it, but does not call SavePropertiesAsync. The value
                // is persisted only if a later save happens, for example through
                // AddUpdateProperties.
                if (!((IDictionary<string, object>)Application.Current.Properties).ContainsKey(LastSyncDate))
                    ((IDictionary<string, object>)Application.Current.Properties).Add(LastSyncDate, value);
                else
                    ((IDictionary<string, object>)Application.Current.Properties)[LastSyncDate] = value;
            }
        }

        public static void UpdateLastSyncDate()
        {
            // Stored as display text, not a DateTime: two-digit day, month and year, then a
            // 12-hour time with the current culture's AM/PM designator. In custom .NET formats the
            // "/" and ":" are replaced by the culture's date and time separators.
            SyncStatus = DateTime.Now.ToString("dd/MM/yy hh:mm tt");
        }
        #endregion

        public static void Logout()
        {
            // Both calls go through AddUpdateProperties, so each one also starts a save of the
            // whole dictionary.
            AddUpdateProperties(lstSoftPaths, string.Empty);
            AddUpdateProperties(SelectedFolder, string.Empty);
            ((IDictionary<string, object>)Application.Current.Properties)[strClientId] = string.Empty;
            // IsMember is checked before the IMEI number is cleared, so this reads the state from
            // before logout. MemberJson, AccessMenu, AuthPIN and ENABLEPIN_TAG are left as they
            // are.
            if (IsMember)
                ((IDictionary<string, object>)Application.Current.Properties)[IMEINO] = string.Empty;
        }

        #region Get List of Company Path
        public static List<string> GetAllCompanyPath()
        {
            // FilterCompanyList must be assigned first, because Select on a null list throws
            // ArgumentNullException. SelFolderPath is re-read for each company. With folder path
            // "/docs/42/A", FAsYear 1 and Name "ABC", the result is "/docs/42/A/fas1_ABC.sqlite".
            // Duplicate companies give duplicate paths.
            return FilterCompanyList.Select(t => $"{SelFolderPath}/fas{t.FAsYear}_{t.Name}{FlExt}").ToList();
        }
        #endregion

        #region Last Syn Date Tag
        public static string MemberJson { 
            get {
                // Uses ToString rather than "as string", so any stored object becomes its text
                // form. The value is empty when the key is missing.
                return Application.Current.Properties.ContainsKey(_MemberJson) ? Application.Current.Properties[_MemberJson].ToString() : string.Empty;
            } 
            set {
                // Like SyncStatus, this setter only updates the in-memory dictionary and does not
                // save it.
                if (!((IDictionary<string, object>)Application.Current.Properties).ContainsKey(_MemberJson))
                    ((IDictionary<string, object>)Application.Current.Properties).Add(_MemberJson, value);
                else
                    ((IDictionary<string, object>)Application.Current.Properties)[_MemberJson] = value;
            } 
        }
        public static string[] AccessMenuArray
        {
            get
            {
                // The stored permission list is used only for members. For a non-member with
                // AccessMenu stored, this falls through to the company defaults, while the Is*
                // flags still read the stored list.
                if (Application.Current.Properties.ContainsKey(AccessMenu) && IsMember)
                {
                    return Application.Current.Properties[AccessMenu].ToString().Split(',');
                }
                else if (objCurrenCom != null)
                {
                    // Only a company with PID "WST" and SubPID "1" gets all 13 entries, including
                    // beam, stock and challan. Any other company gets 11, adding only stock. With
                    // no company the list has 10 entries.
                    if (objCurrenCom.PID == ProgIdWST && objCurrenCom.SubPID == "1")
                        return new string[] { TOTALMU, SALEMU, PURMU, CONMU, SALOSMU, PUROSMU, LEDMU, BNKMU, SALORDMU, PURORDMU, BEAMMU, STCKMU, CHNMU };
                    else
                        return new string[] { TOTALMU, SALEMU, PURMU, CONMU, SALOSMU, PUROSMU, LEDMU, BNKMU, SALORDMU, PURORDMU, STCKMU };
                }
                else
                    return new string[] { TOTALMU, SALEMU, PURMU, CONMU, SALOSMU, PUROSMU, LEDMU, BNKMU, SALORDMU, PURORDMU };
            }
        }
        public static string AuthMan { get; set; }
        public static string IdentityMember = "IdentityMember";
        /// <summary>
        /// The key for MemberJson. MemberJson is a property and is read only at runtime, so
        /// declaring this key after it is harmless.
        /// </summary>
        public static string _MemberJson = "MemberJson";
        #endregion

        public static string App_Id
        {
            get
            {
                // App_Url splices this in, and on platforms other than iOS and Android both return
                // empty.
                if (Device.RuntimePlatform == Device.iOS)
                    return "App_id";
                else if (Device.RuntimePlatform == Device.Android)
                    return "com.example.mobileapp";
                else
                    return string.Empty;
            }
        }

        public static string App_Url
        {
            get
            {
                // For iOS the store id comes from App_Id.
                if (Device.RuntimePlatform == Device.iOS)
                    return "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + App_Id + "&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
                else if (Device.RuntimePlatform == Device.Android)
                    return "https://play.google.com/store/apps/details?id=" + App_Id;
                else
                    return string.Empty;
            }
        }
        public static IEnumerable<ChooseMenues> GetMenuList(string[] listOfAccessList)
        {
            // Always builds the same 13 entries in this fixed display order, whatever the order of
            // listOfAccessList. IsChecked needs an exact match, and names in the array that are
            // not among the 13 are ignored. A null array makes Array.IndexOf throw
            // ArgumentNullException. For example, passing the 11-entry AccessMenuArray of a
            // non-"WST" company leaves Beam Report and Challan Report unchecked.
            return new List<ChooseMenues>()
            {
                new ChooseMenues { MenuName = TOTALMU, DisName = "Total Header", ImageMenu = PurchaseOSImg, IsChecked = Array.IndexOf(listOfAccessList, TOTALMU) > - 1 },
                new ChooseMenues { MenuName = PUROSMU, DisName = "Purchase Outstending", ImageMenu = PurchaseOSImg, IsChecked = Array.IndexOf(listOfAccessList, PUROSMU) > - 1 },
                new ChooseMenues { MenuName = SALOSMU, DisName = "Sale Outstending", ImageMenu = OutStandingImg, IsChecked = Array.IndexOf(listOfAccessList, SALOSMU) > - 1 },
                new ChooseMenues { MenuName = PURMU, DisName = "Purchase Report", ImageMenu = PurchaseImg, IsChecked = Array.IndexOf(listOfAccessList, PURMU) > - 1 },
                new ChooseMenues { MenuName = SALEMU, DisName = "Sale Report", ImageMenu = SalesImg, IsChecked = Array.IndexOf(listOfAccessList, SALEMU) > - 1 },
                new ChooseMenues { MenuName = LEDMU, DisName = "Account Ledger", ImageMenu = LedgerImg, IsChecked = Array.IndexOf(listOfAccessList, LEDMU) > - 1 },
                new ChooseMenues { MenuName = BNKMU, DisName = "Bank & Cash", ImageMenu = BankImg, IsChecked = Array.IndexOf(listOfAccessList, BNKMU) > - 1 },
                new ChooseMenues { MenuName = PURORDMU, DisName = "Purchase Order", ImageMenu = PurOrderImg, IsChecked = Array.IndexOf(listOfAccessList, PURORDMU) > - 1 },
                new ChooseMenues { MenuName = SALORDMU, DisName = "Sale Order", ImageMenu = OrderImg, IsChecked = Array.IndexOf(listOfAccessList, SALORDMU) > - 1 },
                new ChooseMenues { MenuName = BEAMMU, DisName = "Beam Report", ImageMenu = BeamRptImg, IsChecked = Array.IndexOf(listOfAccessList, BEAMMU) > - 1 },
                new ChooseMenues { MenuName = CONMU, DisName = "Contact", ImageMenu = CustomerImg, IsChecked = Array.IndexOf(listOfAccessList, CONMU) > - 1 },
                new ChooseMenues { MenuName = STCKMU, DisName = "Stock Report", ImageMenu = StockRptImg, IsChecked = Array.IndexOf(listOfAccessList, STCKMU) > - 1 },
                new ChooseMenues { MenuName = CHNMU, DisName = "Challan Report", ImageMenu = ChallanImg, IsChecked = Array.IndexOf(listOfAccessList, CHNMU) > - 1 },
            };
        }

        public static async void AddUpdateProperties(string name, string value)
        {
            // The dictionary is updated before the first await, so a GetProperties call made right
            // after this returns already sees the new value.
            if (!Application.Current.Properties.ContainsKey(name))
                Application.Current.Properties.Add(name, value);
            else
                Application.Current.Properties[name] = value;
            // Because the method is async void, the caller continues while the save is still
            // running. An exception from SavePropertiesAsync goes to the synchronization context
            // and cannot be caught by the caller.
            await Application.Current.SavePropertiesAsync();
        }

        public static string GetProperties(string name)
        {
            if (Application.Current.Properties.ContainsKey(name))
                return Application.Current.Properties[name].ToString();
            else
                return string.Empty;
        }

        public static MemberModel CurMember
        {
            get
            {
                // Deserialises MemberJson again on every read, so each access returns a new
                // MemberModel. Changes to the returned object are not kept unless MemberJson is
                // reassigned. Malformed JSON makes JsonConvert throw.
                if (!string.IsNullOrEmpty(MemberJson))
                    return JsonConvert.DeserializeObject<MemberModel>(MemberJson);
                else
                    return null;
            }
        }

        /// <summary>
        /// These enums are nested in Constant, so code outside this class names them as
        /// Constant.WiseReport and so on. Their values are numbered from 0 in declaration order.
        /// </summary>
        public enum WiseReport
        {
            PartyWise,
            BillWise,
            BrokerWise,
            AreaWise,
            PaeryGroupWise,
            CollPersonWise,
            All,
            Ledger
        }

        public enum LedgerType
        {
            LGParty,
            LGCashBank
        }

        /// <summary>
        /// clientSubscription starts as Expired and keeps that value until other code assigns
        /// another status.
        /// </summary>
        public enum ClientStatus
        {
            Paid,
            Trial,
            Expired
        }
        public enum ItemStockWiseType
        {
            QltyWise,
            PartyWise
        }
        public enum OrderWiseReport
        {
            OrderNoWise,
            PartyWise,
            ItemWise,
            ColorWise,
            GradeWise,
            ShadeWise
        }
        public enum BeamRptType
        {
            OnMachine,
            Godown,
            Bhidan,
            Unloaded,
            All
        }
    }
}
