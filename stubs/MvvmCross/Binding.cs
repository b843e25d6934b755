// Stand-in for MvvmCross.Binding (not served by any registry), the platform-independent part: fluent binding sets,
// binding contexts, source property paths observed through INotifyPropertyChanged, value conversion, target bindings
// (reflection on properties and events, custom factories) and the binder that joins them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Source;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Exceptions;
using MvvmCross.Logging;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource,
    }

    public static class MvxValueTypeHelper
    {
        /// <summary>The value as the given type where a plain conversion exists (null to default, numbers, strings,
        /// enums); otherwise the value unchanged.</summary>
        public static object MakeSafeValue(Type type, object value)
        {
            if (type == null || type == typeof(object))
                return value;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value is string empty && empty.Length == 0 && underlying.IsValueType))
                return type.IsValueType && underlying == type ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            try
            {
                if (underlying == typeof(string))
                    return System.Convert.ToString(value, CultureInfo.CurrentCulture);
                if (underlying.IsEnum)
                    return value is string s ? Enum.Parse(underlying, s, true) : Enum.ToObject(underlying, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
                    return System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return underlying.IsValueType ? Activator.CreateInstance(underlying) : null;
            }
            return value;
        }
    }

    public static class MvxExpressionPath
    {
        /// <summary>Member names from the lambda's parameter: vm => vm.A.B gives "A.B"; vm => vm gives "".</summary>
        public static string Path(LambdaExpression expression) => string.Join(".", Names(expression.Body));

        /// <summary>The last member name: () => ViewModel.IsSms gives "IsSms".</summary>
        public static string LastName(LambdaExpression expression) => Names(expression.Body).LastOrDefault();

        private static List<string> Names(Expression body)
        {
            var names = new List<string>();
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            if (body != null && !(body is ParameterExpression) && !(body is ConstantExpression))
                throw new ArgumentException($"Unsupported binding expression {body}");
            return names;
        }
    }

    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public string ConverterName { get; set; }
        public IMvxValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object FallbackValue { get; set; }
        public MvxBindingMode Mode { get; set; }
    }

    internal static class MvxEventHelper
    {
        private sealed class Relay
        {
            public Action Action;
            public void Handle(object sender, EventArgs e) => Action();
        }

        /// <summary>A delegate of the event's handler type that ignores its arguments and runs the action.</summary>
        public static Delegate CreateHandler(Type delegateType, Action action)
        {
            var invoke = delegateType.GetMethod("Invoke");
            var parameters = invoke.GetParameters();
            if (parameters.Length == 2 && !parameters[1].ParameterType.IsValueType && typeof(EventArgs).IsAssignableFrom(parameters[1].ParameterType)
                && !parameters[0].ParameterType.IsValueType && invoke.ReturnType == typeof(void))
                return Delegate.CreateDelegate(delegateType, new Relay { Action = action }, typeof(Relay).GetMethod(nameof(Relay.Handle)));
            var arguments = parameters.Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression body = Expression.Invoke(Expression.Constant(action));
            if (invoke.ReturnType != typeof(void))
                body = Expression.Block(body, Expression.Default(invoke.ReturnType));
            return Expression.Lambda(delegateType, body, arguments).Compile();
        }
    }
}

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// Source path to target binding. Source to target (OneWay, TwoWay, OneTime once) through Convert; target to source
    /// (TwoWay, OneWayToSource) through ConvertBack. A source without a value (no data context, a null step, a missing
    /// property) or a converter answering UnsetValue gives the fallback when one is set, else leaves the target alone.
    /// </summary>
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly IMvxTargetBinding _target;
        private readonly MvxBindingDescription _description;
        private readonly IMvxValueConverter _converter;
        private MvxPropertyPathObserver _source;
        private object _dataContext;
        private bool _updatingTarget;

        public MvxFullBinding(IMvxTargetBinding target, MvxBindingDescription description, IMvxValueConverter converter)
        {
            _target = target;
            _description = description;
            _converter = converter;
            Mode = description.Mode == MvxBindingMode.Default ? target.DefaultMode : description.Mode;
            if (Mode == MvxBindingMode.TwoWay || Mode == MvxBindingMode.OneWayToSource)
            {
                target.ValueChanged += OnTargetValueChanged;
                target.SubscribeToEvents();
            }
        }

        public MvxBindingMode Mode { get; }
        public IMvxTargetBinding TargetBinding => _target;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _source?.Dispose();
                _dataContext = value;
                _source = new MvxPropertyPathObserver(value, _description.SourcePath);
                if (Mode == MvxBindingMode.OneWayToSource)
                    return;
                if (Mode != MvxBindingMode.OneTime)
                    _source.Changed += (s, e) => UpdateTarget();
                UpdateTarget();
            }
        }

        private CultureInfo Culture => CultureInfo.CurrentUICulture;

        private void UpdateTarget()
        {
            try
            {
                var value = _source.GetValue();
                if (value != MvxBindingConstant.UnsetValue && _converter != null)
                    value = _converter.Convert(value, _target.TargetType, _description.ConverterParameter, Culture);
                if (value == MvxBindingConstant.DoNothing)
                    return;
                if (value == MvxBindingConstant.UnsetValue)
                {
                    if (_description.FallbackValue == null)
                        return;
                    value = _description.FallbackValue;
                }
                _updatingTarget = true;
                _target.SetValue(value);
            }
            catch (Exception e)
            {
                MvxInternalLog.Error(e, $"Binding {_description.SourcePath} to {_description.TargetName ?? _target.GetType().Name} failed");
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (_updatingTarget || _source == null)
                return;
            try
            {
                var value = e.Value;
                if (_converter != null)
                    value = _converter.ConvertBack(value, _source.ValueType, _description.ConverterParameter, Culture);
                if (value != MvxBindingConstant.UnsetValue && value != MvxBindingConstant.DoNothing)
                    _source.SetValue(value);
            }
            catch (Exception ex)
            {
                MvxInternalLog.Error(ex, $"Binding back to {_description.SourcePath} failed");
            }
        }

        public void Dispose()
        {
            _source?.Dispose();
            _target.ValueChanged -= OnTargetValueChanged;
            _target.Dispose();
        }
    }
}

