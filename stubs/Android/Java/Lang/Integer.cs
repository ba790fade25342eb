// Stand-in for Java.Lang.Integer (Mono.Android): a boxed int.
namespace Java.Lang
{
    /// <summary>
    /// Unlike Java's Integer, this stub has no IntValue to read the value back.
    /// </summary>
    public sealed class Integer : Object
    {
        private readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public override bool Equals(object obj)
        {
            Integer other = obj as Integer;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
