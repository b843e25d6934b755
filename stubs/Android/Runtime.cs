// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Android.Runtime and Java.Interop,
// the members the project calls. There is no Java VM: every managed object is its own peer. Handles are small
// numbers naming live objects (JNIEnv resolves them), method ids name (method, signature) pairs, and a JNI call on
// an object runs the managed member of the same name by reflection (getByteCount -> ByteCount); anything else the
// generated binding code (the Play Core and spinner date picker bindings) calls answers a default without side effects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing in this stub. In Xamarin.Android it updates the resource id fields of
        /// referenced assemblies at startup.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return Java.Interop.JavaObjectExtensions.JavaCast<TResult>(instance);
        }
    }

    public struct JValue
    {
        readonly IntPtr _value;

        public JValue(IntPtr value)
        {
            _value = value;
        }

        public JValue(IJavaObject value)
        {
            _value = value?.Handle ?? IntPtr.Zero;
        }

        public JValue(int value)
        {
            _value = value;
        }

        public JValue(long value)
        {
            _value = (IntPtr)value;
        }

        public JValue(bool value)
        {
            _value = value ? 1 : 0;
        }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged in this stub. Xamarin.Android wraps it so that exceptions
        /// are marshaled across the native boundary.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    // Peer table: handle <-> live managed object.
    public static class JNIEnv
    {
        static long _next = 0x1000;
        static int _sweepAt = 1024;
        static readonly Dictionary<IntPtr, WeakReference<object>> _objects = new Dictionary<IntPtr, WeakReference<object>>();
        static readonly List<(string Class, string Name, string Signature)> _methods = new List<(string, string, string)> { default };
        static readonly Dictionary<IntPtr, string> _classes = new Dictionary<IntPtr, string>();

        internal static IntPtr Register(object target)
        {
            var handle = (IntPtr)Interlocked.Increment(ref _next);
            lock (_objects)
            {
                if (_objects.Count >= _sweepAt)
                {
                    foreach (var dead in _objects.Where(p => !p.Value.TryGetTarget(out _)).Select(p => p.Key).ToList())
                    {
                        _objects.Remove(dead);
                    }
                    _sweepAt = Math.Max(1024, _objects.Count * 2);
                }
                _objects[handle] = new WeakReference<object>(target);
            }
            return handle;
        }

        internal static object Resolve(IntPtr handle)
        {
            lock (_objects)
            {
                return _objects.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var target) ? target : null;
            }
        }

        public static IntPtr FindClass(string name)
        {
            var handle = Register(name);
            lock (_classes)
            {
                _classes[handle] = name;
            }
            return handle;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            lock (_methods)
            {
                _classes.TryGetValue(kls, out var cls);
                _methods.Add((cls, name, signature));
                return (IntPtr)(_methods.Count - 1);
            }
        }

        static object Call(IntPtr jobject, IntPtr jmethod)
        {
            var target = Resolve(jobject);
            (string Class, string Name, string Signature) method;
            lock (_methods)
            {
                if (target == null || (int)jmethod <= 0 || (int)jmethod >= _methods.Count)
                {
                    return null;
                }
                method = _methods[(int)jmethod];
            }
            var name = method.Name;
            var pascal = char.ToUpperInvariant(name[0]) + name.Substring(1);
            var type = target.GetType();
            var flags = BindingFlags.Public | BindingFlags.Instance;
            if (name.StartsWith("get") && name.Length > 3 && type.GetProperty(name.Substring(3), flags) is PropertyInfo property)
            {
                return property.GetValue(target);
            }
            if (type.GetProperty(pascal, flags) is PropertyInfo same)
            {
                return same.GetValue(target);
            }
            var m = type.GetMethod(pascal, flags, null, Type.EmptyTypes, null);
            return m?.Invoke(target, null);
        }

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, jmethod) is object value ? Convert.ToInt32(value) : 0;

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => ToLocalJniHandle(Call(jobject, jmethod) as IJavaObject);

        /// <summary>
        /// With arguments, no method runs in this stub and the call gives IntPtr.Zero. On Android
        /// the Java method is called with those arguments.
        /// </summary>
        public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => IntPtr.Zero;

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, jmethod);

        /// <summary>
        /// With arguments, this overload runs no method in this stub. On Android the Java method is
        /// invoked.
        /// </summary>
        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
        }

        /// <summary>
        /// Releases nothing in this stub, where JNI frees the reference. Here handles stay in
        /// JNIEnv's weak table until their object is collected.
        /// </summary>
        public static void DeleteGlobalRef(IntPtr jobject)
        {
        }

        public static void DeleteLocalRef(IntPtr jobject)
        {
        }

        /// <summary>
        /// Returns the same handle in this stub. JNI gives a new global reference that must be
        /// freed on its own.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

        /// <summary>
        /// Always IntPtr.Zero in this stub, where JNI returns a reference to the object's class.
        /// </summary>
        public static IntPtr GetObjectClass(IntPtr jobject) => IntPtr.Zero;

        public static string GetClassNameFromInstance(IntPtr jobject) => Resolve(jobject)?.GetType().FullName;

        /// <summary>
        /// True for any live object whatever the class handle, unlike JNI, which checks the
        /// object's class.
        /// </summary>
        public static bool IsInstanceOf(IntPtr jobject, IntPtr jclass) => Resolve(jobject) != null;

        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : Register(text);

        /// <summary>
        /// The transfer flag is ignored in this stub. Xamarin.Android frees the reference when
        /// ownership is transferred.
        /// </summary>
        public static string GetString(IntPtr value, JniHandleOwnership transfer) => Resolve(value) as string;

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value?.Handle ?? IntPtr.Zero;
    }

    public class JavaList<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Resolve(handle) as IList<T>;

        public static IntPtr ToLocalJniHandle(IList<T> items) => items == null ? IntPtr.Zero : JNIEnv.Register(items);
    }

    public class JavaDictionary<K, V>
    {
        public static IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Resolve(handle) as IDictionary<K, V>;

        public static IntPtr ToLocalJniHandle(IDictionary<K, V> items) => items == null ? IntPtr.Zero : JNIEnv.Register(items);
    }

    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }
}

namespace Java.Interop
{
    using Android.Runtime;

    public interface IJavaPeerable
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class JavaObjectExtensions
    {
        // Every object is its own peer, so a cast is a managed cast.
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null)
            {
                return null;
            }
            return instance as TResult ?? throw new InvalidCastException($"Unable to convert instance of type '{instance.GetType().FullName}' to type '{typeof(TResult).FullName}'.");
        }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    public struct JniArgumentValue
    {
        readonly long _value;

        public JniArgumentValue(bool value)
        {
            _value = value ? 1 : 0;
        }

        public JniArgumentValue(int value)
        {
            _value = value;
        }

        public JniArgumentValue(long value)
        {
            _value = value;
        }

        public JniArgumentValue(double value)
        {
            _value = BitConverter.DoubleToInt64Bits(value);
        }

        public JniArgumentValue(IntPtr value)
        {
            _value = (long)value;
        }
    }

    public sealed class JniType
    {
        internal JniType(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public JniObjectReference PeerReference => default;
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods();
            StaticMethods = new JniStaticMethods();
        }

        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
    }

    // The generated bindings call into Java; with no Java side these answer defaults.
    public sealed unsafe class JniInstanceMethods
    {
        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) => default;

        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
        {
        }

        public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;

        public int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;

        public long InvokeAbstractInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;

        public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => default;

        public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => default;

        public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
        }
    }

    public sealed unsafe class JniStaticMethods
    {
        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => default;
    }
}
