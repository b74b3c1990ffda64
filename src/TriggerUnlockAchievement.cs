/*
 * Unlocks the configured achievement the first time an object with the player tag enters this
 * trigger, then optionally destroys this object after destroyDelay seconds.
 */
using UnityEngine;
using GooglePlayGames;

public class TriggerUnlockAchievement : MonoBehaviour
{
    public float destroyDelay = 15f;
    public string achievement;
    public bool destroyAfterFinish;

    public string playerTag = "Player";
    /// <summary>
    /// Set on the first player entry and never cleared, so later entries cannot unlock again while
    /// the object still exists.
    /// </summary>
    private bool playerCollided;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag) && !playerCollided)
        {
            playerCollided = true;

            GooglePlayGamesController.Instance.AchievementUnlockFromTrigger(achievement);

            if (destroyAfterFinish)
            {
                // Invoke looks the method up by its name, so renaming InvokeDestroy breaks this
                // call; with the default delay the object lingers 15 seconds.
                Invoke("InvokeDestroy", destroyDelay);
            }
        }
    }

    private void InvokeDestroy()
    {
        Destroy(gameObject);
    }
}
