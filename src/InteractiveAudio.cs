/*
 * Gives a physics object two sounds: a random one-shot impact clip on collision, scaled by
 * relative speed, and a looping drag clip while it moves in contact with anything not tagged
 * Player. The collision callbacks set a contact flag, and FixedUpdate clears it before each
 * physics step. Update reads that flag together with the Rigidbody's speed to fade the loop in or
 * out.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class InteractiveAudio : MonoBehaviour
{
    [Header("Zvuky")]
    public AudioClip[] impactSounds; // Co zvukne při pádu na zem
    public AudioClip dragSound;      // Co zvukne při tření
    
    [Header("Citlivost")]
    public float minImpactForce = 1f; // Minimální síla nárazu, aby to bylo slyšet
    public float dragStartVelocity = 0.1f; // Od jaké rychlosti začne hrát zvuk tření
    public float volumeMultiplier = 1f;

    private AudioSource audioSource;
    private Rigidbody rb;
    private bool isTouchingGround = false;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
        audioSource.spatialBlend = 1f;
        audioSource.loop = true; 
        audioSource.clip = dragSound;
        audioSource.volume = 0;
    }

    void OnCollisionEnter(Collision collision)
    {
        float impact = collision.relativeVelocity.magnitude;
        
        if (impact > minImpactForce && impactSounds.Length > 0)
        {
            // Impact volume is a tenth of the relative speed, kept within 0.1–1, before
            // volumeMultiplier is applied: speed 5 gives 0.5 and speed 20 gives 1.
            float volume = Mathf.Clamp(impact * 0.1f, 0.1f, 1f) * volumeMultiplier;
            AudioSource.PlayClipAtPoint(impactSounds[Random.Range(0, impactSounds.Length)], transform.position, volume);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (!collision.gameObject.CompareTag("Player"))
        {
            // Any contact not tagged Player counts as ground here, so walls and other props also
            // keep the drag loop going.
            isTouchingGround = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (!collision.gameObject.CompareTag("Player"))
        {
            isTouchingGround = false;
        }
    }

    void Update()
    {
        if (dragSound == null) return;

        float currentVelocity = rb.linearVelocity.magnitude;

        if (currentVelocity > dragStartVelocity && isTouchingGround)
        {
            if (!audioSource.isPlaying) audioSource.Play();
            // At speed 1 the target volume is 0.5 and the pitch is Lerp(0.8, 1.2, 0.5) = 1.0; from
            // speed 2 up both reach their maximum.
            float targetVolume = Mathf.Clamp01(currentVelocity * 0.5f) * volumeMultiplier;
            audioSource.volume = Mathf.Lerp(audioSource.volume, targetVolume, Time.deltaTime * 10f);
            audioSource.pitch = Mathf.Lerp(0.8f, 1.2f, currentVelocity * 0.5f);
        }
        else
        {
            audioSource.volume = Mathf.Lerp(audioSource.volume, 0, Time.deltaTime * 10f);
            // Playback stops only once the volume falls under 0.01, which lets the fade finish
            // instead of cutting the clip off.
            if (audioSource.volume < 0.01f && audioSource.isPlaying) audioSource.Stop();
        }
    }

    void FixedUpdate()
    {
        // Reset stavu pro další fyzikální krok (OnCollisionStay ho znovu nastaví)
        isTouchingGround = false;
    }
}
