using System;

namespace CommonLib.CaldaRel.Utilities
{
    /// <summary>
    /// A closed range [Minimum, Maximum], as a pattern display's "$LL~$HH" entry.
    /// </summary>
    public class Range<T> where T : IComparable<T>
    {
        public T Minimum { get; private set; }
        public T Maximum { get; private set; }

        public Range(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public bool ContainsValue(T value)
        {
            return Minimum.CompareTo(value) <= 0 && value.CompareTo(Maximum) <= 0;
        }
    }
}
