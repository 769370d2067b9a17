/*
 * Lets the user keep several client IDs on the device and sign in as any of them. The IDs are
 * stored as comma-separated strings through Constant.GetProperties and
 * Constant.AddUpdateProperties. LoadSoftList rebuilds the list view from those strings, and
 * BtnAdd_Clicked and Delete_Clicked rewrite the strings and then call it again to refresh the
 * rows. The isAdmin flag picks between two flows. Admins keep a password per client ID in a second
 * string aligned by index and log in with it. Members keep only IDs and join by posting the ID
 * with the device's unique name. A successful login or join replaces the application's main page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolriTor.Models;
using SolriTor.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;

namespace SolriTor.Views.UtilityPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiClientIdPage : ContentPage
    {
        /// <summary>
        /// Shared by every handler for its GET and POST calls; each handler reads the returned
        /// pair's Key as success and its Value for Data, Message or Error.
        /// </summary>
        private ApiCall apiRequest = new ApiCall();
        /// <summary>
        /// Backing list for LstCId; LoadSoftList clears and refills this same instance, so the rows
        /// mirror the stored csvClids string.
        /// </summary>
        List<ClientIdModel> lstClientIds = new List<ClientIdModel>();
        /// <summary>
        /// Read once when the page is created. Every branch below (loading, popups, tap and delete)
        /// keys off this copy rather than rereading Constant.IsMember.
        /// </summary>
        bool isAdmin = !Constant.IsMember;
        public MultiClientIdPage()
        {
            // Must run first so the named controls exist before their image sources are assigned
            // below.
            InitializeComponent();
            btnAdd.Source = Constant.BtnAddImg;
            ClientIcon.Source = userIcon.Source = Constant.UserImg;
            PhoneIcon.Source = Constant.CallImg;
            userIcon1.Source =  Constant.UserImg;
            lockIcon.Source = Constant.LockImg;
            EyeIcon.Source = Constant.EyeImg;
            Title = "Select Client ID";
            LoadSoftList();
            // Forces client IDs typed into the admin entry and the member entry to upper case.
            // Assigning Text inside its own handler raises the event again, but the second pass
            // sets an equal value, so it stops there.
            ClientEntry.TextChanged += (sender, args) =>
            {
                ((Entry)sender).Text = ((Entry)sender).Text.ToUpper();
            };
            clientId.TextChanged += (sender, args) =>
            {
                ((Entry)sender).Text = ((Entry)sender).Text.ToUpper();
            };
        }

        /// <summary>
        /// LoadSoftList
        /// </summary>
        public void LoadSoftList()
        {
            // Admin branch: csvClids and csvPassword are parallel comma lists, so the i-th
            // password belongs to the i-th ID. Each password is URI-unescaped because
            // BtnAdd_Clicked escapes it before joining. Example: "AB,CD" with "p%2C1" gives AB
            // with "p,1" and CD with "", since there is no second password entry.
            if (isAdmin)
            {
                var csvClids = Constant.GetProperties(Constant.csvClids);
                var csvPassword = Constant.GetProperties(Constant.csvPassword);
                // Nulling ItemsSource before reassigning the same list makes the list view read it
                // again; setting the identical reference would not register as a change.
                lstClientIds.Clear();
                LstCId.ItemsSource = null;
                // When no IDs are stored, ItemsSource stays null and the list shows empty.
                if (!string.IsNullOrWhiteSpace(csvClids))
                {
                    string[] clientIds = csvClids.Split(',');
                    string[] passwords = csvPassword.Split(',');
                    for (int i = 0; i < clientIds.Count(); i++)
                    {
                        // The bounds check covers a password string with fewer entries than the ID
                        // string; those rows get an empty password, which Item_ItemTapped answers
                        // with the re-add prompt.
                        lstClientIds.Add(new ClientIdModel() { ClientId = clientIds[i], csvPassword = i < passwords.Length ? Uri.UnescapeDataString(passwords[i]) : "" });
                    }
                    LstCId.ItemsSource = lstClientIds;
                }
            }
            else
            {
                // Member branch: rows carry only the client ID with an empty password, since the
                // member tap flow joins by ID and device name instead of logging in with a
                // password.
                var csvClids = Constant.GetProperties(Constant.csvClids);
                var csvPassword = Constant.GetProperties(Constant.csvPassword);
                lstClientIds.Clear();
                LstCId.ItemsSource = null;
                if (!string.IsNullOrWhiteSpace(csvClids))
                {
                    string[] clientIds = csvClids.Split(',');
                    for (int i = 0; i < clientIds.Count(); i++)
                    {
                        lstClientIds.Add(new ClientIdModel() { ClientId = clientIds[i], csvPassword = "" });
                    }
                    LstCId.ItemsSource = lstClientIds;
                }
            }
        }
        /// <summary>
        /// BtnMemberAdd_Clicked
        /// </summary>
        async void BtnMemberAdd_Clicked(object sender, EventArgs e)
        {
            // Shows the spinner and hides the login button for the call; each early exit below
            // restores both before returning.
            loginIndicator.IsRunning = loginIndicator.IsVisible = true;
            btnLogin.IsVisible = btnLogin.IsEnabled = false;
            // The trims only serve the blank check; the untrimmed text is what gets sent.
            if (string.IsNullOrWhiteSpace(ClientEntry.Text?.Trim()) || string.IsNullOrWhiteSpace(PasswordEntry.Text?.Trim()))
            {
                await DisplayAlert("Opps...", "Please enter ClientId and Password", "Ok");
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnLogin.IsVisible = btnLogin.IsEnabled = true;
                return;
            }
            else
            {
                // Connectivity is checked after the fields, so blank fields are reported even when
                // offline.
                if (!FunAction.CheckInternet())
                {
                    await DisplayAlert("Error", "No Internet Connection", "Ok");
                    loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                    btnLogin.IsVisible = btnLogin.IsEnabled = true;
                    return;
                }
                // The client ID is already upper case from its TextChanged handler; the password
                // is upper-cased here, so any casing the user types is sent the same way.
                var _response = await apiRequest.GetAsync(ApiMethod.LoginUrl(ClientEntry.Text, PasswordEntry.Text.ToUpper()));
                try
                {
                    // Key false is a failed call and shows Error; Key true with empty Data counts
                    // as a rejected login and shows Message instead.
                    if (_response.Key)
                    {
                        if (_response.Value.Data != null && !string.IsNullOrWhiteSpace(_response.Value.Data.ToString()))
                        {
                            // Appends the entered ID to the stored csvClids list and records the
                            // first comma-separated entry of Data as SelectedFolder; for example,
                            // Data "F1,F2" stores "F1". The list view is not reloaded here.
                            var csvClids = Constant.GetProperties(Constant.csvClids).Split(',').ToList();
                            csvClids.Add(ClientEntry.Text);
                            Constant.AddUpdateProperties(Constant.csvClids, string.Join(",", csvClids));

                            var arrlist = _response.Value.Data.ToString().Split(',');
                            Constant.AddUpdateProperties(Constant.SelectedFolder, arrlist[0]);
                        }
                        else
                        {
                            await DisplayAlert("Error", _response.Value.Message, "Ok");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Error", _response.Value.Error, "Ok");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
            }

            // Reached after success, a reported error or a caught exception, so the button comes
            // back in each of those cases.
            loginIndicator.IsRunning = loginIndicator.IsVisible = false;
            btnLogin.IsVisible = btnLogin.IsEnabled = true;
        }

        /// <summary>
        /// Admin add flow: verifies the ID and password with the login call. Only on success does
        /// it append the ID to csvClids and the escaped password to csvPassword at the same
        /// position, keeping both aligned for LoadSoftList and Delete_Clicked.
        /// </summary>
        async void BtnAdd_Clicked(object sender, EventArgs e)
        {
            loginIndicator.IsRunning = loginIndicator.IsVisible = true;
            btnLogin.IsVisible = btnLogin.IsEnabled = false;

            if (string.IsNullOrWhiteSpace(ClientEntry.Text?.Trim()) || string.IsNullOrWhiteSpace(PasswordEntry.Text?.Trim()))
            {
                await DisplayAlert("Opps...", "Please enter ClientId and Password", "Ok");
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnLogin.IsVisible = btnLogin.IsEnabled = true;
                return;
            }
            else
            {
                if (!FunAction.CheckInternet())
                {
                    await DisplayAlert("Error", "No Internet Connection", "Ok");
                    loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                    btnLogin.IsVisible = btnLogin.IsEnabled = true;
                    return;
                }
                var _response = await apiRequest.GetAsync(ApiMethod.LoginUrl(ClientEntry.Text, PasswordEntry.Text.ToUpper()));
                try
                {
                    if (_response.Key)
                    {
                        if (_response.Value.Data != null && !string.IsNullOrWhiteSpace(_response.Value.Data.ToString()))
                        {
                            // Empty stored strings are not split, since splitting "" yields one
                            // empty element and would add a blank row ahead of the new ID.
                            var csvClids = Constant.GetProperties(Constant.csvClids);
                            var savedcsv = new List<string>();
                            var lstsavedcsv = new List<string>();
                            if (!string.IsNullOrEmpty(csvClids))
                            {
                                savedcsv = csvClids.Split(',').ToList();
                            }
                            savedcsv.Add(ClientEntry.Text);
                            Constant.AddUpdateProperties(Constant.csvClids, string.Join(",", savedcsv));
                            var csvPassword = Constant.GetProperties(Constant.csvPassword);
                            if (!string.IsNullOrEmpty(csvPassword))
                            {
                                lstsavedcsv = csvPassword.Split(',').ToList();
                            }
                            // Escaping turns a comma in the password into %2C, so the joined
                            // string still splits into one entry per ID; LoadSoftList reverses it.
                            // Example: "a,b" is stored as "a%2Cb".
                            lstsavedcsv.Add(Uri.EscapeDataString(PasswordEntry.Text));
                            Constant.AddUpdateProperties(Constant.csvPassword, string.Join(",", lstsavedcsv));
                        }
                        else
                        {
                            await DisplayAlert("Error", _response.Value.Message, "Ok");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Error", _response.Value.Error, "Ok");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
            }
            // Unlike the validation and no-internet exits, this path closes the popup and reloads
            // the list whether the login succeeded or not.
            loginIndicator.IsRunning = loginIndicator.IsVisible = false;
            btnLogin.IsVisible = btnLogin.IsEnabled = true;
            addPopupView.IsVisible = false;
            LoadSoftList();
        }


        /// <summary>
        /// Member join flow: checks connectivity, then the app version, then the form, and posts a
        /// join with the device's unique name. On success it appends the ID to csvClids, saves it
        /// as the current client ID with the device name, and switches to MainPage.
        /// </summary>
        async void BtnMemberSend_Clicked(object sender, EventArgs e)
        {
            loginIndicator.IsRunning = loginIndicator.IsVisible = true;
            btnSent.IsVisible = btnSent.IsEnabled = false;
            if (!FunAction.CheckInternet())
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            // A failed version check opens Constant.App_Url through the system launcher and stops,
            // before the form is validated.
            var _res = await apiRequest.GetAsync(ApiMethod.CheckAppVersionUrl());
            if (!_res.Key)
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                await Launcher.OpenAsync(new Uri(Constant.App_Url));
                return;
            }
            // All three member fields must be non-blank; an offline user or a failed version check
            // is reported before this.
            if (string.IsNullOrWhiteSpace(clientId.Text) || string.IsNullOrWhiteSpace(userName.Text) || string.IsNullOrWhiteSpace(phoneNo.Text))
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                await DisplayAlert("Error", "Please fill all the details", "Ok");
                return;
            }
            // The same value is posted in the model and, on success, saved under IMEINO.
            var imeiNumber = Constant.UniqueName;
            var _model = new MemberModel
            {
                ClientId = clientId.Text,
                UserName = userName.Text,
                PhoneNo = phoneNo.Text,
                IMEINumber = imeiNumber,
            };

            var _response = await apiRequest.PostAsync(ApiMethod.JoinUrl, _model);
            try
            {
                if (_response.Key)
                {
                    var csvClids = Constant.GetProperties(Constant.csvClids);
                    var csv = new List<string>();
                    if (!string.IsNullOrEmpty(csvClids))
                    {
                        csv = csvClids.Split(',').ToList();
                    }
                    csv.Add(clientId.Text);
                    Constant.AddUpdateProperties(Constant.csvClids, string.Join(",", csv));
                    Constant.AddUpdateProperties(Constant.strClientId, clientId.Text);
                    Constant.AddUpdateProperties(Constant.IMEINO, imeiNumber);
                    // Replacing MainPage discards this page, so the indicator reset that follows
                    // only matters on the failure paths.
                    Application.Current.MainPage = new MainPage();
                }
                else
                {
                    // Value may be null on a failed post, hence the null-conditional read of
                    // Error.
                    await DisplayAlert("Error", _response.Value?.Error, "Ok");
                }
            }
            catch (Exception ex)
            {
                loginIndicator.IsRunning = loginIndicator.IsVisible = false;
                btnSent.IsVisible = btnSent.IsEnabled = true;
                await DisplayAlert("Error", ex.Message, "Ok");
            }
            loginIndicator.IsRunning = loginIndicator.IsVisible = false;
            btnSent.IsVisible = btnSent.IsEnabled = true;
        }
        /// <summary>
        /// Tapping a row signs in as that client ID. Admins log in with the stored password and
        /// save strClientId, lstSoftPaths and SelectedFolder. Members re-join with the ID, then
        /// fetch the soft paths and save SelectedFolder, strClientId and IMEINO. Both switch to
        /// MainPage on success.
        /// </summary>
        async void Item_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            var selected = e.Item as ClientIdModel;
            if (isAdmin)
            {
                // A row without a stored password cannot log in, so the user is asked to add the
                // ID again.
                if (string.IsNullOrEmpty(selected.ClientId) || string.IsNullOrEmpty(selected.csvPassword))
                {
                    await DisplayAlert("Error", "Please add this Client Id again.", "Ok");
                    return;
                }
                // Uses ActivityIndi, separate from the popups' loginIndicator; it is switched off
                // on each outcome inside the try below.
                ActivatorProcess(true);
                var _response = await apiRequest.GetAsync(ApiMethod.LoginUrl(selected.ClientId, selected.csvPassword.ToUpper()));
                try
                {
                    if (_response.Key)
                    {
                        if (_response.Value.Data != null && !string.IsNullOrWhiteSpace(_response.Value.Data.ToString()))
                        {
                            Constant.AddUpdateProperties(Constant.strClientId, selected.ClientId);
                            // The full comma list from Data is kept in lstSoftPaths, and its first
                            // entry becomes SelectedFolder; e.g. "F1,F2" stores both and selects
                            // F1.
                            Constant.AddUpdateProperties(Constant.lstSoftPaths, _response.Value.Data.ToString());
                            var arrlist = _response.Value.Data.ToString().Split(',');
                            Constant.AddUpdateProperties(Constant.SelectedFolder, arrlist[0]);
                            Application.Current.MainPage = new MainPage();
                        }
                        else
                        {
                            await DisplayAlert("Error", _response.Value.Message, "Ok");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Error", _response.Value.Error, "Ok");
                    }
                    ActivatorProcess(false);
                }
                catch (Exception ex)
                {
                    ActivatorProcess(false);
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(selected.ClientId))
                {
                    await DisplayAlert("Error", "Please add this Client Id again.", "Ok");
                    return;
                }
                ActivatorProcess(true);
                var imeiNumber = Constant.UniqueName;
                // UserName and PhoneNo come from the member popup's entries as they stand at tap
                // time, since a row stores only the ID.
                var _model = new MemberModel
                {
                    ClientId = selected.ClientId,
                    UserName = userName.Text,
                    PhoneNo = phoneNo.Text,
                    IMEINumber = imeiNumber,
                };
                var _response = await apiRequest.PostAsync(ApiMethod.JoinUrl, _model);
                // Saved before the join result is checked, so it is updated whether or not the
                // join succeeds.
                Constant.AddUpdateProperties(Constant.strClientId, selected.ClientId);
                try
                {
                    if (_response.Key)
                    {
                        var result = "";
                        _response = await apiRequest.GetAsync(ApiMethod.GetSoftPathsUrl());
                        if (_response.Key)
                        {
                            // Only the first comma-separated path from Data is used and stored as
                            // SelectedFolder.
                            result = _response.Value.Data.ToString().Split(',')[0];
                            Constant.AddUpdateProperties(Constant.SelectedFolder, result);
                            Constant.AddUpdateProperties(Constant.SelFolderPath, Constant.SelFolderPath + "\\" + result);
                        }
                        else
                        {
                            // A failed path lookup stops here even though the join already
                            // succeeded, leaving the main page unchanged.
                            await DisplayAlert("Error", _response.Value.Error, "Ok");
                            ActivatorProcess(false);
                            return;
                        }
                        
                        Constant.AddUpdateProperties(Constant.strClientId, selected.ClientId);
                        Constant.AddUpdateProperties(Constant.IMEINO, imeiNumber);
                        Application.Current.MainPage = new MainPage();
                    }
                    else
                    {
                        await DisplayAlert("Error", _response.Value?.Error, "Ok");
                    }
                    ActivatorProcess(false);
                }
                catch (Exception ex)
                {
                    ActivatorProcess(false);
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                
            }
        }
        

        /// <summary>
        /// Opens the admin add popup or the member join popup depending on isAdmin;
        /// BtnCancel_Clicked hides the matching one.
        /// </summary>
        void BtnFloatAdd_Clicked(object sender, EventArgs e)
        {

            if (isAdmin)
            {
                addPopupView.IsVisible = true;
            }
            else
            {
                addMemberPopupView.IsVisible = true;
            }
        }

        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            if (isAdmin)
            {
                addPopupView.IsVisible = false;
            }
            else
            {
                addMemberPopupView.IsVisible = false;
            }
        }
        /// <summary>
        /// After confirmation, finds the row's client ID through the name scope of the first child
        /// in the tapped button's parent layout. It removes that ID from csvClids and, for admins,
        /// the password at the same index, then reloads the list.
        /// </summary>
        async void Delete_Clicked(object sender, EventArgs e)
        {

            if (await DisplayAlert("Question?", "Do you want to Delete?", "Yes", "No"))
            {
                var lbl = (Label)((StackLayout)((Button)sender).Parent).Children.Select(t => t.FindByName("Clid")).FirstOrDefault();
                if (isAdmin)
                {
                    var clientIdList = Constant.GetProperties(Constant.csvClids).Split(',').ToList();
                    var passArr = Constant.GetProperties(Constant.csvPassword).Split(',').ToList();
                    // IndexOf finds only the first match, so with a duplicated ID only its first
                    // occurrence and the password at that position are removed. The count check
                    // covers a password list shorter than the ID list.
                    var index = clientIdList.IndexOf(lbl.Text);
                    if (index >= 0)
                    {
                        clientIdList.RemoveAt(index);
                        if (index < passArr.Count)
                            passArr.RemoveAt(index);
                    }
                    // Both strings are rewritten even when the ID was not found, which joins them
                    // back unchanged.
                    Constant.AddUpdateProperties(Constant.csvClids, string.Join(",", clientIdList));
                    Constant.AddUpdateProperties(Constant.csvPassword, string.Join(",", passArr));
                }
                else
                {
                    var memArr = Constant.GetProperties(Constant.csvClids).Split(',').ToList();
                    var index = memArr.IndexOf(lbl.Text);
                    if (index >= 0)
                    {
                        memArr.RemoveAt(index);
                        Constant.AddUpdateProperties(Constant.csvClids, string.Join(",", memArr));
                    }
                }

                LoadSoftList();
            }
        }
        /// <summary>
        /// ShowPass
        /// </summary>
        public void ShowPass(object sender, System.EventArgs args)
        {
            // Toggles masking on the admin password entry and swaps the icon to match: the closed
            // eye while masked, the open eye while the text is shown.
            PasswordEntry.IsPassword = !PasswordEntry.IsPassword;
            if (PasswordEntry.IsPassword)
            {
                EyeIcon.Source = Constant.EyeImg;               
            }
            else
            {
                EyeIcon.Source = Constant.EyeOpenImg;
            }
        }
        /// <summary>
        /// Shows and runs, or hides and stops, the indicator used by Item_ItemTapped.
        /// </summary>
        public void ActivatorProcess(bool switchbtn)
        {
            ActivityIndi.IsVisible = switchbtn;
            ActivityIndi.IsRunning = switchbtn;
        }
    }
}
