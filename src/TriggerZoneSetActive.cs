/*
 * Sets every listed object to a configured active state when a player-tagged collider enters this
 * trigger and to the opposite state when it leaves.
 */
using UnityEngine;

public class TriggerZoneSetActive : MonoBehaviour
{
    public GameObject[] targetObject;
    public string playerTag = "Player";
    public bool setActiveParameter = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            foreach (var obj in targetObject)
            {
                obj.SetActive(setActiveParameter);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            foreach (var obj in targetObject)
            {
                // Exit applies the negation without remembering prior state, so with
                // setActiveParameter true the objects end up inactive after exit even if they
                // started active.
                obj.SetActive(!setActiveParameter);
            }
        }
    }
}
