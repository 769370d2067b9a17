/*
 * An observable collection tagged with a GroupKey, filled once from the given items in order;
 * adding through Items fires no change events while filling.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace SolriTor.Utility
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K GroupKey { get; private set; }
        public Grouping(K key, IEnumerable<T> items)
        {
            GroupKey = key;
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
