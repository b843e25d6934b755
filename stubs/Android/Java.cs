// Stand-in for Mono.Android (not served by any registry; no Android runtime here): Java.Lang, Java.Lang.Reflect,
// Java.IO, Java.Net — the members the project calls. Java.Lang.Object is the base of every peer; a string converts to
// it (as Java.Lang.String) and back. Reflection calls (Class.GetMethod/Method.Invoke) run the managed member of that
// name (getToken -> Token / GetToken()).
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject, System.Collections.Generic.IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequence(int start, int end);
        string ToString();
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public interface IComparable : IJavaObject
    {
        int CompareTo(Object o);
    }

    public class Object : IJavaObject, IJavaPeerable
    {
        IntPtr _handle;

        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            _handle = handle;
        }

        // Registered with JNIEnv on first use.
        public IntPtr Handle => _handle != IntPtr.Zero ? _handle : (_handle = JNIEnv.Register(this));

        public virtual JniPeerMembers JniPeerMembers => null;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        public Class Class => Class.FromType(GetType());

        public bool IsDisposed { get; private set; }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            if (value != IntPtr.Zero)
            {
                _handle = value;
            }
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => JNIEnv.Resolve(handle) as T;

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => JNIEnv.Resolve(handle) as T;

        public void Dispose()
        {
            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing is released here, and the handle stays usable after Dispose, whereas disposing
        /// an Object in Mono.Android frees its JNI reference to the Java peer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator string(Object value) => value?.ToString();

        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(bool value) => new Boolean(value);

        public static implicit operator Object(long value) => new Long(value);

        public static implicit operator Object(double value) => new Double(value);

        public static explicit operator int(Object value) => value is Integer i ? i.IntValue() : Convert.ToInt32(value?.ToString());

        public static explicit operator bool(Object value) => value is Boolean b ? b.BooleanValue() : Convert.ToBoolean(value?.ToString());

        public static explicit operator long(Object value) => value is Long l ? l.LongValue() : Convert.ToInt64(value?.ToString());

        public static explicit operator double(Object value) => value is Double d ? d.DoubleValue() : Convert.ToDouble(value?.ToString(), System.Globalization.CultureInfo.InvariantCulture);

        // Wraps a plain managed value the way Java boxes it.
        public static Object Box(object value) => value switch
        {
            null => null,
            Object o => o,
            string s => new String(s),
            int i => new Integer(i),
            bool b => new Boolean(b),
            long l => new Long(l),
            double d => new Double(d),
            float f => new Double(f),
            _ => new ManagedValue(value),
        };

        sealed class ManagedValue : Object
        {
            public ManagedValue(object value)
            {
                Value = value;
            }

            public object Value { get; }

            public override string ToString() => Value?.ToString();
        }
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        public char CharAt(int index) => _value[index];

        public int Length() => _value.Length;

        public ICharSequence SubSequence(int start, int end) => new String(_value.Substring(start, end - start));

        public override string ToString() => _value;

        public override bool Equals(object obj) => obj is String s && s._value == _value;

        public override int GetHashCode() => _value.GetHashCode();

        public System.Collections.Generic.IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _value.GetEnumerator();
    }

    public sealed class StringBuilder : Object, ICharSequence
    {
        readonly System.Text.StringBuilder _builder;

        public StringBuilder()
        {
            _builder = new System.Text.StringBuilder();
        }

        public StringBuilder(string text)
        {
            _builder = new System.Text.StringBuilder(text);
        }

        public StringBuilder(ICharSequence seq)
        {
            _builder = new System.Text.StringBuilder(seq?.ToString());
        }

        public StringBuilder Append(string text)
        {
            _builder.Append(text);
            return this;
        }

        public StringBuilder Replace(int start, int end, string str)
        {
            end = System.Math.Min(end, _builder.Length);
            _builder.Remove(start, end - start).Insert(start, str);
            return this;
        }

        public char CharAt(int index) => _builder[index];

        public int Length() => _builder.Length;

        public ICharSequence SubSequence(int start, int end) => new String(_builder.ToString(start, end - start));

        public override string ToString() => _builder.ToString();

        public System.Collections.Generic.IEnumerator<char> GetEnumerator() => _builder.ToString().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Integer : Object
    {
        readonly int _value;

        public Integer(int value)
        {
            _value = value;
        }

        public int IntValue() => _value;

        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Integer i && i._value == _value;

        public override int GetHashCode() => _value;
    }

    public sealed class Long : Object
    {
        readonly long _value;

        public Long(long value)
        {
            _value = value;
        }

        public long LongValue() => _value;

        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Long l && l._value == _value;

        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Double : Object
    {
        readonly double _value;

        public Double(double value)
        {
            _value = value;
        }

        public double DoubleValue() => _value;

        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Double d && d._value.Equals(_value);

        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        public bool BooleanValue() => _value;

        public override string ToString() => _value ? "true" : "false";

        public override bool Equals(object obj) => obj is Boolean b && b._value == _value;

        public override int GetHashCode() => _value ? 1 : 0;
    }

    public sealed class Class : Object
    {
        static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, Class> _classes = new System.Collections.Concurrent.ConcurrentDictionary<Type, Class>();

        Class(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        /// <summary>
        /// This gives the .NET full type name, whereas Java's Class.getName gives the Java class
        /// name, such as java.lang.String.
        /// </summary>
        public string Name => Type.FullName;

        public string SimpleName => Type.Name;

        public static Class FromType(Type type) => _classes.GetOrAdd(type, t => new Class(t));

        /// <summary>
        /// Lookup never fails here. A name with no matching member only throws
        /// NoSuchMethodException later, from Invoke, whereas Java's getMethod throws it at once.
        /// </summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) => new Reflect.Method(this, name, parameterTypes ?? new Class[0]);

        public override string ToString() => "class " + Name;
    }

    public class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        IntPtr _handle;

        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception inner) : base(message, inner)
        {
        }

        public Throwable(IntPtr handle, JniHandleOwnership transfer)
        {
            _handle = handle;
        }

        public IntPtr Handle => _handle != IntPtr.Zero ? _handle : (_handle = JNIEnv.Register(this));

        public string LocalizedMessage => Message;

        public Throwable Cause => InnerException as Throwable;

        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e?.Message, e);

        public static System.Exception ToException(Throwable e) => e;

        public void PrintStackTrace() => Console.Error.WriteLine(this);

        public void Dispose()
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception inner) : base(message, inner)
        {
        }

        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException()
        {
        }

        public IllegalStateException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        readonly Java.Lang.Class _class;
        readonly Java.Lang.Class[] _parameterTypes;

        internal Method(Java.Lang.Class declaring, string name, Java.Lang.Class[] parameterTypes)
        {
            _class = declaring;
            Name = name;
            _parameterTypes = parameterTypes;
        }

        public string Name { get; }

        // Runs the managed member: a getter "getX" reads property X, otherwise the method of that name (PascalCase).
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            args ??= new Java.Lang.Object[0];
            var type = receiver?.GetType() ?? _class.Type;
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            var pascal = char.ToUpperInvariant(Name[0]) + Name.Substring(1);
            if (args.Length == 0 && Name.StartsWith("get") && Name.Length > 3 && type.GetProperty(Name.Substring(3), flags) is PropertyInfo property)
            {
                return Java.Lang.Object.Box(property.GetValue(receiver));
            }
            var method = type.GetMethods(flags).FirstOrDefault(m => (m.Name == pascal || m.Name == Name) && m.GetParameters().Length == args.Length)
                ?? throw new NoSuchMethodException(Name);
            var parameters = method.GetParameters();
            var values = new object[args.Length];
            for (var i = 0; i < args.Length; i++)
            {
                var target = parameters[i].ParameterType;
                values[i] = args[i] == null || target.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i].ToString(), target, System.Globalization.CultureInfo.InvariantCulture);
            }
            // If the member throws, the caller gets .NET's TargetInvocationException from
            // MethodInfo.Invoke, whereas Java's Method.invoke throws InvocationTargetException.
            return Java.Lang.Object.Box(method.Invoke(receiver, values));
        }
    }

    public class NoSuchMethodException : Java.Lang.Exception
    {
        public NoSuchMethodException(string message) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(string parent, string child)
        {
            Path = System.IO.Path.Combine(parent ?? string.Empty, child);
        }

        public File(File parent, string child) : this(parent?.Path, child)
        {
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// A bare name such as "a.txt" has an empty directory name, so this gives a File with an
        /// empty path where Java's getParentFile gives null.
        /// </summary>
        public File ParentFile => System.IO.Path.GetDirectoryName(Path) is string parent ? new File(parent) : null;

        public bool IsDirectory => Directory.Exists(Path);

        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool Mkdirs()
        {
            if (Directory.Exists(Path))
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }
            if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any())
            {
                Directory.Delete(Path);
                return true;
            }
            return false;
        }

        public override string ToString() => Path;

        static class Directory
        {
            public static bool Exists(string path) => System.IO.Directory.Exists(path);

            public static void CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);

            public static System.Collections.Generic.IEnumerable<string> EnumerateFileSystemEntries(string path) => System.IO.Directory.EnumerateFileSystemEntries(path);

            public static void Delete(string path) => System.IO.Directory.Delete(path);
        }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }
}

namespace Java.Net
{
    public static class URLEncoder
    {
        // Java's form encoding: spaces become '+', unreserved characters stay.
        public static string Encode(string s, string enc)
        {
            var encoding = System.Text.Encoding.GetEncoding(enc ?? "UTF-8");
            // HttpUtility writes percent escapes in lowercase hex, so a slash becomes %2f, while
            // Java's URLEncoder writes %2F, so encoded strings compared exactly can differ.
            return System.Web.HttpUtility.UrlEncode(s ?? string.Empty, encoding);
        }
    }
}
