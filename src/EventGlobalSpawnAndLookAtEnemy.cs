/*
 * Fires a one-time jumpscare when an object tagged playerTag enters this trigger. It enables the
 * enemy, plays an optional sound and locks controls. It then turns the player toward the enemy for
 * rotateTime seconds before unlocking, and destroys itself if destroyAfterFinish is set.
 * playerCollided stops later entries from restarting the sequence.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EventGlobalSpawnAndLookAtEnemy : MonoBehaviour
{
    public string playerTag = "Player";

    public Transform player;
    public GameController gamecontroller;

    public float rotateTime = 2;
    public float rotateSpeed = 2.5f;
    public bool destroyAfterFinish = false;
    bool playerCollided = false;

    public Transform enemyToEnable;
    float rotateTimeCounter;

    public AudioClip soundJumpscare;
    public float soundJumpscareVolume = 1;
    public Transform soundJumpscarePosition;

    void Start()
    {
        // With no sound position assigned, the jumpscare plays at the player's position.
        if( soundJumpscarePosition == null )
        {
            soundJumpscarePosition = player; 
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag) && !playerCollided)
        {
            playerCollided = true;
            StartCoroutine(MainPart());
        }
    }

    IEnumerator MainPart()
    {
        enemyToEnable.gameObject.SetActive(true);

        if (soundJumpscare != null)
        {
            AudioSource.PlayClipAtPoint(soundJumpscare, soundJumpscarePosition.position, soundJumpscareVolume);
        }

        gamecontroller.SetControlsActive(false);

        rotateTimeCounter = Time.time + rotateTime;

        while (Time.time < rotateTimeCounter)
        {
            Quaternion neededRotation = Quaternion.LookRotation(enemyToEnable.position - player.position);
            // Each step covers rotateSpeed × deltaTime of the remaining angle; at 2.5 and 0.02 s
            // that is 5 %, so the turn eases out instead of snapping. Zeroing x and z leaves only
            // the yaw.
            Quaternion interpolatedRotation = Quaternion.Slerp(player.rotation, neededRotation, Time.deltaTime * rotateSpeed);
            interpolatedRotation.x = 0f;
            interpolatedRotation.z = 0f;
            player.rotation = interpolatedRotation;

            yield return new WaitForFixedUpdate();
        }

        gamecontroller.SetControlsActive(true);
        if (destroyAfterFinish)
        {
            Destroy(gameObject);
        }

        yield break;
    }
}
