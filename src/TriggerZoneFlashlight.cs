/*
 * Sets the flashlight to a configured state when a player-tagged collider enters this trigger and
 * to the opposite state when it leaves.
 */
using UnityEngine;

public class TriggerZoneFlashlight : MonoBehaviour
{
    public string playerTag = "Player";

    public bool setActiveParameterInZone;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            GameController.Instance.SetFlashlightActive(setActiveParameterInZone);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            // Exit always applies the negation, so with setActiveParameterInZone true the light is
            // on inside and off outside, whatever its state was before entry.
            GameController.Instance.SetFlashlightActive(!setActiveParameterInZone);
        }
    }
}
