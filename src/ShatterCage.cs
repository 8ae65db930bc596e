/*
 * Replaces a 2D cage with a pre-broken copy when it is hit hard enough. A collision whose relative
 * speed reaches the threshold calls Shatter. Shatter spawns the broken prefab at the same pose,
 * gives every Rigidbody2D piece the cage's velocity plus a random sideways impulse and spin, and
 * destroys the cage. A random impact clip then plays at its position.
 */
using UnityEngine;

public class ShatterCage : MonoBehaviour
{
    public GameObject brokenCagePrefab;
    public AudioClip[] impactSounds;
    /// <summary>
    /// Compared against relative collision speed in units per second: with 8, an impact at 7.9 does
    /// nothing and one at 8 shatters.
    /// </summary>
    public float impactVelocityThreshold = 8f;

    private bool hasShattered = false;
    private Rigidbody2D mainRb;

    void Start()
    {
        mainRb = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Destroy takes effect only at frame end, so this flag stops further collisions in the
        // same step from spawning a second broken copy.
        if (hasShattered) return;

        // Rychlost nárazu ve 2D
        if (collision.relativeVelocity.magnitude >= impactVelocityThreshold)
        {
            Shatter();

            if (impactSounds != null && impactSounds.Length > 0)
            {
                AudioClip randomClip = impactSounds[Random.Range(0, impactSounds.Length)];
                // PlayClipAtPoint plays on its own temporary object, so the sound outlives the
                // cage destroyed in Shatter.
                AudioSource.PlayClipAtPoint(randomClip, transform.position);
            }
        }
    }

    void Shatter()
    {
        hasShattered = true;

        GameObject brokenInstance = Instantiate(brokenCagePrefab, transform.position, transform.rotation);

        Rigidbody2D[] pieces = brokenInstance.GetComponentsInChildren<Rigidbody2D>();

        Vector2 currentVelocity = mainRb.linearVelocity;

        foreach (Rigidbody2D rb in pieces)
        {
            // Předání rychlosti obou os
            rb.linearVelocity = currentVelocity;

            // Malý prskací impulz do stran
            rb.AddForce(Random.insideUnitCircle * 2f, ForceMode2D.Impulse);
            rb.angularVelocity = Random.Range(-200f, 200f);
        }

        Destroy(gameObject);
    }
}
