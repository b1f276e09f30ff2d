// Stand-in for UniRx (reactive extensions for Unity): a plain list of observers shared by the
// reactive property, the frame tick and the mouse triggers.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Pushes items to its current observers. Observers are taken from a snapshot, and one that
    /// unsubscribes while an item is being delivered gets no further items.
    /// </summary>
    internal sealed class Broadcast<T> : IObservable<T>
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = new Subscription(this, observer);
            subscriptions.Add(subscription);
            return subscription;
        }

        public void Publish(T item)
        {
            foreach (var subscription in subscriptions.ToArray())
            {
                if (subscription.IsActive)
                {
                    subscription.Observer.OnNext(item);
                }
            }
        }

        private sealed class Subscription : IDisposable
        {
            private Broadcast<T> owner;

            public Subscription(Broadcast<T> owner, IObserver<T> observer)
            {
                this.owner = owner;
                Observer = observer;
            }

            public IObserver<T> Observer { get; }

            public bool IsActive => owner != null;

            public void Dispose()
            {
                if (owner == null)
                {
                    return;
                }
                owner.subscriptions.Remove(this);
                owner = null;
            }
        }
    }
}
