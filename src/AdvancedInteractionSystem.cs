/*
 * Lets the player pick up the nearest non-kinematic rigidbody in front of the camera with E and
 * carry it at holdAnchor. The player can release it with a second E press, or throw it after a
 * burst of mouse-wheel scrolling. Update runs a two-state input loop that depends on whether
 * heldObject is set. Pickup makes the body kinematic, moves it to another layer, disables its
 * collider and eases it into the hand with a coroutine. Dropping and throwing both go through
 * ClearObjectPhysics, which restores physics and ignores collisions with the player for one
 * second. Knife items are notified on pickup and on throw.
 */
using UnityEngine;
using System.Collections;

public class AdvancedInteractionSystem : MonoBehaviour
{
    [Header("Nastavení detekce")]
    public float pickupRange = 3f;
    /// <summary>
    /// Radius of the overlap sphere that TryPickup centres one unit in front of the camera.
    /// </summary>
    public float detectionRadius = 1.0f; 

    [Header("Nastavení házení")]
    public float baseThrowForce = 2f; 
    public float maxThrowForce = 30f; 
    public float scrollSensitivity = 2f; 
    /// <summary>
    /// Seconds without wheel input after which the throw fires; each new wheel tick restarts this
    /// countdown.
    /// </summary>
    public float accumulationWindow = 0.2f; 
    /// <summary>
    /// Multiplied by the throw force to give an impulse torque about world up.
    /// </summary>
    public float spinSpeed = 20f; 

    [Header("Nastavení Míření (Náklon)")]
    public float aimSensitivity = 2.0f; 
    public float minAimHeight = -0.5f; 
    public float maxAimHeight = 2.0f;  
    /// <summary>
    /// Kept between throws and never reset; PerformThrow adds half of it as an upward component to
    /// the horizontal throw direction.
    /// </summary>
    public float currentAimHeight = 0.5f; 

    [Header("Zvuky")]
    public AudioSource throwAudioSource; // Zdroj zvuku pro házení
    public AudioClip throwSound;         // Zvuk, který se má přehrát

    [Header("Fyzika a Vrstvy")]
    public string heldItemLayerName = "HeldItem"; 
    public float pickupDuration = 0.2f; 
    public Vector3 holdRotation = new Vector3(0, 0, 90);

    public enum ThrowAxis 
    { 
        ForwardZ,       // Přímo do čela
        RightX,         // Do prava (podle postavy)
        LeftMinusX,     // Doleva (záporná osa X)
        BackMinusZ      // Dozadu (záporná osa Z)
    }

    [Header("Nastavení směru")]
    [Tooltip("Vyber osu, která míří 'z čela' postavy.")]
    public ThrowAxis axisToUse; // Zde si v Inspektoru vybereš, kam dá postava výstřel
    public LayerMask pickupLayer;  

    [Header("Reference")]
    public Transform playerCamera; 
    [Header("Pozice ruky")]
    public Transform holdAnchor;   

    private Rigidbody heldObject; 
    private Collider heldObjectCollider; 
    /// <summary>
    /// Set on each pickup and read back by ClearObjectPhysics and ForceDropWithoutPhysics, so it is
    /// only valid for the item currently held.
    /// </summary>
    private int originalLayer;
    /// <summary>
    /// Counts frames that had wheel movement, not wheel distance, so one fast spin over a single
    /// frame adds only 1.
    /// </summary>
    private float _scrollAccumulator = 0f;
    private float _scrollTimer = 0f;

    private Coroutine moveCoroutine; 
    private Collider playerCollider; 
    /// <summary>
    /// Lets HandleInput ignore a drop press for half a second after a pickup.
    /// </summary>
    private float lastPickupTime; 

    public bool IsHoldingItem => heldObject != null;

    private void Start() 
    {
        playerCollider = GetComponent<Collider>();
        
        if (playerCamera == null)
        {
            // Needs a camera tagged MainCamera when no camera is assigned in the inspector.
            playerCamera = Camera.main.transform;
        }
    }

    void Update()
    {
        HandleInput();
    }

