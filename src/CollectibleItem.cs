/*
 * A pickup that spins and bobs in place until a Player-tagged collider with an FPSController in
 * its parents touches its trigger. On pickup it plays its sound and particles and hides its
 * visuals. It then starts a coroutine on the player that changes one movement value by
 * effectIntensity, reports the effect to a CollectibleManager if the scene has one, and destroys
 * itself after a short delay. The collected flag stops both the animation and any further pickup.
 * Temporary effects save the player's value before changing it and write it back after
 * effectDuration.
 */
using UnityEngine;

public class CollectibleItem : MonoBehaviour
{
    [Header("Collectible Settings")]
    public string itemName = "Item";
    public float effectDuration = 10f;
    public float effectIntensity = 1.5f;
    public CollectibleType itemType;
    
    public bool isTemporary = true;
    public ParticleSystem collectEffect;
    public AudioSource collectSound;
    
    [Header("Visual Effects")]
    public bool rotateObject = true;
    public float rotationSpeed = 90f;
    public bool bobUpAndDown = true;
    public float bobHeight = 0.5f;
    public float bobSpeed = 1f;
    
    [Header("Glow Effect")]
    public bool useGlowEffect = true;
    public Color glowColor = Color.yellow;
    public float glowIntensity = 0.5f;
    
    public GameObject itemModel;
    
    /// <summary>
    /// Base of the bob motion, captured once in Start; while bobbing, Update overwrites the
    /// position every frame, so a move made from elsewhere does not last.
    /// </summary>
    private Vector3 startPosition;
    private float bobTimer = 0f;
    /// <summary>
    /// Gathered in Start from this object and its children; used both for the glow and to hide the
    /// item when no itemModel is set.
    /// </summary>
    private Renderer[] renderers;
    private bool collected = false;
    private FPSController playerController;

    public enum CollectibleType
    {
        SpeedBoost,
        JumpBoost,
        SpeedDebuff,
        GravityDebuff,
        HealthBoost,
        DoubleJump
    }

    void Start()
    {
        startPosition = transform.position;
        renderers = GetComponentsInChildren<Renderer>();
        
        if (useGlowEffect)
        {
            ApplyGlowEffect();
        }
    }

