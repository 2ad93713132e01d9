using UnityEngine;

using System;
using System.Collections;

/// <summary>
/// Animates a pinwheel with starburst effects.
/// </summary>
public class LegacyPinwheel : MonoBehaviour
{
    #region Constants
    private const float SPEED_MIN = 5.0f;
    private const float SPEED_MAX = 80.0f;
    private const float SPEED_THRESHOLD = 0.1f;

    // Values parsing into the shader:
    // 0.0f   slow to a stop - big overshoot
    // 10.0f  starts instantly - big overshoot
    // 90.0f  slow to a stop - no overshoot
    // 100.0f starts instantly - no overshoot
    private const float DRAG_MIN = 10.0f;
    /// <summary>
    /// Higher drag damps velocity faster; at 100 with a 0.01 s frame, velocity is zeroed each
    /// frame.
    /// </summary>
    private const float DRAG_MAX = 100.0f;

    private const float SPRING_K = 1.0f;
    private const int NUM_STARBURSTS = 8;
    private const float STARBURST_ENTRY_TIME = 2.0f;
    #endregion Constants

    #region Private Members
    // Flag for hitting target speed for the first time.
    private bool speedReached = false;

    // Callback for speed reached.
    private System.Action speedReachedCallback = null;

    // Animation thing from pinwheel entry.
    private Vector3 entryStartScale;
    private Vector3 entryTargetScale;
    #endregion Private Members

    #region Private Properties
    // Array of starburst game objects.
    private GameObject[] starBursts;
    #endregion Private Properties

    #region Public Properties
    // Velocity for current rotation animation. Bind to shaders.
    public float velocity;

    // Velocity for starting rotation animation. Bind to shaders.
    public float initialVelocity;

    // Target speed for current rotation animation. Bind to shaders.
    public float targetSpeed = -SPEED_MIN; // Counter-clockwise

    // Current speed. Bind to shaders. Negative values are counter-clockwise.
    public float speed = -SPEED_MIN;

    // Drag for current rotation animation. Bind to shaders.
    public float drag = DRAG_MAX;

    // Initial speed for rotation animation. Bind to shaders.
    public float initialSpeed = SPEED_MIN;

    // Initial target speed for rotation animation. Bind to shaders.
    public float initialTargetSpeed = SPEED_MIN;

    // Initial drag for rotation animation. Bind to shaders.
    public float initialDrag = DRAG_MAX;

    // Minimum allowed speed.
    public float minSpeed = SPEED_MIN;

    // Maximum allowed speed.
    public float maxSpeed = SPEED_MAX;

    // Rate at which current speed approaches target speed.
    public float minSpeedThreshold = SPEED_THRESHOLD;

    // Minimum allowed drag.
    public float minDrag = DRAG_MIN;

    // Maximum allowed drag.
    public float maxDrag = DRAG_MAX;

    // Spring K value. Makes it look springy.
    public float springK = SPRING_K;

    /// <summary>
    /// Start and end colors are equal, so by default the gradient is flat.
    /// </summary>
    public Color starburstStartColor = new Color(0.52156866f, 0.72156864f, 0.7607843f, 1f);
    public Color starburstEndColor = new Color(0.52156866f, 0.72156864f, 0.7607843f, 1f);
    public Vector2 starBurstSize = new Vector2(1.5f, 1.2f);

    // Number of plumes.
    public int numStarbursts = NUM_STARBURSTS;
    #endregion Public Properties

    #region Private Methods
    /// <summary>
    /// Build constructs the pinwheel.
    /// </summary>
    private void Build()
    {
        // Create plume array.
        starBursts = new GameObject[numStarbursts];

        // Load plume prefab.
        var plumeObject = Resources.Load("Prefabs/Transitions/Menu/StarburstSingle") as GameObject;
        if (plumeObject != null)
        {
            // Plumes are spaced evenly; integer division means 360 over a count that does not
            // divide it leaves a gap, e.g. 7 plumes step 51 degrees.
            for (var i = 0; i < numStarbursts; ++i)
            {
                // Instantiate starburst object.
                var starBurstInstance = Instantiate(plumeObject
                                                    , Vector3.zero
                                                    , Quaternion.Euler(0.0f, 0.0f, i * (360 / numStarbursts)))
                    as GameObject;
                // Parented after instantiation so each plume spins with this object and shares its
                // layer.
                starBurstInstance.transform.parent = transform;
                starBurstInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
                starBurstInstance.transform.localScale = new Vector3(starBurstSize.x, starBurstSize.y, 1f);
                starBurstInstance.layer = gameObject.layer;

                // Store reference to object.
                starBursts[i] = starBurstInstance;

                // Apply gradient color.
                var gradient = starBurstInstance.GetComponent<GradientController>();
                if (gradient != null)
                {
                    gradient.SetGradient(GradientController.Direction.TopToBottom,
                        starburstStartColor, starburstEndColor, false);
                }
            }
        }

        transform.localPosition = new Vector3(0.0f, 0.0f, transform.localPosition.z);

        // Captures the authored scale as the entry target, then collapses to zero so the pinwheel
        // starts hidden.
        entryTargetScale = transform.localScale;
        entryStartScale = new Vector3(0.0f, 0.0f, entryTargetScale.z);
        transform.localScale = entryStartScale;
    }
    #endregion Private Methods

