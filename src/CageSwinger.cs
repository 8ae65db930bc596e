/*
 * Moves a CharacterController with the horizontal and vertical axes relative to its own facing. It
 * pushes an assigned cage rigidbody along that movement, and each physics step it drags the
 * character by part of the cage's velocity.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CageSwinger : MonoBehaviour
{
    public float pushForce = 5f; 
    public float moveSpeed = 2f; 
    public Rigidbody cageRigidbody; 
    public float cageInfluence = 0.5f; 

    private CharacterController controller;
    private Vector3 localInput;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        if (cageRigidbody == null)
        {
            Debug.LogWarning("⚠\uFE0F CageRigidbody not assigned!");
        }
    }

    void Update()
    {
        float hInput = Input.GetAxis("Horizontal"); 
        float vInput = Input.GetAxis("Vertical");   

        localInput = new Vector3(hInput, 0, vInput);
        // This is a per-frame distance: the input vector times moveSpeed times deltaTime.
        Vector3 move = transform.TransformDirection(localInput) * moveSpeed * Time.deltaTime;
        controller.Move(move);

        if (localInput.magnitude > 0.1f && cageRigidbody != null)
        {
            Vector3 pushDirection = new Vector3(move.x, 0, move.z).normalized;
            // VelocityChange ignores mass. Scaling by deltaTime means held input adds about
            // pushForce units per second of velocity each second, so about 5 at the defaults.
            cageRigidbody.AddForce(pushDirection * pushForce * Time.deltaTime, ForceMode.VelocityChange); 
        }
    }

    void FixedUpdate()
    {
        if (cageRigidbody != null)
        {
            Vector3 drag = cageRigidbody.linearVelocity; 
            // At cageInfluence 0.5, a cage moving at 2 units per second carries the character at 1
            // unit per second.
            controller.Move(drag * cageInfluence * Time.fixedDeltaTime);
        }
    }
}