    void HandleInput()
    {
        // --- STAV: PRÁZDNÉ RUCE ---
        if (heldObject == null)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                TryPickup();
            }
        }
        // --- STAV: MÁM VĚC (Míření a Hození) ---
        else
        {
            // 1. Ovládání výšky mířidla pomocí myši
            float mouseY = Input.GetAxis("Mouse Y");
            // Mouse Y is scaled by deltaTime as well, then clamped, so the aim height stays within
            // minAimHeight..maxAimHeight.
            currentAimHeight += mouseY * aimSensitivity * Time.deltaTime;
            currentAimHeight = Mathf.Clamp(currentAimHeight, minAimHeight, maxAimHeight);

            // 2. Akumulace kolečka myši
            if (Mathf.Abs(Input.mouseScrollDelta.y) > 0.01f)
            {
                // Either scroll direction adds power.
                _scrollAccumulator++;
                _scrollTimer = accumulationWindow;
            }

            // Časovač odpálení po dotočení kolečka
            if (_scrollTimer > 0f)
            {
                _scrollTimer -= Time.deltaTime;
                // With a 0.2 s window, ticks at t=0 and t=0.1 leave the accumulator at 2, and the
                // throw fires at about t=0.3.
                if (_scrollTimer <= 0f)
                {
                    PerformThrow();
                }
            }
            else
            {
                // Dropping is only checked while no throw countdown is running, so E cannot
                // interrupt a pending throw.
                if (Input.GetKeyDown(KeyCode.E) && Time.time > lastPickupTime + 0.5f) 
                {
                    DropObject();
                }
            }
        }
    }

    void TryPickup()
    {
        // Fallback probe point in front of the body, used only when there is no camera.
        Vector3 checkPos = transform.position + transform.forward * 1.0f;
        if (playerCamera != null)
        {
            checkPos = playerCamera.position + playerCamera.forward * 1.0f;
        }

        Collider[] hits = Physics.OverlapSphere(checkPos, detectionRadius, pickupLayer);
        Rigidbody nearestRb = null;
        float shortestDist = float.MaxValue;

        foreach (Collider hit in hits)
        {
            Rigidbody rb = hit.attachedRigidbody;
            // Kinematic bodies are skipped, so only free physics objects can be picked up.
            if (rb != null && !rb.isKinematic)
            {
                // Distance is measured from this transform, not from the probe point; on a tie the
                // first collider found wins.
                float dist = Vector3.Distance(transform.position, hit.transform.position);
                if (dist < shortestDist)
                {
                    shortestDist = dist;
                    nearestRb = rb;
                    // Recorded only when a new nearest is found, so it ends up as the collider of
                    // the chosen body.
                    heldObjectCollider = hit;
                }
            }
        }

        if (nearestRb != null)
        {
            Pickup(nearestRb);
        }
    }

    void Pickup(Rigidbody rb)
    {
        heldObject = rb;
        lastPickupTime = Time.time;

        KnifeProjectile knife = heldObject.GetComponent<KnifeProjectile>();
        if (knife != null)
        {
            knife.OnPickUp();
        }

        originalLayer = heldObject.gameObject.layer;
        heldObject.gameObject.layer = LayerMask.NameToLayer(heldItemLayerName);

        // With the body kinematic and gravity off, parenting alone decides where it sits.
        heldObject.isKinematic = true; 
        heldObject.useGravity = false; 
        
        if (heldObjectCollider != null)
        {
            heldObjectCollider.enabled = false;
        }

        // Parenting keeps the world pose, so the easing starts from the item's current local
        // offset.
        heldObject.transform.SetParent(holdAnchor);

        // Cancels any easing still running before starting a new one.
        if (moveCoroutine != null) StopCoroutine(moveCoroutine);
        moveCoroutine = StartCoroutine(SmoothMoveToHand());
    }

    /// <summary>
    /// Eases the held item from its current local pose to the anchor origin and holdRotation over
    /// pickupDuration seconds.
    /// </summary>
    IEnumerator SmoothMoveToHand()
    {
        float elapsed = 0f;
        Vector3 startPos = heldObject.transform.localPosition;
        Quaternion startRot = heldObject.transform.localRotation;
        Quaternion targetLocalRot = Quaternion.Euler(holdRotation);

        while (elapsed < pickupDuration)
        {
            // Ends early if the item was dropped or thrown during the move.
            if (heldObject == null) yield break; 

            float t = elapsed / pickupDuration;
            // Smoothstep: a linear 0.25 becomes 0.15625 and 0.5 stays 0.5, so the motion starts
            // and ends slowly.
            t = t * t * (3f - 2f * t); 

            heldObject.transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, t);
            heldObject.transform.localRotation = Quaternion.Lerp(startRot, targetLocalRot, t);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // The loop exits before t reaches 1, so this snaps the item to the exact final pose.
        if (heldObject != null)
        {
            heldObject.transform.localPosition = Vector3.zero;
            heldObject.transform.localRotation = targetLocalRot;
        }
    }

    void DropObject()
    {
        if (heldObject == null) return;
        ClearObjectPhysics(heldObject);
        heldObject = null;
    }

    /// <summary>
    /// Returns the world-space direction of the axis chosen in axisToUse, with forward as the
    /// fallback.
    /// </summary>
    Vector3 GetThrowDirection()
    {
        switch (axisToUse)
        {
            case ThrowAxis.ForwardZ:
                return transform.forward; 
                
            case ThrowAxis.RightX:
                return transform.right; 
                
            case ThrowAxis.LeftMinusX:
                return -transform.right;
                
            case ThrowAxis.BackMinusZ:
                return -transform.forward; 
                
            default:
                return transform.forward;
        }
    }

    void PerformThrow()
    {
        if (heldObject == null) return;

        // Kept in a local variable because heldObject is cleared before the impulse is applied.
        Rigidbody rbToThrow = heldObject;
        
        // Must run before AddForce, since the body only takes forces once it is non-kinematic
        // again.
        ClearObjectPhysics(rbToThrow);
        heldObject = null;

        KnifeProjectile knife = rbToThrow.GetComponent<KnifeProjectile>();
        if (knife != null)
        {
            // Called after physics is restored but before the impulse, so the velocity reset
            // inside ActivateKnife does not cancel the throw.
            knife.ActivateKnife();
        }

        if (throwAudioSource != null && throwSound != null)
        {
            throwAudioSource.pitch = Random.Range(0.9f, 1.1f);
            throwAudioSource.PlayOneShot(throwSound);
        }

        float clicks = Mathf.Clamp(_scrollAccumulator, 1f, 15f);
        float calculatedForce = baseThrowForce + (clicks * scrollSensitivity);
        calculatedForce = Mathf.Min(calculatedForce, maxThrowForce);
        
        Debug.Log($"Síla hodu: {calculatedForce} (Počet cvaknutí: {clicks})"); 

        Vector3 directionToThrow = GetThrowDirection();
        
        // Flattens the direction so that aim height alone sets the vertical angle.
        directionToThrow.y = 0f;
        directionToThrow.Normalize();

        // Forward (0,0,1) with aim 0.5 gives (0,0.25,1), which normalises to about (0,0.24,0.97),
        // roughly 14 degrees upward.
        Vector3 finalVector = (directionToThrow + Vector3.up * (currentAimHeight * 0.5f)).normalized;

        rbToThrow.transform.rotation = Quaternion.LookRotation(finalVector);
        // Pitches the item 90 degrees about its own X axis after pointing it along the flight
        // direction.
        rbToThrow.transform.Rotate(90, 0, 0);

        rbToThrow.AddForce(finalVector * calculatedForce, ForceMode.Impulse);
        // A force of 12 with spinSpeed 20 gives an impulse torque of 240 about world up.
        rbToThrow.AddTorque(Vector3.up * spinSpeed * calculatedForce, ForceMode.Impulse);

        // Clears the scroll state so the next throw starts counting from zero.
        _scrollAccumulator = 0f;
        _scrollTimer = 0f;
    }

    /// <summary>
    /// Restores the layer, unparents the body, turns physics back on with continuous collision
    /// detection and re-enables its collider. It looks for the collider on the body first, then on
    /// its children. It also stops the hand-easing coroutine.
    /// </summary>
    void ClearObjectPhysics(Rigidbody targetObj)
    {
        if (moveCoroutine != null) StopCoroutine(moveCoroutine);

        if (targetObj != null)
        {
            targetObj.gameObject.layer = originalLayer;
            targetObj.transform.SetParent(null); 
            
            targetObj.isKinematic = false;
            targetObj.useGravity = true;
            targetObj.collisionDetectionMode = CollisionDetectionMode.Continuous;

            Collider col = targetObj.GetComponent<Collider>();
            if (col == null)
            {
                col = targetObj.GetComponentInChildren<Collider>();
            }
            
            if (col != null)
            {
                col.enabled = true; 

                if (playerCollider != null)
                {
                    // Stops the released item from colliding with the player straight away; the
                    // coroutine below turns collisions back on one second later.
                    Physics.IgnoreCollision(playerCollider, col, true);
                    StartCoroutine(ReenablePlayerCollision(col));
                }
            }
        }
    }

    /// <summary>
    /// Turns collision between the player and the item back on, if both still exist.
    /// </summary>
    IEnumerator ReenablePlayerCollision(Collider objCollider)
    {
        yield return new WaitForSeconds(1.0f);
        if (playerCollider != null && objCollider != null)
        {
            Physics.IgnoreCollision(playerCollider, objCollider, false);
        }
    }

    /// <summary>
    /// Returns the held GameObject, or null when the hands are empty.
    /// </summary>
    public GameObject GetHeldObject()
    {
        if (heldObject != null)
        {
            return heldObject.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Releases the item without changing its physics: it stays kinematic with gravity off and the
    /// collider disabled by Pickup, so the caller controls it. Any pending throw countdown is
    /// cancelled.
    /// </summary>
    public void ForceDropWithoutPhysics()
    {
        if (heldObject == null) return;

        if (moveCoroutine != null) StopCoroutine(moveCoroutine);

        heldObject.gameObject.layer = originalLayer;
        heldObject.transform.SetParent(null);
        
        heldObject = null; 
        
        _scrollAccumulator = 0f;
        _scrollTimer = 0f;
    }
}
