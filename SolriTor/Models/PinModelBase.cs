/*
 * Base class supplying PropertyChanged plumbing for derived models, raising one or several
 * property notifications at a time.
 */
using System.ComponentModel;

namespace SolriTor.Models
{
    public class PinModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills key with the calling property's name when none is given.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string key = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(key));

        protected void RaisePropertiesChanged(params string[] keys)
        {
            if (keys != null)
                foreach (var key in keys)
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(key));
        }
    }
}
