// Stand-in for UniRx (reactive extensions for Unity): CompositeDisposable and AddTo, which end
// subscriptions together or when a component or its GameObject is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Disposes everything added to it at once. Anything added after that is disposed at once.
    /// </summary>
    public sealed class CompositeDisposable : IDisposable
    {
        private readonly List<IDisposable> items = new List<IDisposable>();
        private bool isDisposed;

        public void Add(IDisposable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (isDisposed)
            {
                item.Dispose();
                return;
            }
            items.Add(item);
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            IDisposable[] snapshot = items.ToArray();
            items.Clear();
            foreach (var item in snapshot)
            {
                item.Dispose();
            }
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>
        /// Disposes when the component or its GameObject is destroyed, or at once if it already is.
        /// </summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }

            Action onDestroyed = null;
            onDestroyed = () =>
            {
                component.destroyed -= onDestroyed;
                disposable.Dispose();
            };
            component.destroyed += onDestroyed;
            return disposable;
        }
    }
}
