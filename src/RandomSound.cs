/*
 * Plays one clip a single time after a random delay, then optionally destroys its game object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomSound : MonoBehaviour
{
    private AudioSource my_audiosource;
    public AudioClip sound;
    private float time;
    public float minTime;
    public float maxTime;
    public float volume = 1;
    public bool destroyAfterFinish = true;

    void Start()
    {
        my_audiosource = this.GetComponent<AudioSource>();
        // The source is disabled so it plays nothing until the random delay ends.
        my_audiosource.enabled = false;

        StartCoroutine(MainPart());
    }

    IEnumerator MainPart()
    {
        time = Random.Range(minTime, maxTime);
        yield return new WaitForSeconds(time);

        my_audiosource.enabled = true;

        my_audiosource.volume = volume;
        my_audiosource.clip = sound;
        my_audiosource.Play();

        // Waits the longer of 10 s and the clip length before the optional destroy: a 3 s clip
        // waits 10 s, a 14 s clip 14 s.
        yield return new WaitForSeconds(Mathf.Max(10, sound.length));

        if (destroyAfterFinish)
            Destroy(gameObject);
    }
}
