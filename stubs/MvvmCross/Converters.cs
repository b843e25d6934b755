// Stand-in for MvvmCross (not served by any registry): MvvmCross.Converters - value converters, the named
// converter registry (filled by scanning assemblies), and the dictionary and command-parameter converters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding;
using MvvmCross.IoC;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Binding value converters, plus a named registry to look them up in. The typed base class
    /// first passes each input through MvxValueTypeHelper.MakeSafeValue. If the result is of the
    /// expected type, or is null where that type allows null, it goes to the protected Convert or
    /// ConvertBack; otherwise the call returns UnsetValue. The registry stores converters by name
    /// under a lock. AddOrOverwriteFrom fills it by creating each creatable class in an assembly
    /// that implements IMvxValueConverter and has a parameterless constructor. Each converter is
    /// named by its class name with a trailing ValueConverter or Converter removed.
    /// </summary>
    public static class MvxBindingConstant
    {
        /// <summary>No value: the binding uses its fallback.</summary>
        public static readonly object UnsetValue = new object();

        /// <summary>Leave the other side as it is.</summary>
        public static readonly object DoNothing = new object();
    }

    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => MvxBindingConstant.UnsetValue;
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => MvxBindingConstant.UnsetValue;
    }

    /// <summary>Typed converter; a value that is not a TFrom (after a safe type conversion) gives UnsetValue.</summary>
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!TryCast(value, out TFrom from))
                return MvxBindingConstant.UnsetValue;
            return Convert(from, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!TryCast(value, out TTo to))
                return MvxBindingConstant.UnsetValue;
            return ConvertBack(to, targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        private static bool TryCast<T>(object value, out T result)
        {
            var safe = MvxValueTypeHelper.MakeSafeValue(typeof(T), value);
            if (safe is T t || (safe == null && default(T) == null))
            {
                result = (T)safe;
                return true;
            }
            result = default;
            return false;
        }
    }

    /// <summary>Looks a key up in a dictionary; a missing key gives the fallback.</summary>
    public class MvxDictionaryValueConverter<TFrom, TTo> : MvxValueConverter<TFrom, TTo>
    {
        private readonly IDictionary<TFrom, TTo> _map;
        private readonly TTo _fallback;

        public MvxDictionaryValueConverter(IDictionary<TFrom, TTo> map, TTo fallback)
        {
            _map = map;
            _fallback = fallback;
        }

        protected override TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) =>
            value != null && _map.TryGetValue(value, out var to) ? to : _fallback;
    }

    /// <summary>Wraps a bound ICommand so that it always runs with the converter parameter.</summary>
    public class MvxCommandParameterValueConverter : MvxValueConverter<ICommand, ICommand>
    {
        protected override ICommand Convert(ICommand value, Type targetType, object parameter, CultureInfo culture) =>
            value == null ? null : new ParameterCommand(value, parameter);

        private sealed class ParameterCommand : ICommand
        {
            private readonly ICommand _inner;
            private readonly object _parameter;

            public ParameterCommand(ICommand inner, object parameter)
            {
                _inner = inner;
                _parameter = parameter;
            }

            public event EventHandler CanExecuteChanged
            {
                add => _inner.CanExecuteChanged += value;
                remove => _inner.CanExecuteChanged -= value;
            }

            public bool CanExecute(object parameter) => _inner.CanExecute(_parameter);
            public void Execute(object parameter) => _inner.Execute(_parameter);
        }
    }

    public interface IMvxValueConverterLookup
    {
        IMvxValueConverter Find(string converterName);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterLookup, IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public IMvxValueConverter Find(string converterName)
        {
            lock (_converters)
                return converterName != null && _converters.TryGetValue(converterName, out var converter) ? converter : null;
        }

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (_converters)
                _converters[name] = converter;
        }

        public static string NameFor(Type converterType)
        {
            var name = converterType.Name;
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
                if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                    return name.Substring(0, name.Length - suffix.Length);
            return name;
        }
    }

    public static class MvxValueConverterRegistryExtensions
    {
        /// <summary>Every creatable IMvxValueConverter with a parameterless constructor (nested types too), named by
        /// its class name without the "ValueConverter" or "Converter" suffix.</summary>
        public static void AddOrOverwriteFrom(this IMvxValueConverterRegistry registry, Assembly assembly)
        {
            foreach (var type in assembly.CreatableTypes().Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
                registry.AddOrOverwrite(MvxValueConverterRegistry.NameFor(type), (IMvxValueConverter)Activator.CreateInstance(type));
        }
    }
}