namespace MvvmCross.Binding.Bindings.Source
{
    /// <summary>
    /// Follows a dotted property path from a root object. Each object on the path that implements
    /// INotifyPropertyChanged is watched for its step; when an intermediate object changes, the rest of the path is
    /// re-attached. Changed fires on any change of the final value.
    /// </summary>
    public class MvxPropertyPathObserver : IDisposable
    {
        private readonly object _root;
        private readonly string[] _names;
        private readonly object[] _holders;
        private readonly INotifyPropertyChanged[] _watched;
        private readonly PropertyChangedEventHandler[] _handlers;

        public MvxPropertyPathObserver(object root, string path)
        {
            _root = root;
            _names = string.IsNullOrEmpty(path) || path == "." ? new string[0] : path.Split('.');
            _holders = new object[_names.Length];
            _watched = new INotifyPropertyChanged[_names.Length];
            _handlers = new PropertyChangedEventHandler[_names.Length];
            for (var i = 0; i < _names.Length; i++)
            {
                var level = i;
                _handlers[i] = (s, e) => OnPropertyChanged(level, e.PropertyName);
            }
            Attach(0);
        }

        public event EventHandler Changed;

        private void Attach(int from)
        {
            lock (_holders)
                for (var i = from; i < _names.Length; i++)
                {
                    if (_watched[i] != null)
                        _watched[i].PropertyChanged -= _handlers[i];
                    _watched[i] = null;
                    var holder = i == 0 ? _root : Read(_holders[i - 1], _names[i - 1]);
                    _holders[i] = holder == MvxBindingConstant.UnsetValue ? null : holder;
                    if (_holders[i] is INotifyPropertyChanged watched)
                    {
                        watched.PropertyChanged += _handlers[i];
                        _watched[i] = watched;
                    }
                }
        }

        private void OnPropertyChanged(int level, string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName) && propertyName != _names[level])
                return;
            if (level < _names.Length - 1)
                Attach(level + 1);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public object GetValue()
        {
            if (_names.Length == 0)
                return _root ?? MvxBindingConstant.UnsetValue;
            return Read(_holders[_names.Length - 1], _names[_names.Length - 1]);
        }

        public Type ValueType
        {
            get
            {
                var holder = _names.Length == 0 ? null : _holders[_names.Length - 1];
                return holder == null ? typeof(object) : FindProperty(holder.GetType(), _names[_names.Length - 1])?.PropertyType ?? typeof(object);
            }
        }

        public void SetValue(object value)
        {
            if (_names.Length == 0)
                return;
            var holder = _holders[_names.Length - 1];
            var property = holder == null ? null : FindProperty(holder.GetType(), _names[_names.Length - 1]);
            if (property?.SetMethod == null || !property.SetMethod.IsPublic)
                return;
            property.SetValue(holder, MvxValueTypeHelper.MakeSafeValue(property.PropertyType, value));
        }

