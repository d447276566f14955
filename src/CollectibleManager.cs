/*
 * Keeps a name-to-seconds table of the active effects that collectibles report, counts each one
 * down every frame, and drops it with a sound when it reaches zero. Adding or removing an entry
 * rewrites the text list and shows or hides the panel. Each addition also shows the icon for its
 * type for displayTime seconds. The countdown only drives the display; the player's values are
 * restored by the item's own coroutine.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public class CollectibleManager : MonoBehaviour
{
    [Header("UI Settings")]
    public TextMeshProUGUI activeEffectsText;
    public Image effectIconImage;
    public float displayTime = 3f;
    public GameObject effectPanel;
    
    [Header("Audio")]
    public AudioSource effectStartSound;
    public AudioSource effectEndSound;
    
    [Header("Effect Icons")]
    public Sprite speedBoostIcon;
    public Sprite jumpBoostIcon;
    public Sprite speedDebuffIcon;
    public Sprite gravityDebuffIcon;
    public Sprite healthBoostIcon;
    public Sprite doubleJumpIcon;
    
    /// <summary>
    /// Keyed by display label, so two pickups with the same label share one entry.
    /// </summary>
    private Dictionary<string, float> activeEffects = new Dictionary<string, float>();
    /// <summary>
    /// Holds the running icon coroutine so that a new effect can cancel it before it hides the
    /// newer icon.
    /// </summary>
    private Coroutine displayCoroutine;
    
    // Initialisation
    void Start()
    {
        if (effectPanel != null)
        {
            effectPanel.SetActive(false);
        }
    }
    
    // Mise à jour des effets actifs
    void Update()
    {
        // Expired keys are collected first and removed after the loop; the loop walks a copy of
        // the keys because it writes to the dictionary while iterating.
        List<string> expiredEffects = new List<string>();
        
        // Mettre à jour la durée des effets
        foreach (string effectKey in new List<string>(activeEffects.Keys))
        {
            activeEffects[effectKey] -= Time.deltaTime;
            
            if (activeEffects[effectKey] <= 0)
            {
                expiredEffects.Add(effectKey);
            }
        }
        
        // Supprimer les effets expirés
        foreach (string effectName in expiredEffects)
        {
            RemoveEffect(effectName);
        }
    }
    
    // Ajouter un effet
    public void AddEffect(string effectName, float duration, CollectibleItem.CollectibleType type)
    {
        if (activeEffects.ContainsKey(effectName))
        {
            // A repeat pickup resets the time to the new duration rather than adding to it: 4 s
            // left plus a 10 s pickup gives 10 s, and no start sound plays.
            activeEffects[effectName] = duration; // Prolonger la durée
        }
        else
        {
            activeEffects.Add(effectName, duration);
            
            // Jouer le son d'effet
            if (effectStartSound != null)
            {
                effectStartSound.Play();
            }
        }
        
        // Afficher l'effet à l'écran
        if (displayCoroutine != null)
        {
            StopCoroutine(displayCoroutine);
        }
        // The previous icon display is stopped first, so its pending hide cannot cut short the
        // icon shown here.
        displayCoroutine = StartCoroutine(DisplayEffectUI(effectName, type));
        
        // Mettre à jour l'UI
        UpdateActiveEffectsUI();
    }
    
    // Supprimer un effet
    void RemoveEffect(string effectName)
    {
        if (activeEffects.ContainsKey(effectName))
        {
            activeEffects.Remove(effectName);
            
            // Jouer le son de fin d'effet
            if (effectEndSound != null)
            {
                effectEndSound.Play();
            }
            
            // Runs only when the name was actually present, so removing an unknown effect plays no
            // sound.
            UpdateActiveEffectsUI();
        }
    }
    
    // Mettre à jour l'affichage des effets actifs
    void UpdateActiveEffectsUI()
    {
        if (activeEffectsText == null) return;
        
        if (activeEffects.Count == 0)
        {
            activeEffectsText.text = "";
            if (effectPanel != null)
                effectPanel.SetActive(false);
            return;
        }
        
        // The remaining times are written only when an effect is added or removed, so they show
        // that moment rather than ticking down; F1 keeps one decimal, so 9.96 shows as 10.0s.
        string displayText = "Effets actifs:\n";
        foreach (var effect in activeEffects)
        {
            displayText += $"{effect.Key}: {effect.Value:F1}s\n";
        }
        
        activeEffectsText.text = displayText;
        
        if (effectPanel != null)
            effectPanel.SetActive(true);
    }
    
    // Afficher l'icône et l'effet pendant une courte durée
    System.Collections.IEnumerator DisplayEffectUI(string effectName, CollectibleItem.CollectibleType type)
    {
        // Afficher l'icône appropriée
        if (effectIconImage != null)
        {
            Sprite iconToShow = null;
            
            switch (type)
            {
                case CollectibleItem.CollectibleType.SpeedBoost:
                    iconToShow = speedBoostIcon;
                    break;
                case CollectibleItem.CollectibleType.JumpBoost:
                    iconToShow = jumpBoostIcon;
                    break;
                case CollectibleItem.CollectibleType.SpeedDebuff:
                    iconToShow = speedDebuffIcon;
                    break;
                case CollectibleItem.CollectibleType.GravityDebuff:
                    iconToShow = gravityDebuffIcon;
                    break;
                case CollectibleItem.CollectibleType.HealthBoost:
                    iconToShow = healthBoostIcon;
                    break;
                case CollectibleItem.CollectibleType.DoubleJump:
                    iconToShow = doubleJumpIcon;
                    break;
            }
            
            // A type with no assigned sprite hides the icon instead of leaving the previous one on
            // screen.
            if (iconToShow != null)
            {
                effectIconImage.sprite = iconToShow;
                effectIconImage.gameObject.SetActive(true);
            }
            else
            {
                effectIconImage.gameObject.SetActive(false);
            }
        }
        
        // Attendre pendant la durée d'affichage
        yield return new WaitForSeconds(displayTime);
        
        // Masquer l'icône
        if (effectIconImage != null)
        {
            effectIconImage.gameObject.SetActive(false);
        }
    }
}
