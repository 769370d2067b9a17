/*
 * Selectable company entry whose checked state raises PropertyChanged, letting a bound checkbox or
 * list follow it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolriTor.Models
{
    public class ChooseCompany : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged is object)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Setting CompanyName raises no PropertyChanged, so bound views see only the value they
        /// read.
        /// </summary>
        public string? CompanyName { get; set; }
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; NotifyPropertyChanged("IsChecked"); }
        }




    }

}
