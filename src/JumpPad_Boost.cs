/*
 * Adds a fixed velocity to any Player-tagged collider entering the trigger, on top of the player's
 * current velocity, so existing momentum is kept.
 */
using UnityEngine;

public class JumpPad_Boost : MonoBehaviour
{
    public Vector3 jumpForce = new Vector3(0, 100, 0);

    // Détecte la collision
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        FPSController controller = other.GetComponentInParent<FPSController>();
        if (controller != null)
        {
            controller.SetVelocity(controller.GetVelocity() + jumpForce);
        }
    }
}
