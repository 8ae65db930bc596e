using UnityEngine;

public class CageCamera : MonoBehaviour
{
    [Header("Co sledovat")]
    public Transform cage; // Klec
    public CameraMovement gameplayCameraScript;
    
    [Header("Nastavení")]
    public Vector3 offset = new Vector3(0f, 2f, -10f);
    public float smoothSpeed = 3f;
    public float blendDuration = 2f;
    
    private bool isBlending = false;
    private bool isLocked = true; // Důležité: začneme v "locked" režimu
    private float blendStartTime;
    private Vector3 startBlendPos;
    private Quaternion startBlendRot;
    
    public void StartFollowing()
    {
        // KONTROLA 1: Máme referenci na klec?
        if (cage == null)
        {
            Debug.LogError("<color=red>[CageCamera] CHYBA: Chybí reference na KLEC! Kamera nebude fungovat.</color>");
            return;
        }

        // 1. Znič animátor
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            Destroy(anim);
            Debug.Log("<color=red>[CageCamera] Animator na kameře BYL ZNIČEN.</color>");
        }
        
        // KONTROLA 2: Má kamera rodiče, který by ji taky mohl hýbat?
        if (transform.parent != null && transform.parent.GetComponentInParent<Animator>() != null)
        {
             Debug.LogWarning("[CageCamera] Detekován animátor na rodiči. Odpojuji se...");
        }

        // 2. UNPARENTOVÁNÍ (Důležité!)
        // Uvolní kameru, aby ji mohl hýbat skript, 
		// i když je tato komponenta na dítěti nebo jiném GameObjektu
        transform.SetParent(null);
        Debug.Log("[CageCamera] Kamera odpojena od rodiče (Unparent).");
        
        // 3. START: Zahájení blendu (efektu "nalepení")
        enabled = true;
        isLocked = true;
        
        // Zafixuj start
        startBlendPos = transform.position;
        startBlendRot = transform.rotation;
        blendStartTime = Time.time;
        isBlending = true;
        
        // KONTROLA 3: Testovací log
        Debug.Log($"[CageCamera] Startuji blend z pozice: {startBlendPos}");
    }
    
    void LateUpdate()
    {
        if (!isLocked) return;
        if (cage == null) return;
        
        // Cílová pozice
        Vector3 targetPos = cage.position + offset;
        
        // Jednoduchý pohled na klec
        Vector3 dir = cage.position - transform.position;
        Quaternion targetRot = (dir != Vector3.zero) 
            ? Quaternion.LookRotation(dir) 
            : transform.rotation;

        // KONTROLA 4: Debug logika blendu
        if (isBlending)
        {
            float t = (Time.time - blendStartTime) / blendDuration;
            t = Mathf.Clamp01(t);
            t = t * t * (3f - 2f * t); // Smoothstep
            
            if (t >= 1f)
            {
                isBlending = false; // <--- Zde se ukončí lerp a začne LookAt na klec
                Debug.Log("[CageCamera] Blend dokončen. Sleduji klec.");
            }
            
            transform.position = Vector3.Lerp(startBlendPos, targetPos, t);
            transform.rotation = Quaternion.Slerp(startBlendRot, targetRot, t);
        }
        else
        {
            // Sledování klece
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * smoothSpeed);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * smoothSpeed);
        }
    }
    
    public void ActivateGameplayCam()
    {
        isLocked = false;
        this.enabled = false; // Vypne tento skript
        
        // Zapne normální kameru (CameraMovement)
        if (gameplayCameraScript != null)
        {
            gameplayCameraScript.enabled = true;
        }
    }
}
