// Stand-in for Java.Text.SimpleDateFormat (Mono.Android): formats a Date with a Java date pattern, in local time.
using System.Globalization;
using System.Text;

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        private readonly string netFormat;

        public SimpleDateFormat(string pattern)
        {
            netFormat = ToNetFormat(pattern);
        }

        public string Format(Java.Util.Date date)
        {
            // Day names and AM/PM come out in invariant English, where Java's
            // SimpleDateFormat(pattern) uses the default locale.
            return date.ToLocalDateTime().ToString(netFormat, CultureInfo.InvariantCulture);
        }

        // Java pattern letters -> .NET custom format; everything else is copied as a literal.
        private static string ToNetFormat(string pattern)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < pattern.Length)
            {
                char c = pattern[i];
                if (c == '\'')
                {
                    int end = pattern.IndexOf('\'', i + 1);
                    if (end < 0)
                        end = pattern.Length;
                    if (end == i + 1)
                        sb.Append("\\'");
                    for (int k = i + 1; k < end; k++)
                        sb.Append('\\').Append(pattern[k]);
                    i = end + 1;
                    continue;
                }
                int n = 1;
                while (i + n < pattern.Length && pattern[i + n] == c)
                    n++;
                switch (c)
                {
                    case 'y':
                        sb.Append(n == 2 ? "yy" : "yyyy");
                        break;
                    case 'M':
                    case 'd':
                    case 'H':
                    case 'h':
                    case 'm':
                    case 's':
                        sb.Append(c, n > 2 && c != 'M' ? 2 : n);
                        break;
                    case 'S':
                        // Java's S counts milliseconds, while f gives fraction digits: at 45 ms,
                        // Java's "S" gives "45" and this gives "0".
                        sb.Append('f', n > 7 ? 7 : n);
                        break;
                    case 'E':
                        sb.Append(n >= 4 ? "dddd" : "ddd");
                        break;
                    case 'a':
                        sb.Append("tt");
                        break;
                    default:
                        for (int k = 0; k < n; k++)
                            sb.Append('\\').Append(c);
                        break;
                }
                i += n;
            }
            return sb.ToString();
        }
    }
}
