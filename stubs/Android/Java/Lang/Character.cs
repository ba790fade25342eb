// Stand-in for Java.Lang.Character (Mono.Android): character classification.
namespace Java.Lang
{
    public sealed class Character : Object
    {
        public static bool IsLetter(char ch)
        {
            return char.IsLetter(ch);
        }

        public static bool IsWhitespace(char ch)
        {
            // Unlike Java, this counts no-break spaces as whitespace.
            return char.IsWhiteSpace(ch);
        }

        public static char ToUpperCase(char ch)
        {
            return char.ToUpperInvariant(ch);
        }
    }
}
