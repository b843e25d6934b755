// Stand-in for MvvmCross's Messenger plugin (not served by any registry): publish/subscribe hub with strong and
// weak subscriptions and tags, synchronous delivery on the publishing thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// A publish/subscribe hub keyed by message type. Subscribe wraps the delivery action in a
    /// token and keeps that token either strongly or through a WeakReference; disposing the token
    /// removes its entry. Publish delivers synchronously, on the calling thread, to every live
    /// token registered for the message's runtime type. Entries whose weak token has been collected
    /// are pruned whenever the subscriptions for a type are listed.
    /// </summary>
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) => Sender = sender;

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong,
    }

    /// <summary>Holds the delivery action. A weak subscription lives as long as its token is referenced.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private Action _unsubscribe;

        internal MvxSubscriptionToken(Action<object> deliver, Action unsubscribe)
        {
            Deliver = deliver;
            _unsubscribe = unsubscribe;
        }

        public Guid Id { get; } = Guid.NewGuid();

        internal Action<object> Deliver { get; }

        public void Dispose()
        {
            _unsubscribe?.Invoke();
            _unsubscribe = null;
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        bool HasSubscriptionsForTag<TMessage>(string tag) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public Guid Id;
            public string Tag;
            public MvxSubscriptionToken Strong;
            public WeakReference<MvxSubscriptionToken> Weak;

            public MvxSubscriptionToken Token => Strong ?? (Weak.TryGetTarget(out var token) ? token : null);
        }

        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
        {
            MvxSubscriptionToken token = null;
            token = new MvxSubscriptionToken(message => deliveryAction((TMessage)message), () => Remove(typeof(TMessage), token.Id));
            var subscription = new Subscription { Id = token.Id, Tag = tag };
            if (reference == MvxReference.Strong)
                subscription.Strong = token;
            else
                subscription.Weak = new WeakReference<MvxSubscriptionToken>(token);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    _subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                list.Add(subscription);
            }
            return token;
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
                if (_subscriptions.TryGetValue(messageType, out var list))
                    list.RemoveAll(s => s.Id == id);
        }

        /// <summary>Live subscriptions for a message type; subscriptions whose token was collected are dropped.</summary>
        private List<(Subscription Subscription, MvxSubscriptionToken Token)> Alive(Type messageType)
        {
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(messageType, out var list))
                    return new List<(Subscription, MvxSubscriptionToken)>();
                list.RemoveAll(s => s.Token == null);
                return list.Select(s => (s, s.Token)).Where(p => p.Token != null).ToList();
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            foreach (var (_, token) in Alive(message.GetType()))
                token.Deliver(message);
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage => Alive(typeof(TMessage)).Count > 0;

        public bool HasSubscriptionsForTag<TMessage>(string tag) where TMessage : MvxMessage =>
            Alive(typeof(TMessage)).Any(p => p.Subscription.Tag == tag);
    }
}
