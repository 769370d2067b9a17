using SolriTor.Interfaces;
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace SolriTor.ViewModels
{
    /// <summary>
    /// Shared by the PIN pages: RegPinPage keeps the new PIN with SetTempAuthPinFun, ConPinPage
    /// stores it with SetAuthPinFunc when the second entry matches, and PinAuthPage checks it
    /// with ValidatorFunc.
    /// </summary>
    public class PinAuthViewModel : PinViewModelBase
    {
        public int PinLength { get; } = 4;
        public Func<IList<char>, bool> ValidatorFunc { get; }
        public Func<IList<char>, bool> SetTempAuthPinFun { get; }
        public Func<IList<char>, bool> SetAuthPinFunc { get; }
        public ICommand ErrorCommand { get; }
        public ICommand SuccessCommand { get; }

        public PinAuthViewModel()
        {
            ValidatorFunc = pin => new string(pin.ToArray()) == Constant.AuthPIN;
            SetTempAuthPinFun = pin =>
            {
                Constant.TempAuthPIN = new string(pin.ToArray());
                return true;
            };
            SetAuthPinFunc = pin =>
            {
                var entered = new string(pin.ToArray());
                if (entered != Constant.TempAuthPIN)
                    return false;
                Constant.AddUpdateProperties(Constant.AuthPIN_TAG, entered);
                return true;
            };
            ErrorCommand = new Command(async () => await DependencyService.Get<IMessageService>().ShowAsync("PIN does not match. Please try again."));
            // Once the new PIN is stored, its unconfirmed copy is no longer needed.
            SuccessCommand = new Command(() =>
            {
                if (Constant.TempAuthPIN == Constant.AuthPIN)
                    Constant.TempAuthPIN = null;
            });
        }
    }
}
