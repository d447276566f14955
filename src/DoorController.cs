using UnityEngine;
using TMPro;

/// <summary>
/// Swings open once the hit count reaches targetKillsRequired, and stays open until ResetDoor.
/// </summary>
public class DoorController : MonoBehaviour
{
    [Header("Door Settings")]
    public int targetKillsRequired = 5; // Nombre de cibles à toucher pour ouvrir la porte
    public float rotationSpeed = 90f; // Vitesse de rotation en degrés par seconde
    public float maxRotationAngle = 90f; // Angle maximum d'ouverture de la porte
    public Vector3 rotationAxis = Vector3.up; // Axe de rotation (par défaut: Y)
    public bool openLeftSide = true; // true pour gauche, false pour droite

    public AudioSource doorSound;
    [Header("Visual Feedback")]
    public bool useSound = true;
    public bool useParticles = false;
    public ParticleSystem doorParticles;

    [Header("Debug")]
    public bool showDebugInfo = true;

    // Références internes
    private TargetManager targetManager;
    private int previousTargetsHit = 0;
    private bool doorOpened = false;
    private Quaternion initialRotation;
    private Quaternion targetRotation;
    private float currentRotation = 0f;

    void Start()
    {
        // Récupérer la référence au TargetManager
        targetManager = Object.FindFirstObjectByType<TargetManager>();
        if (targetManager == null)
        {
            Debug.LogError("DoorController: Aucun TargetManager trouvé dans la scène!");
        }

        // Calculer les rotations initiale et cible
        initialRotation = transform.rotation;
        float directionMultiplier = openLeftSide ? 1f : -1f;
        // Open rotation is relative to the starting pose, with the sign choosing the swing
        // direction.
        targetRotation = initialRotation * Quaternion.Euler(rotationAxis * maxRotationAngle * directionMultiplier);
    }

    void Update()
    {
        // Si la porte est déjà ouverte, on anime l'ouverture
        if (doorOpened)
        {
            if (currentRotation < maxRotationAngle)
            {
                currentRotation += rotationSpeed * Time.deltaTime;
                currentRotation = Mathf.Min(currentRotation, maxRotationAngle);

                // Slerp fraction runs from 0 to 1 as currentRotation is clamped to
                // maxRotationAngle, so the door stops exactly at the target.
                transform.rotation = Quaternion.Slerp(initialRotation, targetRotation, currentRotation / maxRotationAngle);
            }
            return;
        }

        // Vérifier si l'objectif est atteint
        if (targetManager != null)
        {
            TextMeshProUGUI targetHitUI = targetManager.targetsHitText;
            if (targetHitUI != null)
            {
                // The count is read from the UI text by taking what follows the first colon, so
                // the text must look like "label: number"; any other format never opens the door.
                string[] parts = targetHitUI.text.Split(':');
                if (parts.Length > 1 && int.TryParse(parts[1].Trim(), out int currentHits))
                {
                    if (showDebugInfo && currentHits != previousTargetsHit)
                    {
                        Debug.Log($"DoorController: Cibles touchées: {currentHits}/{targetKillsRequired}");
                        previousTargetsHit = currentHits;
                    }

                    if (currentHits >= targetKillsRequired)
                    {
                        OpenDoor();
                    }
                }
            }
        }
    }

    void OpenDoor()
    {
        if (!doorOpened)
        {
            doorOpened = true;
            
            if (showDebugInfo)
            {
                Debug.Log("DoorController: Ouverture de la porte!");
            }
            
            // Jouer le son si activé
            if (useSound && doorSound != null)
            {
                doorSound.Play();
            }
            
            // Activer les particules si activées
            if (useParticles && doorParticles != null)
            {
                doorParticles.Play();
            }
        }
    }

    // Méthode publique pour réinitialiser la porte si nécessaire
    public void ResetDoor()
    {
        doorOpened = false;
        currentRotation = 0f;
        transform.rotation = initialRotation;
    }
}
