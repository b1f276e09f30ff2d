/*
 * Builds a fan-shaped vision mesh from a ray sweep around the player each frame and turns what the
 * rays touch into game effects. Rays that hit untagged colliders stop the fan there, while tagged
 * objects let rays pass. Interactable and Fire objects that are old enough are reported to
 * GrandmaAI, and a dragged hazard or an extinguisher that is held or outside ExtinguisherHouse's
 * area costs one sanity point, each on its own cooldown. The mesh fades in only while the player
 * is interacting and stays hidden once grandma's final action is triggered. Callers pick the cone
 * with SetBigVision or SetSmallVision and aim it with SetAimDirection.
 */
using UnityEngine;

public class FieldOfView : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private Material fovMaterial;
    [SerializeField] private Transform player;
    [SerializeField] private int rayCount = 50;
    [SerializeField] private float viewDistSmall = 3f;
    [SerializeField] private float fovSmall = 90f;
    [SerializeField] private float viewDistBig = 5f;
    [SerializeField] private float fovBig = 50f;
    [SerializeField] private float fadeSpeed = 5f; // how fast FOV fades in/out
    [SerializeField] private const float interactableSeenDelay = 3f;
    private float viewDist;
    private float fov;
    private Mesh mesh;
    private Vector3 origin;
    private float startingAngle;
    private float initialMaterialAlpha;   // the alpha originally set in the inspector
    private float currentAlpha;
    private float targetAlpha;
    private Material matInstance;
    /// <summary>
    /// Seconds between sanity losses from dragged interactables; while this cooldown runs,
    /// interactables hit by rays are not reported at all.
    /// </summary>
    private float sanityCooldownTime = 2f;
    float sanityCooldown = 0f;
    [SerializeField] private GrandmaAI grandma; // Reference to the GrandmaAI script
    private float sanityExtinguisherCooldownTime = 4f;
    float sanityExtinguisherCooldown = 0f;
    /// <summary>
    /// Converts degrees to a unit vector in the XY plane; 90 gives (0,1).
    /// </summary>
    private static Vector3 GetVectorFromAngle(float angle)
    {
        float angleRad = angle * (Mathf.PI / 180f) ;
        return new Vector3(Mathf.Cos(angleRad), Mathf.Sin(angleRad));
    }

    /// <summary>
    /// Returns 0 to 360 degrees: Atan2 gives -180 to 180, so (0,-1) maps from -90 to 270.
    /// </summary>
    public static float GetAngleFromVectorFloat(Vector3 dir)
    {
        dir = dir.normalized;
        float n = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        if (n < 0) n += 360;
        return n;
    }

    private void Start()
    {
        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        origin = Vector3.zero;
        // The cone width must be set before SetAimDirection, which offsets the start angle by half
        // of it.
        SetBigVision();
         if (grandma == null)
            {
                grandma = Object.FindAnyObjectByType<GrandmaAI>();
                Debug.LogWarning("Grandma was not assigned to the FOV script. Assigning it via script.");
            }
        // Setup material instance
        if (fovMaterial != null)
        {
            // A per-object copy of the material, so fading its alpha does not change the shared
            // asset.
            matInstance = Instantiate(fovMaterial);
            GetComponent<MeshRenderer>().material = matInstance;

            // Store initial alpha for use in control
            initialMaterialAlpha = matInstance.color.a;

            Debug.Log("Init alpha: " + initialMaterialAlpha);

            // Start FOV hidden
            var c = matInstance.color;
            matInstance.color = new Color(c.r, c.g, c.b, 0f);
        }

    }

    private void LateUpdate()
    {
        sanityCooldown -= Time.deltaTime;
        sanityExtinguisherCooldown -= Time.deltaTime;

        if (matInstance == null) return;

        if (!grandma.finalActionTriggered)
        {
        targetAlpha = (PlayerInteraction.Instance != null && PlayerInteraction.Instance.IsInteracting)
            ? initialMaterialAlpha
            : 0f;
        }
        else
        {
            // Hide FOV if final action (CatBed) has been triggered
            targetAlpha = 0f;
        }
        // MoveTowards changes alpha by fadeSpeed per second; with fadeSpeed 5 and a starting alpha
        // of 0.5, a full fade takes 0.1 seconds.
        currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, fadeSpeed * Time.deltaTime);

        // Apply to material
        var c = matInstance.color;
        matInstance.color = new Color(c.r, c.g, c.b, currentAlpha);

        // Hide renderer when alpha = 0
        GetComponent<MeshRenderer>().enabled = currentAlpha > 0f;

        if (player != null)
        {
        SetOrigin(player.position + new Vector3(-0.25f, 0.2f, 0));
        }
        // The sweep, and with it all detection and sanity loss, runs even when the mesh is fully
        // transparent; only a missing material stops it.
        UpdateMesh();
    }

    /// <summary>
    /// Casts rayCount+1 rays from startingAngle, stepping clockwise by fov/rayCount; with rayCount
    /// 50 and fov 50 each step is 1 degree, giving 52 vertices (the origin plus 51 ray ends) and 50
    /// triangles.
    /// </summary>
    private void UpdateMesh()
    {
        float currentAngle = startingAngle;
        float angleIncrease = fov / rayCount;

        Vector3[] vertices = new Vector3[rayCount + 2];
        Vector2[] uv = new Vector2[vertices.Length];
        int[] triangles = new int[rayCount * 3];

        vertices[0] = origin;

        int vertexIndex = 1;
        int triangleIndex = 0;

        // Limits sanity loss to one point per sweep, even when several rays hit objects that cost
        // sanity.
        bool sanityCooldownTriggered = false;

        for (int i = 0; i <= rayCount; i++)
        {
            // Ray ends default to full length; only hits on colliders without one of the three
            // tags pull them in.
            Vector3 vertex = origin + GetVectorFromAngle(currentAngle) * viewDist;

            RaycastHit2D hit = Physics2D.Raycast(origin, GetVectorFromAngle(currentAngle), viewDist, layerMask);

            if (hit.collider != null)
            {
                if (hit.collider.CompareTag("Interactable"))
                {
                    // Dragged and idle interactables alike are skipped while the sanity cooldown
                    // runs.
                    if (!sanityCooldownTriggered && sanityCooldown <= 0f)
                    {
                        Hazard hazard = hit.collider.GetComponent<Hazard>();
                        // A dragged hazard costs a point, restarts the cooldown and ends the drag
                        // before grandma is told.
                        if (hazard != null && hazard.isDragging)
                        {
                            HUDManager.Instance.AddSanity(-1);
                            sanityCooldown = sanityCooldownTime;
                            sanityCooldownTriggered = true;
                            hazard.OnDragEnd();

                            // notify grandma AFTER penalty
                            ActionAdvertiser adv = hit.collider.GetComponent<ActionAdvertiser>();
                            if (adv != null)
                            {
                                grandma.NotifyInteractableSeen(hit.collider.transform.position, adv);
                            }
                        }
                        else
                        {
                            ActionAdvertiser adv = hit.collider.GetComponent<ActionAdvertiser>();
                            // Idle interactables must have existed for interactableSeenDelay
                            // seconds, 3, before grandma is told.
                            if (adv != null && adv.CanBeSeenByGrandma(interactableSeenDelay))
                            {
                                grandma.NotifyInteractableSeen(hit.collider.transform.position, adv);
                            }
                        }
                    }
                }
                else if (hit.collider.CompareTag("Fire"))
                {
                    ActionAdvertiser adv = hit.collider.GetComponent<ActionAdvertiser>();
                    if (adv != null && adv.CanBeSeenByGrandma(interactableSeenDelay))
                    {
                        grandma.NotifyInteractableSeen(hit.collider.transform.position, adv);
                    }
                }
                else if (hit.collider.CompareTag("Extinguisher"))
                {
                    if (!sanityCooldownTriggered && sanityExtinguisherCooldown <= 0f)
                    {
                        Hazard hazard = hit.collider.GetComponent<Hazard>();
                        // An extinguisher costs a point when it is held, which also ends the drag,
                        // or when it is not inside ExtinguisherHouse's area.
                        if (hazard != null && hazard.onMouseDown)
                        {
                            HUDManager.Instance.AddSanity(-1);
                            sanityExtinguisherCooldown = sanityExtinguisherCooldownTime;
                            sanityCooldownTriggered = true;
                            hazard.OnDragEnd();
                        }
                        else if (hazard != null && !ExtinguisherHouse.Instance.IsTargetInside2D())
                        {
                            HUDManager.Instance.AddSanity(-1);
                            sanityExtinguisherCooldown = sanityExtinguisherCooldownTime;
                            sanityCooldownTriggered = true;
                        }
                    }
                }
                else
                {
                    vertex = hit.point;
                }
            }

            vertices[vertexIndex] = vertex;

            // Each ray after the first closes a triangle with the origin and the previous ray end.
            if (i > 0)
            {
                triangles[triangleIndex + 0] = 0;
                triangles[triangleIndex + 1] = vertexIndex - 1;
                triangles[triangleIndex + 2] = vertexIndex;
                triangleIndex += 3;
            }

            vertexIndex++;
            currentAngle -= angleIncrease;
        }

        // Vertices are set before triangles, so the indices already point into the new array.
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
    }


    public void SetOrigin(Vector3 origin)
    {
        this.origin = origin;
    }
    

    /// <summary>
    /// The cone spans the aim angle plus or minus fov/2; aiming at (0,1) with fov 50 sweeps from
    /// 115 down to 65 degrees.
    /// </summary>
    public void SetAimDirection(Vector3 aimDirection)
    {
        startingAngle = GetAngleFromVectorFloat(aimDirection) + fov / 2f;
    }

    /// <summary>
    /// Changing vision does not move startingAngle, so the cone keeps its old half-width offset
    /// until SetAimDirection is called again.
    /// </summary>
    public void SetBigVision()
    {
        viewDist = viewDistBig;
        fov = fovBig;
    }

    public void SetSmallVision()
    {
        viewDist = viewDistSmall;
        fov = fovSmall;
    }

}
