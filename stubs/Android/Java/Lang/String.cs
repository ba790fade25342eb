// Stand-in for Java.Lang.String (Mono.Android): a Java string object holding a .NET string.
namespace Java.Lang
{
    public sealed class String : Object
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override bool Equals(object obj)
        {
            String other = obj as String;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value;
        }
    }
}
