using UniRx;
using UnityEngine;

/// <summary>
/// The fire extinguisher's home. isTargetInside follows whether the extinguisher lies inside this
/// object's 2D collider, checked every frame.
/// </summary>
public class ExtinguisherHouse : MonoBehaviour
{
    public static ExtinguisherHouse Instance { get; private set; }

    public BoolReactiveProperty isTargetInside = new BoolReactiveProperty(true);

    [SerializeField] private Transform target; // the fire extinguisher

    private Collider2D houseCollider;

    void Awake()
    {
        Instance = this;
        houseCollider = GetComponent<Collider2D>();
        // Set here so subscribers in Start already see the starting state.
        isTargetInside.Value = IsTargetInside2D();
    }

    void Update()
    {
        isTargetInside.Value = IsTargetInside2D();
    }

    public bool IsTargetInside2D()
    {
        return houseCollider.OverlapPoint(target.position);
    }
}
