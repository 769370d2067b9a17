/*
 * Syncs company data files from the server into a local folder, unpacks them, and builds the list
 * of companies and years shown on the page. SyncButton_Clicked picks the member or non-member
 * path. Each path settles the selected folder, asks the server for a download URL, saves the
 * archive, then RefreshZip extracts it and RefreshJson rebuilds Constant.CompanyList and
 * FilterCompanyList from the file names. FilterJSon narrows that list to selectedFasYear for
 * display. Much of the state lives in static Constant members shared with other pages, and
 * ActivatorProcess toggles the busy state around each step.
 */
using SolriTor.Interfaces;
using SolriTor.Models;
using SolriTor.Utility;
using SolriTor.Views;
using SolriTor.Views.Menus;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SolriTor.ViewModels
{
    public partial class CompanyViewModel : BaseViewModel
    {
        readonly IMessageService _messageService;
        /// <summary>
        /// Year currently shown in the list; RefreshJson sets it to the first filtered company's
        /// year, and ItemTapped builds the data file name from it.
        /// </summary>
        public int selectedFasYear;
        private List<Company> _lvItemSource;
        private bool _isSyncBtnEnabled;
        private bool _isActivityVisible;
        private string _fasYearName;
        private string _selFolderName;
        private bool _IsnoticeVisible;
        private string _noticeText;
        private Color _noticeBg;
        private string _uploadSyncStatus;

        #region ObservableProperty

        public List<Company> LVItemSource
        {
            get { return _lvItemSource; }
            set
            {
                _lvItemSource = value;
                OnPropertyChanged(nameof(LVItemSource));
            }
        }
        /// <summary>
        /// Setting this also sets IsActivityVisible to the opposite value, so the activity
        /// indicator shows whenever the sync button is disabled.
        /// </summary>
        public bool IsSyncButtonEnable
        {
            get { return _isSyncBtnEnabled; }
            set
            {
                _isSyncBtnEnabled = value;
                IsActivityVisible = !value;
                OnPropertyChanged(nameof(IsSyncButtonEnable));
            }
        }
        public bool IsActivityVisible
        {
            get { return _isActivityVisible; }
            set
            {
                _isActivityVisible = value;
                OnPropertyChanged(nameof(IsActivityVisible));
            }
        }
        public List<ToolbarItem> FasYearItems
        {
            get { return _fasYearItems; }
            set
            {
                _fasYearItems = value;
                OnPropertyChanged(nameof(FasYearItems));
            }
        }
        private List<ToolbarItem> _fasYearItems = new List<ToolbarItem>();
        public string FasYearName
        {
            get { return _fasYearName; }
            set
            {
                _fasYearName = value;
                OnPropertyChanged(nameof(FasYearName));
            }
        }
        /// <summary>
        /// Name of the selected server folder, read from stored properties; both sync paths check
        /// it against the server's comma-separated folder list.
        /// </summary>
        public string selFolderName
        {
            get { return _selFolderName; }
            set
            {
                _selFolderName = value;
                OnPropertyChanged(nameof(selFolderName));
            }
        }
        public bool IsnoticeVisible
        {
            get { return _IsnoticeVisible; }
            set
            {
                _IsnoticeVisible = value;
                OnPropertyChanged(nameof(IsnoticeVisible));
            }
        }
        public string NoticeText
        {
            get { return _noticeText; }
            set
            {
                _noticeText = value;
                OnPropertyChanged(nameof(NoticeText));
            }
        }
        public Color NoticeBg
        {
            get { return _noticeBg; }
            set
            {
                _noticeBg = value;
                OnPropertyChanged(nameof(NoticeBg));
            }
        }
        public string UploadSyncStatus
        {
            get { return _uploadSyncStatus; }
            set
            {
                _uploadSyncStatus = value;
                OnPropertyChanged(nameof(UploadSyncStatus));
            }
        }
        /// <summary>
        /// The assigned value is ignored: setting it makes Constant record the last sync date, and
        /// the getter reads the status text back from Constant.
        /// </summary>
        public string SyncStatus
        {
            get { return Constant.SyncStatus; }
            set
            {
                Constant.UpdateLastSyncDate();
                OnPropertyChanged(nameof(SyncStatus));
            }
        }
        public string Version
        {
            get { return Constant.AppVersion; }
        }

        public ImageSource downloadImg
        {
            get { return Constant.DownloadImg; }
        }
        public ImageSource uploadImg
        {
            get { return Constant.UploadImg; }
        }
        public ImageSource SyncImg
        {
            get { return Constant.SyncImg; }
        }
        #endregion

        public Command ItemTappedCommand { get; }
        public Command SyncButtonClickedCommand { get; }
        public INavigation Navigation { get; set; }
        ApiCall apiRequest;
        /// <summary>
        /// RefreshJson at the end fills the list from files already in the data folder, with no
        /// network call, so the page shows data before any sync.
        /// </summary>
        public CompanyViewModel(INavigation navigation)
        {
            apiRequest = new ApiCall();
            _isSyncBtnEnabled = true;
            _selFolderName = string.Empty;
            _noticeText = "";
            _noticeBg = Color.White;
            Navigation = navigation;

            // The message service is resolved through DependencyService, and every prompt in this
            // class goes through it.
            _messageService = DependencyService.Get<IMessageService>();
            selFolderName = Constant.GetProperties(Constant.SelectedFolder);

            ItemTappedCommand = new Command<ItemTappedEventArgs>(ItemTapped);
            SyncButtonClickedCommand = new Command(SyncButton_Clicked);
            RefreshJson();
        }

        #region partial methods
        /// <summary>
        /// Stores the tapped company globally and opens it. The file name follows the pattern
        /// RefreshJson parses, e.g. year 23 and company Alpha give fas23_Alpha plus Constant.FlExt.
        /// </summary>
        async void ItemTapped(ItemTappedEventArgs e)
        {
            var companyTapped = e.Item as Company;
            Constant.objCurrenCom = companyTapped;

            var fileNameTapped = $"fas{selectedFasYear}_{companyTapped.Name}{Constant.FlExt}";

            await SelectCompany(fileNameTapped, companyTapped.Name);
        }
        /// <summary>
        /// The busy state is switched on before the internet check so the button is disabled at
        /// once; the no-connection path switches it back off.
        /// </summary>
        public async void SyncButton_Clicked()
        {
            ActivatorProcess(true);

            // Check Internet connection
            if (!FunAction.CheckInternet())
            {
                await _messageService.ShowAsync("No Internet Connection");
                ActivatorProcess(false);

                return;
            }

            // Check Member Login
            if (Constant.IsMember)
            {
                await SyncMemberCompany();
            }
            else
            {
                await SyncCompany();
            }

        }
        /// <summary>
        /// Non-member sync. With a blank ClientID nothing is downloaded, but the sync date and
        /// upload status are still refreshed at the end. DownloadDataAsync returns at once, so this
        /// method sets SyncStatus and calls LastUploadStatus before the file arrives, and the
        /// completion handler finishes the work.
        /// </summary>
        async Task SyncCompany()
        {
            if (!string.IsNullOrWhiteSpace(Constant.ClientID))
            {
                KeyValuePair<bool, ApiResponse> apiResponse = new KeyValuePair<bool, ApiResponse>();
                string selPath = Constant.SelFolderPath;

                // An expired trial stops before the folder is cleared, so files already on disk
                // remain listed.
                if (Constant.clientSubscription == Constant.ClientStatus.Expired)
                {
                    await _messageService.ShowAsync("Trial is expired. Please contact jalbevex Software.");
                    ActivatorProcess(false);
                    return;
                }

                // Recreate the Data Folder Selected Path
                RecreateDataFolder(selPath);

                // Reset the Home Page List
                LVItemSource = null;

                // Get the Selected Folder
                apiResponse = await apiRequest.GetAsync(ApiMethod.GetSyncPathsUrl());
                // Data is a comma-separated folder list and is stored as-is. If the remembered
                // folder is not in it, the first entry becomes the selection and that folder is
                // cleared too, e.g. list A,B with selection C switches to A.
                if (apiResponse.Key)
                {
                    Constant.AddUpdateProperties(Constant.lstSoftPaths, apiResponse.Value.Data.ToString());
                    string myData = apiResponse.Value.Data.ToString();


                    if (!myData.Split(',').Contains(selFolderName))
                    {
                        Constant.AddUpdateProperties(Constant.SelectedFolder, myData.Split(',')[0]);
                        selFolderName = Constant.GetProperties(Constant.SelectedFolder);

                        // Recreate the Data Folder Selected Path
                        selPath = Constant.SelFolderPath;
                        RecreateDataFolder(selPath);
                    }
                }

                // Call API Endpoint Service
                apiResponse = await apiRequest.GetAsync(ApiMethod.DownloadUrl(selFolderName));

                // Key is the success flag; Value carries Message (shown as the notice), Data (the
                // download URL) and Error.
                if (apiResponse.Key)
                {
                    if (!string.IsNullOrWhiteSpace(apiResponse.Value.Message))
                    {
                        NoticeText = apiResponse.Value.Message;
                    }

                    // A success with no URL means there is nothing to download, so the list is
                    // rebuilt from the folder that was emptied above.
                    var downloadUrl = apiResponse.Value.Data?.ToString();
                    if (!string.IsNullOrWhiteSpace(downloadUrl))
                    {
                        ActivatorProcess(true);
                        // filename keeps the leading slash, e.g. a URL ending in /data.zip gives
                        // /data.zip, so selPath + filename forms the path with no added separator;
                        // RefreshZip later searches for this same string.
                        int index = downloadUrl.LastIndexOf("/");
                        string filename = downloadUrl.Substring(index, downloadUrl.Length - index);

                        var webClient = new WebClient();
                        webClient.DownloadDataAsync(new Uri(downloadUrl));

                        // Runs when the download finishes; any exception while saving or
                        // extracting only clears the busy state, with no message shown.
                        webClient.DownloadDataCompleted += (s, e) =>
                        {
                            try
                            {
                                ActivatorProcess(true);
                                if (e.Cancelled || e.Error != null)
                                {
                                    _messageService.ShowAsync("No Internet Connection or Error occured.");
                                    ActivatorProcess(false);
                                    return;
                                }

                                var bytes = e.Result;

                                if (File.Exists(selPath + filename))
                                {
                                    File.Delete(selPath + filename);
                                }
                                File.WriteAllBytes(selPath + filename, bytes);

                                //Refresh json
                                RefreshZip(filename);
                                RefreshJson();

                                ActivatorProcess(false);

                            }
                            catch (Exception)
                            {
                                ActivatorProcess(false);
                            }

                        };
                    }
                    else
                    {
                        RefreshJson();
                        ActivatorProcess(false);
                    }
                }
                else
                {
                    // On failure the server's message becomes the notice and its error is shown,
                    // and the list is rebuilt from the emptied folder.
                    NoticeText = apiResponse.Value.Message;
                    await _messageService.ShowAsync(apiResponse.Value.Error);
                    RefreshJson();
                    ActivatorProcess(false);
                }
            }

            // Reached on every path that did not return early, including while a background
            // download is still running.
            SyncStatus = DateTime.Now.ToString();
            selFolderName = Constant.GetProperties(Constant.SelectedFolder);

            // Call API for Upload Sync Status
            LastUploadStatus();
        }
        /// <summary>
        /// Member sync. It clears the data folder, refreshes the folder list, loads the member's
        /// access list and, only if the member has menu access, asks for the member download URL.
        /// That reply then drives the same save and extract steps as SyncCompany. Unlike
        /// SyncCompany, the expiry check comes after these calls, once the folder is already empty.
        /// </summary>
        async Task SyncMemberCompany()
        {
            if (string.IsNullOrWhiteSpace(Constant.ClientID))
                return;

            ActivatorProcess(true);
            KeyValuePair<bool, ApiResponse> apiResponse = new KeyValuePair<bool, ApiResponse>();

            string selFolderPath = Constant.SelFolderPath;
            // Recreate the Data Folder Selected Path
            RecreateDataFolder(selFolderPath);

            // Get the Selected Folder
            apiResponse = await apiRequest.GetAsync(ApiMethod.GetSoftPathsUrl());
            if (apiResponse.Key)
            {
                Constant.AddUpdateProperties(Constant.lstSoftPaths, apiResponse.Value.Data.ToString());
                string myData = apiResponse.Value.Data.ToString();

                // Same folder fallback as in SyncCompany, but the newly chosen folder is not
                // cleared here; the download handler creates it if missing.
                if (!myData.Split(',').Contains(selFolderName))
                {
                    Constant.AddUpdateProperties(Constant.SelectedFolder, myData.Split(',')[0]);
                    selFolderName = Constant.GetProperties(Constant.SelectedFolder);
                    selFolderPath = Constant.SelFolderPath;
                }
            }

            if (Constant.IsMember == true)
            {
                string selectedSoft = Constant.GetProperties(Constant.SelectedFolder);

                // With no stored selection, the folder list is fetched again and its first entry
                // is stored as the selection.
                if (string.IsNullOrEmpty(selectedSoft))
                {
                    apiResponse = await apiRequest.GetAsync(ApiMethod.GetSoftPathsUrl());
                    if (apiResponse.Key)
                    {
                        if (string.IsNullOrWhiteSpace(Constant.GetProperties(Constant.SelectedFolder)))
                        {
                            selFolderName = selectedSoft = apiResponse.Value.Data.ToString().Split(',')[0];
                            Constant.AddUpdateProperties(Constant.SelectedFolder, selFolderName);
                            Constant.AddUpdateProperties(Constant.SelFolderPath, Constant.SelFolderPath + "\\" + selFolderName);
                        }

                        selFolderPath = Constant.SelFolderPath ?? "";
                    }
                    else
                    {
                        await _messageService.ShowAsync(apiResponse.Value.Error);
                        RefreshJson();
                        ActivatorProcess(false);

                        return;
                    }
                }

                // The access list is deserialized only to test for a non-null model; the raw JSON
                // is stored in Constant.MemberJson, and CurMember is read right after.
                apiResponse = await apiRequest.GetAsync(ApiMethod.GetAccessListUrl(selectedSoft));
                if (apiResponse.Key)
                {
                    MemberModel memberJson = JsonConvert.DeserializeObject<MemberModel>(apiResponse.Value.Data.ToString());

                    if (memberJson != null)
                    {
                        Constant.MemberJson = apiResponse.Value.Data.ToString();
                        string accessMenu = Constant.CurMember.AccessMenues.Trim();
                        // Only a non-empty menu string leads to the download request, whose reply
                        // replaces apiResponse and is what the code below acts on.
                        if (accessMenu != string.Empty)
                        {
                            Constant.AddUpdateProperties(Constant.AccessMenu, accessMenu);
                            apiResponse = await apiRequest.GetAsync(ApiMethod.MemberUrl(selFolderName));
                        }
                        else
                        {
                            // A member with no rights gets no company data.
                            RefreshJson();
                            ActivatorProcess(false);
                            return;
                        }
                    }
                }
                else
                {
                    await _messageService.ShowAsync(apiResponse.Value.Error);
                    RefreshJson();
                    ActivatorProcess(false);
                }
            }

            // By this point the folder has already been emptied, so an expired client ends this
            // path with no company files.
            if (Constant.clientSubscription == Constant.ClientStatus.Expired)
            {
                await _messageService.ShowAsync("Trial is expired. Please contact jalbevex Software.");
                ActivatorProcess(false);

                return;
            }

            // Call API Endpoint Service
            if (apiResponse.Key)
            {
                if (!string.IsNullOrWhiteSpace(apiResponse.Value.Message))
                {
                    NoticeText = apiResponse.Value.Message;
                }

                var downloadUrl = apiResponse.Value.Data?.ToString();
                if (!string.IsNullOrWhiteSpace(downloadUrl))
                {
                    ActivatorProcess(true);
                    int index = downloadUrl.LastIndexOf("/");
                    string filename = downloadUrl.Substring(index, downloadUrl.Length - index);

                    var webClient = new WebClient();
                    webClient.DownloadDataAsync(new Uri(downloadUrl));

                    // A cancelled or failed download shows the no-connection message and clears
                    // the busy state.
                    webClient.DownloadDataCompleted += (s, e) =>
                    {
                        if (e.Cancelled)
                        {
                            _messageService.ShowAsync("No Internet Connection");
                            ActivatorProcess(false);

                            return;
                        }

                        if (e.Error != null)
                        {
                            _messageService.ShowAsync("No Internet Connection");
                            ActivatorProcess(false);

                            return;
                        }
                        var bytes = e.Result;

                        // selFolderPath may point to a folder chosen during the fallback above
                        // that was never created, hence the directory check before writing.
                        if (File.Exists(selFolderPath + filename))
                        {
                            File.Delete(selFolderPath + filename);
                        }

                        // Create If Not Exists
                        if (!Directory.Exists(selFolderPath))
                        {
                            Directory.CreateDirectory(selFolderPath);
                        }

                        File.WriteAllBytes(selFolderPath + filename, bytes);

                        //Refresh json
                        RefreshZip(filename);
                        RefreshJson();

                        ActivatorProcess(false);

                    };

                }
                else
                {
                    RefreshJson();
                    ActivatorProcess(false);
                }
            }
            else
            {
                NoticeText = apiResponse.Value.Message;
                await _messageService.ShowAsync(apiResponse.Value.Error);
                RefreshJson();
                ActivatorProcess(false);
            }

            // Unlike SyncCompany, LastUploadStatus is not called here, and every early return
            // skips this update.
            SyncStatus = DateTime.Now.ToString();
        }
        /// <summary>
        /// Deletes the files directly in the folder, leaving subfolders, or creates the folder when
        /// missing; either way it exists afterwards with no top-level files.
        /// </summary>
        void RecreateDataFolder(string filepath)
        {
            if (Directory.Exists(filepath))
            {
                foreach (String file in Directory.GetFiles(filepath))
                {
                    File.Delete(file);
                }
            }
            else
            {
                Directory.CreateDirectory(filepath);
            }
        }
        /// <summary>
        /// Setting IsSyncButtonEnable already sets IsActivityVisible to switchbtn; the explicit
        /// assignment sets the same value again.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            IsBusy = switchbtn;
            IsSyncButtonEnable = !switchbtn;
            IsActivityVisible = switchbtn;
        }
        /// <summary>
        /// Finds the first file in the selected folder whose path contains zipFileName, extracts it
        /// into that folder and deletes the archive. If extraction throws, the exception message is
        /// shown and the archive stays on disk. The busy state is set on entry and cleared on exit.
        /// </summary>
        public void RefreshZip(string zipFileName)
        {
            ActivatorProcess(true);
            string FolderPath = Constant.SelFolderPath;
            if (!string.IsNullOrWhiteSpace(FolderPath))
            {
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }
                var zipToOpen = Directory.GetFiles(FolderPath).Where(t => t.Contains(zipFileName)).FirstOrDefault();
                if (zipToOpen != null)
                {
                    try
                    {
                        ExtractZip(zipToOpen, FolderPath);
                        File.Delete(zipToOpen);
                    }
                    catch (Exception ex)
                    {
                        _messageService.ShowAsync(ex.Message);
                    }
                }
            }
            ActivatorProcess(false);
        }
        /// <summary>
        /// The base path gets a trailing separator so the prefix test rejects sibling folders, e.g.
        /// base /data/ rejects /data2/x, which /data alone would accept. Any entry resolving
        /// outside the base throws and stops extraction. Entries with an empty Name are folder
        /// entries and only create the directory. ExtractToFile with overwrite false throws
        /// IOException if the file already exists.
        /// </summary>
        private static void ExtractZip(string zipPath, string destination)
        {
            string basePath = Path.GetFullPath(destination);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;

            using (ZipArchive archive = ZipFile.OpenRead(zipPath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.GetFullPath(Path.Combine(basePath, entry.FullName));
                    if (!target.StartsWith(basePath, StringComparison.Ordinal))
                        throw new IOException("Zip entry is outside the target folder: " + entry.FullName);

                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, false);
                }
            }
        }
        /// <summary>
        /// Rebuilds the company lists from file names in the selected folder. Only names whose part
        /// before the first underscore starts with fas, in any case, count. Example: fas23_Alpha
        /// plus FlExt gives year 23 from characters 3 and 4 and name Alpha from character 6 on, so
        /// the year must be two digits.
        /// </summary>
        public void RefreshJson()
        {
            string FolderPath = Constant.SelFolderPath;
            if (!string.IsNullOrWhiteSpace(FolderPath))
            {
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }

                string[] files = Directory.GetFiles(FolderPath);

                //Gets Company
                Constant.CompanyList = null;
                Constant.CompanyList = files.Where(t => (Path.GetFileName(t)).Split('_')[0].ToLower().StartsWith("fas")).Select(t => new Company
                {
                    Name = Path.GetFileName(t).Replace(Constant.FlExt, "").Substring(6, Path.GetFileName(t).Replace(Constant.FlExt, "").Length - 6),
                    FAsYear = int.Parse(Path.GetFileName(t).Replace(Constant.FlExt, "").Substring(3, 2))
                }).OrderBy(t => t.Name).ToList();

                //To check whether member login
                if (Constant.IsMember && Constant.CurMember != null)
                {
                    // A member sees only companies named in CurMember.CompanyName, a
                    // comma-separated list matched exactly; an empty value yields no companies. A
                    // member with no CurMember leaves FilterCompanyList as it was.
                    string[] listOfMemberCompany = !string.IsNullOrWhiteSpace(Constant.CurMember.CompanyName) ? Constant.CurMember.CompanyName.Split(',') : new string[] { };
                    Constant.FilterCompanyList = Constant.CompanyList.Where(t => listOfMemberCompany.Contains(t.Name)).ToList();
                }
                else if (!Constant.IsMember)
                {
                    Constant.FilterCompanyList = Constant.CompanyList;
                }

                // When the filtered list is empty, FasYearItems and LVItemSource keep their
                // previous values.
                if (Constant.FilterCompanyList != null && Constant.FilterCompanyList.Count > 0)
                {
                    var fasYearItems = new List<ToolbarItem>();
                    for (int i = 0; i < Constant.FilterCompanyList.Count; i++)
                    {
                        // Example: year 23 gives the text 23 - 24, and repeated years are detected
                        // by comparing this text.
                        var fasyears = new ToolbarItem
                        {
                            Text = $"{Constant.FilterCompanyList[i].FAsYear} - {Constant.FilterCompanyList[i].FAsYear + 1}",
                            Priority = 1,
                            Order = ToolbarItemOrder.Secondary,
                        };
                        // One item per year, for the page's toolbar.
                        if (!fasYearItems.Any(t => t.Text == fasyears.Text))
                            fasYearItems.Add(fasyears);
                    }
                    FasYearItems = fasYearItems;
                    // The list is sorted by name, so the default year is that of the
                    // alphabetically first company, not the highest year.
                    if (Constant.FilterCompanyList != null && Constant.FilterCompanyList.Count > 0 && Constant.FilterCompanyList.FirstOrDefault().FAsYear > 0)
                    {
                        selectedFasYear = Constant.FilterCompanyList.FirstOrDefault().FAsYear;
                        FilterJSon();
                    }
                    else
                    {
                        LVItemSource = null;
                    }
                }
            }
        }

        /// <summary>
        /// companyName is the data file name built by ItemTapped, and name is the display name.
        /// CurrentCompany drops everything from the last parenthesis on, e.g. Alpha (Main) becomes
        /// Alpha with its trailing space kept.
        /// </summary>
        async Task SelectCompany(string companyName, string name)
        {
            string sourcePath = Constant.SelFolderPath;

            Constant.CompanyPath = Path.Combine(sourcePath, companyName);
            // Every company in the folder shares this one CommonOrder file.
            Constant.OrderPath = Path.Combine(sourcePath, "CommonOrder" + Constant.FlExt);
            Constant.CurrentCompany = name.Contains("(") ? name.Substring(0, name.LastIndexOf("(")) : name;
            
            await Navigation.PushAsync(new CompanyMenuPage()
            {
                Title = name
            });
        }
        /// <summary>
        /// Blocks on the confirmation dialog, then asks the server to delete the company and shows
        /// its reply either way. It then runs a full non-member sync to reload the list. Any
        /// exception shows a retry message.
        /// </summary>
        async Task DeleteCompany(string companyName)
        {
            try
            {
                var yesno = _messageService.ShowAsync("Are you sure?", true).Result;
                if (!yesno)
                    return;

                var apiResponse = await apiRequest.GetAsync(ApiMethod.DeleteUrl(companyName));

                if (apiResponse.Key)
                {
                    await _messageService.ShowAsync(apiResponse.Value.Message);
                }
                else
                {
                    await _messageService.ShowAsync(apiResponse.Value.Error);
                }

                await SyncCompany();
            }
            catch (Exception)
            {
                await _messageService.ShowAsync("Please try again...");
            }
        }
        #endregion

        #region partialMethod
        /// <summary>
        /// Sets the year label, e.g. 23 - 24, and lists only companies of selectedFasYear;
        /// FilterCompanyList must already be set by RefreshJson.
        /// </summary>
        public void FilterJSon()
        {
            FasYearName = $"{selectedFasYear} - {selectedFasYear + 1}";

            LVItemSource = Constant.FilterCompanyList.Where(t => t.FAsYear == selectedFasYear).ToList();
        }
        /// <summary>
        /// A failed version check opens Constant.App_Url and skips the status request. Otherwise
        /// Data is parsed as a date and shown as dd/MM/yy hh:mm tt, and a failed request shows
        /// ----.
        /// </summary>
        public async void LastUploadStatus()
        {
            if (!FunAction.CheckInternet())
                return;

            var apiResponse = await apiRequest.GetAsync(ApiMethod.CheckAppVersionUrl());
            if (!apiResponse.Key)
            {
                await Launcher.OpenAsync(new Uri(Constant.App_Url));
                return;
            }

            // Call API Endpoint Service
            var response = await apiRequest.GetAsync(ApiMethod.LastSyncUrl());

            if (response.Key)
            {
                UploadSyncStatus = DateTime.Parse(response.Value.Data.ToString()).ToString("dd/MM/yy hh:mm tt");
            }
            else
            {
                UploadSyncStatus = "----";
            }
        }
        /// <summary>
        /// For a member, a failed active check deletes the files in the selected folder, so the
        /// next RefreshJson finds no companies, then shows the server's error.
        /// </summary>
        public async void checkMemberActive()
        {
            if (Constant.IsMember && FunAction.CheckInternet())
            {
                var memberChk = await apiRequest.GetAsync(ApiMethod.CheckActiveMemberUrl(Constant.UniqueName));

                if (memberChk.Key == false)
                {
                    string sourcePath = Constant.SelFolderPath;

                    if (Directory.Exists(sourcePath))
                    {
                        foreach (string file in Directory.GetFiles(sourcePath))
                        {
                            File.Delete(file);
                        }
                    }
                    await _messageService.ShowAsync(memberChk.Value.Error);
                }
            }
        }
        /// <summary>
        /// Stores the status code from Data as the client subscription, which both sync paths test
        /// for expiry. The notice shows only with a non-empty message, on a fixed hex color for
        /// success and red for failure. Data must hold a boxed long for the cast.
        /// </summary>
        public async void GetClientStatus()
        {
            if (FunAction.CheckInternet())
            {
                // Call API Endpoint Service
                var response = await apiRequest.GetAsync(ApiMethod.GetClientStatusUrl());

                if (response.Value.Data != null)
                {
                    Constant.clientSubscription = (Constant.ClientStatus)((long)response.Value.Data);

                    if (string.IsNullOrWhiteSpace(response.Value.Message))
                        IsnoticeVisible = false;
                    else
                    {
                        IsnoticeVisible = true;
                        if (response.Key == true)
                        {
                            NoticeBg = Color.FromHex("#4CBB17");
                        }
                        else
                            NoticeBg = Color.Red;
                        NoticeText = response.Value.Message;
                    }
                }
            }
        }
        #endregion
    }
}
