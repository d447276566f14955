/*
 * A target that removes itself when shot or when its lifetime runs out, telling the first
 * TargetManager found in the scene either way. Start records the spawn time and tints the
 * renderer's material; Update compares the age to lifetime each frame; Hit plays optional effects,
 * reports pointValue and the position, then destroys the object.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    [Header("Target Settings")]
    public float lifetime = 2.5f;
    public int pointValue = 10;
    public bool shrinkOnSpawn = true;
    public float shrinkTime = 0.2f;
    public Color targetColor = new Color(1f, 0.5f, 0f, 1f);
    
    [Header("Visual Effects")]
    public ParticleSystem hitEffect;
    public AudioSource hitSound;
    
    private TargetManager targetManager;
    private Vector3 originalScale;
    private float spawnTime;
    private Renderer targetRenderer;

    private void Start()
    {
        targetManager = FindFirstObjectByType<TargetManager>();
        originalScale = transform.localScale;
        spawnTime = Time.time;
        
        // Appliquer la couleur cible
        targetRenderer = GetComponent<Renderer>();
        if (targetRenderer != null)
        {
            targetRenderer.material.color = targetColor;
        }
    }

    private void Update()
    {
        // Une cible qui n'est pas touchée disparaît au bout de sa durée de vie
        if (Time.time - spawnTime >= lifetime)
        {
            if (targetManager != null)
            {
                targetManager.TargetExpired(transform.position);
            }
            Destroy(gameObject);
        }
    }
    
    public void Hit()
    {
        // Vérifier si l'objet est toujours valide
        if (this == null || gameObject == null)
            return;
            
        // Effets visuels et sonores
        if (hitEffect != null)
        {
            // The effect is its own instance, so it keeps playing after the target is gone and is
            // destroyed once its main duration ends.
            ParticleSystem effect = Instantiate(hitEffect, transform.position, Quaternion.identity);
            effect.Play();
            Destroy(effect.gameObject, effect.main.duration);
        }
        
        if (hitSound != null)
        {
            hitSound.Play();
        }
        
        // Informer le gestionnaire de cibles
        if (targetManager != null)
        {
            // The manager matches this position exactly against its grid cells to free the one the
            // target held.
            targetManager.TargetHit(pointValue, transform.position);
        }
        
        // Détruire la cible
        Destroy(gameObject);
    }
}
