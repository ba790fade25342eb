// Stand-in for Java.Lang.Object (Mono.Android): the base of every Java-side object.
using System;
using System.Runtime.CompilerServices;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        // getClass(): the runtime class of this object.
        public Class Class
        {
            get { return new Class(GetType()); }
        }

        // A .NET string handed where a Java object is expected becomes a java.lang.String.
        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        // A .NET int handed where a Java object is expected becomes a java.lang.Integer.
        public static implicit operator Object(int value)
        {
            return new Integer(value);
        }

        public virtual void Dispose()
        {
        }

        // Java's Object.toString(): class name '@' identity hash, so two objects compare equal only when they are one.
        public override string ToString()
        {
            return GetType().FullName + "@" + RuntimeHelpers.GetHashCode(this).ToString("x");
        }
    }
}
