/*
 * Tracks a throwable knife through held, flying, stuck and resting states.
 * AdvancedInteractionSystem calls OnPickUp when the knife is picked up and ActivateKnife when it
 * is thrown. In flight, entering a redirectorLayer trigger whose RedirectorInfo is free pins the
 * knife at that info's anchor or wall and removes this component. Hitting a solid collider ends
 * the flight and, if enabled, returns the knife after respawnDelay to the pose and parent it had
 * in Awake.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class KnifeProjectile : MonoBehaviour
{
    [Header("Audio")]
    public AudioClip stickSound;

    [Header("Doladění")]
    public float embedOffset = -0.1f; 
    public Vector3 stuckRotationOffset = new Vector3(0, 0, 90); 

    [Header("Detekce")]
    public LayerMask redirectorLayer; 

    [Header("Respawn")]
    public bool enableAutoRespawn = true; 
    public float respawnDelay = 2.0f; 

    private Rigidbody rb;
    private AudioSource audioSource;
    /// <summary>
    /// Only an active knife that is neither stuck nor held reacts to triggers and collisions.
    /// </summary>
    private bool isActive = false; 
    private bool isStuck = false;
    private bool isHeld = false; 

    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private Transform originalParent;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();

        originalPosition = transform.position;
        originalRotation = transform.rotation;
        originalParent = transform.parent;
    }

    public void OnPickUp()
    {
        isHeld = true;
        isActive = false; 
        isStuck = false;
        // Cancels a pending respawn so the knife is not teleported out of the hand.
        StopAllCoroutines(); 
    }

    public void ActivateKnife()
    {
        isHeld = false;
        isActive = true;
        isStuck = false;
        StopAllCoroutines(); 

        // Continuous detection is used only while flying; it goes back to Discrete on landing or
        // sticking.
        rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        rb.isKinematic = false; 
        // Velocities are zeroed before the thrower's impulse, which AdvancedInteractionSystem adds
        // after this call.
        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isActive || isStuck || isHeld) return;

        // Tests the collider's layer bit against the mask; for example, layer 8 is bit value 256.
        if (((1 << other.gameObject.layer) & redirectorLayer) != 0)
        {
            RedirectorInfo info = other.GetComponent<RedirectorInfo>();
            
            // Zaseknutí proběhne jen tehdy, pokud dveře/zeď ještě nebyly použité!
            if (info != null && !info.isOccupied)
            {
                SnapToSpecificWall(info, other);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isActive && !isStuck && !isHeld)
        {
            isActive = false; 
            rb.collisionDetectionMode = CollisionDetectionMode.Discrete;

            if (enableAutoRespawn)
            {
                StartCoroutine(RespawnRoutine());
            }
        }
    }

    void SnapToSpecificWall(RedirectorInfo info, Collider redirectorCollider)
    {
        if (info.targetWall == null) return;

        // Marking the redirector used and disabling its collider means no second knife can stick
        // there.
        info.isOccupied = true; 

        redirectorCollider.enabled = false;

        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.isKinematic = true; 

        Vector3 targetPosition;

        if (info.wallAnchor != null)
        {
            targetPosition = info.wallAnchor.position;
        }
        else
        {
            targetPosition = info.targetWall.transform.position;
        }

        isStuck = true;
        isActive = false;

        // Vložíme nůž doprostřed zámku
        transform.position = targetPosition + (info.targetDirection.normalized * embedOffset);

        // Points the knife along targetDirection, then applies stuckRotationOffset in the knife's
        // own frame.
        transform.rotation = Quaternion.LookRotation(info.targetDirection) * Quaternion.Euler(stuckRotationOffset);

        if (info.wallAnchor != null)
        {
            transform.SetParent(info.wallAnchor);
        }
        else
        {
            transform.SetParent(info.targetWall.transform);
        }

        gameObject.layer = LayerMask.NameToLayer("Default"); 
        gameObject.tag = "Untagged";

        rb.collisionDetectionMode = CollisionDetectionMode.Discrete;

        if (stickSound != null && audioSource != null)
        {
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            audioSource.PlayOneShot(stickSound);
        }

        // Removes only this script: the pinned knife keeps its transform and rigidbody but no
        // longer reacts or respawns.
        Destroy(this); 
    }

    IEnumerator RespawnRoutine()
    {
        yield return new WaitForSeconds(respawnDelay);
        // A knife picked up during the wait is left where it is.
        if (isHeld) yield break; 

        transform.position = originalPosition;
        transform.rotation = originalRotation;
        // Position and rotation are set first; SetParent keeps the world pose by default, so the
        // knife lands exactly at the recorded spot.
        transform.SetParent(originalParent); 

        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.isKinematic = false;
        rb.useGravity = true;

        isStuck = false;
        isActive = false; 
    }
}
