/*
 * Shows the exclamation sprite and plays its sound. Each new call stops the running timer, so the
 * sprite stays for a full showDuration after the latest call.
 */
using System.Collections;
using UnityEngine;

public class GrandmaReactionVisual : MonoBehaviour
{
    [SerializeField] private SpriteRenderer reactionRenderer;
    [SerializeField] private Sprite exclamationSprite;
    [SerializeField] private float showDuration = 2f;
    private Coroutine reactionCoroutine;

    public void ShowExclamation()
    {
        // If either reference is unassigned, nothing happens, not even the sound.
        if (reactionRenderer == null || exclamationSprite == null)
            return;

        if (reactionCoroutine != null)
            StopCoroutine(reactionCoroutine);

        AudioManager.Instance.PlayExclamation();

        reactionCoroutine = StartCoroutine(ShowRoutine());
    }

    private IEnumerator ShowRoutine()
    {
        reactionRenderer.sprite = exclamationSprite;
        reactionRenderer.enabled = true;

        yield return new WaitForSeconds(showDuration);

        reactionRenderer.enabled = false;
        // Clearing the sprite leaves the renderer empty until the next call.
        reactionRenderer.sprite = null;
    }
}
