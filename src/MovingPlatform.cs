/*
 * Carries the player on a platform by parenting the Player-tagged collider's transform to
 * targetRoot while it is inside this trigger, and unparenting it on exit.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public Transform targetRoot;

    void Start()
    {
        if (targetRoot == null)
        {
            targetRoot = transform;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.transform.SetParent(targetRoot);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.transform.SetParent(null);

            // Resets scale and keeps only yaw, so scale or tilt picked up from the parent
            // hierarchy does not stay on the player.
            other.transform.localScale = Vector3.one;
            other.transform.rotation = Quaternion.Euler(0, other.transform.rotation.eulerAngles.y, 0);
        }
    }
}
