/*
 * Plays a looping 3D slide sound whose volume and pitch follow how fast the object moves. Start
 * begins playback at zero volume. Each Update measures speed from the position change since the
 * previous frame and raises the sound, or fades it out below minSpeed.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DrawerSound : MonoBehaviour
{
    public AudioClip slideSound;
    public float minSpeed = 0.01f;
    public float maxPitch = 1.2f;
    private AudioSource audioSource;
    private Vector3 lastPosition;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.spatialBlend = 1f; // 3D zvuk
        audioSource.clip = slideSound;
        audioSource.loop = true;
        audioSource.volume = 0;
        if (!audioSource.isPlaying) audioSource.Play();
        lastPosition = transform.position;
    }

    void Update()
    {
        // Výpočet rychlosti pohybu podle skriptu na animaci
        float speed = Vector3.Distance(transform.position, lastPosition) / Time.deltaTime;

        if (speed > minSpeed)
        {
            // The target volume is speed×2 clamped to 0–1, eased in at rate deltaTime×10. Lerp
            // clamps its t, so at 0.3 units/s pitch is 0.8+0.4×0.6 = 1.04, and from 0.5 units/s up
            // pitch stays at maxPitch.
            audioSource.volume = Mathf.Lerp(audioSource.volume, Mathf.Clamp01(speed * 2f), Time.deltaTime * 10f);
            audioSource.pitch = Mathf.Lerp(0.8f, maxPitch, speed * 2f);
        }
        else
        {
            audioSource.volume = Mathf.Lerp(audioSource.volume, 0, Time.deltaTime * 10f);
        }
        lastPosition = transform.position;
    }
}