    #region Unity Methods
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Initial values are copied in Awake so inspector edits to the initial fields take effect
        // before Build.
        speed = initialSpeed;
        targetSpeed = initialTargetSpeed;
        velocity = initialVelocity;
        drag = initialDrag;
        Build();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        StartCoroutine(Enter());
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Apply velocity.
        var localSpeed = speed;
        // Spring-damper step: speed follows velocity, velocity is pulled toward targetSpeed by
        // springK and reduced by drag.
        localSpeed += velocity * Time.deltaTime;
        speed = localSpeed;

        // Calculate velocity.
        velocity += (targetSpeed - localSpeed) * springK * Time.deltaTime;

        // Apply drag.
        velocity *= Mathf.Max(0f, 1f - drag * Time.deltaTime);

        // Clamp speed.
        speed = Mathf.Clamp(speed, minSpeed, maxSpeed);

        // Apply speed to rotation.
        transform.Rotate(Vector3.forward * Time.deltaTime * speed);

        // Check to see if target speed has been reached.
        if (!speedReached && speedReachedCallback != null)
        {
            // A target outside the clamp range can never be matched, so the nearest bound counts
            // as reached instead.
            if (targetSpeed < minSpeed && Mathf.Abs(minSpeed - speed) < SPEED_THRESHOLD ||
                targetSpeed > maxSpeed && Mathf.Abs(maxSpeed - speed) < SPEED_THRESHOLD ||
                targetSpeed >= minSpeed && targetSpeed <= maxSpeed && Mathf.Abs(targetSpeed - speed) < SPEED_THRESHOLD)
            {
                speedReached = true;
                // Deferred one frame; speedReached stops the check from firing again until the
                // next Spin.
                StartCoroutine(SpeedReachedCoroutine());
            }
        }
    }
    #endregion Unity Methods

    #region Public Methods
    /// <summary>
    /// Enters the entering routine.
    /// </summary>
    protected IEnumerator Enter()
    {
        // Hold beginning of spin.
        yield return new WaitForSeconds(0.25f);

        // Do entry animation.
        var timeAccum = 0.0f;
        // Start and target locals are unused by the loop, which reads the scales stored in Build.
        var targetScale = transform.localScale;
        var startScale = new Vector3(0.0f, 0.0f, targetScale.z);
        transform.localScale = startScale;

        // SmoothStep clamps its factor to 1, so scale is already final after one second; the rest
        // of the two seconds holds it.
        while (timeAccum <= STARBURST_ENTRY_TIME)
        {
            transform.localScale = new Vector3(Mathf.SmoothStep(entryStartScale.x, entryTargetScale.x, timeAccum),
                                               Mathf.SmoothStep(entryStartScale.y, entryTargetScale.y, timeAccum),
                                               Mathf.SmoothStep(entryStartScale.z, entryTargetScale.z, timeAccum));
            timeAccum += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Waits one frame and invokes the speed reached callback.
    /// </summary>
    protected IEnumerator SpeedReachedCoroutine()
    {
        // Wait one frame to let everything setup.
        yield return null;

        // Inform whoever cares that we've hit our speed target.
        speedReachedCallback();
    }

    /// <summary>
    /// Spin with the specified targetSpeed, startVelocity, drag and speedReachedCallback.
    /// </summary>
    /// <param name="targetSpeed">Target speed.</param>
    /// <param name="startVelocity">Start velocity.</param>
    /// <param name="drag">Drag.</param>
    /// <param name="speedReachedCallback">Speed reached callback.</param>
    public void Spin(float targetSpeed, float startVelocity, float drag, System.Action speedReachedCallback = null)
    {
        this.targetSpeed = targetSpeed;
        velocity = startVelocity;
        this.drag = drag;
        speedReached = false;
        // A null callback disables the reached check entirely.
        this.speedReachedCallback = speedReachedCallback;
    }

    /// <summary>
    /// Stop spinning by forcing speeds to zero.
    /// </summary>
    public void Stop()
    {
        // Zero is still clamped to minSpeed on the next Update, so the pinwheel stops only if
        // minSpeed is at most zero.
        speed = 0.0f;
        targetSpeed = 0.0f;
        velocity = 0.0f;
    }
    #endregion Public Methods
}
