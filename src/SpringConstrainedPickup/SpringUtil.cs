/*
 * Draws and monitors a SpringJoint2D that tethers a pickup. Each physics step stretches a
 * two-point LineRenderer between this object and the connected body. Each frame it estimates the
 * spring force and shifts the line from `defaultColor` toward `breakColor`, thinning its far end,
 * as the force nears `breakForce`. When the joint breaks or is released, it marks the Pickup as
 * `springBroke`, damps the freed body, and deactivates itself. When GrandmaAI raises
 * `resolveBanana`, it hides itself the same way and clears the flag.
 */
using UnityEngine;
using UnityEngine.UIElements;
using DG.Tweening;
using UniRx;

namespace SpringConstrainedPickup {
    [RequireComponent(typeof(SpringJoint2D))]
    [RequireComponent(typeof(LineRenderer))]
    public class SpringUtil : MonoBehaviour {
        [SerializeField]private SpringJoint2D springJoint2D;
        /// <summary>
        /// This value becomes the linear damping of the body freed on break or release.
        /// </summary>
        [SerializeField]private float dampingValueOnBreak;
        /// <summary>
        /// It is not fetched in `Awake`, so it must be assigned in the Inspector. It supplies this
        /// end's velocity for the force estimate.
        /// </summary>
        [SerializeField]private Rigidbody2D rigidbody2D;
        public Rigidbody2D connectedRigidBody2D;
        private Pickup pickup;
        [SerializeField]private LineRenderer lineRenderer;
        [SerializeField]private Color defaultColor;
        [SerializeField]private Color  breakColor;
        [SerializeField]private float lineMinWidth;
        [SerializeField]private float lineMaxWidth;
        [SerializeField]private ParticleSystem springBrokePS;
        [SerializeField]private GrandmaAI grandmaAI;
        private Color currentSpringColor;
        void Awake(){
            springJoint2D = GetComponent<SpringJoint2D>();
            lineRenderer = GetComponent<LineRenderer>();

            Vector3 zero = new Vector3(0, 0, 0);
            Vector3[] positions = { zero, zero };
            // Both line ends sit at the origin until the first `FixedUpdate` places them.
            lineRenderer.SetPositions(positions);

            AnimationCurve animationCurve = new AnimationCurve();
            animationCurve.AddKey(0, lineMaxWidth);
            animationCurve.AddKey(1, lineMaxWidth);

            grandmaAI = GameObject.FindFirstObjectByType<GrandmaAI>();
            grandmaAI.resolveBanana.Subscribe(resolved => {
                if (resolved) {
                    DisableLineRenderer();
                    // Clearing the flag lets a later true trigger the handler again. The false it
                    // emits is ignored.
                    grandmaAI.resolveBanana.Value = false;
                }
            });
        }

        // Start is called before the first frame update
        void Start()
        {
            // This requires the joint to start with a connected body that carries a Pickup.
            connectedRigidBody2D = springJoint2D.connectedBody;
            pickup = connectedRigidBody2D.GetComponent<Pickup>();
        }

        void Update()
        {
            if (!pickup.springBroke && springJoint2D.connectedBody != null && connectedRigidBody2D != null) {
                Debug.Log("Doing the color interpolation");
                // The force is quartered before being normalised. For example, an estimate of 400
                // with a `breakForce` of 1000 gives 100 / 1000 = 0.1.
                float currentForce = ComputeSpringForce()* 0.25f;
                ColorInterpolation(currentForce);
                LineWidthInterpolation(currentForce);
            }
            else{
                Debug.Log($"springJoint2D.connectedBody != null: {springJoint2D.connectedBody != null}");
                Debug.Log($"connectedRigidBody2D != null: {connectedRigidBody2D != null}");
                Debug.Log("Cannot do the color interpolation");
            }
        }

        public void SetConnectedRigidBody(Rigidbody2D rigidbody2DConnect){
            connectedRigidBody2D = rigidbody2DConnect;
        }

        public void SetPickup(Pickup p){
            pickup = p;
        }

