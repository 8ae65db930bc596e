using UnityEngine;

public class DarknessZone : MonoBehaviour
{
    [Header("Damage Settings")]
    public float damageAmount = 10f; // Kolik života uteče
    public float damageInterval = 1f; // Po kolika sekundách dostane další zranění

    [Header("Atmosphere Settings")]
    public float targetFogDensity = 0.5f; // Jak hustá bude mlha
    public Color targetFogColor = Color.black;
    public float transitionSpeed = 2f;

    private float defaultFogDensity;
    private Color defaultFogColor;
    private Camera mainCamera;
    private Color defaultCameraColor;
    private CameraClearFlags defaultClearFlags; // Uložíme si původní Clear Flags kamery

    private bool playerInZone = false;
    private float nextDamageTime;

    void Start()
    {
        defaultFogDensity = RenderSettings.fogDensity;
        defaultFogColor = RenderSettings.fogColor;
        mainCamera = Camera.main;
        if (mainCamera != null)
        {
            defaultCameraColor = mainCamera.backgroundColor;
            defaultClearFlags = mainCamera.clearFlags; // Získání původního nastavení
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInZone = true;
            // Vynutí filmovou černou na pozadí při vstupu do zóny
            // Měníme Skybox na Solid Color, protože ten se s barvou pozadí pere prioritou
            if (mainCamera != null)
            {
                mainCamera.clearFlags = CameraClearFlags.SolidColor;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInZone = false;
        }
    }

    void Update()
    {
        HandleAtmosphere();

        if (playerInZone)
        {
            HandleDamage();
        }
    }

    void HandleAtmosphere()
    {
        float targetDensity = playerInZone ? targetFogDensity : defaultFogDensity;
        Color targetColor = playerInZone ? targetFogColor : defaultFogColor;

        // Pokud je v temnotě, vynutíme černou, jinak vrátíme původní barvu
        Color targetCameraColor = playerInZone ? Color.black : defaultCameraColor;

        RenderSettings.fogDensity = Mathf.MoveTowards(RenderSettings.fogDensity, targetDensity, Time.deltaTime * transitionSpeed * 0.05f);
        RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, targetColor, Time.deltaTime * transitionSpeed);

        if (mainCamera != null)
        {
            mainCamera.backgroundColor = Color.Lerp(mainCamera.backgroundColor, targetCameraColor, Time.deltaTime * transitionSpeed);

            // Až se to zcela zklidní a hráč zóně unikne, vrátíme kameře její původní vlastnosti
            if (!playerInZone && Mathf.Approximately(RenderSettings.fogDensity, defaultFogDensity))
            {
                mainCamera.clearFlags = defaultClearFlags;
            }
        }
    }

    void HandleDamage()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj == null) return;

        TwigPlayer player = playerObj.GetComponent<TwigPlayer>();
        if (player != null && Time.time >= nextDamageTime)
        {
            player.TakeDamage(damageAmount);
            nextDamageTime = Time.time + damageInterval;
        }
    }
}
