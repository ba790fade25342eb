/*
 * Holds a pair of integers that is parsed from, and printed as, text of the form "U/L".
 */
namespace CaldaRel
{
    public struct LSB
    {
        /// <summary>
        /// upper 4 bit
        /// </summary>
        public int U;

        /// <summary>
        /// lower 4 bit
        /// </summary>
        public int L;

        /// <summary>
        /// Succeeds only when splitting on '/' gives exactly two parts that both parse as int. For
        /// example, "3/5" gives U=3, L=5, while "3/5/1" or "a/5" returns false with a default LSB.
        /// </summary>
        public static bool TryParse(string src, out LSB lsb)
        {
            string[] s1 = src.Split('/');
            int x, y;
            if (s1.Length == 2 && int.TryParse(s1[0], out x) && int.TryParse(s1[1], out y))
            {
                lsb = new LSB { U = x, L = y };
                return true;
            }
            lsb = new LSB();
            return false;
        }

        public override string ToString()
        {
            return U + "/" + L;
        }
    }
}
