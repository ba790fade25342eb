using System;

namespace TheUI
{
    public static class DateTimeExtensions
    {

        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Timezone aware time since epoch calculation
        /// </summary>
        public static long CurrentTimeMillis() => (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }
}