        /// <summary>The most derived public instance property of that name (no ambiguity with 'new' properties).</summary>
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (property != null)
                    return property;
            }
            return null;
        }

        private static object Read(object holder, string name)
        {
            if (holder == null)
                return MvxBindingConstant.UnsetValue;
            var property = FindProperty(holder.GetType(), name);
            if (property?.GetMethod == null || !property.GetMethod.IsPublic)
            {
                MvxInternalLog.Warn($"Binding source {holder.GetType().Name} has no readable property {name}");
                return MvxBindingConstant.UnsetValue;
            }
            try
            {
                return property.GetValue(holder);
            }
            catch (TargetInvocationException e)
            {
                MvxInternalLog.Error(e.InnerException, $"Reading {holder.GetType().Name}.{name} failed");
                return MvxBindingConstant.UnsetValue;
            }
        }

        public void Dispose()
        {
            lock (_holders)
                for (var i = 0; i < _watched.Length; i++)
                {
                    if (_watched[i] != null)
                        _watched[i].PropertyChanged -= _handlers[i];
                    _watched[i] = null;
                }
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value) => Value = value;
        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target) => Target = target;

        public object Target { get; }
        public abstract Type TargetType { get; }
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public abstract void SetValue(object value);

        /// <summary>Two-way bindings hook the target's change events here and report through FireValueChanged.</summary>
        public virtual void SubscribeToEvents() { }

        protected virtual void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing) { }
    }

    /// <summary>Makes the value safe for TargetType, then SetValueImpl; changes fired while setting are not reported.</summary>
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        private bool _isUpdatingTarget;

        protected MvxConvertingTargetBinding(object target) : base(target) { }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
                return;
            _isUpdatingTarget = true;
            try
            {
                SetValueImpl(target, MvxValueTypeHelper.MakeSafeValue(TargetType, value));
            }
            finally
            {
                _isUpdatingTarget = false;
            }
        }

        protected abstract void SetValueImpl(object target, object value);

        protected override void FireValueChanged(object newValue)
        {
            if (!_isUpdatingTarget)
                base.FireValueChanged(newValue);
        }
    }

    /// <summary>A settable property of the target; two-way by default when the target has a "{Property}Changed" event.</summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly EventInfo _changedEvent;
        private Delegate _handler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target)
        {
            TargetPropertyInfo = targetPropertyInfo;
            _changedEvent = target.GetType().GetEvents().FirstOrDefault(e => e.Name == targetPropertyInfo.Name + "Changed");
        }

        public PropertyInfo TargetPropertyInfo { get; }
        public override Type TargetType => TargetPropertyInfo.PropertyType;
        public override MvxBindingMode DefaultMode => _changedEvent != null && TargetPropertyInfo.CanRead ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            if (TargetPropertyInfo.CanRead && Equals(TargetPropertyInfo.GetValue(target), value))
                return;
            TargetPropertyInfo.SetValue(target, value);
        }

        public override void SubscribeToEvents()
        {
            if (_changedEvent == null || _handler != null || !TargetPropertyInfo.CanRead)
                return;
            _handler = MvxEventHelper.CreateHandler(_changedEvent.EventHandlerType, () => FireValueChanged(TargetPropertyInfo.GetValue(Target)));
            _changedEvent.AddEventHandler(Target, _handler);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _handler != null)
                _changedEvent.RemoveEventHandler(Target, _handler);
            _handler = null;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>An event of the target bound to an ICommand: raising the event executes the command (if it can).</summary>
    public class MvxEventInfoTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _targetEvent;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventInfoTargetBinding(object target, EventInfo targetEvent) : base(target)
        {
            _targetEvent = targetEvent;
            _handler = MvxEventHelper.CreateHandler(targetEvent.EventHandlerType, OnEvent);
            _targetEvent.AddEventHandler(target, _handler);
        }

        public override Type TargetType => typeof(ICommand);

        public override void SetValue(object value) => _command = value as ICommand;

        private void OnEvent()
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
                _targetEvent.RemoveEventHandler(Target, _handler);
            base.Dispose(isDisposing);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name) => (Type, Name) = (type, name);
        public Type Type { get; }
        public string Name { get; }
    }

    public interface IMvxTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(IMvxTargetBindingFactory factory);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxTargetBindingFactory where TTarget : class
    {
        private readonly string _targetFakePropertyName;
        private readonly Func<TTarget, IMvxTargetBinding> _targetBindingCreator;

        public MvxCustomBindingFactory(string targetFakePropertyName, Func<TTarget, IMvxTargetBinding> targetBindingCreator) =>
            (_targetFakePropertyName, _targetBindingCreator) = (targetFakePropertyName, targetBindingCreator);

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetFakePropertyName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName) => target is TTarget t ? _targetBindingCreator(t) : null;
    }

    /// <summary>
    /// A factory registered for the target's class (most derived first), then for its interfaces, by exact name; the
    /// last registration for a type and name wins. Otherwise reflection: a settable property
    /// (MvxPropertyInfoTargetBinding), else an event bound to a command (MvxEventInfoTargetBinding).
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxTargetBindingFactory> _factories = new Dictionary<(Type, string), IMvxTargetBindingFactory>();

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes
        {
            get
            {
                lock (_factories)
                    return _factories.Keys.Select(k => new MvxTypeAndNamePair(k.Item1, k.Item2)).ToList();
            }
        }

        public void RegisterFactory(IMvxTargetBindingFactory factory)
        {
            lock (_factories)
                foreach (var pair in factory.SupportedTypes)
                    _factories[(pair.Type, pair.Name)] = factory;
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var type = target.GetType();
            foreach (var candidate in Hierarchy(type))
            {
                IMvxTargetBindingFactory factory;
                lock (_factories)
                    _factories.TryGetValue((candidate, targetName), out factory);
                var binding = factory?.CreateBinding(target, targetName);
                if (binding != null)
                    return binding;
            }
            return CreateReflectionBinding(target, targetName);
        }

        protected virtual IMvxTargetBinding CreateReflectionBinding(object target, string targetName)
        {
            var property = MvxPropertyPathObserver.FindProperty(target.GetType(), targetName);
            if (property != null && property.CanWrite)
                return new MvxPropertyInfoTargetBinding(target, property);
            var targetEvent = target.GetType().GetEvents().FirstOrDefault(e => e.Name == targetName);
            return targetEvent != null ? new MvxEventInfoTargetBinding(target, targetEvent) : null;
        }

        private static IEnumerable<Type> Hierarchy(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                yield return t;
            foreach (var i in type.GetInterfaces())
                yield return i;
        }
    }
}

