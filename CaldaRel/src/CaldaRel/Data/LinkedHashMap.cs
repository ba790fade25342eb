using System.Collections.Generic;

namespace CaldaRel.Data
{
    /// <summary>
    /// A dictionary whose Keys come in the order they were added (memory ids are written in that order).
    /// </summary>
    public class LinkedHashMap<K, V>
    {
        private readonly Dictionary<K, V> values = new Dictionary<K, V>();
        private readonly List<K> order = new List<K>();

        public int Count { get { return order.Count; } }

        public IEnumerable<K> Keys { get { return order; } }

        public V this[K key]
        {
            get { return values[key]; }
            set
            {
                if (!values.ContainsKey(key)) order.Add(key);
                values[key] = value;
            }
        }

        public void Add(K key, V value)
        {
            values.Add(key, value);
            order.Add(key);
        }

        public void Clear()
        {
            values.Clear();
            order.Clear();
        }
    }
}
