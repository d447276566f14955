using UnityEngine;
using TMPro;

/// <summary>
/// Spawns targets up to maxTargets and counts score, hits and shots. In limited-time mode it stops
/// spawning and clears targets when the timer reaches zero.
/// </summary>
public class TargetManager : MonoBehaviour
{
    [Header("Target Spawning")]
    public GameObject targetPrefab;
    
    [Header("Target Patterns")]
    public SpawnPattern spawnPattern = SpawnPattern.Grid;
    public Vector3 gridSize = new Vector3(3, 3, 1); // Grille 3x3x1 (depth = 1 pour tous dans le même plan)
    public float gridSpacing = 2f;
    
    public Color[] targetColors;
    [Header("Target Properties")]
    public float targetMinSize = 0.5f;
    public float targetMaxSize = 1.5f;
    
    [Header("UI")]
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI accuracyText;
    
    public float minSpawnDistance = 3f;
    public float maxSpawnDistance = 15f;
    public float minSpawnInterval = 0.1f;
    public float maxSpawnInterval = 0.5f;
    public int maxTargets = 3;
    
    [Header("Session Settings")]
    public float sessionDuration = 60f; // 1 minute
    public bool limitedTimeMode = true;
    
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI targetsHitText;
    
    private int score = 0;
    private int targetsOnScreen = 0;
    private float spawnTimer = 0f;
    private int shotsFired = 0;
    private int shotsHit = 0;
    private float sessionTimer = 0f;
    private bool sessionEnded = false;
    
    // Grille de placement des cibles
    private Vector3[,,] gridPositions;
    private bool[,,] gridOccupied;
    
    public enum SpawnPattern { Random, Grid, Sphere, Sequence }
    
    private void Start()
    {
        sessionTimer = sessionDuration;
        spawnTimer = Random.Range(minSpawnInterval, maxSpawnInterval);
        
        if (spawnPattern == SpawnPattern.Grid)
        {
            InitializeGrid();
        }
        
        UpdateAllUITexts();
    }
    
