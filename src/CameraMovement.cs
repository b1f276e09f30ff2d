/*
 * Moves an orthographic camera each frame from keyboard axes and the mouse position near the
 * screen edges, keeps it inside a rectangle, and eases its size toward a scroll-driven zoom
 * target. When the HUD reports zero sanity, every input direction, scroll included, is reversed.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public float moveSpeed = 10f;
    public float edgeSize = 20f;

    [Header("Movement Options")]
    public bool moveOnEdges = true;

    [Header("Zoom Options")]
    public float zoomSpeed = 1f;        // how fast zoom changes
    public float minZoom = 2.5f;        // min zoom (closest)
    public float maxZoom = 8f;          // max zoom (farthest)
    public float zoomSmooth = 5f;       // smoothing speed
    private float targetZoom;

    private Camera cam;

    [Header("Camera Bounds")]
    public Vector2 minBounds;
    public Vector2 maxBounds;
    void Start()
    {
        cam = GetComponent<Camera>();
        targetZoom = cam.orthographicSize; // start zoom
    }

    void Update()
    {
        // Flip direction if HUD sanity is zero
        int inputMultiplier = (HUDManager.Instance != null && HUDManager.Instance.IsSanityZero) ? -1 : 1;

        Vector3 movement = Vector3.zero;

        // Keyboard input
        float h = Input.GetAxisRaw("Horizontal") * inputMultiplier;
        float v = Input.GetAxisRaw("Vertical") * inputMultiplier;
        movement += new Vector3(h, v, 0f);

        // Edge input
        if (moveOnEdges)
        {
            Vector2 mousePos = Input.mousePosition;
            // Each edge adds one unit on its axis, so keyboard plus edge input can reach a length
            // of 2 before the normalise below.
            if (mousePos.x < edgeSize) movement.x -= inputMultiplier;
            if (mousePos.x > Screen.width - edgeSize) movement.x += inputMultiplier;
            if (mousePos.y < edgeSize) movement.y -= inputMultiplier;
            if (mousePos.y > Screen.height - edgeSize) movement.y += inputMultiplier;
        }

        // Caps speed so combined or diagonal input is no faster than a single axis; (1,1) becomes
        // about (0.71,0.71).
        if (movement.sqrMagnitude > 1f)
            movement.Normalize();

        transform.position += movement * moveSpeed * Time.deltaTime;

        // Clamp position
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, minBounds.x, maxBounds.x);
        pos.y = Mathf.Clamp(pos.y, minBounds.y, maxBounds.y);
        transform.position = pos;

        // --- Zoom with mouse scroll (also flip with sanity) ---
        float scroll = Input.mouseScrollDelta.y * inputMultiplier;
        if (scroll != 0f)
        {
            // Scrolling up lowers the orthographic size, which zooms in.
            targetZoom -= scroll * zoomSpeed;
            targetZoom = Mathf.Clamp(targetZoom, minZoom, maxZoom);
        }

        // Smoothly interpolate orthographic size
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetZoom, Time.deltaTime * zoomSmooth);
    }
}
