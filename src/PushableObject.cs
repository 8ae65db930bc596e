using UnityEngine;

public class PushableObject : MonoBehaviour
{
    public float pushForce = 5.0f;

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;// Pokud objekt nemá Rigidbody nebo je kinematický, nijak na něj nezapůsobíme

        if (body == null || body.isKinematic)
        {
            return;
        }
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        body.AddForce(pushDir * pushForce, ForceMode.Impulse);
    }
}
