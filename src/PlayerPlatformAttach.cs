using UnityEngine;


public class PlayerPlatformAttach : MonoBehaviour
{
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // hit.collider je objekt, na který hráč narazil.
        // Pokud má tag "MovingPlatform", Player se stane jeho dítětem.
        if (hit.collider.CompareTag("MovingPlatform"))
        {
            // Nastaví tuto platformu jako rodiče hráče
            transform.SetParent(hit.collider.transform);
        }
        else
        {
            // Pokud hráč skočí na něco jiného (např. zem), 
            // odpojí se od platformy, aby zůstal nezávislý.
            transform.SetParent(null);
        }
    }
}
