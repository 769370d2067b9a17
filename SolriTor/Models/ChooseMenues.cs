/*
 * Selectable menu entry pairing a name, a second display string and a Xamarin.Forms image, with
 * only IsChecked raising PropertyChanged so bindings follow checking.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace SolriTor.Models
{
    public class ChooseMenues : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged is object)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// MenuName, DisName and ImageMenu use plain auto-properties, so changes after binding are
        /// not announced.
        /// </summary>
        public string? MenuName { get; set; }
        public string? DisName { get; set; }
        public ImageSource  ImageMenu { get; set; }
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }



    }

}
