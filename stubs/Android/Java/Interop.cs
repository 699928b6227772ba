// Stand-in for Mono.Android's Java.Interop: TypeManager (Java class name to managed type, from the packages a binding
// registers) and JavaObjectExtensions; plus the two attributes that mark the C# stand-ins of Java classes
// (JavaClass) and their methods and constructors (JavaMember), which the JNI stand-in dispatches to.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class JavaMemberAttribute : Attribute
    {
        public JavaMemberAttribute(string name, string signature)
        {
            Name = name;
            Signature = signature;
        }

        public string Name { get; private set; }
        public string Signature { get; private set; }
    }

    public static class TypeManager
    {
        static readonly Dictionary<string, Converter<string, Type>> s_packages = new Dictionary<string, Converter<string, Type>>();
        static readonly HashSet<Assembly> s_scanned = new HashSet<Assembly>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (s_packages)
            {
                for (int i = 0; i < packages.Length; i++)
                {
                    s_packages[packages[i]] = lookups[i];
                }
            }
        }

        /// <summary>Finds "javaType:Managed.Type" in the table; a nested type's '/' is given as '+'.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (string mapping in mappings)
            {
                int colon = mapping.IndexOf(':');
                if (colon == javaType.Length && mapping.StartsWith(javaType, StringComparison.Ordinal))
                {
                    return mapping.Substring(colon + 1).Replace('/', '+');
                }
            }
            return null;
        }

        /// <summary>The managed type bound to a Java class, as the loaded bindings' registrations say (each
        /// binding's Java.Interop.__TypeRegistrations.RegisterPackages is run once, as the runtime does).</summary>
        public static Type GetJavaToManagedType(string javaName)
        {
            Converter<string, Type> lookup;
            lock (s_packages)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (s_scanned.Add(assembly))
                    {
                        Type registrations = assembly.GetType("Java.Interop.__TypeRegistrations");
                        if (registrations != null)
                        {
                            registrations.GetMethod("RegisterPackages", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                        }
                    }
                }
                int slash = javaName.LastIndexOf('/');
                s_packages.TryGetValue(slash < 0 ? "" : javaName.Substring(0, slash), out lookup);
            }
            return lookup == null ? null : lookup(javaName);
        }
    }

    public static class JavaObjectExtensions
    {
        public static JavaList<T> ToInteroperableCollection<T>(this IList<T> instance)
        {
            return instance as JavaList<T> ?? new JavaList<T>(instance);
        }
    }
}
