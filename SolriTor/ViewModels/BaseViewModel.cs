/*
 * Supplies the shared busy flag and busy message that view models derive from, with both
 * properties stored through the base class's SetProperty. BusyText starts as "Please Wait" until a
 * caller changes it.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace SolriTor.ViewModels
{
    /// <summary>
    /// Base view model for all other view models in app
    /// </summary>
    public class BaseViewModel : Models.TempModel.ViewModelBase
    {
        public BaseViewModel()
        {            
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
        bool _isBusy;

        public string BusyText
        {
            get { return _busyText; }
            set { SetProperty(ref _busyText, value); }
        }
        string _busyText = "Please Wait";
    }
}
