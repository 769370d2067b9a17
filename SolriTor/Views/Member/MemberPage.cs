/*
 * Lists the client's members and lets an operator activate, deactivate or delete one, and edit the
 * companies and menus that member may use for the software given by
 * Constant.GetProperties(Constant.SelectedFolder). Each server action checks connectivity, shows
 * the spinner through ActivatorProcess around the ApiCall request, then shows the reply's Message
 * or Error; activate, deactivate and delete then reload through GetListMember. Opening a company
 * or menu popup sets selectedMember and fills listCompany or listMenues, which the matching save
 * handler reads, so a popup must open before its save runs. The member and admin company popups
 * share listCompany, holding whichever was filled last.
 */
using SolriTor.Models;
using SolriTor.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberPage : ContentPage
    {
        /// <summary>
        /// Number of members whose IsActive is true, recomputed on each successful load.
        /// </summary>
        int intCount = 0;
        /// <summary>
        /// Rows of the company popup currently open, rebuilt by both btnLstMemberCompanies_Clicked
        /// and AdminComp_Clicked.
        /// </summary>
        List<ChooseCompany> listCompany;
        IEnumerable<ChooseMenues> listMenues;
        List<MemberModel> members = null;
        /// <summary>
        /// Member whose company or menu popup was opened last; Save_Clicked and
        /// SaveAccessList_Clicked write into it and post it.
        /// </summary>
        MemberModel selectedMember;
        /// <summary>
        /// These flags turn true once the matching popup list has been built, so the check-all
        /// handlers ignore checkbox changes that arrive before then.
        /// </summary>
        bool islstCompLoaded = false;
        bool isAdmnComplstLoaded = false;
        bool isPrmsnLoaded = false;
        ApiCall apiRequest = new ApiCall();
        public MemberPage()
        {
            InitializeComponent();
            Title = "Member Request";
        }

        /// <summary>
        /// Reloads members every time the page appears, finishing the load before the base handler
        /// runs.
        /// </summary>
        protected override async void OnAppearing()
        {
            await GetListMember();
            base.OnAppearing();
        }

        /// <summary>
        /// Activates by unique id with no internet check and no list reload afterwards, unlike
        /// btnActive_Clicked.
        /// </summary>
        public async void ActiveMemberEvent(string imeiNumber)
        {
            if (string.IsNullOrWhiteSpace(imeiNumber))
            {
                await DisplayAlert("Error", "unique id not found", "Ok");
                return;
            }
            ActivatorProcess(true);
            var res = await apiRequest.GetAsync(ApiMethod.IsActiveMemberUrl(imeiNumber));
            ActivatorProcess(false);
            if (res.Key)
                await DisplayAlert("Alert", res.Value?.Message, "Ok");
            else
                await DisplayAlert("Alert", res.Value?.Error, "Ok");
        }

        public async void btnActive_Clicked(object sender, EventArgs e)
        {
            // The row's binding context is the MemberModel shown in that row, so the button
            // identifies its member.
            var senderButton = (Button)sender;
            var selectedMember = (MemberModel)senderButton.BindingContext;
            var imeiNumber = selectedMember.IMEINumber;
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }

            if (string.IsNullOrWhiteSpace(imeiNumber))
            {
                await DisplayAlert("Error", "unique id not found", "Ok");
                return;
            }
            ActivatorProcess(true);
            var res = await apiRequest.GetAsync(ApiMethod.IsActiveMemberUrl(imeiNumber));
            ActivatorProcess(false);
            if (res.Key)
            {
                await DisplayAlert("Alert", res.Value?.Message, "Ok");
                // Reloads only on success so the row shows the new active state.
                await GetListMember();
            }
            else
                await DisplayAlert("Alert", res.Value?.Error, "Ok");

        }

        public async void btnInActive_Clicked(object sender, EventArgs e)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }

            var senderButton = (Button)sender;
            var selectedMember = (MemberModel)senderButton.BindingContext;
            var imeiNumber = selectedMember.IMEINumber;
            if (string.IsNullOrWhiteSpace(imeiNumber))
            {
                await DisplayAlert("Error", "unique id not found", "Ok");
                return;
            }
            ActivatorProcess(true);
            var res = await apiRequest.GetAsync(ApiMethod.IsInActiveMemberUrl(imeiNumber));
            ActivatorProcess(false);
            if (res.Key)
            {
                await DisplayAlert("Alert", res.Value?.Message, "Ok");
                await GetListMember();
            }
            else
                await DisplayAlert("Alert", res.Value?.Error, "Ok");

        }

        /// <summary>
        /// Shows the spinner before the connectivity check, so it also covers the no-internet alert
        /// and hides again at the end on every path.
        /// </summary>
        private async Task GetListMember()
        {
            ActivatorProcess(true);
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
            }
            else
            {
                // Clears the list first so stale rows are not shown while the request runs or if
                // it fails.
                lstMember.ItemsSource = null;
                var res = await apiRequest.GetAsync(ApiMethod.MemberByClientUrl());
                if (res.Key)
                {
                    // Data is written back to JSON and read as a member list, turning whatever
                    // object the reply holds into typed models; a null result becomes an empty
                    // list.
                    members = JsonConvert.DeserializeObject<List<MemberModel>>(JsonConvert.SerializeObject(res.Value?.Data)) ?? new List<MemberModel>();
                    intCount = members.Where(t => t.IsActive).Count();
                    lstMember.ItemsSource = members;
                }
                else
                    await DisplayAlert("Alert", res.Value?.Error, "Ok");
            }
            ActivatorProcess(false);
        }

        public void ActivatorProcess(bool status)
        {
            ActivityIndi.IsVisible = status;
            ActivityIndi.IsRunning = status;
        }

        private void btnLstMemberCompanies_Clicked(object sender, EventArgs e)
        {
            var senderButton = (Button)sender;
            selectedMember = (MemberModel)senderButton.BindingContext;
            if (selectedMember != null && !string.IsNullOrWhiteSpace(selectedMember.IMEINumber))
            {
                // CompanyName holds a JSON list of AccessCompanyModel, one entry per software with
                // its company names; an empty string gives an empty list.
                var cmpLst = string.IsNullOrEmpty(selectedMember.CompanyName) ? new List<AccessCompanyModel>() : JsonConvert.DeserializeObject<List<AccessCompanyModel>>(selectedMember.CompanyName);
                var comp = string.Empty;
                if (cmpLst != null && cmpLst.Count > 0)
                {
                    // Keeps only the entries for the current software and joins their companies,
                    // e.g. entries A:[X,Y] and B:[Z] with current software A give "X,Y".
                    comp = string.Join(",", cmpLst.Where(t => t.Software == Constant.GetProperties(Constant.SelectedFolder)).SelectMany(t => t.Companys));
                }

                // Splits the joined text back into names, e.g. "X,Y" gives X and Y, which decide
                // the ticks below.
                string[] listOfMemberCompany = !string.IsNullOrWhiteSpace(selectedMember.CompanyName) ? comp.Split(',') : new string[] { };
                listCompany = new List<ChooseCompany>();
                // One row per known company, ticked when the member already has that name, so
                // unknown stored names are dropped.
                Constant.CompanyList.ForEach(t =>
                {
                    listCompany.Add(new ChooseCompany()
                    {
                        CompanyName = t.Name,
                        IsChecked = listOfMemberCompany.Contains(t.Name)
                    });
                });
                lstCompany.ItemsSource = listCompany;
                popupView.IsVisible = true;
                islstCompLoaded = true;
            }
        }

        private void btnOpenAccessList_CLicked(object sender, EventArgs e)
        {
            var senderButton = (Button)sender;
            selectedMember = (MemberModel)senderButton.BindingContext;
            string accessMenu = string.Empty;
            if (selectedMember != null && !string.IsNullOrWhiteSpace(selectedMember.IMEINumber))
            {
                // AccessMenues holds a JSON list of AccessMenuModel, one entry per software with
                // its menu names.
                var accessMenues = string.IsNullOrEmpty(selectedMember.AccessMenues) ? new List<AccessMenuModel>() : JsonConvert.DeserializeObject<List<AccessMenuModel>>(selectedMember.AccessMenues);
                if (accessMenues != null && accessMenues.Count > 0)
                {
                    accessMenu = string.Join(",", accessMenues.Where(t => t.Software == Constant.GetProperties(Constant.SelectedFolder)).SelectMany(t => t.Menus));

                }
                // Only a non-blank joined string is split, so a member with no menus for this
                // software gets no ticked menus.
                string[] lstMenu = !string.IsNullOrWhiteSpace(accessMenu) ? accessMenu.Split(',') : new string[] { };
                listMenues = Constant.GetMenuList(lstMenu);
                lstMenues.ItemsSource = listMenues;
                AccessListpopupView.IsVisible = true;
                isPrmsnLoaded = true;
            }
        }

        /// <summary>
        /// Hides both company popups because this handler serves the member and the admin popup
        /// alike.
        /// </summary>
        void Close_Clicked(object sender, System.EventArgs e)
        {
            popupView.IsVisible = false;
            adminPopupView.IsVisible = false;
        }

        void MenuClose_Clicked(object sender, System.EventArgs e)
        {
            AccessListpopupView.IsVisible = false;
        }

        async void Save_Clicked(object sender, System.EventArgs e)
        {
            // Unlike the menu save, an empty selection is allowed and posts an empty company list.
            var selectedList = listCompany.Where(t => t.IsChecked).ToList();
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }

            ActivatorProcess(true);
            popupView.IsVisible = false;


            AccessCompanyModel softComModel = new AccessCompanyModel()
            {
                Software = Constant.GetProperties(Constant.SelectedFolder),
                Companys = selectedList.Select(t => t.CompanyName).ToList()
            };
            // The posted member carries one AccessCompanyModel object for the current software,
            // not a list.
            selectedMember.CompanyName = JsonConvert.SerializeObject(softComModel);

            MemberMaster membermaster = (MemberMaster)selectedMember;
            var res = await apiRequest.PostAsync(ApiMethod.SaveMemberCompanyUrl, membermaster);

            // After the post, CompanyName is rewrapped as a one-item list so
            // btnLstMemberCompanies_Clicked can read it again; this runs whether or not the save
            // succeeded, and any other software's entries are not kept locally.
            selectedMember.CompanyName = JsonConvert.SerializeObject(new List<AccessCompanyModel>() { softComModel });

            ActivatorProcess(false);
            if (res.Key)
                await DisplayAlert("Alert", res.Value?.Message, "Ok");
            else
                await DisplayAlert("Alert", res.Value?.Error, "Ok");
        popupView.IsVisible = false;
        }

        async void SaveAccessList_Clicked(object sender, System.EventArgs e)
        {
            // Refuses an empty selection before any network check.
            var selectedList = listMenues.Where(t => t.IsChecked).ToList();
            if (selectedList == null || (selectedList != null && selectedList.Count == 0))
            {
                await DisplayAlert("Error", "No rights selected", "Ok");
                return;
            }
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            ActivatorProcess(true);
            AccessListpopupView.IsVisible = false;
            AccessMenuModel softMenuModel = new AccessMenuModel
            {
                Software = Constant.GetProperties(Constant.SelectedFolder),
                Menus = selectedList.Select(t => t.MenuName).ToList()
            };
            // As in Save_Clicked, a single AccessMenuModel for the current software is posted.
            selectedMember.AccessMenues = JsonConvert.SerializeObject(softMenuModel);
            MemberMaster membermaster = (MemberMaster)selectedMember;
            var res = await apiRequest.PostAsync(ApiMethod.SaveAccessMenuesUrl, membermaster);
            // Rewrapped as a one-item list so btnOpenAccessList_CLicked can read it again; runs
            // whether or not the save succeeded.
            selectedMember.AccessMenues = JsonConvert.SerializeObject(new List<AccessMenuModel>() { softMenuModel });
            ActivatorProcess(false);
            if (res.Key)
                await DisplayAlert("Alert", res.Value?.Message, "Ok");
            else
                await DisplayAlert("Alert", res.Value?.Error, "Ok");
            AccessListpopupView.IsVisible = false;

        }

        async void Delete_Clicked(object sender, System.EventArgs e)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            // Asks for confirmation only after connectivity is known.
            var res = await DisplayAlert("Question?", "Do you want to Delete?", "Yes", "No");
            if (res)
            {
                var btnSender = (Button)sender;
                var sLayout = (StackLayout)btnSender.Parent;
                // The client id and unique id are read from Entry controls named clientId and
                // imeiNumber, found through the first child of the button's parent layout, not
                // through a bound model.
                var txtClientId = (Entry)sLayout.Children.Select(t => t.FindByName("clientId")).FirstOrDefault();
                var imeiNumberEntry = (Entry)sLayout.Children.Select(t => t.FindByName("imeiNumber")).FirstOrDefault();
                var imeiNumber = imeiNumberEntry.Text;
                if (string.IsNullOrWhiteSpace(imeiNumber))
                {
                    await DisplayAlert("Error", "unique id not found", "Ok");
                    return;
                }
                ActivatorProcess(true);
                // Deletion needs both the client id and the unique id; only the unique id is
                // checked for blanks.
                var result = await apiRequest.GetAsync(ApiMethod.DeleteMemberUrl(txtClientId.Text, imeiNumber));
                ActivatorProcess(false);
                if (result.Key)
                {
                    await DisplayAlert("Alert", result.Value?.Message, "Ok");
                    await GetListMember();
                }
                else
                    await DisplayAlert("Alert", result.Value?.Error, "Ok");

            }
        }

        /// <summary>
        /// Builds the company rows from the stored comma-separated admin companies, e.g. "X,Y"
        /// ticks X and Y; nothing is fetched from the server.
        /// </summary>
        void AdminComp_Clicked(object sender, EventArgs e)
        {
            string adminComp = Constant.AdminCompnies;
            string[] listOfMemberCompany = !string.IsNullOrWhiteSpace(adminComp) ? adminComp.Split(',') : new string[] { };
            listCompany = new List<ChooseCompany>();
            Constant.CompanyList.ForEach(t =>
            {
                listCompany.Add(new ChooseCompany()
                {
                    CompanyName = t.Name,
                    IsChecked = listOfMemberCompany.Contains(t.Name)
                });
            });
            adminlstCompany.ItemsSource = listCompany;
            adminPopupView.IsVisible = true;
            isAdmnComplstLoaded = true;
        }

        async void adminSave_Clicked(object sender, EventArgs e)
        {
            // At least one company must be ticked.
            if (!listCompany.Any(t => t.IsChecked))
            {
                await DisplayAlert("Alert", "Select Compnies", "Ok");
                return;
            }
            var selectedList = listCompany.Where(t => t.IsChecked).ToList();
            string comp = string.Join(",", selectedList.Select(t => t.CompanyName).ToArray());
            // Saves the ticked names locally as one comma-joined string, e.g. X and Y become
            // "X,Y"; there is no server call.
            Constant.AddUpdateProperties(Constant.AdminComps, comp);
            await DisplayAlert("Alert", "Operation Success", "Ok");
            adminPopupView.IsVisible = false;
        }

        /// <summary>
        /// Sets every company row to the check-all box's state, once the admin list has been built.
        /// </summary>
        void CheckAdminCmpLstAll_CheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (listCompany != null && isAdmnComplstLoaded)
            {
                if ((sender as SolriTor.Controls.CheckBox).IsChecked)
                {
                    (listCompany)?.ForEach(t => { t.IsChecked = true; });
                }
                else
                {
                    (listCompany)?.ForEach(t => { t.IsChecked = false; });
                }
            }
        }
        /// <summary>
        /// Same as the admin handler but gated by the member company popup's flag; both act on the
        /// shared listCompany.
        /// </summary>
        void CheckAll_CheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (listCompany != null && islstCompLoaded)
            {
                if ((sender as SolriTor.Controls.CheckBox).IsChecked)
                {
                    (listCompany)?.ForEach(t => { t.IsChecked = true; });
                }
                else
                {
                    (listCompany)?.ForEach(t => { t.IsChecked = false; });
                }
            }
        }

        /// <summary>
        /// listMenues is cast to a List to use ForEach and sets every menu row to the check-all
        /// box's state.
        /// </summary>
        void CheckAllPrmsn_CheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (listMenues != null && isPrmsnLoaded)
            {
                if ((sender as SolriTor.Controls.CheckBox).IsChecked)
                {
                    ((List<ChooseMenues>)listMenues)?.ForEach(t => { t.IsChecked = true; });
                }
                else
                {
                    ((List<ChooseMenues>)listMenues)?.ForEach(t => { t.IsChecked = false; });
                }
            }
        }
    }
}
