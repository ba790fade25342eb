// Stand-in for Android.Net.Uri (Mono.Android): a parsed URI string.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        internal string Scheme
        {
            get
            {
                int colon = text.IndexOf(':');
                return colon > 0 ? text.Substring(0, colon) : null;
            }
        }

        // The path part ("/a/b" of "scheme://authority/a/b", or the whole text without a scheme).
        public string Path
        {
            get
            {
                // The path is not percent-decoded, and "mailto:a" gives "a", where Android decodes
                // and gives null.
                string rest = Scheme == null ? text : text.Substring(Scheme.Length + 1);
                if (rest.StartsWith("//"))
                {
                    int slash = rest.IndexOf('/', 2);
                    rest = slash < 0 ? "" : rest.Substring(slash);
                }
                int query = rest.IndexOfAny(new[] { '?', '#' });
                return query < 0 ? rest : rest.Substring(0, query);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
