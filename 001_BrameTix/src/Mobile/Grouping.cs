/*
 * Keyed observable collection for grouped lists; items are copied into Items in order, so a null
 * sequence throws.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BrameTix.Mobile
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                Items.Add(item);
        }
    }
}
