/*
 * When a trigger collider tagged with groundTag enters, the sensor plays the break clip at its
 * position and hands camera control back to gameplay through the main camera's AutoCamManager or
 * CageCamera. It then turns the parent's visible children into free physics debris and destroys
 * the parent.
 */
using UnityEngine;

public class CageBreakerSensor : MonoBehaviour
{
    public string groundTag = "Ground";
    public float explosionForce = 300f;
    public AudioClip breakSound;

    [Header("Nastavení Vrstvy")]
    public string debrisLayer = "HeldObject"; // Nebo jakákoliv jiná vrstva povolená ve Wind Zone

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(groundTag))
        {
            Debug.Log("<color=green>[CageSensor] Dopad! Rozbíjím klec.</color>");

            // 1. Zvuk
            if (breakSound != null)
                AudioSource.PlayClipAtPoint(breakSound, transform.position);

            // 2. Zapni AutoCam nebo CageCamera
            AutoCamManager auto = Camera.main.GetComponent<AutoCamManager>();
            // Both lookups run independently, so a camera carrying both scripts switches both to
            // gameplay.
            if (auto != null) auto.ActivateGameplay();
            CageCamera cageCam = Camera.main.GetComponent<CageCamera>();
            if (cageCam != null) cageCam.ActivateGameplayCam();

            // 3. Rozbij objekt
            ExplodeParent();
        }
    }

    void ExplodeParent()
    {
        Transform parent = transform.parent;
        if (parent == null) return;

        // Kontrola, jestli vrstva existuje
        int layerIndex = LayerMask.NameToLayer(debrisLayer);
        if (layerIndex == -1)
        {
            Debug.LogWarning($"<color=red>POZOR: Vrstva '{debrisLayer}' v Unity neexistuje! Zkontroluj Tags & Layers.</color>");
            layerIndex = 0; // Fallback na Default (nedoporučeno, ale zabrání pádu)
        }

        // Children are copied into an array first because SetParent(null) below removes them from
        // the parent, which would shift GetChild indices during the loop.
        Transform[] children = new Transform[parent.childCount];
        for (int i = 0; i < parent.childCount; i++) children[i] = parent.GetChild(i);

        foreach (Transform debris in children)
        {
            // The player is detached so it survives the parent's destruction, but it gets no layer
            // change or added physics.
            if (debris.CompareTag("Player"))
            {
                debris.SetParent(null);
                continue;
            }

            if (debris == this.transform) continue;
            // Children without a Renderer, and the sensor itself, stay attached and are destroyed
            // together with the parent.
            if (debris.GetComponent<Renderer>() == null) continue;

            // A) Odpojit
            debris.SetParent(null);

            // B) Nastavit vrstvu (PODLE NASTAVENÍ VENTURI)
            debris.gameObject.layer = layerIndex;

            // C) Přidat fyziku
            if (!debris.GetComponent<Collider>()) debris.gameObject.AddComponent<BoxCollider>();
            // The explosion push (radius 5 around the sensor) is applied only to a newly added
            // Rigidbody, so a child that already had one is detached without any push.
            if (!debris.GetComponent<Rigidbody>())
            {
                Rigidbody rb = debris.gameObject.AddComponent<Rigidbody>();
                rb.mass = 10f;
                rb.AddExplosionForce(explosionForce, transform.position, 5f);
            }
        }

        // This runs after the loop, so the detached debris and player are not destroyed with the
        // parent.
        Destroy(parent.gameObject);
    }
}
