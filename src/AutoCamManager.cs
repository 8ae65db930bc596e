using System.Collections;
using UnityEngine;

public class AutoCamManager : MonoBehaviour
{
    [Header("ČASOVÁNÍ")]
    public float introDuration = 1.5f;

    [Header("PLYNULOST (SmoothDamp)")]
    public float smoothTime = 0.5f;
    public float maxSpeed = 20f;

    [Header("POZICE VŮČI KLECI")]
    public Vector3 offsetFromCage = new Vector3(0f, 1f, -6f);

    [Header("PROPOJENÍ")]
    public Transform cageObject;
    public CameraMovement gameplayScript;

    private Vector3 currentVelocity;
    private bool isActive = false;

    void Start()
    {
        // Vypneme klasickou herní kameru, aby nám nedávala rozkazy
        if (gameplayScript != null) gameplayScript.enabled = false;

        // Spustíme odpočet
        StartCoroutine(IntroSequence());
    }

    IEnumerator IntroSequence()
    {
        // Čekáme než dobíhá klec
        yield return new WaitForSeconds(introDuration);

        Debug.Log("<color=yellow>[AutoCam] Čas vypršel. Odpojuji VŠECHNO.</color>");

        // 1. Vypneme a zničíme ANIMATOR (ten starý střih)
        Animator anim = GetComponent<Animator>();
        if (anim != null) 
        {
            anim.enabled = false;
            Destroy(anim); // Smažeme ho úplně
        }

        // 2. Vypneme a zničíme TIMELINE (pokud tam nějaké je)
        UnityEngine.Playables.PlayableDirector timeline = GetComponent<UnityEngine.Playables.PlayableDirector>();
        if (timeline != null) 
        {
            timeline.enabled = false;
            Destroy(timeline);
        }
        
        // 3. Absolutně odstraníme všechny možné PŘIPOUTÁNÍ (PositionConstraint / ParentConstraint)
        UnityEngine.Animations.ParentConstraint parentConstraint = GetComponent<UnityEngine.Animations.ParentConstraint>();
        if (parentConstraint != null)
        {
            parentConstraint.enabled = false;
            Destroy(parentConstraint);
            Debug.Log("Zničen Parent Constraint");
        }
        
        UnityEngine.Animations.PositionConstraint posConstraint = GetComponent<UnityEngine.Animations.PositionConstraint>();
        if (posConstraint != null)
        {
            posConstraint.enabled = false;
            Destroy(posConstraint);
            Debug.Log("Zničen Position Constraint");
        }
        
        // 4. A odpojíme od rodiče (oddělíme od Pivotu)
        transform.SetParent(null);

        isActive = true; // Zapne se jízda
    }

    void LateUpdate()
    {
        if (!isActive || cageObject == null) return;

        // Cíl: Klec + Offset
        Vector3 targetPos = cageObject.position + offsetFromCage;

        // SmoothDamp pro hladký dojezd
        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref currentVelocity, smoothTime, maxSpeed);

        // Mírný náklon k zemi (pohled na ptáčka)
        Vector3 direction = cageObject.position - transform.position;
        if (direction != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 5f);
        }
    }

    // Funkce pro CageBreakerSensor
    public void ActivateGameplay()
    {
        isActive = false; // Zastavíme automatiku
        this.enabled = false; // Vypneme tento skript

        // Zapneme tvůj hlavní herní skript
        if (gameplayScript != null) gameplayScript.enabled = true;
    }

    private void OnDrawGizmos()
    {
        if (cageObject == null) return;
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(cageObject.position + offsetFromCage, 0.5f);
    }
}
