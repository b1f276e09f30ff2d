// Stand-in for UniRx (reactive extensions for Unity): ReactiveProperty and its int and bool
// forms, a serialized value that tells its subscribers when it changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Holds a value. A new subscriber gets the current value at once; setting a different value
    /// notifies every current subscriber, setting the same value does nothing.
    /// </summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] private T value;

        [NonSerialized] private Broadcast<T> changes;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                changes?.Publish(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null)
            {
                throw new ArgumentNullException(nameof(observer));
            }
            changes ??= new Broadcast<T>();
            IDisposable subscription = changes.Subscribe(observer);
            observer.OnNext(value);
            return subscription;
        }

        public override string ToString()
        {
            return value == null ? "null" : value.ToString();
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty()
        {
        }

        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty()
        {
        }

        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }
}