        /// <summary>
        /// This uses a damped-spring model with ω = 2πf, k = m·ω² and c = 2·m·ζ·ω, taking the mass
        /// from the connected body only, and returns |k·stretch| + |c·v|. Example: m = 1, f = 1, ζ
        /// = 0 gives k ≈ 39.48, so a stretch of 0.5 yields about 19.7.
        /// </summary>
        private float ComputeSpringForce() {
            Vector2 anchor = transform.position;
            Vector2 connectedAnchor = connectedRigidBody2D.transform.position;
            float distance = Vector2.Distance(anchor, connectedAnchor);
            // Stretch is positive past the joint's rest distance and negative when compressed.
            // Both directions count through the absolute value.
            float stretch = distance - springJoint2D.distance;
            Vector2 dir = (connectedAnchor - anchor).normalized;

            Vector2 relVel = connectedRigidBody2D.linearVelocity - rigidbody2D.linearVelocity;
            // This is the relative speed along the spring line, positive when the bodies separate.
            float v = Vector2.Dot(relVel, dir);

            float connectedRigidBody2DMass = connectedRigidBody2D.mass;
            float f = springJoint2D.frequency;
            float d = springJoint2D.dampingRatio;

            float omega = 2f * Mathf.PI * f;
            float k = connectedRigidBody2DMass * omega * omega;
            float c = 2f * connectedRigidBody2DMass * d * omega;

            float forceMagnitude = Mathf.Abs(k * stretch) + Mathf.Abs(c * v);

            return forceMagnitude;
        }


        private void ColorInterpolation(float currentForce) {
            // The clamp holds the colour at `breakColor` once the estimate exceeds `breakForce`.
            // An infinite `breakForce` gives 0, so the colour stays at default.
            float currentForceNormalized = Mathf.Clamp01(currentForce / springJoint2D.breakForce);
            lineRenderer.startColor = defaultColor;
            lineRenderer.endColor = Color.Lerp(defaultColor, breakColor, currentForceNormalized);
        }

        private void LineWidthInterpolation(float currentForce) {
            float currentForceNormalized = Mathf.Clamp01(currentForce / springJoint2D.breakForce);

            // Higher force makes the line thinner. For example, max 0.2, min 0.05 and 0.5 give
            // 0.125.
            float lineWidthTarget = Mathf.Lerp(lineMaxWidth, lineMinWidth, currentForceNormalized);

            // The width tapers from `lineMaxWidth` at this end to the target at the pickup end.
            AnimationCurve animationCurve = new AnimationCurve();
            animationCurve.AddKey(0, lineMaxWidth);
            animationCurve.AddKey(1, lineWidthTarget);

            lineRenderer.widthCurve = animationCurve;
        }

        void FixedUpdate() {
            Debug.Log($"pickup != null: {pickup != null}");
            Debug.Log($"!pickup.springBroke: {pickup != null && !pickup.springBroke}");

            if (pickup != null && !pickup.springBroke) {
                // The joint's current body is re-read every step, so the line follows whatever
                // body is attached now. A missing body hides the line and deactivates this object.
                connectedRigidBody2D = springJoint2D.connectedBody;
                if (connectedRigidBody2D != null) {
                    pickup = connectedRigidBody2D.GetComponent<Pickup>();
                }
                else {
                    DisableLineRenderer();
                    return;
                }
                Debug.Log("Set Start and End");
                Vector3 startPosition = transform.position;
                Vector3 endPosition = connectedRigidBody2D.transform.position;

                lineRenderer.SetPosition(0, startPosition);
                lineRenderer.SetPosition(1, endPosition);
            }
        }

        private void OnJointBreak2D(Joint2D brokenJoint) {
            AudioManager.Instance.PlaySpringSnap();
            pickup.springBroke = true;
            // The scaled reaction force sets both the offset and the velocity of the burst. For
            // example, (0.01, 0) becomes (2, 0), which places the particles 2 units right of the
            // body with x velocity 30.
            Vector2 force = brokenJoint.reactionForce * 200f;

            // Emit particles
            springBrokePS.transform.position = connectedRigidBody2D.transform.position + new Vector3(force.x, force.y, 0);
            ParticleSystem.VelocityOverLifetimeModule velocityModule = springBrokePS.velocityOverLifetime;
            velocityModule.x = force.x * 15;
            velocityModule.y = force.y * 15;

            springBrokePS.Play();

            // Damping is applied before `connectedBody` is cleared, because afterwards the freed
            // body can no longer be reached through the joint.
            springJoint2D.connectedBody.linearDamping = dampingValueOnBreak;
            springJoint2D.connectedBody = null;

            // Deactivating this object stops its `Update` and `FixedUpdate` from running.
            gameObject.SetActive(false); // Directly deactivate the GameObject
        }

        /// <summary>
        /// This performs the same detach as a break, but without sound or particles, and it needs a
        /// body to still be connected.
        /// </summary>
        public void OnJointRelease() {
            springJoint2D.connectedBody.linearDamping = dampingValueOnBreak;
            pickup.springBroke = true;
            springJoint2D.connectedBody = null;
            gameObject.SetActive(false);
        }

        public void EnableLineRenderer() {
            lineRenderer.enabled = true;
        }

        public void DisableLineRenderer() {
            lineRenderer.enabled = false;
            // This deactivates the whole object as well as the renderer. `EnableLineRenderer` only
            // re-enables the renderer, not the object.
            gameObject.SetActive(false);
        }
    }
}
