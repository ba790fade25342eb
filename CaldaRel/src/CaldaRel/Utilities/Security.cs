/*
 * XORs each byte of the array in place with a byte drawn from a numeric recurrence that starts
 * from a fixed seed. Because the byte stream depends only on the position, applying the method
 * twice restores the input; the same array is returned.
 */
using System;

namespace CaldaRel.Utilities {
    internal static class Security {
        private const int key = 4785266;

        private const double A = 16807;
        private const double C = 2147483647;
        private const double M = 4294967295;

        internal static byte[] CipherEncrypt(byte[] target) {
            double p1;

            p1 = key;

            for (int i = 0; i < target.Length; i++) {
                p1 = p1 * A + C;
                p1 = Math.IEEERemainder(p1, M);
                double p3 = p1 * 65536 / M;
                target[i] ^= (byte)(sbyte)p3;
                // ReSharper disable RedundantCast
            }
            return target;
        }
        // ReSharper restore RedundantCast
    }
}
