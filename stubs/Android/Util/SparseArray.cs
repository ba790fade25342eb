// Stand-in for Android.Util.SparseArray<E> and Android.Util.ComplexUnitType (Mono.Android): the members the app calls.
using System.Collections.Generic;

namespace Android.Util
{
    /// <summary>
    /// Only Get and Put exist, unlike Android's fuller SparseArray.
    /// </summary>
    public class SparseArray<E>
    {
        private readonly Dictionary<int, E> items = new Dictionary<int, E>();

        public E Get(int key)
        {
            return items.TryGetValue(key, out E value) ? value : default(E);
        }

        public void Put(int key, E value)
        {
            items[key] = value;
        }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }
}
