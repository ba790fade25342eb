/*
 * Abstract base that gives each subclass its own empty protected dictionary, created in the
 * constructor.
 */
using System.Collections.Generic;

namespace CaldaRel.MultiLang
{
    public abstract class LanMap<K, V>
    {
        protected Dictionary<K, V> dictionary;

        protected LanMap()
        {
            dictionary = new Dictionary<K, V>();
        }
    }
}
