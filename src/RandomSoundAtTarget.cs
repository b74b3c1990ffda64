/*
 * Plays a randomly picked clip at a point in front of a target after a random delay, repeating
 * while repeat is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomSoundAtTarget : MonoBehaviour
{
    public Transform target;
    public AudioClip[] possibleSounds;
    public float minTime;
    public float maxTime;
    public float playDistance;
    public bool destroyAfterFinish;
    public float volume = 1;
    public bool repeat = true;

    void Start()
    {
        StartCoroutine(MainPart());
    }

    IEnumerator MainPart()
    {
        do
        {
            float time = UnityEngine.Random.Range(minTime, maxTime);

            yield return new WaitForSeconds(time);

            Vector3 targetPos = target.transform.position;
            Vector3 targetDirection = target.transform.forward;

            // The point lies playDistance units along the target's forward: a target at the origin
            // facing +z with distance 5 gives (0, 0, 5), and a negative distance plays behind it.
            Vector3 playPos = targetPos + (targetDirection * playDistance);

            // The int overload excludes the upper bound, so every array index can be picked.
            AudioClip clip = possibleSounds[Random.Range(0, possibleSounds.Length)];

            AudioSource.PlayClipAtPoint(clip, playPos, volume);
        }
        while (repeat);

        if (destroyAfterFinish)
            Destroy(gameObject);
    }
}
