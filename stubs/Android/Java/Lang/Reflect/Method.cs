// Stand-in for Java.Lang.Reflect.Method (Mono.Android): a method found through Class.GetMethod.
using System.Reflection;

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        private readonly MethodInfo method;

        internal Method(MethodInfo method)
        {
            this.method = method;
        }

        // invoke(receiver, args): a bool result comes back boxed as Java.Lang.Boolean, as Java boxes primitives.
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            object result = method.Invoke(receiver, args);
            if (result is bool)
            {
                return new Java.Lang.Boolean((bool)result);
            }
            return result as Java.Lang.Object;
        }
    }
}