    private void Update()
    {
        // Mode limité en temps
        if (limitedTimeMode && !sessionEnded)
        {
            sessionTimer -= Time.deltaTime;
            UpdateTimeText();
            
            // This check runs before spawning, so no target appears in the frame the session ends.
            // Once ended, neither the timer nor spawning resumes.
            if (sessionTimer <= 0)
            {
                EndSession();
                return;
            }
        }
        
        // Ne pas faire spawn de nouvelles cibles si session terminée
        if (!sessionEnded && targetsOnScreen < maxTargets)
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0f)
            {
                SpawnTarget();
                spawnTimer = Random.Range(minSpawnInterval, maxSpawnInterval);
            }
        }
    }
    
    private void InitializeGrid()
    {
        // Each dimension is clamped to at least 1 so the arrays are never empty.
        int width = Mathf.Max(1, Mathf.RoundToInt(gridSize.x));
        int height = Mathf.Max(1, Mathf.RoundToInt(gridSize.y));
        int depth = Mathf.Max(1, Mathf.RoundToInt(gridSize.z));
        
        gridPositions = new Vector3[width, height, depth];
        gridOccupied = new bool[width, height, depth];
        
        // The grid is centered on a point midway between the spawn distances along world forward:
        // with 3 and 15 that is 9 units ahead. A 3x3 grid at spacing 2 then spans -2 to 2 on x and
        // y around it.
        Vector3 startPos = transform.position + Vector3.forward * (maxSpawnDistance + minSpawnDistance) / 2;
        startPos -= new Vector3((width - 1) * gridSpacing / 2, (height - 1) * gridSpacing / 2, (depth - 1) * gridSpacing / 2);
        
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                for (int z = 0; z < depth; z++)
                {
                    gridPositions[x, y, z] = startPos + new Vector3(x * gridSpacing, y * gridSpacing, z * gridSpacing);
                    gridOccupied[x, y, z] = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Relies on the arrays from InitializeGrid, which Start builds only when the pattern is Grid
    /// at that time. If 20 random picks all land on occupied cells, it falls back to a random
    /// position.
    /// </summary>
    private Vector3 GetGridPosition()
    {
        int maxAttempts = 20;
        for (int i = 0; i < maxAttempts; i++)
        {
            // Integer Random.Range excludes the upper bound, so indices stay inside the arrays. A
            // size that rounds to 0 yields index 0, matching the clamped array.
            int x = Random.Range(0, Mathf.RoundToInt(gridSize.x));
            int y = Random.Range(0, Mathf.RoundToInt(gridSize.y));
            int z = Random.Range(0, Mathf.RoundToInt(gridSize.z));
            
            if (!gridOccupied[x, y, z])
            {
                gridOccupied[x, y, z] = true;
                return gridPositions[x, y, z];
            }
        }
        
        // Si on ne trouve pas d'emplacement valide dans la grille, on génère une position aléatoire
        return GetRandomPosition();
    }
    
    private Vector3 GetRandomPosition()
    {
        Vector3 direction = Random.onUnitSphere;
        // Forcing y non-negative keeps targets at or above the manager's height. Halving y also
        // shortens the vector, so the result can lie closer than minSpawnDistance.
        direction.y = Mathf.Abs(direction.y) * 0.5f; // Moins de cibles en dessous de la ligne d'horizon
        
        float distance = Random.Range(minSpawnDistance, maxSpawnDistance);
        return transform.position + direction * distance;
    }
    
    private void SpawnTarget()
    {
        Vector3 position;
        
        switch (spawnPattern)
        {
            case SpawnPattern.Grid:
                position = GetGridPosition();
                break;
            case SpawnPattern.Sphere:
                position = GetRandomPosition();
                break;
            case SpawnPattern.Sequence:
                position = GetRandomPosition();
                break;
            case SpawnPattern.Random:
            default:
                position = GetRandomPosition();
                break;
        }
        
        // Turns the target's forward axis back toward the manager.
        Quaternion rotation = Quaternion.LookRotation(transform.position - position);
        
        GameObject target = Instantiate(targetPrefab, position, rotation);
        targetsOnScreen++;
        
        // Varier la taille des cibles
        float size = Random.Range(targetMinSize, targetMaxSize);
        target.transform.localScale = new Vector3(size, size, size);
        
        // Configurer les propriétés de la cible
        Target targetComponent = target.GetComponent<Target>();
        if (targetComponent != null)
        {
            // Lifetime is drawn between 1.5 and 4 seconds. For points, size 0.5 gives 200 and size
            // 1.5 gives 67 (100 / 1.5 = 66.7, rounded). targetMinSize must stay above zero.
            targetComponent.lifetime = Random.Range(1.5f, 4f);
            // Plus la cible est petite, plus elle vaut de points
            targetComponent.pointValue = Mathf.RoundToInt(100 / size);
            
            if (targetColors != null && targetColors.Length > 0)
            {
                targetComponent.targetColor = targetColors[Random.Range(0, targetColors.Length)];
            }
        }
    }
    
    /// <summary>
    /// Target.Hit calls this before destroying itself. Each call lowers the on-screen count, frees
    /// the target's grid cell and counts one landed shot; fired shots come only from ShotFired.
    /// </summary>
    public void TargetHit(int points, Vector3 position)
    {
        // Vérifier si on est dans un état valide pour traiter le score
        if (this == null || gameObject == null)
            return;
            
        score += points;
        targetsOnScreen--;
        ReleaseGridCell(position);
        shotsHit++;
        UpdateAllUITexts();
        
        // Réinitialiser le timer pour une génération plus rapide après un tir réussi
        // mais seulement si on n'a pas atteint le maximum de cibles et si la session n'est pas terminée
        if (!sessionEnded && targetsOnScreen < maxTargets)
        {
            // Très court délai avant de spawner une nouvelle cible
            spawnTimer = 0.1f;
        }
    }
    
    /// <summary>
    /// Target.Update calls this when a target's lifetime ends before it is hit.
    /// </summary>
    public void TargetExpired(Vector3 position)
    {
        targetsOnScreen--;
        ReleaseGridCell(position);
    }
    
    private void ReleaseGridCell(Vector3 position)
    {
        if (gridOccupied == null)
            return;
        
        for (int x = 0; x < gridOccupied.GetLength(0); x++)
        {
            for (int y = 0; y < gridOccupied.GetLength(1); y++)
            {
                for (int z = 0; z < gridOccupied.GetLength(2); z++)
                {
                    if (gridPositions[x, y, z] == position)
                        gridOccupied[x, y, z] = false;
                }
            }
        }
    }
    
    public void ShotFired()
    {
        shotsFired++;
        UpdateAccuracyText();
    }
    
    private void UpdateAllUITexts()
    {
        UpdateScoreText();
        UpdateAccuracyText();
        UpdateTimeText();
        UpdateTargetsHitText();
    }
    
    private void UpdateScoreText()
    {
        if (scoreText != null)
        {
            scoreText.text = "Score: " + score.ToString();
        }
    }
    
    private void UpdateAccuracyText()
    {
        if (accuracyText != null)
        {
            // With zero shots this shows 0% instead of dividing by zero; 3 hits from 4 shots shows
            // "75.0".
            float accuracy = shotsFired > 0 ? (float)shotsHit / shotsFired * 100f : 0f;
            accuracyText.text = "Précision: " + accuracy.ToString("F1") + "%";
        }
    }
    
    private void UpdateTimeText()
    {
        if (timeText != null && limitedTimeMode)
        {
            // Flooring and clamping at zero make 12.7 seconds show "12s" and any overshoot past
            // zero show "0s".
            int seconds = Mathf.Max(0, Mathf.FloorToInt(sessionTimer));
            timeText.text = "Temps: " + seconds.ToString() + "s";
        }
    }
    
    private void UpdateTargetsHitText()
    {
        if (targetsHitText != null)
        {
            targetsHitText.text = "Cibles touchées: " + shotsHit.ToString();
        }
    }
    
    private void EndSession()
    {
        sessionEnded = true;
        
        // Effacer toutes les cibles restantes
        Target[] remainingTargets = FindObjectsByType<Target>(FindObjectsSortMode.None);
        // FindObjectsByType collects every Target in the scene, including ones not spawned here.
        // No sort order is needed since all of them are destroyed.
        foreach (Target target in remainingTargets)
        {
            Destroy(target.gameObject);
        }
        
        Debug.Log("Session terminée: Score=" + score + ", Précision=" + (shotsFired > 0 ? ((float)shotsHit / shotsFired * 100f).ToString("F1") : "0") + "%, Cibles touchées=" + shotsHit);
    }
}
