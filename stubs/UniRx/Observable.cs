// Stand-in for UniRx (reactive extensions for Unity): the frame tick and the timers, run on game
// time by a System.Reactive HistoricalScheduler that the frame step advances.
extern alias rx;

using System;
using UnityEngine;
using RxObservable = rx::System.Reactive.Linq.Observable;
using HistoricalScheduler = rx::System.Reactive.Concurrency.HistoricalScheduler;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>A tick every frame, also while Time.timeScale is 0.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return GameLoop.FrameTick;
        }

        /// <summary>One item after dueTime of game time.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return RxObservable.Timer(dueTime, GameLoop.Scheduler);
        }

        /// <summary>An item every period of game time.</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return RxObservable.Interval(period, GameLoop.Scheduler);
        }
    }

    /// <summary>
    /// Game time for the operators: the scheduler moves on by the scaled frame time, so timers
    /// run on the game's thread and stand still while Time.timeScale is 0.
    /// </summary>
    internal static class GameLoop
    {
        internal static readonly HistoricalScheduler Scheduler = new HistoricalScheduler();
        internal static readonly Broadcast<long> FrameTick = new Broadcast<long>();

        private static long frame;

        static GameLoop()
        {
            Simulation.FrameUpdate += OnFrameUpdate;
        }

        private static void OnFrameUpdate()
        {
            FrameTick.Publish(frame++);

            float deltaTime = Time.deltaTime;
            if (deltaTime > 0f)
            {
                // Rounded to whole ticks so that float frame times add up (50 frames of 0.02 s
                // make exactly one second).
                Scheduler.AdvanceBy(TimeSpan.FromTicks((long)Math.Round(deltaTime * (double)TimeSpan.TicksPerSecond)));
            }
        }
    }
}
