// Stand-in for Mono.Android's Android.Runtime.JNIEnv: no Java VM here. A handle table maps handles to Java-side
// objects (strings, arrays, System lists and dictionaries, C# stand-ins of Java classes, and managed objects made in
// C#, which are their own Java-side object). Class and method ids are handles too; a call reaches the stand-in
// method marked [JavaMember(name, signature)] on the Java-side object, or, for a managed object, the n_* callback
// its [Register] connector names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Java.Interop;

namespace Android.Runtime
{
    public static class JNIEnv
    {
        sealed class ClassRef
        {
            public string Name;
            public Type StandIn;
        }

        sealed class MethodRef
        {
            public ClassRef Class;
            public string Name;
            public string Signature;
        }

        static readonly object s_lock = new object();
        static readonly Dictionary<IntPtr, object> s_refs = new Dictionary<IntPtr, object>();
        static readonly Dictionary<object, Java.Lang.Object> s_peers = new Dictionary<object, Java.Lang.Object>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, IntPtr> s_classes = new Dictionary<string, IntPtr>();
        static readonly Dictionary<string, IntPtr> s_methods = new Dictionary<string, IntPtr>();
        static readonly Dictionary<string, MemberInfo> s_members = new Dictionary<string, MemberInfo>();
        static Dictionary<string, Type> s_standIns;
        static long s_next = 0x1000;

        // ---- the handle table

        /// <summary>Gives a new handle (a local reference) to a Java-side object; null gives zero.</summary>
        internal static IntPtr Register(object value)
        {
            if (value == null)
            {
                return IntPtr.Zero;
            }
            lock (s_lock)
            {
                IntPtr handle = new IntPtr(s_next++);
                s_refs[handle] = value;
                return handle;
            }
        }

        /// <summary>The Java-side object a handle refers to.</summary>
        public static object Resolve(IntPtr handle)
        {
            object value;
            lock (s_lock)
            {
                s_refs.TryGetValue(handle, out value);
            }
            return value;
        }

        public static IntPtr NewGlobalRef(IntPtr handle)
        {
            return Register(Resolve(handle));
        }

        public static IntPtr NewLocalRef(IntPtr handle)
        {
            return Register(Resolve(handle));
        }

        public static void DeleteLocalRef(IntPtr handle)
        {
            lock (s_lock)
            {
                s_refs.Remove(handle);
            }
        }

        /// <summary>
        /// Local and global references are the same kind of table entry here, so this only removes
        /// the handle. Under JNI the two kinds are distinct, and each must be deleted with its own
        /// call.
        /// </summary>
        public static void DeleteGlobalRef(IntPtr handle)
        {
            DeleteLocalRef(handle);
        }

        internal static void SetPeer(object javaObject, Java.Lang.Object peer)
        {
            lock (s_lock)
            {
                s_peers[javaObject] = peer;
            }
        }

        /// <summary>The managed object for a handle: the peer already made for its Java-side object when it fits
        /// the wanted type, else a new one of the type its Java class maps to.</summary>
        internal static IJavaObject GetPeer(IntPtr handle, JniHandleOwnership transfer, Type wanted)
        {
            object target = Resolve(handle);
            try
            {
                if (target == null)
                {
                    return null;
                }
                Java.Lang.Object peer;
                lock (s_lock)
                {
                    s_peers.TryGetValue(target, out peer);
                }
                if (peer != null && wanted.IsInstanceOfType(peer))
                {
                    return peer;
                }
                Type type = PeerType(target, wanted);
                ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new Type[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
                if (ctor == null)
                {
                    throw new InvalidCastException("no managed type for Java class " + GetClassName(target) + " as " + wanted);
                }
                return (IJavaObject)ctor.Invoke(new object[] { handle, JniHandleOwnership.DoNotTransfer });
            }
            finally
            {
                if (transfer != JniHandleOwnership.DoNotTransfer)
                {
                    DeleteLocalRef(handle);
                }
            }
        }

        static Type PeerType(object target, Type wanted)
        {
            Type type = null;
            if (target is string)
            {
                type = typeof(Java.Lang.String);
            }
            else if (target is IList)
            {
                type = typeof(JavaList);
            }
            else if (target is IDictionary)
            {
                type = typeof(JavaDictionary);
            }
            else
            {
                for (Type t = target.GetType(); type == null && t != null; t = t.BaseType)
                {
                    JavaClassAttribute java = t.GetCustomAttribute<JavaClassAttribute>(false);
                    if (java != null)
                    {
                        type = TypeManager.GetJavaToManagedType(java.Name);
                    }
                }
            }
            if (type != null && wanted.IsAssignableFrom(type))
            {
                return type;
            }
            if (wanted.IsInterface)
            {
                return wanted.Assembly.GetType(wanted.FullName + "Invoker") ?? type;
            }
            return wanted;
        }

        // ---- classes, methods and the Java-class stand-ins

        static Dictionary<string, Type> StandIns()
        {
            lock (s_lock)
            {
                if (s_standIns == null)
                {
                    s_standIns = new Dictionary<string, Type>();
                    try
                    {
                        Assembly.Load("Dravora.Java");
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                    }
                    string self = typeof(JNIEnv).Assembly.GetName().Name;
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (!Array.Exists(assembly.GetReferencedAssemblies(), delegate(AssemblyName name) { return name.Name == self; }))
                        {
                            continue;
                        }
                        foreach (Type type in assembly.GetTypes())
                        {
                            JavaClassAttribute java = type.GetCustomAttribute<JavaClassAttribute>(false);
                            if (java != null)
                            {
                                s_standIns[java.Name] = type;
                            }
                        }
                    }
                }
                return s_standIns;
            }
        }

