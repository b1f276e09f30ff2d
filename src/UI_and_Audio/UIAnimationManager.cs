/*
 * Each time the object is enabled, starts endless yoyo tweens on unscaled time. The objects in the
 * first list pulse in scale, and the TextMeshProUGUI text on the objects in the second list fades
 * toward destinationColor and back. Any earlier tweens on the same targets are killed first, so
 * enabling again restarts the loops instead of stacking them.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace UI_and_Audio
{
    public class UIAnimationManager : MonoBehaviour
    {
        [Header("Pulsing")]
        public List<GameObject> scalePulsingGameObjects;
        [Tooltip("StartValue is at 2.0")]
        public float endScalePulseValue;
        public float scalePulseDuration;

        [Header("ColorFading")]
        public List<GameObject> colorPulsingGameObjects;
        public Color destinationColor;
        public float colorPulseDuration;

        private void OnEnable()
        {
            foreach (var obj in scalePulsingGameObjects)
            {
                // Loops forever between the current scale and endScalePulseValue. It uses unscaled
                // time, so it still runs when Time.timeScale is zero. A re-enable replaces it.
                obj.transform.DOKill();
                obj.transform.DOScale(endScalePulseValue, scalePulseDuration)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.InOutQuad)
                    .SetUpdate(true);
            }

            foreach(var obj in colorPulsingGameObjects)
            {
                // Every object in this list must have a TextMeshProUGUI, because both calls fetch
                // that component.
                obj.GetComponent<TextMeshProUGUI>().DOKill();
                // Each loop fades from the text's colour at that moment to destinationColor and
                // back.
                obj.GetComponent<TextMeshProUGUI>().DOColor(destinationColor, colorPulseDuration)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.InOutQuad)
                    .SetUpdate(true);
            }
        }
    }
}
