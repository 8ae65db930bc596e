using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    [Header("Target")]
    public Transform player;

    [Header("Camera Settings")]
    public float smoothSpeed = 5f;

    [Header("Offsets (Vzdálenosti)")]
    public Vector3 normalOffset = new Vector3(0f, 5f, -10f);
    public Vector3 puzzleOffset = new Vector3(0f, 3f, -5f);
    public float zoomSpeed = 2f;

    [Range(-20f, 89f)]
    public float tiltAngle = -15f;

    [Header("Dead Zone")]
    public float deadZoneX = 2f; // Jak daleko může hráč dojít na stranu, než se kamera pohne
    public float deadZoneY = 1f; // Jak daleko může hráč dojít dolů, než se kamera zvedne

    [Header("Camera Shake")]
    public float shakeAmount = 0.02f; // Síla chvění
    public float shakeSpeed = 2f;     // Rychlost chvění

    private Vector3 currentActiveOffset;
    private bool isInPuzzleZone = false;
    private Vector3 targetPos;

    void Start()
    {
        currentActiveOffset = normalOffset;
    }

    public void SetPuzzleZoom(bool zoomIn)
    {
        isInPuzzleZone = zoomIn;

        if (zoomIn)
            Debug.Log("Vstup do puzzle zóny - Přibližuji.");
        else
            Debug.Log("Odchod na zem - Oddaluji.");
    }

    void LateUpdate()
    {
        if (player == null) return;

        Vector3 desiredOffset = isInPuzzleZone ? puzzleOffset : normalOffset;
        currentActiveOffset = Vector3.Lerp(currentActiveOffset, desiredOffset, Time.deltaTime * zoomSpeed);

        // 1. Získáme aktuální pozici kamery a pozici hráče
        Vector3 cameraPos = transform.position;
        Vector3 playerPos = player.position;

        // 2. Standardní cíl (bez Dead Zone)
        float targetX = cameraPos.x;
        float dx = playerPos.x - (cameraPos.x - currentActiveOffset.x);
        float targetY = cameraPos.y;

        // 3. Matematika Dead Zone pro vodorovný pohyb (X)
        if (dx > deadZoneX)
        {
            // Hráč jde doprava, posuň cíl kamery doprava tak, 
            // aby byl hráč právě na hranici (playerPos.x - deadZoneX)
            targetX = playerPos.x - deadZoneX + currentActiveOffset.x;
        }
        else if (dx < -deadZoneX)
        {
            // Hráč jde doleva
            targetX = playerPos.x + deadZoneX + currentActiveOffset.x;
        }

        // 4. Matematika Dead Zone pro skoky nahoru a dolů (Y)
        float dy = playerPos.y - (cameraPos.y - currentActiveOffset.y);
        if (dy > deadZoneY)
        {
            // Hráč skáče nahoru
            targetY = playerPos.y - deadZoneY + currentActiveOffset.y;
        }
        else if (dy < -deadZoneY)
        {
            // Hráč padá nebo leze dolů
            targetY = playerPos.y + deadZoneY + currentActiveOffset.y;
        }

        // Osa Z se bere přímo z offsetu
        float targetZ = currentActiveOffset.z;

        // 6. Jemné chvění kamery (Camera Shake)
        Vector3 shakePos = new Vector3(
            (Mathf.PerlinNoise(Time.time * shakeSpeed, 0f) - 0.5f) * shakeAmount,
            (Mathf.PerlinNoise(0f, Time.time * shakeSpeed) - 0.5f) * shakeAmount,
            0f
        );

        // 7. Vypočítáme cílovou pozici
        targetPos = new Vector3(targetX, targetY, targetZ) + shakePos;

        // 8. Vyhlazení plynulého doplutí k cíli
        transform.position = Vector3.Lerp(cameraPos, targetPos, Time.deltaTime * smoothSpeed);

        // 9. Náklon kamery (Tilt)
        transform.rotation = Quaternion.Euler(tiltAngle, 0f, 0f);
    }
    
}