        public static IntPtr FindClass(string classname)
        {
            lock (s_lock)
            {
                IntPtr handle;
                if (!s_classes.TryGetValue(classname, out handle))
                {
                    Type standIn;
                    StandIns().TryGetValue(classname, out standIn);
                    handle = Register(new ClassRef { Name = classname, StandIn = standIn });
                    s_classes[classname] = handle;
                }
                return handle;
            }
        }

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
            {
                cachedJniClassHandle = FindClass(classname);
            }
            return cachedJniClassHandle;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            ClassRef klass = (ClassRef)Resolve(kls);
            if (klass == null)
            {
                throw new ArgumentException("not a class handle", "kls");
            }
            string key = klass.Name + "." + name + signature;
            lock (s_lock)
            {
                IntPtr handle;
                if (!s_methods.TryGetValue(key, out handle))
                {
                    if (klass.StandIn != null && FindMember(klass.StandIn, name, signature) == null)
                    {
                        throw new MissingMethodException(klass.Name, name + signature);
                    }
                    handle = Register(new MethodRef { Class = klass, Name = name, Signature = signature });
                    s_methods[key] = handle;
                }
                return handle;
            }
        }

        /// <summary>
        /// Same as GetMethodID here: static and instance ids are not told apart. JNI keeps them
        /// separate and rejects a static lookup of an instance method.
        /// </summary>
        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature)
        {
            return GetMethodID(kls, name, signature);
        }

        /// <summary>The stand-in member marked [JavaMember(name, signature)] on a type or its bases.</summary>
        static MemberInfo FindMember(Type type, string name, string signature)
        {
            string key = type.AssemblyQualifiedName + ":" + name + signature;
            lock (s_lock)
            {
                MemberInfo found;
                if (s_members.TryGetValue(key, out found))
                {
                    return found;
                }
                BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
                for (Type t = type; found == null && t != null; t = t.BaseType)
                {
                    foreach (MemberInfo member in t.GetMembers(flags | BindingFlags.DeclaredOnly))
                    {
                        JavaMemberAttribute java = member.GetCustomAttribute<JavaMemberAttribute>(false);
                        if (java != null && java.Name == name && java.Signature == signature)
                        {
                            found = member;
                            break;
                        }
                    }
                }
                s_members[key] = found;
                return found;
            }
        }

        /// <summary>
        /// A type with no [Register] of its own gives the name of its nearest registered base here,
        /// or java/lang/Object when there is none. Mono.Android gives an unregistered managed
        /// subclass the name of its own generated Java wrapper class.
        /// </summary>
        public static string GetJniName(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                RegisterAttribute register = t.GetCustomAttribute<RegisterAttribute>(false);
                if (register != null)
                {
                    return register.Name;
                }
            }
            return "java/lang/Object";
        }

        static string GetClassName(object target)
        {
            if (target is string)
            {
                return "java/lang/String";
            }
            if (target is IList)
            {
                return "java/util/ArrayList";
            }
            if (target is IDictionary)
            {
                return "java/util/HashMap";
            }
            if (target is Java.Lang.Object)
            {
                return GetJniName(target.GetType());
            }
            JavaClassAttribute java = target.GetType().GetCustomAttribute<JavaClassAttribute>(true);
            return java != null ? java.Name : target.GetType().FullName;
        }

        // ---- calls from the binding into the Java side

        /// <summary>Runs a method on a Java-side object (or a static method on a class) and gives what it returns
        /// as a Java-side value.</summary>
        static object Dispatch(IntPtr obj, IntPtr kls, IntPtr methodId, JValue[] args)
        {
            MethodRef method = (MethodRef)Resolve(methodId);
            if (method == null)
            {
                throw new ArgumentException("not a method id", "methodId");
            }
            object[] values = new object[args == null ? 0 : args.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = args[i].Value is IntPtr ? Resolve((IntPtr)args[i].Value) : args[i].Value;
            }
            if (obj == IntPtr.Zero)
            {
                ClassRef klass = kls != IntPtr.Zero ? (ClassRef)Resolve(kls) : method.Class;
                return InvokeStandIn(null, klass.StandIn, method.Name, method.Signature, values);
            }
            object target = Resolve(obj);
            if (target == null)
            {
                throw new NullReferenceException("Java call " + method.Name + " on a null or deleted reference");
            }
            return Invoke(target, method.Name, method.Signature, values);
        }

        /// <summary>Calls a Java method by name and signature on a Java-side object, passing and returning Java-side
        /// values (strings, System lists, stand-in objects, boxed primitives). The Java-class stand-ins call managed
        /// objects handed to them (such as listeners) through this; a managed object is reached through the n_*
        /// callback its [Register] connector gives.</summary>
        public static object Invoke(object target, string name, string signature, params object[] args)
        {
            if (target is Java.Lang.Object)
            {
                return InvokeManaged((Java.Lang.Object)target, name, signature, args);
            }
            return InvokeStandIn(target, target.GetType(), name, signature, args);
        }

        static object InvokeStandIn(object target, Type type, string name, string signature, object[] args)
        {
            MemberInfo member = type == null ? null : FindMember(type, name, signature);
            if (member == null)
            {
                throw new MissingMethodException(type == null ? "(no stand-in)" : type.FullName, name + signature);
            }
            object[] values = ToParameters((MethodBase)member, args);
            try
            {
                if (member is ConstructorInfo)
                {
                    return ((ConstructorInfo)member).Invoke(values);
                }
                return ((MethodInfo)member).Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static object[] ToParameters(MethodBase method, object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object value = i < args.Length ? args[i] : null;
                Type type = parameters[i].ParameterType;
                if (value != null && type.IsPrimitive && value.GetType() != type)
                {
                    value = Convert.ChangeType(value, type);
                }
                values[i] = value;
            }
            return values;
        }

        static object InvokeManaged(Java.Lang.Object target, string name, string signature, object[] args)
        {
            Delegate callback = FindCallback(target.GetType(), name, signature);
            if (callback == null)
            {
                throw new MissingMethodException(target.GetType().FullName, name + signature);
            }
            List<IntPtr> locals = new List<IntPtr>();
            ParameterInfo[] parameters = callback.Method.GetParameters();
            object[] values = new object[parameters.Length];
            // The n_* callback gets zero as its JNI environment pointer here, where Android passes
            // a real one, so nothing in a callback can rely on that argument; the second argument
            // is the target's own handle.
            values[0] = IntPtr.Zero;
            values[1] = target.Handle;
            for (int i = 2; i < values.Length; i++)
            {
                object value = args[i - 2];
                if (parameters[i].ParameterType == typeof(IntPtr))
                {
                    IntPtr local = Register(value);
                    locals.Add(local);
                    value = local;
                }
                else if (value != null && value.GetType() != parameters[i].ParameterType)
                {
                    value = Convert.ChangeType(value, parameters[i].ParameterType);
                }
                values[i] = value;
            }
            try
            {
                object result = callback.DynamicInvoke(values);
                if (result is IntPtr)
                {
                    IntPtr handle = (IntPtr)result;
                    result = Resolve(handle);
                    DeleteLocalRef(handle);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                foreach (IntPtr local in locals)
                {
                    DeleteLocalRef(local);
                }
            }
        }

        /// <summary>Finds [Register(name, signature, connector)] on the type, its bases or its interfaces and calls
        /// the connector ("GetXHandler" in the declaring type, or "GetXHandler:Type, Assembly").</summary>
        static Delegate FindCallback(Type type, string name, string signature)
        {
            List<Type> types = new List<Type>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                types.Add(t);
            }
            types.AddRange(type.GetInterfaces());
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            foreach (Type t in types)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    RegisterAttribute register = method.GetCustomAttribute<RegisterAttribute>(false);
                    if (register == null || register.Name != name || register.Signature != signature || string.IsNullOrEmpty(register.Connector))
                    {
                        continue;
                    }
                    string connector = register.Connector;
                    Type declaring = t;
                    int colon = connector.IndexOf(':');
                    if (colon >= 0)
                    {
                        string typeName = connector.Substring(colon + 1);
                        declaring = t.Assembly.GetType(typeName.Split(',')[0].Trim()) ?? Type.GetType(typeName, true);
                        connector = connector.Substring(0, colon);
                    }
                    MethodInfo getter = declaring.GetMethod(connector, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                    return (Delegate)getter.Invoke(null, null);
                }
            }
            return null;
        }

        static IntPtr ToHandle(object value)
        {
            return Register(value);
        }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            return ToHandle(Dispatch(jobject, IntPtr.Zero, jmethod, parms));
        }

        /// <summary>
        /// When an object is given, the class argument is ignored, and the member is looked up from
        /// the object's own type, as in a virtual call. JNI's nonvirtual call runs the named
        /// class's implementation instead.
        /// </summary>
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return ToHandle(Dispatch(jobject, jclass, jmethod, parms));
        }

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            return (bool)Dispatch(jobject, IntPtr.Zero, jmethod, parms);
        }

        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return (bool)Dispatch(jobject, jclass, jmethod, parms);
        }

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            return (int)Dispatch(jobject, IntPtr.Zero, jmethod, parms);
        }

        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return (int)Dispatch(jobject, jclass, jmethod, parms);
        }

        public static float CallFloatMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            return (float)Dispatch(jobject, IntPtr.Zero, jmethod, parms);
        }

        public static float CallNonvirtualFloatMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return (float)Dispatch(jobject, jclass, jmethod, parms);
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            Dispatch(jobject, IntPtr.Zero, jmethod, parms);
        }

        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            Dispatch(jobject, jclass, jmethod, parms);
        }

        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return ToHandle(Dispatch(IntPtr.Zero, jclass, jmethod, parms));
        }

        public static int CallStaticIntMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return (int)Dispatch(IntPtr.Zero, jclass, jmethod, parms);
        }

        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return (bool)Dispatch(IntPtr.Zero, jclass, jmethod, parms);
        }

        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            Dispatch(IntPtr.Zero, jclass, jmethod, parms);
        }

        public static IntPtr NewObject(IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            return ToHandle(Dispatch(IntPtr.Zero, jclass, jmethod, parms));
        }

        /// <summary>The Java object for a managed subclass of a bound class: an instance of the nearest bound
        /// Java class that has a stand-in, made with the given constructor.</summary>
        public static IntPtr CreateInstance(Type type, string signature, params JValue[] constructorParameters)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                RegisterAttribute register = t.GetCustomAttribute<RegisterAttribute>(false);
                if (register != null && StandIns().ContainsKey(register.Name))
                {
                    IntPtr kls = FindClass(register.Name);
                    return NewObject(kls, GetMethodID(kls, "<init>", signature), constructorParameters);
                }
            }
            throw new NotSupportedException("no Java class stand-in for " + type);
        }

        // ---- strings and arrays

        public static IntPtr NewString(string text)
        {
            return Register(text);
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            string text = (string)Resolve(value);
            if (transfer != JniHandleOwnership.DoNotTransfer)
            {
                DeleteLocalRef(value);
            }
            return text;
        }

        public static IntPtr NewArray(byte[] array)
        {
            return array == null ? IntPtr.Zero : Register((byte[])array.Clone());
        }

        public static void CopyArray(IntPtr src, byte[] dest)
        {
            byte[] array = (byte[])Resolve(src);
            Array.Copy(array, dest, Math.Min(array.Length, dest.Length));
        }

        // ---- conversions between managed values and Java-side values (lists, maps, their elements)

        internal static object ToJava(object value)
        {
            if (value is IJavaObject)
            {
                return Resolve(((IJavaObject)value).Handle);
            }
            if (value is IDictionary)
            {
                Dictionary<object, object> map = new Dictionary<object, object>();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    map[ToJava(entry.Key)] = ToJava(entry.Value);
                }
                return map;
            }
            if (value is IEnumerable && !(value is string))
            {
                List<object> list = new List<object>();
                foreach (object item in (IEnumerable)value)
                {
                    list.Add(ToJava(item));
                }
                return list;
            }
            return value;
        }

        internal static object FromJava(object value, Type type)
        {
            if (value == null || type == typeof(string) && value is string)
            {
                return value;
            }
            if (typeof(IJavaObject).IsAssignableFrom(type) || type == typeof(object))
            {
                return GetPeer(Register(value), JniHandleOwnership.TransferLocalRef, type == typeof(object) ? typeof(Java.Lang.Object) : type);
            }
            return Convert.ChangeType(value, type);
        }
    }
}
