/*
 * While a Player-tagged collider stays in this trigger, its TwigPlayer takes damageAmount at most
 * once per damageInterval seconds. The single nextDamageTime is shared by every player inside.
 */
using UnityEngine;

public class darknessZone : MonoBehaviour
{
    public float damageAmount = 10f;
    public float damageInterval = 1f;
    private float nextDamageTime = 0f;

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            TwigPlayer player = other.GetComponent<TwigPlayer>();
            if (player != null && Time.time >= nextDamageTime)
            {
                player.TakeDamage(damageAmount);
                nextDamageTime = Time.time + damageInterval;
            }
        }
    }
}
