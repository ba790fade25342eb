/*
 * An immutable, inclusive range of unsigned values. The constructor rejects an upper limit below
 * the lower limit, so a constructed instance has lowerLimit <= upperLimit.
 */
using System;

namespace CaldaRel
{
    public struct RangePair
    {
        public readonly uint upperLimit;
        public readonly uint lowerLimit;

        public RangePair(uint upperLimit, uint lowerLimit)
        {
            if (upperLimit < lowerLimit)
            {
                throw new ArgumentOutOfRangeException("lowerLimit greater than upperLimit");
            }
            this.upperLimit = upperLimit;
            this.lowerLimit = lowerLimit;
        }
    }
}
