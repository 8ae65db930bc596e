/*
 * Tracks the player's health. On each hit while no torch is held, it flashes the damage overlay
 * and detaches one random twig, turning it into a falling physics object that is removed ten
 * seconds later. Health at or below zero calls Die.
 */
using UnityEngine;
using System.Collections.Generic;

public class TwigPlayer : MonoBehaviour
{
    [Header("Settings")]
    public float maxHealth = 100f;

    [Header("Body Parts")]
    // Vlož sem Transformy/GameObjecty: Ruka, Noha, Hlava, atd.
    public List<GameObject> twigs;

    private float currentHealth;

    // Reference na UI vrstvu
    public DamageFeedback uiFeedback;

    [HideInInspector]
    public bool isHoldingTorch;

    void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(float amount)
    {
        if (isHoldingTorch)
        {
            // S pochodní je hráč imunní
            return;
        }

        // 1. Ztráta zdraví
        currentHealth -= amount;

        // Flash screen (Červené probliknutí)
        if (uiFeedback != null)
        {
            uiFeedback.Flash();
        }
        
        // A twig drops on every hit regardless of amount, so limb loss counts hits. With 100
        // health and 25 per hit, the fourth hit drops a fourth twig and reaches zero.
        DropRandomTwig();

        // Pokud dojde zdraví, hráč umírá
        if (currentHealth <= 0)
        {
            // Health is not clamped, so every later hit at or below zero calls Die again.
            Die();
        }
    }

    void DropRandomTwig()
    {
        // Each hit removes one entry, so the list shrinks; once it is empty, hits still cost
        // health but drop nothing.
        if (twigs.Count == 0) return;

        // Vyber náhodnou část těla
        int index = Random.Range(0, twigs.Count);
        GameObject partToDrop = twigs[index];

        // Odstraníme ji ze seznamu, ať ji nemůžeme rozbít znovu
        twigs.RemoveAt(index);

        // Uvolníme objekt (aby upadl na zem)
        partToDrop.transform.parent = null;

        // Přidáme fyziku, pokud ji nemá
        if (partToDrop.GetComponent<Rigidbody>() == null)
            partToDrop.AddComponent<Rigidbody>();

        // The Rigidbody added above makes the freed twig fall, and a BoxCollider is added only
        // when none exists so it has something to land with.
        if (partToDrop.GetComponent<Collider>() == null)
            partToDrop.AddComponent<BoxCollider>();

        Destroy(partToDrop, 10f); // Zmizí po 10s
    }

    void Die()
    {
        Debug.Log("Hráč se rozpadl na prach.");
    }
}
