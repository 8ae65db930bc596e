/*
 * Pushes a 2D rigidbody sideways from raw horizontal input and drives a looping wind sound whose
 * pitch and volume rise with the body's speed. It needs a Rigidbody2D and an AudioSource on the
 * same object, both fetched in Start.
 */
using UnityEngine;

public class CageMotor : MonoBehaviour
{
    public float swingForce = 150f;
    public float maxSpeed = 15f;
    public float minPitch = 0.8f;
    public float maxPitch = 1.5f;
    [Range(0f, 1f)]
    public float maxVolume = 0.3f;

    [Header("Audio")]
    public AudioClip windSound; // Zvuk větru

    private Rigidbody2D rb;
    private AudioSource audioSource;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();

        // Nastavení zvuku
        audioSource.clip = windSound;
        audioSource.loop = true;
        audioSource.Play();
    }

    void FixedUpdate()
    {
        float input = Input.GetAxisRaw("Horizontal");
        float velocityX = rb.linearVelocity.x;

        // Tlačíme jen ve směru pohybu (nebo z klidu)
        bool canPush = (input > 0f && velocityX > -0.1f) || (input < 0f && velocityX < 0.1f);
        // Force is added only when input matches the direction of motion or the body is nearly
        // still (within 0.1), so input never brakes a swing. For example, input 1 with velocityX
        // -2 adds nothing.
        if (input != 0f && canPush)
        {
            rb.AddForce(Vector2.right * input * swingForce, ForceMode2D.Force);
        }
    }

    void Update()
    {
        // Výška a hlasitost větru podle rychlosti
        float speedRatio = rb.linearVelocity.magnitude / maxSpeed;
        // Lerp clamps, so speeds above maxSpeed hold at maxPitch. At half of maxSpeed, the
        // defaults give a pitch of 1.15.
        audioSource.pitch = Mathf.Lerp(minPitch, maxPitch, speedRatio);
        audioSource.volume = Mathf.Lerp(0f, maxVolume, speedRatio);
    }
}
