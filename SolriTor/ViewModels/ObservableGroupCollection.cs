/*
 * Copies one LINQ grouping's items into an observable collection and keeps the grouping's key,
 * readable through Key.
 */
using System.Linq;

namespace SolriTor.ViewModels
{
    public class ObservableGroupCollection<S, T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        private readonly S _key;

        public ObservableGroupCollection(IGrouping<S, T> group) : base(group)
        {
            _key = group.Key;
        }

        public S Key
        {
            get { return _key; }
        }
    }
}
