/*
 * Moves a CharacterController player from axis input, gravity, jumping and any moving platform it
 * stands on, and copies the resulting state to the main and limb animators. Update adds input
 * motion, vertical velocity and platform displacement into one Move call. OnControllerColliderHit,
 * raised during that call, picks or clears the platform whose displacement the next frame adds.
 * Holding an item halves the speed.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    [Header("Movement Settings")]
    public float speed = 5f;
    public float sprintSpeed = 10f;
    public KeyCode sprintKey = KeyCode.LeftShift;
    public float gravity = -9.81f;
    public float jumpHeight = 2f;
    public float rotationSpeed = 10f;
    public float terminalVelocity = -50f;

    [Header("Ground Check")]
    public Transform groundCheck;
    public float groundDistance = 0.2f;
    public LayerMask groundMask;

    [Header("Animation")]
    public Animator animator;
    public Animator[] limbAnimators;

    private CharacterController controller;
    private Vector3 velocity;
    private bool isGrounded;
    private Transform currentPlatform;
    private Vector3 lastPlatformPosition;
    public AdvancedInteractionSystem interactionSystem;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        if (animator == null){ animator = GetComponentInChildren<Animator>();}
    }

    void Update()
    {
        bool isPhysicallyGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        // The player counts as grounded if the sphere at groundCheck touches groundMask or the
        // controller reported ground contact on its last Move. Leaving the ground drops the
        // platform, so no stale displacement is applied.
        isGrounded = isPhysicallyGrounded || controller.isGrounded;
        if (!isGrounded) currentPlatform = null;

        // A small constant downward speed, rather than zero, keeps the controller pressed against
        // the ground so its grounded flag stays set.
        if (isGrounded && velocity.y < 0){ velocity.y = -2f;}
        float moveX = Input.GetAxis("Horizontal");
        float moveZ = Input.GetAxis("Vertical");

        // Normalizing makes diagonal moves as fast as straight ones and turns any nonzero input
        // into full speed.
        Vector3 inputDir = new Vector3(moveX, 0, moveZ).normalized;
        bool isSprinting = Input.GetKey(sprintKey) && inputDir.magnitude > 0.1f;
        float currentSpeed = isSprinting ? sprintSpeed : speed;

        if (interactionSystem != null && interactionSystem.IsHoldingItem) {currentSpeed *= 0.5f;}
        // Rotace a pohyb
        if (inputDir.magnitude >= 0.1f)
        {
            Quaternion targetRotation = Quaternion.LookRotation(inputDir);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }

        // Skok
        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            // From v² = 2gh: jumpHeight 2 and gravity -9.81 give sqrt(39.24) ≈ 6.26 units/s
            // upward.
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            if (animator){ animator.SetTrigger("Jump");}
        }

        velocity.y += gravity * Time.deltaTime;

        if (velocity.y < terminalVelocity){ velocity.y = terminalVelocity;}
        
        Vector3 platformMovement = Vector3.zero;
        if (currentPlatform != null)
        {
            
            // Adds how far the platform moved since its position was stored, either on attach or
            // on the previous frame, so the player rides along with it.
            platformMovement = currentPlatform.position - lastPlatformPosition;
            lastPlatformPosition = currentPlatform.position;
        }

        Vector3 finalMove = (inputDir * currentSpeed * Time.deltaTime) + (new Vector3(0, velocity.y, 0) * Time.deltaTime) + platformMovement;
        
        controller.Move(finalMove);

        bool isWalking = inputDir.magnitude > 0.1f;
        if (animator)
        {
            animator.SetBool("isWalking", isWalking);
            animator.SetBool("isRunning", isSprinting);
            animator.SetBool("isGrounded", isGrounded);
        }
        foreach (var limbAnim in limbAnimators)
        {
            if (limbAnim != null)
            {
                limbAnim.SetBool("isWalking", isWalking);
                limbAnim.SetBool("isRunning", isSprinting);
                limbAnim.SetBool("isGrounded", isGrounded);
            }
        }
    }
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.collider.CompareTag("MovingPlatform"))
        {
            if (currentPlatform != hit.collider.transform)
            {
                // The baseline is stored only when a new platform is hit, so repeated hits on the
                // same platform do not reset it.
                currentPlatform = hit.collider.transform;
                lastPlatformPosition = currentPlatform.position;
            }
        }
        else
        {
            currentPlatform = null;
        }
    }
}
