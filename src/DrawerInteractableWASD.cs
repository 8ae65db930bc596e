/*
 * Lets the player grab a drawer with a key and slide it in or out with an input axis, dragging the
 * player along so opened drawers can be climbed like stairs. Update finds the Player-tagged object
 * and checks a grab against look direction, distance, the drawer below and whether the player
 * stands on this one. While the drawer is held, axis input changes CurrentPercent, which both
 * eases the sliding part toward its position and drives SyncPlayerPosition. The static
 * activeDrawer allows only one drawer to be held at a time, and another drawer reads
 * CurrentPercent through requiredPreviousDrawer.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DrawerInteractableWASD : MonoBehaviour
{
    [Header("---- POHYB ŠUPLÍKU ----")]
    [Tooltip("Objekt, který se fyzicky posouvá (model šuplíku).")]
    public Transform slidingPart;

    /// <summary>
    /// Used normalized, in the space of slidingPart's parent, as an offset from closedPos; only its
    /// direction matters, because slideDistance sets the length.
    /// </summary>
    [Tooltip("Směr vysouvání (např. 0,0,1 pro dopředu).")]
    public Vector3 slideDirection = Vector3.forward;

    [Tooltip("O kolik metrů se vysune.")]
    public float slideDistance = 0.5f;

    [Tooltip("Pokud S šuplík zavírá místo otevírání, zaškrtni toto.")]
    public bool invertInput = false;

    [Tooltip("Rychlost pohybu.")]
    public float moveSpeed = 1.5f;

    [Tooltip("Vrstvy, po kterých se dá chodit (Podlaha + Šuplíky).")]
    public LayerMask groundLayer;

    [Header("---- INTERAKCE ----")]
    public KeyCode interactKey = KeyCode.E;
    /// <summary>
    /// Input Manager axis read with GetAxis; by default its positive value closes the drawer,
    /// because HandleMovement multiplies by -1 unless invertInput is set.
    /// </summary>
    public string inputAxis = "Vertical";

    [Tooltip("Maximální vzdálenost, na kterou lze šuplík chytit.")]
    public float interactionDistance = 5f;

    [Tooltip("Vrstvy, které blokují pohled (Zdi, Šuplíky...). NE Hráč.")]
    public LayerMask interactLayer = -1;

    /// <summary>
    /// The drawer in requiredPreviousDrawer must reach at least this CurrentPercent before this one
    /// can be grabbed; with 0.9, a lower drawer at 0.85 still blocks.
    /// </summary>
    [Range(0.1f, 1f)] public float requiredOpenPercent = 0.9f;

    [Header("---- POHYB HRÁČE ----")]
    [Tooltip("Jak daleko od čela šuplíku chce hráč stát.")]
    public float playerHoldOffset = 0.8f;

    [Tooltip("Rychlost dorovnávání pozice hráče.")]
    public float followSpeed = 5f;

    [Header("---- SCHODY (ZÁVISLOST) ----")]
    [Tooltip("Odkaz na šuplík POD tímto. Tento nepůjde otevřít, dokud spodní není vysunutý.")]
    public DrawerInteractableWASD requiredPreviousDrawer;

    [Header("---- DEBUG ----")]
    public bool showDebugLogs = true;

    // --- Vnitřní proměnné ---
    private Vector3 closedPos;
    /// <summary>
    /// Open fraction from 0 (closed) to 1 (fully out), kept in range by Clamp01 and public so the
    /// drawer above can check it.
    /// </summary>
    public float CurrentPercent { get; private set; } = 0f;
    private bool isHolding = false;

    private Transform playerTransform;
    private CharacterController playerController;
    private Camera playerCamera;

    // Statická proměnná: Umožní hlídat, aby se používal jen jeden šuplík v jednu chvíli
    private static DrawerInteractableWASD activeDrawer;

    void Start()
    {
        if (slidingPart == null) slidingPart = transform;
        // Whatever local position the part has at start is treated as fully closed, and every open
        // position is computed from it.
        closedPos = slidingPart.localPosition;
    }
    void Update()
    {
        // Nouzový únik: Klávesa 'P'
        if (Input.GetKeyDown(KeyCode.P))
        {
            // Every drawer's Update runs this on the same key press, so one press clears every
            // hold and the shared lock.
            activeDrawer = null;
            isHolding = false;
        }

        if (playerTransform == null)
        {
            FindPlayer();
            // Searches again every frame until a Player-tagged object exists; the visual easing
            // below is skipped until then.
            return;
        }

        // Výpočet vzdálenosti
        // Používáme vzdálenost k CENTRU šuplíku (nebo modelu), aby to fungovalo i když je šuplík zasunutý.
        float distToDrawer = Vector3.Distance(transform.position, playerTransform.position);

        // --- VSTUP (Uchopení) ---
        if (Input.GetKeyDown(interactKey))
        {
            // 1. Pokud už něco jiného držím, nepouštět (zámek)
            if (activeDrawer != null && activeDrawer != this) return;

            // 2. Pokud koukám na tento šuplík (scanujeme pohled RAYem)
            if (IsLookingAtThisDrawer())
            {
                // 3. A jsem dost blízko
                if (distToDrawer > interactionDistance) { return; }

                // 4. Zkontrolujeme, jestli je předchozí šuplík otevřený!
                if (requiredPreviousDrawer != null && requiredPreviousDrawer.CurrentPercent < requiredOpenPercent)
                {
                    Log("⛔ ZABLOKOVÁNO: Nejdřív musíš otevřít šuplík pod tímto!");
                    return;
                }

                // 5. A nestojím na něm
                if (IsPlayerStandingOnMe())
                {
                    Log("⛔ Stojíš přímo na tomto šuplíku!");
                    return;
                }

                // The checks run in order: lock, look, distance, lower drawer, then standing on
                // it. Any failure returns from Update, which also skips the hold and visual steps
                // for that frame.
                StartInteraction();
            }
        }

        // --- DRŽENÍ ---
        if (isHolding)
        {
            // Check pouštění: Klávesa nahoře NEBO hráč příliš daleko
            if (Input.GetKeyUp(interactKey) || distToDrawer > (interactionDistance * 1.5f))
            {
                // Release uses 1.5 times interactionDistance so a player at the grab limit is not
                // dropped on the first step; with 5, the hold ends beyond 7.5.
                StopInteraction();
            }
            else
            {
                HandleMovement();
            }
        }

        // --- VIZUÁL ŠUPLÍKU ---
        // Vždycky musíme posunout vizuální model, aby seděl s %
        Vector3 openPos = closedPos + (slideDirection.normalized * slideDistance);
        // At CurrentPercent 0.5 with slideDistance 0.5, the target is 0.25 out along
        // slideDirection from closedPos.
        Vector3 targetPos = Vector3.Lerp(closedPos, openPos, CurrentPercent);
        // Covers a fraction Time.deltaTime*10 of the remaining gap each frame, so the model eases
        // toward the target and trails CurrentPercent slightly instead of snapping.
        slidingPart.localPosition = Vector3.Lerp(slidingPart.localPosition, targetPos, Time.deltaTime * 10f);
    }

    void StartInteraction()
    {
        isHolding = true;
        activeDrawer = this; // Zamkni globální stav
        Log("✅ Úchop aktivní: " + gameObject.name);
    }

    void StopInteraction()
    {
        isHolding = false;
        // Clears the lock only if this drawer owns it, so it never releases a lock held by another
        // drawer.
        if (activeDrawer == this) activeDrawer = null;
        Log("❌ Úchop uvolněn");
    }

    void HandleMovement()
    {
        float inputRaw = Input.GetAxis(inputAxis);
        // Without invertInput, positive axis input lowers CurrentPercent and closes the drawer;
        // invertInput reverses that.
        float inputDir = invertInput ? 1f : -1f;

        // moveSpeed is a fraction of full travel per second: at 1.5 with full input, closed to
        // open takes about 0.67 seconds.
        float percentChange = inputRaw * inputDir * moveSpeed * Time.deltaTime;
        CurrentPercent += percentChange;
        CurrentPercent = Mathf.Clamp01(CurrentPercent);

        // Runs on every held frame, even with zero input, so the player keeps being pulled toward
        // the drawer.
        SyncPlayerPosition();
    }

    void SyncPlayerPosition()
    {
        if (playerController == null) return;

        // Výškový Zámek: Pokud je hráč o 0.5m výš než šuplík, nijak nereagovat
        if (playerTransform.position.y > (transform.position.y + 0.5f))
        {
            // A player more than 0.5 above this object's origin, such as one standing on it or on
            // a higher drawer, is not pulled.
            return;
        }

        // 1. Fyzická osa
        Transform refTransform = (slidingPart.parent != null) ? slidingPart.parent : slidingPart;
        Vector3 openPos = closedPos + (slideDirection.normalized * slideDistance);
        // World positions of the closed and fully open local positions, converted through the
        // parent so they match what slidingPart.localPosition is set to.
        Vector3 closedWorldSurface = refTransform.TransformPoint(closedPos);
        Vector3 openWorldSurface = refTransform.TransformPoint(openPos);

        // 2. Cíl
        Vector3 targetCenter = Vector3.Lerp(closedWorldSurface, openWorldSurface, CurrentPercent);
        Vector3 drawerForward = (openWorldSurface - closedWorldSurface).normalized;
        // The target stands playerHoldOffset beyond the drawer's current point along the opening
        // direction, at the player's own height so only horizontal movement is requested.
        Vector3 desiredPos = targetCenter + (drawerForward * playerHoldOffset);
        desiredPos.y = playerTransform.position.y;

        // 3. DETEKCE NÁRAZU
        Vector3 moveVector = desiredPos - playerTransform.position;
        // The raycast below starts 1 above a point 0.4 ahead of the player toward the target and
        // looks 2 down, so groundAhead is true when groundLayer geometry lies under that next step.
        Vector3 probeDir = moveVector.normalized;

        // Raycastujeme od středu hráče o 0.4m dopředu
        bool groundAhead = Physics.Raycast(playerTransform.position + (probeDir * 0.4f) + Vector3.up, Vector3.down, 2f, groundLayer);

        // Pokus o otevření zavřeného šuplíku
        bool wantsToOpen = Vector3.Dot(moveVector, drawerForward) < 0;

        // wantsToOpen is true when the dot product is negative, meaning the move goes against the
        // opening direction; if neither flag is true, the player is not moved this frame.
        if (groundAhead || wantsToOpen)
        {
            // Moves a fraction of the remaining offset scaled by followSpeed through the
            // controller, so walls still block the player.
            playerController.Move(moveVector * followSpeed * Time.deltaTime);
        }

        // 4. Rotace hráče
        Vector3 toDrawer = (transform.position - playerTransform.position).normalized;
        toDrawer.y = 0;
        if (toDrawer != Vector3.zero)
        {
            // Turns only around the vertical axis toward the drawer's origin; the zero check
            // avoids LookRotation on a zero vector when the player is directly above or below it.
            playerTransform.rotation = Quaternion.Slerp(playerTransform.rotation, Quaternion.LookRotation(toDrawer), Time.deltaTime * 10f);
        }
    }

    // LOGIKA POHLEDU
    bool IsLookingAtThisDrawer()
    {
        if (playerTransform == null) return false;

        float radius = 0.25f;
        // Start 1.5m nad zemí, 0.3m vzadu (aby nerayoval vlastní hruď)
        Vector3 origin = (playerTransform.position + Vector3.up * 1.5f) - playerTransform.forward * 0.3f;
        Vector3 dir = playerTransform.forward;

        RaycastHit hit;

        // Casts along the player's facing, not the camera's; the first hit within
        // interactionDistance on interactLayer decides, so nearer geometry on those layers blocks
        // the grab.
        if (Physics.SphereCast(origin, radius, dir, out hit, interactionDistance, interactLayer))
        {
            // Pokud jsme trefili NÁŠ model nebo jeho děti -> Jackpot
            if (hit.transform == transform || hit.transform.IsChildOf(transform) || (slidingPart && hit.transform.IsChildOf(slidingPart)))
            {
                // Hits on this object, its children or children of the sliding part all count, so
                // any collider in the drawer model works.
                return true;
            }
        }
        return false;
    }

    bool IsPlayerStandingOnMe()
    {
        if (playerTransform == null) return false;
        RaycastHit hit;
        // Casts a 0.2-radius sphere from 0.5 above the player's position down 1 unit onto
        // groundLayer; a hit on the sliding part means the player stands on this drawer.
        if (Physics.SphereCast(playerTransform.position + Vector3.up * 0.5f, 0.2f, Vector3.down, out hit, 1f, groundLayer))
        {
            if (hit.transform == slidingPart || hit.transform.IsChildOf(slidingPart)) return true;
        }
        return false;
    }

    void FindPlayer()
    {
        // Takes the first Player-tagged object; if it has no CharacterController,
        // SyncPlayerPosition does nothing.
        GameObject p = GameObject.FindGameObjectWithTag("Player");
        if (p)
        {
            playerTransform = p.transform;
            playerController = p.GetComponent<CharacterController>();
            playerCamera = p.GetComponentInChildren<Camera>();
            if (playerCamera == null) playerCamera = Camera.main;
        }
    }

    void Log(string msg)
    {
        if (showDebugLogs) Debug.Log("[Drawer] " + msg);
    }

    void OnDrawGizmos()
    {
        if (slidingPart == null) return;
        // Editor-only guide: a green line and a sphere at slideDistance along slideDirection,
        // rotated into world space by this object's transform.
        Vector3 p = (slidingPart.parent != null) ? slidingPart.parent.TransformPoint(transform.localPosition) : transform.position;
        Vector3 t = p + transform.TransformDirection(slideDirection.normalized) * slideDistance;
        Gizmos.color = Color.green;
        Gizmos.DrawLine(p, t);
        Gizmos.DrawWireSphere(t, 0.1f);
    }
}
