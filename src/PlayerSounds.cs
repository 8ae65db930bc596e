using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    [Header("Nastavení Chůze")]
    [Tooltip("Čas v sekundách mezi jednotlivými kroky (Čím menší číslo, tím rychlejší dupání)")]
    public float stepInterval = 0.5f; 
    [Tooltip("Minimální rychlost, při které začnou hrát kroky. Pokud kroky hrají i při stání, ZVYŠ TOTO ČÍSLO.")]
    public float minWalkSpeed = 0.5f;

    [Header("Zvuky")]
    public AudioClip[] footstepSounds;    // Sem přetáhneš 1. a 2. zvuk kroku

    public AudioSource footstepSource;

    [Header("Debug (Jen pro čtení)")]
    [Tooltip("Zde vidíš aktuální rychlost hráče. Pokud stojíš, mělo by tu být 0 (nebo blízko 0).")]
    public float currentSpeed;
    
    private CharacterController cc;       // Odkaz na ovladač postavičky
    private Rigidbody rb;                 // Záložní zdroj rychlosti, pokud chybí CharacterController
    private float stepTimer;              // Vnitřní časovač pro hlídání mezi kroky

    void Start()
    {
        // Najít CharacterController nebo Rigidbody na stejném objektu
        cc = GetComponent<CharacterController>();
        rb = GetComponent<Rigidbody>();

        // Inicializace časovače
        stepTimer = 0f;
    }

    void Update()
    {
        // Zjistím, jak rychle se hráč hýbe vodorovně (ignoruju pád/skákání = velocity.y)
        Vector3 horizontalVelocity = Vector3.zero;
        if (cc != null)
        {
            horizontalVelocity = cc.velocity;
        }
        else if (rb != null)
        {
            horizontalVelocity = rb.linearVelocity;
        }
        horizontalVelocity.y = 0f;
        
        // Délka vektoru = skutečná rychlost v metrech za sekundu
        currentSpeed = horizontalVelocity.magnitude;

        // Pokud stojím na zemi A reálně se hýbu rychlostí nad mojí definovanou hranicí pro chození:
        if (IsPlayerGrounded() && currentSpeed > minWalkSpeed)
        {
            // Odpočítávám čas od posledního zahraného kroku
            stepTimer -= Time.deltaTime;

            // Až se časovač přežene do mínusu (= prošlo 0.5 sekundy), je čas dupnout
            if (stepTimer <= 0f)
            {
                PlayFootstep();

                // Spustím nový odpočet pro další krok
                stepTimer = stepInterval;
            }
        }
        else
        {
            // Hráč zastavil (nebo ve vzduchu) -> Zresetuju časovač
            // Tím zajistím, že až zas následuje pohyb, přehraje se krok okamžitě a ne až se
            // dopočítá starý uplynulý čas
            stepTimer = 0f;
        }
    }

    bool IsPlayerGrounded()
    {
        // S CharacterControllerem použiji jeho vestavěnou vlastnost isGrounded
        if (cc != null)
        {
            return cc.isGrounded;
        }

        // S Rigidbody paprskem dolů ověřím, zda je pod hráčem zem
        return rb == null || Physics.Raycast(transform.position, Vector3.down, 1.1f);
    }

    void PlayFootstep()
    {
        // Pokud nemám přiřazený zvuk nebo source, tak nedělám nic, abych nevyhodil chybu
        if (footstepSounds.Length == 0 || footstepSource == null) return;

        // Zvol vždy náhodně jeden zvuk ze všech přiřazených v poli footstepSounds.
        AudioClip step = footstepSounds[UnityEngine.Random.Range(0, footstepSounds.Length)];

        footstepSource.pitch = 1f;

        // PlayOneShot přehrává zvuk JEDNOU (nezacyklí zvuk).
        // Stlačí se OKAMŽITĚ a nepřeruší zvuk v případě, že by už právě něco hrálo
        footstepSource.PlayOneShot(step);
    }

}
