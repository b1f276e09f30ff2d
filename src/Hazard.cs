/*
 * Base for draggable hazards that reports a mouse press and release on its collider to the player
 * interaction singleton.
 */
using UnityEngine;

public abstract class Hazard : MonoBehaviour 
{
    public bool isDragging{get; protected set;}
    public bool onMouseDown{get; protected set;}

    private void OnMouseDown()
    {
        onMouseDown = true;
        if (PlayerInteraction.Instance != null)
        {
            PlayerInteraction.Instance.StartInteraction();
        }
    }

    private void OnMouseUp()
    {
        // The interaction is stopped only if the press began on this hazard.
        if (onMouseDown)
        {
            onMouseDown = false;
            if (PlayerInteraction.Instance != null)
            {
                PlayerInteraction.Instance.StopInteraction();
            }
        }
    }
    public virtual void OnDragEnd()
    {
    }
}
