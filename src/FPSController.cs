/*
 * Drives a first-person character through a CharacterController. Each frame UpdatePlayerState
 * reads ground and side contacts and starts or ends wall runs. HandleInput turns jump and fire
 * presses into velocity changes or a raycast shot. ApplyMovement folds gravity, friction, slides,
 * slopes and steering into one velocity vector and moves the controller, after which the camera is
 * aimed, tilted and widened from that state. The velocity, momentumFactor and wall-run fields are
 * shared by these steps, so their order in Update matters, and other scripts can push the player
 * with AddForce or replace velocity with SetVelocity.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(CharacterController))]
public class FPSController : MonoBehaviour
{
    [Header("Paramètres de Base")]
    public bool canMove = true; // Contrôle si le joueur peut se déplacer
    public float walkSpeed = 6f;
    /// <summary>
    /// Used while Left Shift is held, and also as the reference speed for the ground-jump momentum
    /// bonus and the FOV ramp, which reaches maxFOV at twice this value.
    /// </summary>
    public float runSpeed = 12f;
    public float jumpForce = 7f;

    [Header("Paramètres de Physique")]
    public float gravity = 20f;
    public float maxFallSpeed = 20f;
    /// <summary>
    /// Scales the steering lerp rate while airborne; 0.5 halves the rate of 10 per second used on
    /// the ground.
    /// </summary>
    public float airControlFactor = 0.5f;
    public float groundFriction = 6f;
    public float airFriction = 0.5f;
    public float wallFriction = 2f;
    /// <summary>
    /// Fraction of the current speed kept when a wall run starts and velocity is turned along the
    /// wall, so 10 m/s becomes 9 m/s.
    /// </summary>
    public float momentumRetention = 0.9f;

    [Header("Paramètres de Parkour")]
    public float slideMomentumBoost = 2.5f;
    public float slideSpeedThreshold = 3f;
    public float slideFriction = 0.1f;
    public bool autoSlideOnLanding = true;
    public float steepSlopeSpeedBoost = 1.5f;
    /// <summary>
    /// Angle in degrees between the ground normal and world up beyond which the slope pushes the
    /// player downhill and multiplies the target speed by steepSlopeSpeedBoost.
    /// </summary>
    public float steepSlopeThreshold = 25f;
    public float wallRunVerticalLimit = 3f;
    /// <summary>
    /// Seconds a wall run may last; reaching it ends the run and blocks new runs until the player
    /// lands or wall-jumps.
    /// </summary>
    public float wallRunDuration = 2.5f;
    public float wallRunGravityFactor = 0.2f;
    public float wallJumpLateralForce = 8f;
    public float wallJumpUpwardsForce = 10f;
    /// <summary>
    /// Camera roll in degrees during a wall run, signed by wallRunSide so the view leans toward the
    /// side of the run.
    /// </summary>
    public float wallRunRotationEffect = 15f;
    /// <summary>
    /// Length of the sideways rays cast from the transform's position to find a wall.
    /// </summary>
    public float wallRunCheckDistance = 0.4f;

    [Header("Paramètres de Camera")]
    public float lookSensitivity = 2f;
    public float lookXLimit = 80f;
    public float baseFOV = 70f;
    public float maxFOV = 90f;
    /// <summary>
    /// Used as a divisor of Time.deltaTime for the FOV lerp; at 60 fps, 0.1 closes about a sixth of
    /// the gap each frame.
    /// </summary>
    public float fovSmoothTime = 0.1f;
    public float rotationSmoothTime = 0.5f;
    public float fovVelocityFactor = 0.02f;
    public float slideFOVBoost = 10f;
    public float jumpFOVBoost = 8f;
    public float wallRunFOVBoost = 5f;

    [Header("Paramètres de Tir")]
    public float shootingRange = 100f;
    public float shootLineDuration = 0.05f;
    public Color hitColor = Color.green;
    public Color missColor = Color.red;
    /// <summary>
    /// Dropping below this height triggers Respawn, which places the player at height 100, above
    /// the default of 80.
    /// </summary>
    public float respawnAboveYLevel = 80f;

    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Sums AddForce calls until ApplyMovement adds it to velocity once and clears it, so each
    /// force acts as a single velocity change.
    /// </summary>
    private Vector3 externalForces = Vector3.zero;
    private CharacterController controller;
    private Camera playerCamera;
    public TextMeshProUGUI speedDisplay;
    private TargetManager targetManager;
    /// <summary>
    /// Normal of the wall being run on, or last run on; it stays zero until the first wall run, and
    /// while zero a wall jump pushes only along the camera's facing.
    /// </summary>
    private Vector3 lastWallNormal = Vector3.zero;

    private bool isGrounded;
    private bool isWallRunning;
    /// <summary>
    /// 1 for a wall on the right, -1 on the left, 0 when not running.
    /// </summary>
    private int wallRunSide;
    private float wallRunTimer;
    private bool wallRunExhausted;
    private float lastGroundedTime;
    private float lastWallTouchTime;
    private float lastWallJumpTime;
    private float coyoteGroundedTime = 0.15f;
    private float coyoteWallTime = 0.1f;
    private float wallRunDelayAfterJump = 0.4f;

    private float rotationX = 0;
    private float currentFOV;
    private float currentTilt;
    private float currentMoveSpeed;
    /// <summary>
    /// Multiplies the target speed and the horizontal speed cap; jumps, wall jumps and slides raise
    /// it, and ApplyMovement eases it back toward 1 every frame.
    /// </summary>
    private float momentumFactor = 1f;

    private float shootLineTimer = 0f;
    public ParticleSystem muzzleFlash;
    public AudioSource shootSound;
    public LineRenderer shootLine;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
        playerCamera = GetComponentInChildren<Camera>();
        targetManager = FindFirstObjectByType<TargetManager>();

        if (playerCamera == null)
        {
            playerCamera = Camera.main;
        }

        if (shootLine != null)
        {
            shootLine.enabled = false;
        }

        currentFOV = baseFOV;
        
        // Assurer que la souris est verrouillée dans le jeu
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        // Ne pas traiter les entrées si le joueur ne peut pas bouger
        if (!canMove) return;
        
        // State comes first so the jump's coyote checks and the movement see this frame's
        // contacts, and input comes before ApplyMovement so a jump's velocity moves the player on
        // the same frame.
        UpdatePlayerState();
        HandleInput();
        ApplyMovement();
        ApplyRotation();
        UpdateFOV();
        UpdateUI();

        if (transform.position.y < respawnAboveYLevel)
        {
            Respawn();
        }
    }

    void Respawn()
    {
        // Teleports to a fixed point above the world origin; velocity is not changed here.
        transform.position = new Vector3(0, 100, 0);
    }

    void UpdatePlayerState()
    {
        float now = Time.time;
        // Reflects the last controller.Move call, made in the previous frame's ApplyMovement.
        isGrounded = controller.isGrounded;
        if (isGrounded)
        {
            lastGroundedTime = now;
            wallRunExhausted = false;
        }

        if (isWallRunning)
        {
            // The run timer only advances while running and is reset whenever a run starts or
            // ends.
            wallRunTimer += Time.deltaTime;
            if (wallRunTimer >= wallRunDuration)
            {
                wallRunExhausted = true;
                EndWallRun(true);
            }
        }

        // Any side collision from the last Move refreshes the wall coyote time, which both allows
        // wall runs to start and allows wall jumps.
        if ((controller.collisionFlags & CollisionFlags.Sides) != 0)
            lastWallTouchTime = now;

        // A wall run may only start in the air, within coyoteWallTime of touching a wall, and more
        // than wallRunDelayAfterJump after a wall jump, so a jump does not snap straight back onto
        // the same wall. After a run that lasted wallRunDuration, none starts before landing or a
        // wall jump.
        if (!isGrounded && !wallRunExhausted && now - lastWallTouchTime < coyoteWallTime && now - lastWallJumpTime > wallRunDelayAfterJump)
        {
            CheckForWallRun();
        }
        else
        {
            // Outside the start conditions a run ends only once no wall has been touched for more
            // than coyoteWallTime.
            if (now - lastWallTouchTime > coyoteWallTime)
                EndWallRun(true);
        }
    }

    /// <summary>
    /// Casts to both sides and prefers the right wall when both hit; while running it keeps the
    /// run's side and refreshes lastWallNormal and the touch time as long as that side still hits,
    /// so the coyote timeout does not end the run while a wall is in reach.
    /// </summary>
    void CheckForWallRun()
    {
        RaycastHit rightHit;
        RaycastHit leftHit;
        bool rightWall = Physics.Raycast(transform.position, transform.right, out rightHit, wallRunCheckDistance);
        bool leftWall = Physics.Raycast(transform.position, -transform.right, out leftHit, wallRunCheckDistance);

        if (rightWall && !isWallRunning)
        {
            StartWallRun(rightHit.normal, 1);
        }
        else if (leftWall && !isWallRunning)
        {
            StartWallRun(leftHit.normal, -1);
        }
        else if (isWallRunning)
        {   
            
            // The wall on the running side is gone: the run ends only after the coyote window
            // passes, so short gaps do not drop it.
            if (!((wallRunSide == 1 && rightWall) || (wallRunSide == -1 && leftWall)))
            {
                if (Time.time - lastWallTouchTime > coyoteWallTime)
                {
                    EndWallRun(true);
                }
            }
            else
            {
                if (wallRunSide == 1 && rightWall)
                {
                    lastWallNormal = rightHit.normal;
                }
                else if (wallRunSide == -1 && leftWall)
                {
                    lastWallNormal = leftHit.normal;
                }
                lastWallTouchTime = Time.time; // Mise à jour du temps de dernier contact
            }
        }
    }

    void StartWallRun(Vector3 wallNormal, int side)
    {
        isWallRunning = true;
        wallRunSide = side;
        wallRunTimer = 0f;
        lastWallNormal = wallNormal;
        lastWallTouchTime = Time.time;

        // The cross product of the normal and up runs horizontally along the wall, and it is
        // flipped to match the current velocity so the run keeps its direction of travel; all
        // speed, vertical included, is turned along the wall, so (0, 4, 3) of length 5 becomes 4.5
        // m/s along it.
        Vector3 wallParallel = Vector3.Cross(wallNormal, Vector3.up);
        if (Vector3.Dot(wallParallel, velocity) < 0) wallParallel = -wallParallel;
        float currentSpeed = velocity.magnitude;
        velocity = wallParallel.normalized * currentSpeed * momentumRetention;
    }

    void EndWallRun(bool force)
    {
        RaycastHit wallHit;
        // Only the two hit results matter here: with force true the state is cleared whatever the
        // rays find, otherwise only when neither side hits.
        bool rightWall = Physics.Raycast(transform.position, transform.right, out wallHit, wallRunCheckDistance);
        bool leftWall = Physics.Raycast(transform.position, -transform.right, out wallHit, wallRunCheckDistance);
  
        if ( (!rightWall && !leftWall) || force )
        {
            isWallRunning = false;
            wallRunSide = 0;
            wallRunTimer = 0f;
        }
    }

    void HandleInput()
    {
        if (Input.GetButtonDown("Jump"))
        {
            // A ground jump wins when both windows are open; a wall jump records its time to hold
            // off new runs for wallRunDelayAfterJump and clears wallRunExhausted so a fresh run
            // can start after that delay.
            bool hasGroundCoyote = Time.time - lastGroundedTime <= coyoteGroundedTime;
            bool hasWallCoyote = Time.time - lastWallTouchTime <= coyoteWallTime;
            if (hasGroundCoyote)
            {
                JumpFromGround();
            }
            else if (hasWallCoyote)
            {
                lastWallJumpTime = Time.time;
                wallRunExhausted = false;
                JumpFromWall();
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            Shoot();
        }

        if (shootLine != null && shootLine.enabled)
        {
            // The tracer stays visible for shootLineDuration seconds after the most recent shot.
            shootLineTimer -= Time.deltaTime;
            if (shootLineTimer <= 0)
            {
                shootLine.enabled = false;
            }
        }
    }

    void JumpFromGround()
    {
        velocity.y = jumpForce;
        // Horizontal speed sets a momentum bonus of up to 1.5 at runSpeed or faster: 6 m/s with
        // runSpeed 12 gives a ratio of 0.5 and a factor of 1.25, and standing still leaves the
        // factor unchanged.
        float horizontalSpeed = new Vector2(velocity.x, velocity.z).magnitude;
        if (horizontalSpeed > 0)
        {
            float ratio = Mathf.Clamp01(horizontalSpeed / runSpeed);
            momentumFactor = 1f + (ratio * 0.5f);
        }
    }

    void JumpFromWall()
    {
        // Terminer le wallrun
        EndWallRun(true);

        // Appliquer la force de saut vers le haut
        velocity.y = wallJumpUpwardsForce;

        // Déterminer une direction latérale basée sur la direction actuelle du joueur et la normale du mur
        // Camera yaw only; pitch is projected out so looking up or down does not change the push
        // direction.
        Vector3 moveDir = Vector3.ProjectOnPlane(playerCamera.transform.forward, Vector3.up);
        Vector3 jumpDirection = moveDir.normalized;
        // Ajouter un composant du wall normal pour "repousser" le joueur du mur
        if (lastWallNormal != Vector3.zero)
        {
            // The flattened facing is projected onto the wall plane with weight 0.8, and the wall
            // normal with weight 0.6 pushes away; for a vertical wall the two parts are
            // perpendicular, so a lateral force of 8 gives 6.4 m/s along the wall and 4.8 m/s away
            // from it, and facing straight into the wall leaves only the push away.
            moveDir = Vector3.ProjectOnPlane(jumpDirection, lastWallNormal);
            moveDir = (moveDir.normalized * 0.8f) + (lastWallNormal * 0.6f);
            jumpDirection = moveDir.normalized;
        }

        // Appliquer la vélocité calculée
        velocity.x = jumpDirection.x * wallJumpLateralForce;
        velocity.z = jumpDirection.z * wallJumpLateralForce;

        // Donner un bonus de momentum après un wall jump
        momentumFactor = 1.2f;
    }

    void ApplyMovement()
    {
        Vector3 moveDirection = Vector3.zero;
        float horizontalInput = 0;
        float verticalInput = 0;
        
        // Ne bouge que si le joueur est autorisé
        if (canMove)
        {
            horizontalInput = Input.GetAxisRaw("Horizontal");
            verticalInput = Input.GetAxisRaw("Vertical");
            
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            Vector3 right = transform.TransformDirection(Vector3.right);
            // Normalized so diagonal input is no faster than straight input; with no input it
            // stays zero.
            moveDirection = (forward * verticalInput + right * horizontalInput).normalized;
        }
        
        float targetSpeed = Input.GetKey(KeyCode.LeftShift) ? runSpeed : walkSpeed;
        float controlFactor = isGrounded ? 1.0f : airControlFactor;
        float friction = isGrounded ? groundFriction : airFriction;

        bool crouchHeld = Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.LeftControl);
        Vector3 cameraOffset = Vector3.zero;

        if (isGrounded && crouchHeld)
        {
                friction = slideFriction;
                cameraOffset = new Vector3(0, -0.5f, 0);
                // The boost is added only on the frame crouch is pressed, and only above 0.1 m/s,
                // so holding crouch does not keep adding speed.
                if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.LeftControl))
                {
                    Vector3 horizontalVelocity = new Vector3(velocity.x, 0, velocity.z);
                    Vector3 currentDirection = horizontalVelocity.normalized;
                    if (horizontalVelocity.magnitude > 0.1f)
                    {
                        velocity += currentDirection * slideMomentumBoost;
                        momentumFactor = 1.5f;
                    }
                }
        }
        // Written every frame, so the camera returns to local zero as soon as crouch is released
        // or the player leaves the ground.
        playerCamera.transform.localPosition = cameraOffset;

        if (isWallRunning)
        {
            // Reduced gravity, 20 × 0.2 = 4 m/s² by default; after 0.5 s of running, any upward
            // speed also decays toward zero.
            velocity.y -= gravity * wallRunGravityFactor * Time.deltaTime;
            if (velocity.y > 0 && wallRunTimer > 0.5f)
                velocity.y = Mathf.Lerp(velocity.y, 0, Time.deltaTime * 3);

            friction = wallFriction;

            // A small pull toward the wall, 0.5 m/s², keeps the player moving into the wall during
            // the run.
            velocity += -lastWallNormal * 0.5f * Time.deltaTime;

            // During a run only forward or back input steers, along the wall and oriented by the
            // body's facing; strafe input is ignored.
            Vector3 wallParallel = Vector3.Cross(lastWallNormal, Vector3.up);
            if (Vector3.Dot(wallParallel, transform.forward) < 0)
                wallParallel = -wallParallel;
            moveDirection = wallParallel.normalized * verticalInput;
        }
        else if (!isGrounded)
        {
            velocity.y -= gravity * Time.deltaTime;
            if (velocity.y < -maxFallSpeed)
                velocity.y = -maxFallSpeed;
        }
        else if (isGrounded && velocity.y < 0)
        {
            // A small downward speed instead of zero keeps each Move pressing into the ground
            // while standing.
            velocity.y = -0.5f;

            RaycastHit slopeHit;
            if (Physics.Raycast(transform.position, Vector3.down, out slopeHit, 1.5f))
            {
                // On a slope steeper than the threshold, found by a ray up to 1.5 below the
                // player, gravity drags the player downhill at 30% strength and the target speed
                // rises, for example walking 6 × 1.5 = 9 m/s.
                if (Vector3.Angle(slopeHit.normal, Vector3.up) > steepSlopeThreshold)
                {
                    Vector3 slopeDirection = Vector3.ProjectOnPlane(Vector3.down, slopeHit.normal).normalized;
                    velocity += slopeDirection * gravity * 0.3f * Time.deltaTime;
                    targetSpeed *= steepSlopeSpeedBoost;
                }
            }
        }

        if (moveDirection.magnitude > 0.1f)
        {
            Vector3 targetVelocity = moveDirection * targetSpeed * momentumFactor;
            // At 60 fps on the ground this closes about a sixth of the gap to the target per
            // frame; in the air, with a factor of 0.5, about a twelfth.
            velocity.x = Mathf.Lerp(velocity.x, targetVelocity.x, Time.deltaTime * 10 * controlFactor);
            velocity.z = Mathf.Lerp(velocity.z, targetVelocity.z, Time.deltaTime * 10 * controlFactor);
        }
        else
        {
            Vector3 horizontalVel = new Vector3(velocity.x, 0, velocity.z);
            // With no input, friction decays horizontal speed: a value of 6 at 60 fps removes
            // about 10% per frame, and slideFriction 0.1 barely slows a slide.
            horizontalVel = Vector3.Lerp(horizontalVel, Vector3.zero, Time.deltaTime * friction);
            velocity.x = horizontalVel.x;
            velocity.z = horizontalVel.z;
        }

        momentumFactor = Mathf.Lerp(momentumFactor, 1.0f, Time.deltaTime * 2);
        velocity += externalForces;
        externalForces = Vector3.zero;

        // Horizontal speed is capped at twice the target speed times momentumFactor, so walking at
        // a factor of 1.25 allows 6 × 2 × 1.25 = 15 m/s; vertical speed, including any added by
        // external forces, is not capped here.
        float maxHorizontalSpeed = targetSpeed * 2 * momentumFactor;
        float currentHorizontalSpeed = new Vector2(velocity.x, velocity.z).magnitude;
        if (currentHorizontalSpeed > maxHorizontalSpeed)
        {
            float scale = maxHorizontalSpeed / currentHorizontalSpeed;
            velocity.x *= scale;
            velocity.z *= scale;
        }

        controller.Move(velocity * Time.deltaTime);
        // Includes vertical speed, which feeds the FOV ramp and the readout.
        currentMoveSpeed = velocity.magnitude;
    }

    void ApplyRotation()
    {
        // Ne bouge que si le joueur est autorisé
        if (!canMove) return;
        
        float mouseX = Input.GetAxis("Mouse X") * lookSensitivity;
        // Yaw turns the whole body, so movement direction follows the mouse; pitch and roll are
        // applied only to the camera.
        transform.Rotate(0, mouseX, 0);

        if (isWallRunning)
        {
            // With the default smoothing of 0.5 s the roll closes about 3% of the gap per frame at
            // 60 fps.
            currentTilt = Mathf.Lerp(currentTilt, wallRunSide * wallRunRotationEffect, Time.deltaTime / rotationSmoothTime);
        }
        else
        {
            currentTilt = Mathf.Lerp(currentTilt, 0 , Time.deltaTime / rotationSmoothTime);
        }

        rotationX += -Input.GetAxis("Mouse Y") * lookSensitivity;
        rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
        playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, currentTilt);
    }

    void UpdateFOV()
    {
        // A speed of 12 with runSpeed 12 gives a ratio of 0.5 and a target of 80 degrees between
        // the defaults of 70 and 90.
        float speedRatio = Mathf.Clamp01(currentMoveSpeed / (runSpeed * 2));
        float targetFOV = Mathf.Lerp(baseFOV, maxFOV, speedRatio);

        // Checks the crouch keys alone, so the slide boost also applies in the air.
        if (Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.LeftControl))
        {
            targetFOV += slideFOVBoost;
        }

        if (isWallRunning)
        {
            targetFOV += wallRunFOVBoost;
        }

        if (!isGrounded && velocity.y > 0)
        {
            targetFOV += jumpFOVBoost;
        }

        targetFOV = Mathf.Min(targetFOV, 120f);
        currentFOV = Mathf.Lerp(currentFOV, targetFOV, Time.deltaTime / fovSmoothTime);
        playerCamera.fieldOfView = currentFOV;
    }

    void UpdateUI()
    {
        if (speedDisplay != null)
        {
            // Grounded is reported before wall running, so a run that continues on the ground
            // still shows as grounded.
            string state = isGrounded ? "Au sol" : (isWallRunning ? "Wallrun" : "En l'air");
            speedDisplay.text = $"Vitesse: {currentMoveSpeed:F1} m/s\n" +
                              $"État: {state}\n" +
                              $"FOV: {currentFOV:F0}°";
        }
    }

    void Shoot()
    {
        // Toujours appeler ShotFired dans le TargetManager
        if (targetManager != null)
        {
            // Every shot is reported before the hit test, so misses are counted too.
            targetManager.ShotFired();
        }
        // Activer le flash de tir
        if (muzzleFlash != null)
        {
            muzzleFlash.Play();
        }

        // Jouer le son de tir
        if (shootSound != null)
        {
            shootSound.Play();
        }

        RaycastHit hit;
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit, shootingRange))
        {
            // Afficher la ligne de tir si disponible
            if (shootLine != null)
            {
                shootLine.enabled = true;
                shootLine.SetPosition(0, playerCamera.transform.position);
                shootLine.SetPosition(1, hit.point);
                shootLineTimer = shootLineDuration;
            }

            // Only a Target on the hit transform's own GameObject counts; one on a parent is not
            // found.
            Target target = hit.transform.GetComponent<Target>();
            if (target != null && target.gameObject != null)
            {
                target.Hit();
                if (shootLine != null)
                {
                    shootLine.startColor = shootLine.endColor = hitColor;
                }
            }
            else
            {
                if (shootLine != null)
                {
                    shootLine.startColor = shootLine.endColor = missColor;
                }
            }
        }
        else
        {
            // Ligne de tir complète quand on ne touche rien
            if (shootLine != null)
            {
                shootLine.enabled = true;
                shootLine.SetPosition(0, playerCamera.transform.position);
                // On a miss the tracer runs the full shooting range along the camera's forward
                // direction.
                shootLine.SetPosition(1, playerCamera.transform.position + playerCamera.transform.forward * shootingRange);
                shootLine.startColor = shootLine.endColor = missColor;
                shootLineTimer = shootLineDuration;
            }
        }
    }

    /// <summary>
    /// Forces add up until the next ApplyMovement and are then applied once to velocity.
    /// </summary>
    public void AddForce(Vector3 force) { externalForces += force; }
    /// <summary>
    /// Replaces velocity outright; momentumFactor and externalForces are left as they are.
    /// </summary>
    public void SetVelocity(Vector3 newVelocity) { velocity = newVelocity; }
    public Vector3 GetVelocity() { return velocity; }
    public bool IsWallRunning() { return isWallRunning; }
    /// <summary>
    /// Uses the same key and ground test as the slide branch of ApplyMovement, without any speed
    /// check.
    /// </summary>
    public bool IsSliding() { return isGrounded && (Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.LeftControl)); }
}
