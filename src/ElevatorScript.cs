/*
 * Switches to nextLevelName when a Player-tagged collider with an FPSController in its parents
 * enters, then unloads currentLevelName; nothing happens while either name keeps its default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ElevatorScript : MonoBehaviour
{
    public string currentLevelName = "Default0";
    public string nextLevelName = "Default1";
    
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        var player = other.GetComponentInParent<FPSController>();
        if (!player) return;
        if (nextLevelName == "Default1" || currentLevelName == "Default0") return;
        SceneManager.LoadScene(nextLevelName); 
        SceneManager.UnloadSceneAsync(currentLevelName);
    }
}
