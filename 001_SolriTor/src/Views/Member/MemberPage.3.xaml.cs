using SolriTor.AppModel;
using SolriTor.Controls;
using SolriTor.Controls.CompanyFile;
using SolriTor.Models;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTor.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberPage : ContentPage
    {
        public MemberPage()
        {
            InitializeComponent();
            // The selection handler is attached here in code rather than in the markup.
            lstMember.SelectionChanged += lstMember_SelectionChanged;
        }

        private async void lstMember_SelectionChanged(object sender, SelectionChangedEventArgs selectedItem)
        {
            // The handler opens the company popup only when there is a current selection, so
            // clearing the selection in code does not reopen it.
            if (selectedItem.PreviousSelection != null && lstMember.SelectedItem != null)
            {
                var component = lstMember.SelectedItem as MemberModel;
                adminlstCompany.ItemsSource = component.lstAccessCompany;
                popupView.IsVisible = true;
            }
        }
        async void btnSave_Clicked(object sender, System.EventArgs e)
        {           
            bool result = false;
            // With result false, the list always comes from the companies allocated to
            // MemberDataSource.Id, and clist[0] requires at least one company there.
            List<CompanyModel> clist = result ? CompanyDataSource.GetCompanyByAdminID(false) : CompanyDataSource.GetCompanyByAllocatedAdminID(MemberDataSource.Id);
            clist[0].styles = AutoCompanySetDefault.GetStyles(result);
            clist[0].StatusCode = 1;
            clist[0].buttonPressed = AutoCompanySetDefault.GetCommands(result);

            CompanyModel companyResult = await Singletons.instance.GetPopupSetingsWeb(clist[0]);
            await Shell.Current.Navigation.PushModalAsync(new MainPage());
        }

        void btnCancel_Clicked(object sender, System.EventArgs e)
        {
            popupView.IsVisible = false;
        }

        void Checkbox_CheckedChanged(object sender, System.EventArgs e)
        {
        }        

        void BtnEditYes_Clicked(object sender, System.EventArgs e)
        {
            popupView.IsVisible = false;
            ((List<MemberModel>)lstMember.ItemsSource).ForEach(s => {
                ((List<AccessCompanyModel>)adminlstCompany.ItemsSource).ForEach(c => s.lstAccessCompany.Where(cmp => cmp.CompanyName == c.CompanyName).Select(res=> { 
                    // Select is lazy, so the ToList below is what makes this assignment run for
                    // each company whose name matches.
                    res.CanEdit = c.CanEdit;
                    return res;
                } ).ToList());
            });

            // Set proper permissionFlag
            foreach (AccessCompanyModel model in adminlstCompany.ItemsSource)
            {
                // permissionFlag is a comma-separated list and its second field is forced to "1",
                // so "0,0,1" becomes "0,1,1". A flag with fewer than two fields makes temp[1]
                // throw.
                string[] temp = model.permissionFlag.Split(',');
                temp[1] = "1";
                model.permissionFlag = string.Join(",", temp);
            }

            MemberDataSource.UpdateUser(lstMember.SelectedItem as MemberModel);
        }

        void btnBackAccess_Clicked(object sender, EventArgs e)
        {
            AccessListpopupView.IsVisible = false;
        }

        void BtnAccessYes_Clicked(object sender, EventArgs e)
        {
            AccessListpopupView.IsVisible = false;
            ((List<MemberModel>)lstMember.ItemsSource).ForEach(s => {
                ((List<AccessCompanyModel>)adminlstCompany.ItemsSource).ForEach(c => s.lstAccessCompany.Where(cmp => cmp.CompanyName == c.CompanyName).Select(res => {
                    // As in the edit handler, ToList forces the lazy Select so that Uncheck is
                    // copied onto every company with a matching name.
                    res.Uncheck = c.Uncheck;
                    return res;
                }).ToList());
            });

            // Set proper permissionFlag
            foreach (AccessCompanyModel model in adminlstCompany.ItemsSource)
            {
                // AccessMenu follows the same comma layout, and its second field becomes "1", so
                // "1,0" becomes "1,1".
                string[] temp = model.AccessMenu.Split(',');
                temp[1] = "1";
                model.AccessMenu = string.Join(",", temp);
            }
            MemberDataSource.UpdateUser(lstMember.SelectedItem as MemberModel);
        }

        void PrmsnCheckAll_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        async void btnMasterAddMember_Clicked(object sender, System.EventArgs e)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            (Shell.Current as MainShell).lblHeaderCompany.IsVisible = true;
            (sender as Button).IsEnabled = false;
            // The button stays disabled while the modal page is pushed, which blocks a second tap
            // from opening another page.
            await Shell.Current.Navigation.PushModalAsync(new addMember());
            (sender as Button).IsEnabled = true;
        }
        async void btnEditOpen_Clicked(object sender, System.EventArgs e)
        {
            ActivityIndi.IsRunning = true;
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            if (lstMember.SelectedItem != null)
            {
                var component = lstMember.SelectedItem as MemberModel;
                string adminNo = MemberDataSource.AdminAllocatedAdminID(MemberDataSource.Id, component.Id);

                // A null result means no local allocation record was found, so the admin id is
                // taken from the web member list.
                if (adminNo == null)
                {
                    postModelStruct res = await Singletons.instance.memberList(MemberDataSource.Id, true);
                    adminNo = res.member.AdminId;
                }

                // An admin id of "0" rebuilds the access list from the stored companies allocated
                // to this member. Any other value reuses the list the member already holds.
                if (adminNo == "0")
                {
                    List<CompanyModel> clist = CompanyDataSource.GetCompanyByAllocatedAdminID(component.Id);
                    List<AccessCompanyModel> lstAccessCompany = new List<AccessCompanyModel>();
                    foreach (var item in clist)
                    {
                        // isSelected is true unless the second field of permissionFlag is "1", so
                        // a flag written by the edit handler comes back unselected when the list
                        // is rebuilt here.
                        string[] accessMenu = item.permissionFlag.Split(',');
                        lstAccessCompany.Add(new AccessCompanyModel
                        {
                            isSelected = (accessMenu[1] == "1") ? false : true,
                            AccessMenu = item.permissionFlag,
                            CanEdit = item.CanEdit,
                            CompanyName = item.FirmCompanyName,
                            Uncheck = item.Freez
                        });
                    }
                    // The rebuilt list is stored on the member as well, so the save handlers later
                    // write back the same objects the popup edits.
                    component.lstAccessCompany = lstAccessCompany;
                    adminlstCompany.ItemsSource = component.lstAccessCompany;
                }
                else
                    adminlstCompany.ItemsSource = component.lstAccessCompany;

                adminPopupView.IsVisible = true;
            }
            ActivityIndi.IsRunning = false;
        }
        async void btnEditCancel_Clicked(object sender, System.EventArgs e)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            adminPopupView.IsVisible = false;
        }
        async void btnBack_Tapped(object sender, System.EventArgs e)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            await Shell.Current.Navigation.PopModalAsync();
        }
        async void DeleteMemberEvent(String imeiNumber)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            // The prompt concatenates the selected member, so the text shown is whatever
            // MemberModel's ToString returns.
            if (await DisplayAlert("Confirmation", "Do You want to Delete member " + lstMember.SelectedItem, "Yes", "No"))
            {
                String msg = MemberDataSource.isvalidateUser(imeiNumber);
                // An empty message from isvalidateUser is the only case in which the delete goes
                // ahead. Any text is shown to the user as the reason.
                if (msg.Trim().Length == 0)
                {
                    postModelStruct obj = MemberDataSource.DeleteUser(imeiNumber);
                    await DisplayAlert("SuccessFull", obj.message, "Ok");
                    RefreshPage(obj);
                    // After a delete, the company list is fetched again and saved as the
                    // allocation for the signed-in owner, so the local store reflects the reduced
                    // membership.
                    List<ChooseCompany> all = await Singletons.instance.GetCompanyList();
                    companyDatabase database = await companyDatabase.Instance;
                    database.SaveCompanyAllocation(MemberDataSource.Id, all);
                }
                else
                    await DisplayAlert("Error", msg, "Ok");
            }
        }
        async void EditMemberEvent(String memberId)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            if (await DisplayAlert("Confirmation", "Do You want to Edit member " + lstMember.SelectedItem, "Yes", "No"))
            {
                postModelStruct obj = MemberDataSource.EditUser(memberId);
                await DisplayAlert("SuccessFull", obj.message, "Ok");
                RefreshPage(obj);
            }
        }

        async void ActiveMemberEvent(String imeiNumber)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            // A success value of "0" means the server refused the change, and the selected
            // member's list is left untouched.
            postModelStruct obj = MemberDataSource.ActivdeUser(imeiNumber);
            if (obj.success == "0")
            {
                await DisplayAlert("Invalid", obj.message, "Ok");
            }
            else
            {
                ((lstMember.SelectedItem as MemberModel).lstAccessCompany[(lstMember.SelectedItem as MemberModel).lstAccessCompany.FindIndex(i => i.Uncheck == "1")]).isSelected = true;
                // Clearing the selection means that picking the same member again raises
                // SelectionChanged once more. The handler ignores the change to null.
                lstMember.SelectedItem = null;
            }
        }

        async void memCheckAll_Checked(object sender, System.EventArgs e)
        {
            if (lstMember != null && lstMember.ItemsSource != null)
            {
                foreach (AccessCompanyModel company in ((List<AccessCompanyModel>)lstCompany.ItemsSource))
                {
                    company.isSelected = MemCheckAll.IsChecked;
                }
            }
        }

        async void CheckAll_Checked(object sender, System.EventArgs e)
        {
            if (lstMember != null && lstMember.ItemsSource != null)
            {
                foreach (AccessCompanyModel company in ((List<AccessCompanyModel>)adminlstCompany.ItemsSource))
                {
                    company.isSelected = CheckAll.IsChecked;
                }
            }
        }
        async private void btnActive_Tapped(Object sender, EventArgs e)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            Button clickedButton = (Button)sender;
            StackLayout parentLayout = (StackLayout)clickedButton.Parent;
            // The sibling button and the imeiNumber entry are looked up through the row's
            // StackLayout, so every row template has to contain both names.
            Button btnInActive = (Button)(parentLayout.Children.Select(t => t.FindByName("btnInActive")).FirstOrDefault());
            clickedButton.IsEnabled = false;
            btnInActive.IsEnabled = true;
            btnInActive.BackgroundColor = Color.White;
            btnInActive.TextColor = Color.Tomato;
            clickedButton.BackgroundColor = Color.FromHex("#32cd32");
            clickedButton.TextColor = Color.White;
            // The member is identified by the text of the row's entry, not by the list selection.
            Entry imeiNumber = (Entry)(parentLayout.Children.Select(t => t.FindByName("imeiNumber")).FirstOrDefault());
            ActiveMemberEvent(imeiNumber.Text);
        }

        async void btnInActive_Tapped(Object sender, EventArgs e)
        {
            if (!FunAction.CheckInternet())
            {
                await DisplayAlert("Error", "No Internet Connection", "Ok");
                return;
            }
            Button clickedButton = (Button)sender;
            StackLayout parentLayout = (StackLayout)clickedButton.Parent;
            Button btnActive = (Button)(parentLayout.Children.Select(t => t.FindByName("btnActive")).FirstOrDefault());
            btnActive.IsEnabled = true;
            clickedButton.IsEnabled = false;
            clickedButton.TextColor = Color.White;
            clickedButton.BackgroundColor = Color.FromHex("#F88379");
            btnActive.BackgroundColor = Color.White;
            btnActive.TextColor = Constant.ActiveButtonColor;
            Entry imeiNumber = (Entry)(parentLayout.Children.Select(t => t.FindByName("imeiNumber")).FirstOrDefault());
            ActiveMemberEvent(imeiNumber.Text);
        }
        private void RefreshPage(postModelStruct result)
        {
            // A null result leaves the current list as it is.
            if (result == null)
                return;
            // GetMembers refills MemberDataSource.lstMember, which has to happen before the list
            // is rebound on the next line.
            MemberDataSource.GetMembers(false);
            lstMember.ItemsSource = MemberDataSource.lstMember;
        }
    }
}
