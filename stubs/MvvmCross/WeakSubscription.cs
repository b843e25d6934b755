// Stand-in for MvvmCross (not served by any registry): MvvmCross.WeakSubscription - property change subscriptions
// that hold the handler's target weakly and end on Dispose.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using MvvmCross.Binding;

namespace MvvmCross.WeakSubscription
{
    /// <summary>
    /// The source holds this subscription; the subscription holds the handler's target weakly, so a collected
    /// subscriber stops receiving. Handlers on compiler-generated closures (lambdas capturing locals) or static methods
    /// are held strongly, as nothing else would keep them alive.
    /// </summary>
    public abstract class MvxWeakEventSubscription<TEventArgs> : IDisposable where TEventArgs : EventArgs
    {
        private readonly WeakReference _weakTarget;
        private readonly EventHandler<TEventArgs> _strongHandler;
        private readonly MethodInfo _method;
        private bool _subscribed;

        protected MvxWeakEventSubscription(EventHandler<TEventArgs> eventHandler)
        {
            var target = eventHandler.Target;
            if (target == null || target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
                _strongHandler = eventHandler;
            else
            {
                _weakTarget = new WeakReference(target);
                _method = eventHandler.Method;
            }
        }

        protected void Subscribe()
        {
            AddHandler();
            _subscribed = true;
        }

        protected abstract void AddHandler();
        protected abstract void RemoveHandler();

        protected virtual bool ShouldRaise(TEventArgs e) => true;

        protected void OnSourceEvent(object sender, TEventArgs e)
        {
            if (!ShouldRaise(e))
                return;
            if (_strongHandler != null)
            {
                _strongHandler(sender, e);
                return;
            }
            var target = _weakTarget.Target;
            if (target == null)
                Dispose();
            else
                _method.Invoke(target, new[] { sender, e });
        }

        public void Dispose()
        {
            if (!_subscribed)
                return;
            _subscribed = false;
            RemoveHandler();
        }
    }

    public class MvxNotifyPropertyChangedEventSubscription : MvxWeakEventSubscription<PropertyChangedEventArgs>
    {
        /// <summary>
        /// The source is held strongly here, so a live subscription keeps it alive, unlike
        /// MvvmCross, whose subscription keeps the source only through a weak reference.
        /// </summary>
        private readonly INotifyPropertyChanged _source;

        public MvxNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> eventHandler)
            : base(eventHandler)
        {
            _source = source;
            Subscribe();
        }

        protected override void AddHandler() => _source.PropertyChanged += OnPropertyChanged;
        protected override void RemoveHandler() => _source.PropertyChanged -= OnPropertyChanged;
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) => OnSourceEvent(sender, e);
    }

    /// <summary>Only changes of the named property (or of all properties: null/empty name) reach the handler.</summary>
    public class MvxNamedNotifyPropertyChangedEventSubscription<T> : MvxNotifyPropertyChangedEventSubscription
    {
        private readonly string _propertyName;

        public MvxNamedNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, string propertyName,
            EventHandler<PropertyChangedEventArgs> eventHandler)
            : base(source, eventHandler)
        {
            _propertyName = propertyName;
        }

        protected override bool ShouldRaise(PropertyChangedEventArgs e) =>
            string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _propertyName;
    }

    public static class MvxWeakSubscriptionExtensions
    {
        public static MvxNotifyPropertyChangedEventSubscription WeakSubscribe(this INotifyPropertyChanged source,
            EventHandler<PropertyChangedEventArgs> eventHandler) =>
            new MvxNotifyPropertyChangedEventSubscription(source, eventHandler);

        public static MvxNamedNotifyPropertyChangedEventSubscription<T> WeakSubscribe<T>(this INotifyPropertyChanged source,
            Expression<Func<T>> property, EventHandler<PropertyChangedEventArgs> eventHandler) =>
            new MvxNamedNotifyPropertyChangedEventSubscription<T>(source, MvxExpressionPath.LastName(property), eventHandler);

    }
}
