/*
 * Holds two shapes of a member record. MemberMaster is the plain stored form. MemberModel is the
 * bindable form: it adds formatted text, button states and colours derived from IsActive, plus a
 * command that toggles the member's status through the API. An explicit cast turns a MemberModel
 * back into a MemberMaster.
 */
using SolriTor.Utility;

using System;
using System.Net.Mail;
using System.Windows.Input;

using Xamarin.Forms;

namespace SolriTor.Models
{
    public class MemberMaster
    {
        public int Id { get; set; }
        public string ClientId { get; set; }
        public string UserName { get; set; }
        public string IMEINumber { get; set; }
        public string PhoneNo { get; set; }
        public string CompanyName { get; set; }
        public string AccessMenues { get; set; }
        public bool IsActive { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime LstSynched { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    /// <summary>
    /// Setting a property directly raises no PropertyChanged; only ActiveMember notifies, so other
    /// edits reach the UI only when bindings reread.
    /// </summary>
    public class MemberModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public int Id { get; set; }
        public string ClientId { get; set; }
        public string UserName { get; set; }
        public string DisplayUserName { get { return UserName; } }
        public string IMEINumber { get; set; }
        public string PhoneNo { get; set; }
        public string DisplayPhoneNo { get { return PhoneNo; } }
        public string CompanyName { get; set; }
        public string AccessMenues { get; set; }
        public string SoftPath { get; set; }
        public bool IsActive { get; set; }
        public string DisplayActiveStatus { get { return IsActive == false ? "DeActive" : "Active"; } }
        public DateTime RegisterDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime LstSynched { get; set; }
        /// <summary>
        /// Each display date is formatted on every read as two-digit day, month and year.
        /// </summary>
        public string DisplayRegDate { get { return RegisterDate.ToString("dd/MM/yy"); } }
        public string DisplayModDate { get { return ModifiedDate.ToString("dd/MM/yy"); } }
        public string DisplayLstSynched { get { return LstSynched.ToString("dd/MM/yy"); } }
        /// <summary>
        /// The two enabled flags are opposites: while the member is active only the deactivate
        /// button is enabled, and the reverse while inactive.
        /// </summary>
        public bool btnIsActiveStatus { get { return !IsActive; } }
        public bool btnIsInActiveStatus { get { return IsActive; } }
        /// <summary>
        /// The button matching the current state is coloured (Constant.ActiveButtonColor when
        /// active, the fixed hex colour when inactive), and the other one is white.
        /// </summary>
        public Color btnIsActiveColor { get { return IsActive == false ? Color.White : Constant.ActiveButtonColor; } }
        public Color btnIsInActiveColor { get { return IsActive == false ? Color.FromHex("#F88379") : Color.White; } }
        private Command onBtnActive;
        public ICommand OnBtnActive
        {
            get
            {
                // Created on first read and cached in onBtnActive, so every binding gets the same
                // Command, which passes this member's IMEINumber.
                return onBtnActive ?? (onBtnActive = new Command(
                    () =>
                    {
                        ActiveMember(IMEINumber);
                    }
                ));
            }
        }
        public ImageSource ActiveButtonImg { get { return Constant.ActiveBtnImg; } }
        public ImageSource InActiveButtonImg { get { return Constant.InActiveBtnImg; } }
        public ImageSource DeleteButtonImg { get { return Constant.DeleteBtnImg; } }
        /// <summary>
        /// Sends the app-wide Constant.ClientID, not this model's ClientId, with the given number.
        /// When the result's Key is false, nothing changes.
        /// </summary>
        public async void ActiveMember(object parameter)
        {
            ApiCall api = new ApiCall();
            var result = await api.GetAsync($"api/IsActiveMember?clientId={Constant.ClientID}&imeiNumber={parameter}");
            if (result.Key)
            {
                // The local flag flips only on success; every property is announced as changed, so
                // the status text, buttons and colours bound to it refresh.
                this.IsActive = !this.IsActive;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
            }
        }
        /// <summary>
        /// Copies each field MemberMaster has, leaving out SoftPath and the display-only members; a
        /// null model throws NullReferenceException on the first read.
        /// </summary>
        public static explicit operator MemberMaster(MemberModel model)
        {
            return new MemberMaster()
            {
                Id = model.Id,
                ClientId = model.ClientId,
                UserName = model.UserName,
                IMEINumber = model.IMEINumber,
                PhoneNo = model.PhoneNo,
                CompanyName = model.CompanyName,
                AccessMenues = model.AccessMenues,
                IsActive = model.IsActive,
                RegisterDate = model.RegisterDate,
                LstSynched = model.LstSynched,
                ModifiedDate = model.ModifiedDate,
            };
        }
    }
}