namespace MvvmCross.Binding.Binders
{
    /// <summary>Default target property for a target type when a binding names none (Button: "Click", TextView: "Text").</summary>
    public interface IMvxBindingNameLookup
    {
        string DefaultFor(Type type);
    }

    public interface IMvxBindingNameRegistry
    {
        void AddOrOverwrite(Type type, string name);
    }

    public class MvxBindingNameRegistry : IMvxBindingNameLookup, IMvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name)
        {
            lock (_names)
                _names[type] = name;
        }

        public string DefaultFor(Type type)
        {
            lock (_names)
            {
                for (var t = type; t != null; t = t.BaseType)
                    if (_names.TryGetValue(t, out var name))
                        return name;
                foreach (var i in type.GetInterfaces())
                    if (_names.TryGetValue(i, out var name))
                        return name;
            }
            return null;
        }
    }

    /// <summary>Turns one description into a live binding of source (the data context) to target.</summary>
    public interface IMvxBinder
    {
        /// <summary>
        /// This stub has only this single-description overload, which returns one binding or null.
        /// MvvmCross's IMvxBinder also binds from binding text or from lists of descriptions, and
        /// returns a sequence of bindings.
        /// </summary>
        IMvxUpdateableBinding Bind(object source, object target, MvxBindingDescription description);
    }

    /// <summary>Target name (or the default name for the target type), target binding from the registered
    /// IMvxTargetBindingFactory, converter given or found by name in IMvxValueConverterLookup, then MvxFullBinding.</summary>
    public class MvxBinder : IMvxBinder
    {
        public virtual IMvxUpdateableBinding Bind(object source, object target, MvxBindingDescription description)
        {
            var ioc = Mvx.IoCProvider;
            var targetName = description.TargetName;
            if (string.IsNullOrEmpty(targetName) && ioc.TryResolve(out IMvxBindingNameLookup names))
                targetName = description.TargetName = names.DefaultFor(target.GetType());
            if (string.IsNullOrEmpty(targetName))
            {
                MvxInternalLog.Warn($"No target property given, and no default one for {target.GetType().Name}");
                return null;
            }
            var factory = ioc.TryResolve(out IMvxTargetBindingFactory registered) ? registered : new MvxTargetBindingFactoryRegistry();
            var targetBinding = factory.CreateBinding(target, targetName);
            if (targetBinding == null)
            {
                MvxInternalLog.Warn($"{target.GetType().Name} has no bindable property or event {targetName}");
                return null;
            }
            var converter = description.Converter;
            if (converter == null && description.ConverterName != null)
            {
                converter = ioc.TryResolve(out IMvxValueConverterLookup lookup) ? lookup.Find(description.ConverterName) : null;
                if (converter == null)
                    MvxInternalLog.Warn($"Value converter {description.ConverterName} not found");
            }
            var binding = new MvxFullBinding(targetBinding, description, converter);
            binding.DataContext = source;
            return binding;
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        event EventHandler DataContextChanged;
        void RegisterBinding(object target, IMvxUpdateableBinding binding);
        void ClearBindings(object target);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>Holds the bindings made for one owner; a new DataContext is handed to every binding.</summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> _bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null) => _dataContext = dataContext;

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                if (ReferenceEquals(_dataContext, value))
                    return;
                _dataContext = value;
                foreach (var binding in Snapshot())
                    binding.Value.DataContext = value;
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private List<KeyValuePair<object, IMvxUpdateableBinding>> Snapshot()
        {
            lock (_bindings)
                return _bindings.ToList();
        }

        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            lock (_bindings)
                _bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
        }

        public void ClearBindings(object target)
        {
            var removed = Snapshot().Where(b => ReferenceEquals(b.Key, target)).ToList();
            lock (_bindings)
                _bindings.RemoveAll(b => ReferenceEquals(b.Key, target));
            removed.ForEach(b => b.Value.Dispose());
        }

        public void ClearAllBindings()
        {
            var removed = Snapshot();
            lock (_bindings)
                _bindings.Clear();
            removed.ForEach(b => b.Value.Dispose());
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner =>
            new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
    }

    public abstract class MvxBaseFluentBindingDescription
    {
        public abstract object TargetObject { get; }
        public MvxBindingDescription Description { get; } = new MvxBindingDescription();
    }

    /// <summary>Records descriptions; Apply binds each through the registered IMvxBinder to the owner's data context
    /// and registers it in the owner's binding context (so a later DataContext reaches it).</summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IDisposable where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<MvxBaseFluentBindingDescription> _descriptions = new List<MvxBaseFluentBindingDescription>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner) => _owner = owner;

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(childTarget);
            _descriptions.Add(description);
            return description;
        }

        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind() => Bind(_owner);

        public void Apply()
        {
            var context = _owner.BindingContext ?? throw new MvxException($"{_owner.GetType().Name} has no binding context");
            var binder = Mvx.IoCProvider.TryResolve(out IMvxBinder registered) ? registered : new MvxBinder();
            foreach (var description in _descriptions)
            {
                if (description.TargetObject == null)
                {
                    MvxInternalLog.Warn($"Binding of {description.Description.SourcePath} in {_owner.GetType().Name} has a null target");
                    continue;
                }
                var binding = binder.Bind(context.DataContext, description.TargetObject, description.Description);
                if (binding != null)
                    context.RegisterBinding(description.TargetObject, binding);
            }
            _descriptions.Clear();
        }

        public void Dispose() => Apply();
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : MvxBaseFluentBindingDescription where TTarget : class
    {
        private readonly TTarget _target;

        public MvxFluentBindingDescription(TTarget target) => _target = target;

        public override object TargetObject => _target;

        private MvxFluentBindingDescription<TTarget, TSource> Set(Action<MvxBindingDescription> change)
        {
            change(Description);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName) => Set(d => d.TargetName = targetPropertyName);

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath) =>
            For(MvxExpressionPath.Path(targetPropertyPath));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath) => Set(d => d.SourcePath = sourcePropertyPath);

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) =>
            To(MvxExpressionPath.Path(sourceProperty));

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null) =>
            Set(d => (d.ConverterName, d.Converter, d.ConverterParameter) = (converterName, null, converterParameter));

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null) =>
            Set(d => (d.ConverterName, d.Converter, d.ConverterParameter) = (null, converter, converterParameter));

        public MvxFluentBindingDescription<TTarget, TSource> WithDictionaryConversion<TFrom, TTo>(Dictionary<TFrom, TTo> converterParameter, TTo fallback = default) =>
            WithConversion(new MvxDictionaryValueConverter<TFrom, TTo>(converterParameter, fallback));

        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter) =>
            WithConversion(new MvxCommandParameterValueConverter(), parameter);

        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback) => Set(d => d.FallbackValue = fallback);
        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode) => Set(d => d.Mode = mode);
        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);
        /// <summary>
        /// This stub has no OneWayToSource shortcut, and no text-described sources such as
        /// SourceDescribed or FullyDescribed, unlike MvvmCross's fluent description. Here that mode
        /// can only be set through Mode(MvxBindingMode.OneWayToSource).
        /// </summary>
        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);
    }
}
