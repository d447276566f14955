/*
 * Runs an upgrade shop: a key toggles a panel that stops the player controller from moving and
 * frees the cursor, and item buttons spend points to level an item up and scale one FPSController
 * stat. Start seeds the currency, sets each item's first cost and wires each item's button to
 * PurchaseItem with that item's list index, so it must run before any purchase. A purchase must
 * pass a max-level check and then a funds check; it then deducts the cost, raises the level,
 * applies the upgrade, reprices the item and refreshes its texts. Each checked outcome, success or
 * failure, shows a notification that hides itself after notificationDuration seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopSystem : MonoBehaviour
{
    [Header("Shop Settings")]
    public KeyCode shopToggleKey = KeyCode.P;
    public float notificationDuration = 2f;
    public int startingCurrency = 100;

    [Header("UI References")]
    public GameObject shopPanel;
    public TextMeshProUGUI currencyText;
    public TextMeshProUGUI notificationText;
    
    [Header("Upgrade Items")]
    public List<ShopItem> shopItems = new List<ShopItem>();
    
    [Header("Audio")]
    public AudioSource openShopSound;
    public AudioSource purchaseSuccessSound;
    public AudioSource purchaseFailSound;
    
    private FPSController playerController;
    private int currency;
    private bool isShopOpen = false;
    /// <summary>
    /// Handle of the pending hide coroutine, kept so a newer notification can cancel the older
    /// timer instead of being hidden early.
    /// </summary>
    private Coroutine hideNotificationCoroutine;

    private void Start()
    {
        // Initialiser l'interface
        if (shopPanel != null)
            shopPanel.SetActive(false);
        
        // Obtenir le contrôleur du joueur
        playerController = FindFirstObjectByType<FPSController>();
        if (playerController == null)
        {
            Debug.LogError("ShopSystem: Aucun FPSController trouvé dans la scène!");
        }
        
        // Initialiser les fonds
        currency = startingCurrency;
        UpdateCurrencyUI();
        
        // Initialiser les items du shop
        foreach (ShopItem item in shopItems)
        {
            item.Initialize();
            
            if (item.itemButton != null)
            {
                // The position is copied into a local so each button's listener calls PurchaseItem
                // for its own item.
                int index = shopItems.IndexOf(item);
                item.itemButton.onClick.AddListener(() => PurchaseItem(index));
            }
        }
    }

    private void Update()
    {
        // Ouvrir/fermer le shop avec la touche P
        if (Input.GetKeyDown(shopToggleKey))
        {
            ToggleShop();
        }
    }

    public void ToggleShop()
    {
        // The flag alone decides open or closed, so every caller, the key in Update or any UI
        // hook, flips the same state.
        isShopOpen = !isShopOpen;
        
        if (shopPanel != null)
            shopPanel.SetActive(isShopOpen);
        
        if (isShopOpen)
        {
            if (openShopSound != null)
                openShopSound.Play();
            
            if (playerController != null)
                playerController.canMove = false;
            
            // Libérer curseur
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            // Réactiver les contrôles du joueur
            if (playerController != null)
                playerController.canMove = true;
            
            // Verrouiller curseur
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    public void PurchaseItem(int itemIndex)
    {
        // An out-of-range index returns with no notification or sound.
        if (itemIndex < 0 || itemIndex >= shopItems.Count)
            return;
        
        ShopItem item = shopItems[itemIndex];
        
        // Vérifier si on a atteint le niveau max
        if (item.currentLevel >= item.maxLevel)
        {
            ShowNotification("Niveau maximum atteint!");
            if (purchaseFailSound != null)
                purchaseFailSound.Play();
            return;
        }
        
        // Vérifier si on a assez de fonds
        if (currency < item.currentCost)
        {
            ShowNotification("Fonds insuffisants!");
            if (purchaseFailSound != null)
                purchaseFailSound.Play();
            return;
        }
        
        // Effectuer l'achat
        currency -= item.currentCost;
        // The level rises before the upgrade and cost update, so CalculateNextCost prices the next
        // level.
        item.currentLevel++;
        
        // Mettre à jour l'UI
        UpdateCurrencyUI();
        
        // Appliquer l'amélioration
        ApplyUpgrade(item);
        
        // Calculer le prochain coût
        item.CalculateNextCost();
        
        // Mettre à jour l'UI de l'item
        item.UpdateUI();
        
        // Jouer un son de succès
        if (purchaseSuccessSound != null)
            purchaseSuccessSound.Play();
        
        ShowNotification($"{item.itemName} amélioré au niveau {item.currentLevel}!");
    }
    
    /// <summary>
    /// Each level scales a stat by its current value, so gains compound: with upgradeAmount 0.2, a
    /// walkSpeed of 5 becomes 6, then 7.2, and after five levels about 12.4.
    /// </summary>
    private void ApplyUpgrade(ShopItem item)
    {
        if (playerController == null)
            return;
            
        switch (item.upgradeType)
        {
            case UpgradeType.Speed:
                playerController.walkSpeed += playerController.walkSpeed * item.upgradeAmount;
                playerController.runSpeed += playerController.runSpeed * item.upgradeAmount;
                Debug.Log($"Vitesse améliorée: Marche = {playerController.walkSpeed}, Course = {playerController.runSpeed}");
                break;
                
            case UpgradeType.Jump:
                playerController.jumpForce += playerController.jumpForce * item.upgradeAmount;
                Debug.Log($"Saut amélioré: Force = {playerController.jumpForce}");
                break;
                
            case UpgradeType.Gravity:
                // Gravity is reduced by the same fraction, multiplying it by 0.8 per level at 0.2,
                // so its magnitude shrinks whatever its sign.
                playerController.gravity -= playerController.gravity * item.upgradeAmount;
                Debug.Log($"Gravité améliorée: Gravité = {playerController.gravity}");
                break;
                
            case UpgradeType.WallRunDuration:
                playerController.wallRunDuration += playerController.wallRunDuration * item.upgradeAmount;
                Debug.Log($"Durée de Wall Run améliorée: Durée = {playerController.wallRunDuration}");
                break;
                
            case UpgradeType.Health:
                // Health purchases still raise the level and cost but change no player stat.
                Debug.Log("Système de santé non implémenté");
                break;
        }
    }
    
    /// <summary>
    /// The amount is added as given with no bounds check, then the label is redrawn.
    /// </summary>
    public void AddCurrency(int amount)
    {
        currency += amount;
        UpdateCurrencyUI();
    }
    
    private void UpdateCurrencyUI()
    {
        if (currencyText != null)
            currencyText.text = $"Points: {currency}";
    }
    
    /// <summary>
    /// Without a notification text assigned, messages are dropped silently.
    /// </summary>
    private void ShowNotification(string message)
    {
        if (notificationText != null)
        {
            notificationText.text = message;
            notificationText.gameObject.SetActive(true);
            // A new message restarts the hide coroutine, which turns the text off
            // notificationDuration seconds later.
            if (hideNotificationCoroutine != null)
                StopCoroutine(hideNotificationCoroutine);
            hideNotificationCoroutine = StartCoroutine(HideNotificationAfterDelay());
        }
    }
    
    private System.Collections.IEnumerator HideNotificationAfterDelay()
    {
        // Uses scaled time, so the hide delay pauses while Time.timeScale is zero.
        yield return new WaitForSeconds(notificationDuration);
        if (notificationText != null)
            notificationText.gameObject.SetActive(false);
    }
    
    // Énumération des types d'améliorations disponibles
    public enum UpgradeType
    {
        Speed,
        Jump,
        Gravity,
        WallRunDuration,
        Health
    }
    
    // Classe pour stocker les informations sur les items du shop
    [System.Serializable]
    public class ShopItem
    {
        public string itemName = "Item";
        public string itemDescription = "Description";
        public UpgradeType upgradeType;
        public int baseCost = 50;
        public int costMultiplier = 2;
        /// <summary>
        /// A fraction of the stat's current value added per level, 0.2 meaning 20 percent.
        /// </summary>
        public float upgradeAmount = 0.2f; // Pourcentage d'amélioration
        public int maxLevel = 5;
        public Sprite itemIcon;
        public Button itemButton;
        public TextMeshProUGUI levelText;
        public TextMeshProUGUI costText;
        
        /// <summary>
        /// Set only by code: starts at 0 and is raised by PurchaseItem up to maxLevel.
        /// </summary>
        [HideInInspector]
        public int currentLevel = 0;
        [HideInInspector]
        public int currentCost;
        
        public void Initialize()
        {
            // The first purchase costs baseCost regardless of costMultiplier.
            currentCost = baseCost;
            UpdateUI();
        }
        
        public void UpdateUI()
        {
            if (levelText != null)
                levelText.text = $"Niveau: {currentLevel}/{maxLevel}";
                
            // Once the level reaches maxLevel the cost field shows MAX instead of a price.
            if (costText != null)
                costText.text = currentLevel < maxLevel ? $"{currentCost}" : "MAX";
        }
        
        public void CalculateNextCost()
        {
            // Prices level n+1 from the current level n: with baseCost 50 and costMultiplier 2,
            // costs run 50, 100, 200, 400, 800, so all five levels total 1550 points against the
            // default 100 start. Mathf.Pow returns a float that is truncated to int before
            // multiplying.
            currentCost = baseCost * (int)Mathf.Pow(costMultiplier, currentLevel);
        }
    }
}
