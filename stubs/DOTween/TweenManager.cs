// Stand-in for DOTween (tweening library): the update loop that advances every playing tween once
// per frame, on scaled or unscaled time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Simulation.FrameUpdate += Update;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        /// <summary>Kills the live tweens of a target and returns how many there were.</summary>
        internal static int KillTweensOf(Object target)
        {
            int killed = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.IsKilled && ReferenceEquals(tween.Target, target))
                {
                    tween.Kill();
                    killed++;
                }
            }
            return killed;
        }

        private static void Update()
        {
            // A snapshot: callbacks may create and kill tweens while this runs. New tweens start
            // on the next frame.
            foreach (var tween in tweens.ToArray())
            {
                if (tween.IsKilled)
                {
                    continue;
                }
                if (tween.Target == null)
                {
                    tween.Kill();
                    continue;
                }
                if (tween.IsPlaying())
                {
                    tween.Advance(tween.IsIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
            tweens.RemoveAll(tween => tween.IsKilled);
        }
    }
}
