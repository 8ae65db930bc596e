/*
 * Carries a CharacterController-driven player along with any moving trigger tagged CageFloor.
 * Entering such a trigger records it and its current position. Each LateUpdate then moves the
 * controller by the distance the platform travelled since the last frame and stores the new
 * position. Leaving the trigger clears the reference.
 */
using UnityEngine;

public class PlayerPlatformHandler : MonoBehaviour
{
    private CharacterController controller;
    private Transform platform;
    private Vector3 lastPlatformPosition;

    void Start()
    {
        // Uloží si odkaz na tvůj CharacterController
        controller = GetComponent<CharacterController>();
    }

    void LateUpdate() // LateUpdate je nutný, aby to proběhlo po pohybu platformy
    {
        // Pokud zrovna stojíme na nějaké platformě...
        if (platform != null)
        {
            // Zjistíme, o kolik se platforma posunula od posledního snímku
            Vector3 delta = platform.position - lastPlatformPosition;

            // Pokud se platforma hybe (delta není nulová)
            if (delta.magnitude > 0f)
            {
                // Pohneme s hráčem o stejnou délku
                controller.Move(delta);
            }

            // Uložíme současnou pozici platformy pro příští snímek
            lastPlatformPosition = platform.position;
        }
    }

    // Zjistí, kdy hráč vstoupí na podlahu s tagem CageFloor
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("CageFloor"))
        {
            // The start position is stored immediately so the first LateUpdate delta covers only
            // movement after entry; otherwise the player would jump by the gap between the
            // platform and a stale or zero position.
            platform = other.transform;
            // Hned si zapamatujeme, kde platforma začala
            lastPlatformPosition = platform.position;
        }
    }

    // Zjistí, kdy hráč podlahu opustí
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("CageFloor"))
        {
            // Once this is null, LateUpdate stops moving the player, and re-entering takes a fresh
            // position snapshot.
            platform = null;
        }
    }
}
