using UnityEngine;

public class InvisibleWallBehaviour : MonoBehaviour
{
    void Start()
    {
        // Désactiver le MeshRenderer pour cacher le mur
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            // Only rendering is turned off, so the collider still blocks the player.
            meshRenderer.enabled = false;
        }
    }
}
