using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ChainManager : MonoBehaviour
{
    public Transform anchorPoint; // Bod nahoře (Hook)
    public float breakAngle = 85f; // Úhel, kdy řetěz praskne (stupně)

    public List<HingeJoint2D> chainLinks;
    public int breakLinkIndex = 2; // Které články se odštěpí
    public Transform cageTransform; // Tady přetáhni "Skull" klec

    public AudioClip breakSound;
    private AudioSource audioSource;

    private bool isBroken = false;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (isBroken) return;

        // 1. Checkujeme úhel fyzikálně podle polohy klece vůči úchytu
        Vector2 chainDirection = cageTransform.position - anchorPoint.position;
        float angle = Vector2.Angle(Vector2.down, chainDirection);

        // Prahová hodnota (výchozí 85 stupňů, hodně blízko horizontále) aktivuje pád
        if (angle > breakAngle)
        {
            BreakChain();
            // Přehraje se zvuk "praskání"
            if (isBroken && breakSound != null && audioSource != null)
            {
                audioSource.PlayOneShot(breakSound);
            }
        }
    }

    void BreakChain()
    {
        if (breakLinkIndex >= chainLinks.Count) return;
        isBroken = true;

        // 1. Uvolnění spoje
        HingeJoint2D joint = chainLinks[breakLinkIndex];
        joint.enabled = false;

        // 2. Aktivace fyziky
        Rigidbody2D rb = joint.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            // Malý impulz, aby to nepadalo jen kolmo, ale rozkývlo se
            rb.AddForce(Random.insideUnitCircle * 5f, ForceMode2D.Impulse);
        }

        Debug.Log("Řetěz praskl!");
    }
}
