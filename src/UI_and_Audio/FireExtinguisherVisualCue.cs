/*
 * Shows a pulsing return cue while the extinguisher is outside ExtinguisherHouse and hides it when
 * it comes back. Start hides the cue first, then subscribes to isTargetInside. AddTo ends the
 * subscription when this object is destroyed. A change to outside starts two endless yoyo tweens
 * on unscaled time. A change to inside plays the insert sound and calls StopReturnCue, which kills
 * both tweens and makes the sprites transparent.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using System;

namespace UI_and_Audio
{
    public class FireExtinguisherVisualCue : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer fireExtinguisherIcon;
        [SerializeField]
        private SpriteRenderer background;
        [SerializeField]
        private float pulseDuration;
        [SerializeField]
        private Color fireExtinguisherIconIntialColor;
        [SerializeField]
        private Color innerSquareInitialColor;

        private Tween fireExtinguisherIconTween;
        private Tween innerSquareTween;

        void Start()
        {
            StopReturnCue();

            // Skip(1) drops the first emitted value, so the starting state neither plays the
            // insert sound nor shows the cue.
            ExtinguisherHouse.Instance
                .isTargetInside
                .Skip(1)
                .Subscribe(isInside =>
                {
                    if (isInside == false)
                    {
                        ShowExtinguisherReturnCue();
                    }
                    else
                    {
                        AudioManager.Instance.PlayInsertSound();
                        StopReturnCue();
                    }
                })
                .AddTo(this);
        }

        public void ShowExtinguisherReturnCue()
        {
            // The colours are reset from the serialized starting values because StopReturnCue left
            // the alpha at zero.
            Color iconColor = fireExtinguisherIconIntialColor;
            Color innerColor = innerSquareInitialColor;

            fireExtinguisherIcon.color = iconColor;
            background.color = innerColor;

            // The icon pulses toward 0.85 alpha over twice the background's duration. For example,
            // with pulseDuration 0.5 the icon takes 1 second each way and the background takes 0.5
            // seconds to fade to clear.
            fireExtinguisherIconTween = fireExtinguisherIcon
                .DOColor(new Color(iconColor.r, iconColor.g, iconColor.b, 0.85f), pulseDuration * 2)
                .SetUpdate(true)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutQuad);

            innerSquareTween = background
                .DOColor(new Color(innerColor.r, innerColor.g, innerColor.b, 0), pulseDuration)
                .SetUpdate(true)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutQuad);
        }

        /// <summary>
        /// Kills the tweens and sets alpha to zero, leaving each colour's RGB as it is.
        /// </summary>
        public void StopReturnCue()
        {
            // The null checks are needed because Start calls this before any tween exists.
            fireExtinguisherIconTween?.Kill();
            innerSquareTween?.Kill();

            Color iconTargetColor = fireExtinguisherIcon.color;
            Color innerTargetColor = background.color;

            fireExtinguisherIcon.color = new Color(iconTargetColor.r, iconTargetColor.g, iconTargetColor.b, 0);
            background.color = new Color(innerTargetColor.r, innerTargetColor.g, innerTargetColor.b, 0);
        }
    }
}
