/*
 * Spins an object with spring-driven speed. Each frame, velocity pulls speed toward targetSpeed,
 * drag damps velocity, and speed is clamped to minSpeed..maxSpeed and applied as degrees per
 * second about z. On creation it adds a starburst child and drops to zero scale, then grows back
 * after a short delay. Spin sets a new target, velocity and drag, and can report once when speed
 * settles near the target, or near the clamp limit when the target lies outside the range.
 */
using UnityEngine;
using System.Collections;

public class Pinwheel : MonoBehaviour
{
    private const float SPEED_MIN = 5;
    private const float SPEED_MAX = 80;
    private const float SPEED_THRESHOLD = 0.1f;
    private const float DRAG_MIN = 10;
    private const float DRAG_MAX = 100;
    private const float SPRING_K = 1;
    private const float STARBURST_ENTRY_TIME = 2;
    
    private bool speedReached = false;
    private System.Action speedReachedCallback = null;
    
    private Vector3 entryStartScale;
    private Vector3 entryTargetScale;
    
    /// <summary>
    /// Awake overwrites speed, targetSpeed, velocity and drag with their initial counterparts, so
    /// the initial fields set the starting motion.
    /// </summary>
    public float targetSpeed = -SPEED_MIN;
    public float speed = -SPEED_MIN;
    public float velocity;
    public float drag = DRAG_MAX;
    public float initialSpeed = SPEED_MIN;
    public float initialTargetSpeed = SPEED_MIN;
    public float initialVelocity;
    public float initialDrag = DRAG_MAX;
    public float minSpeed = SPEED_MIN;
    public float maxSpeed = SPEED_MAX;
    public float minSpeedThreshold = SPEED_THRESHOLD;
    public float minDrag = DRAG_MIN;
    public float maxDrag = DRAG_MAX;
    public float springK = SPRING_K;

    private void Build()
    {
        GameObject starburstPrefab = Resources.Load("Prefabs/Widgets/Starburst") as GameObject;
        if (starburstPrefab != null)
        {
            GameObject starburst = Instantiate(starburstPrefab, new Vector3(0, 0, -1), Quaternion.Euler(90, 0, 0)) as GameObject;
            starburst.transform.parent = transform;
        }

        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);        
        entryTargetScale = transform.localScale;
        // Keeps z so only x and y animate from zero; Enter grows back to the scale captured here.
        entryStartScale = new Vector3(0, 0, entryTargetScale.z);
        transform.localScale = entryStartScale;
    }
    
    private void Awake()
    {
        speed = initialSpeed;
        targetSpeed = initialTargetSpeed;
        velocity = initialVelocity;
        drag = initialDrag;
        
        Build();
    }
    
    private void Start()
    {
        StartCoroutine(Enter());
    }
    
    private void Update()
    {
        // Speed integrates velocity first, then the spring force is computed from the updated
        // speed.
        float temp = speed;
        temp += velocity * Time.deltaTime;
        speed = temp;
        
        // The spring pull is proportional to the gap; e.g. target 40, speed 10, springK 1 and a
        // 0.02 s frame add 0.6 to velocity, then drag 10 scales it by 0.8.
        velocity += (targetSpeed - temp) * springK * Time.deltaTime;
        // Drag * deltaTime of 1 or more zeroes velocity for that frame.
        velocity *= Mathf.Max(0f, 1 - (drag * Time.deltaTime));
        
        // Clamping speed leaves velocity untouched, so velocity can keep building while speed sits
        // at a limit.
        speed = Mathf.Clamp(speed, minSpeed, maxSpeed);

        transform.Rotate(Vector3.forward * Time.deltaTime * speed);
        
        if (!speedReached && speedReachedCallback != null)
        {
            // A target outside the clamp range can never be reached, so the nearest limit is
            // tested against instead.
            if (
                (targetSpeed < minSpeed && Mathf.Abs(minSpeed - speed) < SPEED_THRESHOLD) ||
                (targetSpeed > maxSpeed && Mathf.Abs(maxSpeed - speed) < SPEED_THRESHOLD) ||
                ((targetSpeed >= minSpeed && targetSpeed <= maxSpeed) && Mathf.Abs(targetSpeed - speed) < SPEED_THRESHOLD)
            )
            {
                // Set before the callback runs, so each Spin reports at most once.
                speedReached = true;
                StartCoroutine(SpeedReachedCoroutine());
            }
        }
    }

    protected IEnumerator Enter()
    {
        yield return new WaitForSeconds(0.25f);

        float timeAccum = 0;
        Vector3 targetScale = transform.localScale;
        Vector3 startScale = new Vector3(0, 0, targetScale.z);
        transform.localScale = startScale;
        // Mathf.SmoothStep clamps its t to 0..1 and is given elapsed seconds, so the growth
        // completes after one second and the scale then holds until two seconds pass.
        while (timeAccum <= STARBURST_ENTRY_TIME)
        {
            transform.localScale = new Vector3(
                Mathf.SmoothStep(entryStartScale.x, entryTargetScale.x, timeAccum),
                Mathf.SmoothStep(entryStartScale.y, entryTargetScale.y, timeAccum),
                Mathf.SmoothStep(entryStartScale.z, entryTargetScale.z, timeAccum)
            );
            timeAccum += Time.deltaTime;
            yield return null;
        }
    }
    
    protected IEnumerator SpeedReachedCoroutine()
    {
        // Waits one frame so the callback runs in a coroutine rather than inside Update.
        yield return null;
        speedReachedCallback();
    }

    
    /// <summary>
    /// Speed is left as it is, so the wheel eases from its current speed toward the new target.
    /// </summary>
    public void Spin(float targetSpeed, float startVelocity, float drag, System.Action speedReachedCallback = null)
    {
        this.targetSpeed = targetSpeed;
        this.velocity = startVelocity;
        this.drag = drag;
        this.speedReached = false;
        this.speedReachedCallback = speedReachedCallback;
    }

    public void Stop()
    {
        // Update still clamps speed into minSpeed..maxSpeed, so with the default minSpeed of 5 the
        // wheel keeps turning at 5 degrees per second.
        this.speed = 0;
        this.targetSpeed = 0;
        this.velocity = 0;
    }
}
