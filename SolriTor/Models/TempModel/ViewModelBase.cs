/*
 * Base class giving view models change notification, whose setters call SetProperty so that the
 * event fires only when a value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolriTor.Models.TempModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals handles nulls, so null-to-null assignments return false and raise
            // nothing.
            if (Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
