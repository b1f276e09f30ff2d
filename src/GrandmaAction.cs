/*
 * Pairs an advertiser with a score and an optional fixed target, caching the advertiser's icon
 * when it is built.
 */
using UnityEngine;

public class GrandmaAction
{
    public ActionAdvertiser advertiser;
    public float score;
    public Vector3? fixedTargetPosition; // For items like Toilet
    public Sprite cachedIcon;


    public GrandmaAction(ActionAdvertiser adv, float score, Vector3? fixedPos = null)
    {
        advertiser = adv;
        this.score = score;
        this.fixedTargetPosition = fixedPos;
        this.cachedIcon = advertiser != null ? advertiser.icon : null;

    }

    public Vector3 GetTargetPosition()
    {
        // The fixed position takes precedence; otherwise the advertiser's current position is read
        // on each call.
        return fixedTargetPosition ?? advertiser.transform.position;
    }
}