    void Update()
    {
        if (collected) return;
        
        // Animations de mouvement
        if (rotateObject && itemModel != null)
        {
            // Only the model turns, so the root transform that the bobbing moves keeps its
            // orientation.
            itemModel.transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
        }
        
        if (bobUpAndDown)
        {
            bobTimer += Time.deltaTime * bobSpeed;
            Vector3 newPosition = startPosition;
            // The sine keeps the offset within ±bobHeight; with bobSpeed 1 one full up-and-down
            // cycle takes about 6.28 seconds, and with bobHeight 0.5 the item ranges from 0.5
            // above to 0.5 below its start.
            newPosition.y += Mathf.Sin(bobTimer) * bobHeight;
            transform.position = newPosition;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The object stays alive for the destroy delay, so this check stops a second contact from
        // collecting it again.
        if (collected) return;
        
        if (other.CompareTag("Player"))
        {
            // Searching the parents lets the tagged collider sit on a child of the player object.
            playerController = other.GetComponentInParent<FPSController>();
            if (playerController != null)
            {
                CollectItem(playerController);
            }
        }
    }

    void CollectItem(FPSController player)
    {
        // Set before anything else so Update stops the animation and OnTriggerEnter ignores
        // further contacts during the destroy delay.
        collected = true;
        
        // Jouer le son
        if (collectSound != null)
        {
            collectSound.Play();
        }
        
        // Effet visuel de collecte
        if (collectEffect != null)
        {
            // Detaching the particle system keeps it from being destroyed along with this object;
            // it removes itself once its main duration has elapsed.
            collectEffect.transform.parent = null;
            collectEffect.Play();
            Destroy(collectEffect.gameObject, collectEffect.main.duration);
        }
        
        // Désactiver le modèle
        if (itemModel != null)
        {
            itemModel.SetActive(false);
        }
        else
        {
            // Without a model, every renderer found in Start is switched off instead, so the
            // object is invisible but still exists until destroyed.
            foreach (Renderer r in renderers)
            {
                r.enabled = false;
            }
        }
        
        // Appliquer l'effet selon le type
        ApplyEffect(player);
        
        // Détruire l'objet après un court délai pour laisser le son se jouer
        float destroyDelay = collectSound != null ? collectSound.clip.length : 0.5f;
        // A 1.2 s clip keeps the object for 1.2 s; with no collectSound it goes after 0.5 s.
        Destroy(gameObject, destroyDelay);
    }

    void ApplyEffect(FPSController player)
    {
        // The effects run on the player, who outlives this item, so a temporary one is undone.
        switch (itemType)
        {
            case CollectibleType.SpeedBoost:
                player.StartCoroutine(ApplySpeedBoost(player));
                break;
                
            case CollectibleType.JumpBoost:
                player.StartCoroutine(ApplyJumpBoost(player));
                break;
                
            case CollectibleType.SpeedDebuff:
                player.StartCoroutine(ApplySpeedDebuff(player));
                break;
                
            case CollectibleType.GravityDebuff:
                player.StartCoroutine(ApplyGravityDebuff(player));
                break;
                
            case CollectibleType.HealthBoost:
                Debug.Log("Health Boost collecté - système de santé non implémenté");
                break;
                
            case CollectibleType.DoubleJump:
                Debug.Log("Double Jump collecté - fonctionnalité non implémentée");
                break;
        }
    }

    System.Collections.IEnumerator ApplySpeedBoost(FPSController player)
    {
        // The originals are read before the change, and the restore writes back exactly these
        // values; walkSpeed 5 with intensity 1.5 becomes 7.5 and returns to 5 after
        // effectDuration.
        float originalWalkSpeed = player.walkSpeed;
        float originalRunSpeed = player.runSpeed;
        
        // Appliquer l'effet
        player.walkSpeed *= effectIntensity;
        player.runSpeed *= effectIntensity;
        
        Debug.Log($"Speed Boost appliqué: {originalWalkSpeed} -> {player.walkSpeed}, {originalRunSpeed} -> {player.runSpeed} pour {effectDuration} secondes.");
        
        // Informer le gestionnaire d'effets
        CollectibleManager collectibleManager = FindFirstObjectByType<CollectibleManager>();
        // The manager is looked up at each pickup and is optional; without one the effect still
        // applies, but nothing is shown on screen.
        if (collectibleManager != null)
        {
            collectibleManager.AddEffect("Vitesse +", effectDuration, CollectibleType.SpeedBoost);
        }
        
        if (isTemporary)
        {
            // Attendre la durée de l'effet
            yield return new WaitForSeconds(effectDuration);
            
            // Restaurer les valeurs originales
            player.walkSpeed = originalWalkSpeed;
            player.runSpeed = originalRunSpeed;
            
            Debug.Log("Speed Boost terminé.");
        }
        else
        {
            // A non-temporary effect ends the coroutine after one frame and leaves the changed
            // values in place.
            yield return null;
        }
    }
    
    System.Collections.IEnumerator ApplyJumpBoost(FPSController player)
    {
        float originalJumpForce = player.jumpForce;
        
        // jumpForce 8 with intensity 1.5 becomes 12 until the restore.
        player.jumpForce *= effectIntensity;
        
        Debug.Log($"Jump Boost appliqué: {originalJumpForce} -> {player.jumpForce} pour {effectDuration} secondes.");
        
        // Informer le gestionnaire d'effets
        CollectibleManager collectibleManager = FindFirstObjectByType<CollectibleManager>();
        if (collectibleManager != null)
        {
            collectibleManager.AddEffect("Saut +", effectDuration, CollectibleType.JumpBoost);
        }
        
        if (isTemporary)
        {
            yield return new WaitForSeconds(effectDuration);
            
            player.jumpForce = originalJumpForce;
            
            Debug.Log("Jump Boost terminé.");
        }
        else
        {
            yield return null;
        }
    }
    
    System.Collections.IEnumerator ApplySpeedDebuff(FPSController player)
    {
        float originalWalkSpeed = player.walkSpeed;
        float originalRunSpeed = player.runSpeed;
        
        // Divides rather than multiplies, so an intensity above 1 slows the player: walkSpeed 6 /
        // 1.5 = 4.
        player.walkSpeed /= effectIntensity;
        player.runSpeed /= effectIntensity;
        
        Debug.Log($"Speed Debuff appliqué: {originalWalkSpeed} -> {player.walkSpeed}, {originalRunSpeed} -> {player.runSpeed} pour {effectDuration} secondes.");
        
        // Informer le gestionnaire d'effets
        CollectibleManager collectibleManager = FindFirstObjectByType<CollectibleManager>();
        if (collectibleManager != null)
        {
            collectibleManager.AddEffect("Vitesse -", effectDuration, CollectibleType.SpeedDebuff);
        }
        
        if (isTemporary)
        {
            yield return new WaitForSeconds(effectDuration);
            
            player.walkSpeed = originalWalkSpeed;
            player.runSpeed = originalRunSpeed;
            
            Debug.Log("Speed Debuff terminé.");
        }
        else
        {
            yield return null;
        }
    }
    
    System.Collections.IEnumerator ApplyGravityDebuff(FPSController player)
    {
        float originalGravity = player.gravity;
        
        // Multiplies the player's gravity value by effectIntensity; 20 × 1.5 = 30, restored after
        // effectDuration when the effect is temporary.
        player.gravity *= effectIntensity;
        
        Debug.Log($"Gravity Debuff appliqué: {originalGravity} -> {player.gravity} pour {effectDuration} secondes.");
        
        // Informer le gestionnaire d'effets
        CollectibleManager collectibleManager = FindFirstObjectByType<CollectibleManager>();
        if (collectibleManager != null)
        {
            collectibleManager.AddEffect("Gravité +", effectDuration, CollectibleType.GravityDebuff);
        }
        
        if (isTemporary)
        {
            yield return new WaitForSeconds(effectDuration);
            
            player.gravity = originalGravity;
            
            Debug.Log("Gravity Debuff terminé.");
        }
        else
        {
            yield return null;
        }
    }

    void ApplyGlowEffect()
    {
        // Called only from Start; r.material gives each renderer its own material instance, so the
        // tint changes this pickup alone.
        foreach (Renderer r in renderers)
        {
            if (r.material.HasProperty("_EmissionColor"))
            {
                // The emission keyword must be on for the colour to show; yellow scaled by a
                // glowIntensity of 0.5 gives half-brightness yellow.
                r.material.EnableKeyword("_EMISSION");
                r.material.SetColor("_EmissionColor", glowColor * glowIntensity);
            }
        }
    }
}
