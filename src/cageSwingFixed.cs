using UnityEngine;

public class cageSwingFixed : MonoBehaviour
{
    [Header("References")]
    public Rigidbody cageRigidbody;        // Rigidbody of the 3D cage
    public ConfigurableJoint cageJoint;    // Joint attached to the cage
    public Collider cageCollider;          // Cage collider
    public Collider playerCollider;        // Player collider (same size as cage)

    [Header("Swing Settings")]
    public float swingForce = 40f;         // How strong pushes are
    public float maxSpeed = 6f;            // Maximum swing speed
    public float angleToBreak = 40f;       // How far cage can swing before breaking
    public float damping = 0.995f;         // Natural slowdown to avoid jerking

    public Transform pivotPoint;           // Point that player swings around

    private bool broke = false;

    void Start()
    {
        // Same size = ignore collisions between player and cage
        if (playerCollider != null && cageCollider != null)
        {
            Physics.IgnoreCollision(playerCollider, cageCollider, true);
        }
    }

    void FixedUpdate()
    {
        if (broke || cageRigidbody == null || cageJoint == null) return;

        // Input
        float input = Input.GetAxis("Horizontal"); // WASD / Arrows

        // Apply force only when input is given
        if (Mathf.Abs(input) > 0.1f)
        {
            cageRigidbody.AddForce(Vector3.right * input * swingForce, ForceMode.Force);
        }

        // Cap max swing speed
        Vector3 velocity = cageRigidbody.linearVelocity;
        velocity.x = Mathf.Clamp(velocity.x, -maxSpeed, maxSpeed);
        cageRigidbody.linearVelocity = velocity * damping;

        // Check swing angle (for breaking)
        Vector3 swingDir = cageRigidbody.position - pivotPoint.position;
        float angle = Vector3.Angle(Vector3.down, swingDir);

        if (angle > angleToBreak)
        {
            BreakCage();
        }
    }

    void BreakCage()
    {
        broke = true;

        // Destroy joint → cage falls
        if (cageJoint != null)
            Destroy(cageJoint);

        // Enable free fall physics
        cageRigidbody.constraints = RigidbodyConstraints.None;

        // Optional “snap” effect
        cageRigidbody.AddForce(Vector3.down * 10f, ForceMode.Impulse);

        Debug.Log("💥 Cage broke and fell!");
    }
}
