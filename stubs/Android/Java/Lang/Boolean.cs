// Stand-in for Java.Lang.Boolean (Mono.Android): a boxed boolean.
namespace Java.Lang
{
    /// <summary>
    /// Unlike Java's Boolean, Equals here compares identity, not value.
    /// </summary>
    public sealed class Boolean : Object
    {
        private readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public bool BooleanValue()
        {
            return value;
        }

        public override string ToString()
        {
            return value ? "true" : "false";
        }
    }
}
