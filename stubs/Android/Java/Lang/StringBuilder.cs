// Stand-in for Java.Lang.StringBuilder (Mono.Android): a growable character sequence.
namespace Java.Lang
{
    /// <summary>
    /// Unlike Java's, it appends only single chars.
    /// </summary>
    public sealed class StringBuilder : Object
    {
        private readonly System.Text.StringBuilder sb = new System.Text.StringBuilder();

        public StringBuilder Append(char c)
        {
            sb.Append(c);
            return this;
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
