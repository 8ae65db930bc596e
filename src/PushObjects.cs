using UnityEngine;

public class PushObjects : MonoBehaviour
{
    [Header("---- NASTAVENÍ TLAČENÍ ----")]
    [Tooltip("Jakou klávesu musíš držet, abys mohl tlačit. (Např. LeftShift)")]
    public KeyCode pushKey = KeyCode.LeftShift;
    
    [Tooltip("Síla tlačení. Vyšší číslo = utlačíš těžší věci.")]
    public float pushPower = 2f;

    [Tooltip("Zobrazit debug zprávy v konzoli?")]
    public bool showDebugLogs = true;

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Kontrola, jestli drží SHIFT
        if (!Input.GetKey(pushKey))
        {
            return; // Pokud nedrží shift, nedělá nic.
        }

        Rigidbody body = hit.collider.attachedRigidbody;

        // A. Je to objekt na fyzice? (Pokud to není Rigidbody, nemůžeme to pohnout)
        // B. Není to "Kinematic"? (Kinematic objekty jsou fixní nábytek, nepohnou se)
        if (body == null || body.isKinematic)
        {
            return;
        }
        
        // C. Ochrana proti skákání na stole
        if (hit.moveDirection.y < -0.3f) 
        {
            return;
        }

        // =========================================================
        // VÝPOČET SÍLY
        // =========================================================

        Vector3 forceDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        
        // Tady se děje to tlačení
        body.linearVelocity = forceDir * pushPower;

        if (showDebugLogs)
        {
            Debug.Log($"[PUSH] Tlačím do objektu: {body.name} | Síla: {pushPower}");
        }
    }
}
