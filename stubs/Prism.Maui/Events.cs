// Stand-in for Prism (Prism.Events): IEventAggregator, EventAggregator, PubSubEvent, PubSubEvent<T>, SubscriptionToken, ThreadOption, written from the project's callers.
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Holds the subscriptions of one event. A subscriber's delegate is kept by a weak reference to
    /// its target (a static delegate strongly), so a subscriber that is collected stops receiving.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> subscriptions = new();

        internal SubscriptionToken AddSubscription(Delegate action, ThreadOption threadOption)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var subscription = new Subscription(action, threadOption);
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        internal void RemoveSubscription(Delegate action)
        {
            lock (subscriptions)
            {
                var match = subscriptions.FirstOrDefault(s => s.Matches(action));
                if (match != null)
                {
                    subscriptions.Remove(match);
                }
            }
        }

        internal void PublishToSubscribers(object[] arguments)
        {
            List<(Delegate action, ThreadOption threadOption)> live = new();
            lock (subscriptions)
            {
                foreach (var subscription in subscriptions.ToList())
                {
                    var action = subscription.GetAction();
                    if (action == null)
                    {
                        subscriptions.Remove(subscription);
                    }
                    else
                    {
                        live.Add((action, subscription.ThreadOption));
                    }
                }
            }

            foreach (var (action, threadOption) in live)
            {
                Deliver(action, threadOption, arguments);
            }
        }

        private static void Deliver(Delegate action, ThreadOption threadOption, object[] arguments)
        {
            void Invoke()
            {
                try
                {
                    action.DynamicInvoke(arguments);
                }
                catch (TargetInvocationException exception) when (exception.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }

            switch (threadOption)
            {
                // UIThread here uses the MAUI dispatcher found at publish time, and runs the
                // handler inline when no dispatch is required or no dispatcher is found. Prism
                // instead posts through the SynchronizationContext it captured when the aggregator
                // was built, even when the publisher is already on the UI thread.
                case ThreadOption.UIThread:
                    var dispatcher = FindUiDispatcher();
                    if (dispatcher != null && dispatcher.IsDispatchRequired)
                    {
                        dispatcher.Dispatch(Invoke);
                    }
                    else
                    {
                        Invoke();
                    }

                    break;
                case ThreadOption.BackgroundThread:
                    Task.Run(Invoke);
                    break;
                default:
                    Invoke();
                    break;
            }
        }

        private static IDispatcher FindUiDispatcher()
        {
            try
            {
                var applicationDispatcher = Application.Current?.Dispatcher;
                if (applicationDispatcher != null)
                {
                    return applicationDispatcher;
                }
            }
            catch (InvalidOperationException)
            {
                // The application was created on a thread without a dispatcher.
            }

            return Dispatcher.GetForCurrentThread();
        }

        private sealed class Subscription
        {
            private readonly WeakReference targetReference;
            private readonly Delegate staticAction;
            private readonly MethodInfo method;
            private readonly Type delegateType;

            public Subscription(Delegate action, ThreadOption threadOption)
            {
                ThreadOption = threadOption;
                method = action.Method;
                delegateType = action.GetType();
                if (action.Target != null)
                {
                    targetReference = new WeakReference(action.Target);
                }
                else
                {
                    staticAction = action;
                }
            }

            public ThreadOption ThreadOption { get; }

            public SubscriptionToken Token { get; } = new();

            public Delegate GetAction()
            {
                if (targetReference == null)
                {
                    return staticAction;
                }

                var target = targetReference.Target;
                return target == null ? null : Delegate.CreateDelegate(delegateType, target, method);
            }

            public bool Matches(Delegate action)
            {
                return action.Method == method
                    && (targetReference == null ? action.Target == null : ReferenceEquals(targetReference.Target, action.Target));
            }
        }
    }

    /// <summary>
    /// Names one subscription, so that it can be removed without its delegate.
    /// </summary>
    public sealed class SubscriptionToken
    {
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Subscriptions here are always held weakly. The overloads taking
        /// keepSubscriberReferenceAlive or a filter are absent from this stub.
        /// </summary>
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

        /// <summary>
        /// This stub accepts UIThread in every case. Prism throws when the aggregator was created
        /// without a SynchronizationContext.
        /// </summary>
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => AddSubscription(action, threadOption);

        public void Unsubscribe(Action action) => RemoveSubscription(action);

        public void Publish() => PublishToSubscribers(Array.Empty<object>());
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => AddSubscription(action, threadOption);

        public void Unsubscribe(Action<TPayload> action) => RemoveSubscription(action);

        public void Publish(TPayload payload) => PublishToSubscribers(new object[] { payload });
    }
}
