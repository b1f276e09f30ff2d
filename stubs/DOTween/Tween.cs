// Stand-in for DOTween (tweening library): a tween that moves one value of a target over time,
// with loops, easing, unscaled update and step callbacks.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum Ease
    {
        Linear,
        InOutSine,
        InOutQuad
    }

    /// <summary>
    /// Plays from creation. Each cycle runs over the duration; Restart loops jump back to the
    /// start, Yoyo loops run backwards every second cycle. A killed tween never runs again.
    /// </summary>
    public class Tween
    {
        private readonly float duration;
        private readonly Action<float> apply;

        private float elapsed;
        private int completedLoops;
        private int loops = 1;
        private LoopType loopType = LoopType.Restart;
        private Ease ease = Ease.Linear;
        private bool autoKill = true;
        private bool isPlaying = true;
        private bool isComplete;
        private TweenCallback onStepComplete;

        /// <param name="apply">Sets the target's value from the eased progress, 0 to 1.</param>
        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            Target = target;
            this.duration = duration;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal UnityEngine.Object Target { get; }

        internal bool IsKilled { get; private set; }

        internal bool IsIndependentUpdate { get; private set; }

        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops < 0 ? -1 : Math.Max(1, loops);
            this.loopType = loopType;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <param name="isIndependentUpdate">True to run on unscaled time, ignoring Time.timeScale.</param>
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            IsIndependentUpdate = isIndependentUpdate;
            return this;
        }

        public Tween SetAutoKill(bool autoKillOnCompletion)
        {
            autoKill = autoKillOnCompletion;
            return this;
        }

        /// <summary>Called at the end of each loop cycle.</summary>
        public Tween OnStepComplete(TweenCallback action)
        {
            onStepComplete = action;
            return this;
        }

        public void Play()
        {
            if (!IsKilled && !isComplete)
            {
                isPlaying = true;
            }
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public bool IsPlaying()
        {
            return isPlaying && !IsKilled;
        }

        /// <summary>Rewinds to the start value and plays from there.</summary>
        public void Restart()
        {
            if (IsKilled)
            {
                return;
            }
            elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
            isPlaying = true;
            Apply();
        }

        /// <summary>Stops the tween where it is; its target keeps its current value.</summary>
        public void Kill()
        {
            IsKilled = true;
            isPlaying = false;
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            while (isPlaying && !IsKilled && elapsed >= duration)
            {
                float rest = elapsed - duration;
                elapsed = duration;
                Apply();

                completedLoops++;
                bool lastCycle = loops > 0 && completedLoops >= loops;
                if (lastCycle)
                {
                    completedLoops = loops - 1;
                    isComplete = true;
                    isPlaying = false;
                }
                else
                {
                    elapsed = duration > 0f ? rest : 0f;
                }

                onStepComplete?.Invoke();

                if (lastCycle)
                {
                    if (autoKill)
                    {
                        Kill();
                    }
                    return;
                }
                if (duration <= 0f)
                {
                    // A zero-length cycle completes once per frame, not endlessly.
                    return;
                }
            }

            if (isPlaying && !IsKilled)
            {
                Apply();
            }
        }

        private void Apply()
        {
            float progress = duration > 0f ? Math.Clamp(elapsed / duration, 0f, 1f) : 1f;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
            {
                progress = 1f - progress;
            }
            apply(Evaluate(ease, progress));
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine:
                    return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                default:
                    return t;
            }
        }
    }
}
