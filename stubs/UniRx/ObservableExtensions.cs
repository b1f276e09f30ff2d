// Stand-in for UniRx (reactive extensions for Unity): the operators the scripts use, handed on to
// System.Reactive (Delay on the game-time scheduler).
extern alias rx;

using System;
using System.Collections.Generic;
using RxObservable = rx::System.Reactive.Linq.Observable;
using RxSubscribe = rx::System.ObservableExtensions;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.Where(source, predicate);
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return RxObservable.Select(source, selector);
        }

        public static IObservable<TResult> SelectMany<T, TResult>(
            this IObservable<T> source, Func<T, IObservable<TResult>> selector)
        {
            return RxObservable.SelectMany(source, selector);
        }

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return RxObservable.TakeUntil(source, other);
        }

        public static IObservable<TResult> CombineLatest<T, TResult>(
            this IEnumerable<IObservable<T>> sources, Func<IList<T>, TResult> resultSelector)
        {
            return RxObservable.CombineLatest(sources, resultSelector);
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return RxObservable.DistinctUntilChanged(source);
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return RxObservable.Skip(source, count);
        }

        /// <summary>Passes each item on after dueTime of game time.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return RxObservable.Delay(source, dueTime, GameLoop.Scheduler);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return RxSubscribe.Subscribe(source, onNext);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return RxSubscribe.Subscribe(source);
        }
    }
}
