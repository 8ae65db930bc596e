using UnityEngine;

public class CameraWallHider : MonoBehaviour
{
    [Header("---- NASTAVENÍ ----")]
    public Transform player;
    public LayerMask wallLayer; // Vrstva stěn

    string posName = "_CutoutPosition";
    string sizeName = "_CutoutSize";
    
    // Uchovává poslední stěnu, kterou jsi probil, abys ji mohl zapnout zpět
    private Material lastMaterial;

    void Update()
    {
        if (player == null) return;

        Vector3 dir = player.position - transform.position;
        float dist = dir.magnitude;

        // SPHERE CAST
        // Efekt bude tak "velký", jak velká hodnota je tady u proměnné realRadius
        float realRadius = 0.8f; 

        RaycastHit hit;
        
        // Tahle funkce promítne kouli namísto laseru
        if (Physics.SphereCast(transform.position, realRadius, dir, out hit, dist, wallLayer))
        {
            Renderer hitRend = hit.collider.GetComponent<Renderer>();

            if (hitRend != null)
            {
                // Pokud jsme narazili na novou stěnu, vypneme děru u té předcházející
                if (lastMaterial != null && lastMaterial != hitRend.material)
                {
                    lastMaterial.SetFloat(sizeName, 0f);
                }

                hitRend.material.SetVector(posName, player.position);
                hitRend.material.SetFloat(sizeName, 1f); // Aktivace efektu
                lastMaterial = hitRend.material; // Uložíme si ji pro vypnutí
            }
        }
        else
        {
            // Pokud koule nic nezasáhla, vypneme efekt na posledním materiálu
            if (lastMaterial != null)
            {
                lastMaterial.SetFloat(sizeName, 0f);
                lastMaterial = null;
            }
        }
    }
}
