// Stand-in for Unity's Android Java bridge: a Java class is answered by the C# stand-in registered under its name
// (see stubs/NativeShell, stubs/VoidAR); methods are found by name and argument count; an unknown class throws as on
// a device without it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

    public class AndroidJavaObject : IDisposable
    {
        private static readonly Dictionary<string, Func<object[], object>> _constructors = new Dictionary<string, Func<object[], object>>();
        private static readonly Dictionary<string, object> _statics = new Dictionary<string, object>();

        /// <summary>Registers the stand-in for a Java class: how to make an instance, and the object answering its static calls.</summary>
        public static void Register(string className, Func<object[], object> construct, object statics = null)
        {
            _constructors[className] = construct;
            _statics[className] = statics;
        }

        internal object target;
        internal string className;

        protected AndroidJavaObject() { }
        internal AndroidJavaObject(object target) { this.target = target; className = target.GetType().FullName; }
        public AndroidJavaObject(string className, params object[] args)
        {
            if (!_constructors.TryGetValue(className, out var make) || make == null)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            this.className = className;
            target = make(args ?? new object[0]);
        }
        internal static object StaticsOf(string className)
        {
            if (!_statics.TryGetValue(className, out var s) || s == null)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return s;
        }

        internal static object Invoke(object on, string method, object[] args)
        {
            args = args ?? new object[0];
            var m = on.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + method + "'");
            var ps = m.GetParameters();
            var converted = args.Select((a, i) => a is AndroidJavaObject j ? j.target : a == null || ps[i].ParameterType.IsInstanceOfType(a) ? a : Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(m.IsStatic ? null : on, converted); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.Message); }
        }
        internal static T Wrap<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            if (value is T t) return t;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Invoke(target, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(target, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(StaticsOf(className), methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(StaticsOf(className), methodName, args)); }
        public T Get<T>(string fieldName) { return Wrap<T>(Member(target, fieldName)); }
        public T GetStatic<T>(string fieldName) { return Wrap<T>(Member(StaticsOf(className), fieldName)); }
        public void Set<T>(string fieldName, T val) { SetMember(target, fieldName, val); }
        public void SetStatic<T>(string fieldName, T val) { SetMember(StaticsOf(className), fieldName, val); }
        /// <summary>
        /// Both raw pointers are always IntPtr.Zero in this stub, unlike Unity, which returns the
        /// JNI object and class references.
        /// </summary>
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it releases the Java reference
        /// the object holds.
        /// </summary>
        public void Dispose() { }

        private static object Member(object on, string name)
        {
            var t = on.GetType();
            var f = t.GetField(name); if (f != null) return f.GetValue(f.IsStatic ? null : on);
            var p = t.GetProperty(name); if (p != null) return p.GetValue(on);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);
        }
        private static void SetMember(object on, string name, object value)
        {
            var t = on.GetType();
            var f = t.GetField(name); if (f != null) { f.SetValue(f.IsStatic ? null : on, value); return; }
            var p = t.GetProperty(name); if (p != null) { p.SetValue(on, value); return; }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
            target = StaticsOf(className);
        }
    }

    /// <summary>A C# object that Java calls back through an interface: the Java side calls Invoke by method name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;
        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var r = AndroidJavaObject.Invoke(this, methodName, args);
            return r == null ? null : r as AndroidJavaObject ?? new AndroidJavaObject(r);
        }
    }
}
