// Stand-in for MvvmCross (not served by any registry): the static Mvx entry point and the IoC container
// (singletons, lazy singletons, per-resolve types, constructor injection, CreatableTypes registration helpers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MvvmCross.Exceptions;
using MvvmCross.IoC;

namespace MvvmCross
{
    /// <summary>
    /// A static access point (Mvx.IoCProvider) and a dependency container built on a dictionary.
    /// Every registration becomes a Func&lt;object&gt; resolver keyed by the service type, so
    /// resolving is a lookup followed by a call. IoCConstruct builds a type by trying its public
    /// constructors from most to fewest parameters, filling each parameter from the container or
    /// from its default value. Singletons registered through a factory are wrapped in a thread-safe
    /// Lazy. The convention helpers scan an assembly's creatable classes, pair each class with its
    /// interfaces and register them on Mvx.IoCProvider, which must be set before these helpers are
    /// called.
    /// </summary>
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; set; }

        [Obsolete("Use Mvx.IoCProvider.Resolve")]
        public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();

        [Obsolete("Use Mvx.IoCProvider.TryResolve")]
        public static bool TryResolve<T>(out T resolved) where T : class => IoCProvider.TryResolve(out resolved);
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message) : base(message) { }
        public MvxException(Exception inner, string message) : base(message, inner) { }
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterType(Type tFrom, Type tTo);
        void RegisterType(Type tInterface, Func<object> constructor);
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterSingleton(Type tInterface, object theObject);
        void RegisterSingleton(Type tInterface, Func<object> theConstructor);
        void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
    }

    /// <summary>
    /// Resolvers keyed by the registered type. Constructing picks the public constructor with the most parameters
    /// whose parameters can all be resolved (or have default values).
    /// </summary>
    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_lock)
                return _resolvers.ContainsKey(type);
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!TryResolve(type, out var resolved))
                throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
            return resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var o);
            resolved = o as T;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_lock)
            {
                if (!_resolvers.TryGetValue(type, out resolver))
                {
                    resolved = null;
                    return false;
                }
            }
            resolved = resolver();
            return true;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type)
        {
            var failures = new List<string>();
            foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = ctor.GetParameters();
                var args = new object[parameters.Length];
                var ok = true;
                for (var i = 0; i < parameters.Length && ok; i++)
                {
                    if (TryResolve(parameters[i].ParameterType, out var arg))
                        args[i] = arg;
                    else if (parameters[i].HasDefaultValue)
                        args[i] = parameters[i].DefaultValue;
                    else
                    {
                        ok = false;
                        failures.Add(parameters[i].ParameterType.Name);
                    }
                }
                if (!ok)
                    continue;
                try
                {
                    return ctor.Invoke(args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            throw new MvxIoCResolveException(
                $"Failed to construct {type.FullName}: no public constructor whose parameters resolve (missing: {string.Join(", ", failures.Distinct())})");
        }

        private void Set(Type type, Func<object> resolver)
        {
            lock (_lock)
                _resolvers[type] = resolver;
        }

        private static Func<object> Lazy(Func<object> constructor)
        {
            var lazy = new Lazy<object>(constructor, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
            return () => lazy.Value;
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => RegisterType(typeof(TFrom), typeof(TTo));
        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class => Set(typeof(TInterface), constructor);
        public void RegisterType(Type tFrom, Type tTo) => Set(tFrom, () => IoCConstruct(tTo));
        public void RegisterType(Type tInterface, Func<object> constructor) => Set(tInterface, constructor);
        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class => RegisterSingleton(typeof(TInterface), theObject);
        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class => RegisterSingleton(typeof(TInterface), (Func<object>)theConstructor);
        public void RegisterSingleton(Type tInterface, object theObject) => Set(tInterface, () => theObject);
        public void RegisterSingleton(Type tInterface, Func<object> theConstructor) => Set(tInterface, Lazy(theConstructor));
        public void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class => RegisterSingleton(constructor);
        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton(typeof(TInterface), () => IoCConstruct(typeof(TType)));
        public void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton(typeof(TInterface), IoCConstruct(typeof(TType)));
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    /// <summary>Registration by convention: CreatableTypes().EndingWith("Services").AsInterfaces().RegisterAsLazySingleton().</summary>
    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> ExceptionSafeGetTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public static IEnumerable<Type> CreatableTypes(this Assembly assembly) =>
            assembly.ExceptionSafeGetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Any());

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith) =>
            types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types) =>
            types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        /// <summary>One instance per implementation type, shared by all its interfaces, built on first resolve.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var ioc = Mvx.IoCProvider;
            foreach (var pair in pairs)
            {
                var type = pair.ImplementationType;
                var lazy = new Lazy<object>(() => ioc.IoCConstruct(type));
                foreach (var service in pair.ServiceTypes)
                    ioc.RegisterSingleton(service, () => lazy.Value);
            }
        }

        public static void RegisterAsDynamic(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
                foreach (var service in pair.ServiceTypes)
                    Mvx.IoCProvider.RegisterType(service, pair.ImplementationType);
        }
    }
}
