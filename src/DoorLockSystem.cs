/*
 * Unlocks a door when the player enters this trigger holding a key item whose ID matches and the
 * key hole is not too far above the player. The door rigidbody stays kinematic while locked.
 * Unlocking takes the key from the player without physics, slides and turns it into the key hole
 * and plays a sound. It then frees the door rigidbody and, after delays, deactivates a fog object
 * and a light. The isUnlocking flag stops a second sequence from starting while one runs.
 */
using UnityEngine;
using System.Collections;

public class DoorLockSystem : MonoBehaviour
{
    [Header("Audio")]
    public AudioClip unlockSound;
    private AudioSource audioSource; 
    
    [Header("Nastavení Zámku")]
    public string requiredKeyID = "Gold";
    public Transform keyHolePosition;
    
    [Header("Animace")]
    public float insertSpeed = 5f;
    
    [Header("Pojistka Výšky")]
    public float maxVerticalDistance = 1.5f; 

    [Header("Odkaz na Dveře")]
    public Rigidbody doorRigidbody;

    [Header("Odhalení Místnosti (Po odemknutí)")]
    [Tooltip("Sem přetáhni ten černý box/trigger, který zmizí")]
    public GameObject fogTriggerToDisable; 
    [Tooltip("Sem přetáhni světlo, které se má zhasnout")]
    public GameObject lightToDisable;      
    [Tooltip("Za jak dlouho po otočení klíče se věci vypnou?")]
    public float revealDelay = 0.5f;

    private bool isLocked = true;
    /// <summary>
    /// Set when the sequence starts and never cleared; once UnlockDoor clears isLocked, the trigger
    /// ignores every later entry.
    /// </summary>
    private bool isUnlocking = false; 

    void Start()
    {
        // Makes the door kinematic at start, whatever it is set to in the inspector.
        LockDoor();

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isLocked || isUnlocking) return;
        // Only colliders tagged Player pass; the interaction system is looked up on that collider
        // or on its parents.
        if (!other.CompareTag("Player")) return;

        AdvancedInteractionSystem player = other.GetComponent<AdvancedInteractionSystem>();
        if (player == null) player = other.GetComponentInParent<AdvancedInteractionSystem>();
        if (player == null) return;

        // Key hole at y 2.0 and player at y 0.3 give 1.7, which is over 1.5, so entry is rejected.
        float heightDiff = keyHolePosition.position.y - player.transform.position.y;
        
        if (heightDiff > maxVerticalDistance)
        {
            Debug.Log($"Hráč je moc nízko! Rozdíl: {heightDiff}. Musíš vylézt na bednu.");
            return; 
        }

        if (!player.IsHoldingItem) return;

        GameObject itemObj = player.GetHeldObject();
        if (itemObj == null) return;

        KeyItem keyScript = itemObj.GetComponent<KeyItem>();
        if (keyScript != null && keyScript.keyID == requiredKeyID)
        {
            StartCoroutine(UnlockSequence(player, itemObj));
        }
        else if (keyScript != null)
        {
            Debug.Log("Špatný klíč.");
        }
    }

    IEnumerator UnlockSequence(AdvancedInteractionSystem player, GameObject keyObj)
    {
        isUnlocking = true; 
        // Clears the player's hold so the player no longer owns the key; the sequence then moves
        // the key itself.
        player.ForceDropWithoutPhysics();
        keyObj.transform.SetParent(null);

        Collider col = keyObj.GetComponent<Collider>();
        if (col) col.enabled = false;

        float t = 0;
        Vector3 startPos = keyObj.transform.position;
        Quaternion startRot = keyObj.transform.rotation;

        while (t < 1f)
        {
            // t grows by insertSpeed per second, so insertion takes about 1/insertSpeed seconds,
            // 0.2 s at the default. Lerp clamps any overshoot past 1.
            t += Time.deltaTime * insertSpeed;
            keyObj.transform.position = Vector3.Lerp(startPos, keyHolePosition.position, t);
            keyObj.transform.rotation = Quaternion.Lerp(startRot, keyHolePosition.rotation, t);
            yield return null;
        }

        if (unlockSound != null) audioSource.PlayOneShot(unlockSound);

        yield return new WaitForSeconds(0.2f);

        // Right-multiplying turns the key 90 degrees about the key hole's own Z axis, over about
        // 0.2 s.
        Quaternion targetRot = keyHolePosition.rotation * Quaternion.Euler(0, 0, 90); 
        t = 0;
        while (t < 1f)
        {
            t += Time.deltaTime * 5f;
            keyObj.transform.rotation = Quaternion.Lerp(keyHolePosition.rotation, targetRot, t);
            yield return null;
        }

        // OTEVŘENÍ DVEŘÍ
        UnlockDoor();
        // Parenting keeps the key in place relative to the key hole if that transform later moves.
        keyObj.transform.SetParent(keyHolePosition);

        // --- ODHALENÍ MÍSTNOSTI ---
        // Počkáme ten pár vteřin (aby hráč viděl, že se dveře otevírají)
        yield return new WaitForSeconds(revealDelay);

        // 1. Vypneme "Černý box" (Trigger)
        if (fogTriggerToDisable != null)
        {
            fogTriggerToDisable.SetActive(false); // Zmizí box, co bránil průchodu
        }

        yield return new WaitForSeconds(0.5f); // Malá pauza

        // 2. Zhasneme světlo
        if (lightToDisable != null)
        {
            lightToDisable.SetActive(false);
        }
    }

    void LockDoor()
    {
        isLocked = true;
        if (doorRigidbody != null) doorRigidbody.isKinematic = true; 
    }

    /// <summary>
    /// Frees the door to physics and replaces its mass and linear damping with fixed values.
    /// </summary>
    void UnlockDoor()
    {
        isLocked = false;
        if (doorRigidbody != null)
        {
            doorRigidbody.isKinematic = false; 
            doorRigidbody.mass = 50f;          
            doorRigidbody.linearDamping = 2.0f;     
        }
    }
}
