// Stand-in for Java.Lang.Class (Mono.Android): reflection on a class, here over the .NET type.
using System;
using System.Reflection;

namespace Java.Lang
{
    public sealed class Class : Object
    {
        private readonly Type type;

        internal Class(Type type)
        {
            this.type = type;
        }

        // getMethod(name, parameterTypes): finds a method, hidden ones too, by its exact name and parameter count.
        public Java.Lang.Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            int count = parameterTypes == null ? 0 : parameterTypes.Length;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == count)
                    {
                        return new Java.Lang.Reflect.Method(m);
                    }
                }
            }
            throw new NoSuchMethodException(name);
        }
    }
}
