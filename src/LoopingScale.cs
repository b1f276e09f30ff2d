using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pulses the object's scale between its starting scale and scaleFactor times it, until stopped.
/// The pulse is uniform, sized from the x scale.
/// </summary>
public class LoopingScale : MonoBehaviour
{
    [SerializeField] private float scaleFactor = 1.2f;
    [SerializeField] private float duration = 0.5f;

    private Vector3 originalScale;

    void Awake()
    {
        originalScale = transform.localScale;
    }

    /// <summary>
    /// Any running pulse is killed first, so repeated calls never stack tweens.
    /// </summary>
    public void StartLoop()
    {
        StopLoop();
        transform.DOScale(originalScale.x * scaleFactor, duration)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.InOutSine);
    }

    public void StopLoop()
    {
        transform.DOKill();
        transform.localScale = originalScale;
    }
}
