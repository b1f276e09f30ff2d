// Stand-in for DOTween (tweening library): the DO... shortcuts that start a tween on a Transform,
// a SpriteRenderer or a TextMeshProUGUI, and DOKill.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Scales uniformly from the current local scale to endValue.</summary>
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = target.localScale;
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return new Tween(target, duration, p => target.localScale = Vector3.Lerp(start, end, p));
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.x;
            return new Tween(target, duration, p =>
            {
                Vector3 position = target.localPosition;
                target.localPosition = new Vector3(start + (endValue - start) * p, position.y, position.z);
            });
        }

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color start = target.color;
            return new Tween(target, duration, p => target.color = Color.Lerp(start, endValue, p));
        }

        public static Tween DOColor(this TMPro.TextMeshProUGUI target, Color endValue, float duration)
        {
            Color start = target.color;
            return new Tween(target, duration, p => target.color = Color.Lerp(start, endValue, p));
        }

        /// <summary>
        /// Moves the local position through about vibrato * duration random offsets in the XY
        /// plane, each turned half round from the last give or take randomness degrees. With fadeOut
        /// they shrink towards the end; the last point is the start position. Snapping is not done (the
        /// scripts pass false).
        /// </summary>
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = target.localPosition;
            int count = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[count];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < count - 1; i++)
            {
                float magnitude = fadeOut ? strength * (1f - (float)i / (count - 1)) : strength;
                float radians = angle * MathF.PI / 180f;
                offsets[i] = new Vector3(MathF.Cos(radians) * magnitude, MathF.Sin(radians) * magnitude, 0f);
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
            }
            offsets[count - 1] = new Vector3(0f, 0f, 0f);

            return new Tween(target, duration, p =>
            {
                float segment = p * count;
                int index = Math.Min((int)segment, count - 1);
                Vector3 from = index == 0 ? new Vector3(0f, 0f, 0f) : offsets[index - 1];
                Vector3 offset = Vector3.Lerp(from, offsets[index], segment - index);
                target.localPosition = start + offset;
            });
        }

        /// <summary>Kills every tween on this component where it is (the scripts never ask to complete them).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTweensOf(target);
        }
    }
}
