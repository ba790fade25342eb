// Stand-in for Java.Util.Date (Mono.Android): an instant, in milliseconds since 1970-01-01 UTC.
using System;

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        private readonly long millis;

        public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
        {
        }

        public Date(long date)
        {
            millis = date;
        }

        internal DateTime ToLocalDateTime()
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime;
        }
    }
}
