using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header("Camera Settings")]
    public float mouseSensitivity = 0.5f;
    public Transform playerCamera;

    [Header("Shooting Settings")]
    public float shootingRange = 100f;
    public float shootLineDuration = 0.05f;
    public Color hitColor = Color.green;
    public Color missColor = Color.red;
    public ParticleSystem muzzleFlash;
    public AudioSource shootSound;

    [Header("Visual Feedback")]
    public LineRenderer shootLine;

    private float xRotation = 0f;
    private float shootLineTimer = 0f;
    TargetManager targetManager;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        targetManager = FindFirstObjectByType<TargetManager>();

        if (shootLine != null)
        {
            shootLine.enabled = false;
        }
    }

    void Update()
    {
        // Camera controls

        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;



        xRotation -= mouseY;
        // Pitch is limited to straight up or straight down so the view cannot flip.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);
        playerCamera.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        // Yaw turns the whole body while pitch turns only the camera, so forward stays level.
        transform.Rotate(Vector3.up * mouseX);
       

        // Handle shooting
        if (Input.GetMouseButtonDown(0))
        {
            Shoot();
        }

        // Handle shoot line display
        if (shootLine != null && shootLine.enabled)
        {
            shootLineTimer -= Time.deltaTime;
            if (shootLineTimer <= 0)
            {
                shootLine.enabled = false;
            }
        }

        // Reset shooting direction with 'R' key
        if (Input.GetKeyDown(KeyCode.R))
        {
            ResetAim();
        }

        // Unlock cursor with 'Escape'
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The cursor is only unlocked here and is never locked again in this class.
            Cursor.lockState = CursorLockMode.None;
        }
    }

    void Shoot()
    {
        // Always call ShotFired if there's a TargetManager
        if (targetManager != null)
        {
            // Counted before the raycast, so misses count as shots.
            targetManager.ShotFired();
        }

        // Add muzzle flash
        if (muzzleFlash != null)
        {
            muzzleFlash.Play();
        }

        // Play shoot sound
        if (shootSound != null)
        {
            shootSound.Play();
        }

        RaycastHit hit;
        if (Physics.Raycast(playerCamera.position, playerCamera.forward, out hit, shootingRange))
        {
            // Show shoot line to hit point if available
            if (shootLine != null)
            {
                shootLine.enabled = true;
                shootLine.SetPosition(0, playerCamera.position);
                shootLine.SetPosition(1, hit.point);
                shootLineTimer = shootLineDuration;
            }

            // Check if we hit a target (safe version)
            Target target = hit.transform.GetComponent<Target>();
            if (target != null && target.gameObject != null)
            {
                // Hit a target
                target.Hit();

                // Visual feedback for target hit
                if (shootLine != null)
                {
                    shootLine.startColor = shootLine.endColor = hitColor;
                }
            }
            else
            {
                // Missed target but hit something else
                if (shootLine != null)
                {
                    shootLine.startColor = shootLine.endColor = missColor;
                }
            }
        }
        else
        {
            // Shoot line to max range when nothing is hit
            if (shootLine != null)
            {
                shootLine.enabled = true;
                shootLine.SetPosition(0, playerCamera.position);
                shootLine.SetPosition(1, playerCamera.position + playerCamera.forward * shootingRange);
                shootLine.startColor = shootLine.endColor = missColor;
                shootLineTimer = shootLineDuration;
            }
        }
    }

    void ResetAim()
    {
        // Reset camera rotation to default forward position
        xRotation = 0f;
        playerCamera.localRotation = Quaternion.identity;

        // Reset body rotation too
        transform.rotation = Quaternion.identity;
    }
}
