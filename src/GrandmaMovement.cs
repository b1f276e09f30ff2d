using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks its owner in a straight line to the current action's target at a fixed speed. While
/// walking it turns the owner's view cone, if it has one, along the walking direction.
/// </summary>
public class GrandmaMovement : MonoBehaviour
{
    [SerializeField] private float speed = 2f;
    [SerializeField] private FieldOfView fieldOfView; // left empty for the cat

    /// <summary>
    /// Start and end point of the walk. A new list is made for every target, so a list handed out
    /// earlier keeps the old path.
    /// </summary>
    public List<Vector3> currentPath = new List<Vector3>();

    public bool IsWaiting { get; set; }
    public GrandmaAction CurrentAction { get; set; }

    private int pathIndex;

    /// <summary>
    /// The target keeps her own z, so walking never changes her depth in the 2D scene.
    /// </summary>
    public void ComputePathTo(Vector3 target)
    {
        Vector3 start = transform.position;
        target.z = start.z;

        currentPath = new List<Vector3> { start, target };
        pathIndex = 1;

        Debug.Log($"(GrandmaMovement.ComputePathTo) {name} walks from {start} to {target}");
    }

    /// <summary>
    /// Moves at most speed * Time.deltaTime toward the next point. Nothing moves while she waits,
    /// has no action, or this component is disabled.
    /// </summary>
    public void Tick()
    {
        if (!enabled || IsWaiting || CurrentAction == null || ReachedTarget())
            return;

        Vector3 position = transform.position;
        Vector3 toNext = currentPath[pathIndex] - position;
        float distance = toNext.magnitude;
        float step = speed * Time.deltaTime;

        // A float leftover below normalize's 1e-5 would read as angle 0 and turn the cone to the right.
        if (distance > 1e-4f && fieldOfView != null)
        {
            fieldOfView.SetAimDirection(toNext);
        }

        if (step >= distance)
        {
            transform.position = currentPath[pathIndex];
            pathIndex++;
        }
        else
        {
            transform.position = position + toNext.normalized * step;
        }
    }

    /// <summary>
    /// True once the last point of the current path is reached; false before any path is set.
    /// </summary>
    public bool ReachedTarget()
    {
        return currentPath.Count > 0 && pathIndex >= currentPath.Count;
    }
}
