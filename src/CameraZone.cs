/*
 * When a Player-tagged collider enters this trigger, the zone passes its camera point, look target
 * and FOV to the main camera's CameraZoneController, if one exists.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour
{
    public Transform cameraPosition;
    public Transform lookTarget;
    public float zoneFOV = 60f;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            CameraZoneController controller = Camera.main.GetComponent<CameraZoneController>();
            if (controller != null)
            {
                controller.SetZone(cameraPosition, lookTarget, zoneFOV);
            }
        }
    }
}
