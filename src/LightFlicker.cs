/*
 * At random intervals, makes a Light flicker for flickerTime seconds by scaling its intensity at
 * random, then restores it. During a flicker it can play a looping sound, turn the light on, and
 * switch two groups of objects. Start sets the resting state: sound off, light off when
 * enableLightOnlyForFlickering is set, the enable group inactive and the disable group active. One
 * coroutine loop waits, checks the player's distance and trigger zone, and then either flickers or
 * waits longer. The trigger callbacks update the zone flag that this loop reads.
 */
using UnityEngine;
using System.Collections;

public class LightFlicker : MonoBehaviour
{
    public Transform player;
    public bool onlyIfPlayerIsInTriggerZone = false;
    /// <summary>
    /// Updated by the trigger callbacks. When onlyIfPlayerIsInTriggerZone is false, the loop sets
    /// it to true on every pass.
    /// </summary>
    private bool playerIsInTriggerZone = false;
    

    [Space(10)]
    public Light target;

    [Space(10)]
    public bool flickerOnStart;

    [Space(10)]
    public bool playSound;
    public AudioSource myAudioSource;
    public AudioClip sound;
    
    [Space(10)]
    public bool enableLightOnlyForFlickering;

    [Space(10)]
    public GameObject[] objectsToEnableWhileFlickering;
    public GameObject[] objectsToDisableWhileFlickering;

    private float startIntensity;
    private float distance;

    public float maximumPlayerDistance = 100f;
    public string playerTag = "Player";
    public float minTime = 20f;
    public float maxTime = 90f;
    public float extraTimeWhenPlayerIsAway = 15f;
    public float minMultiplier = 0.1f;
    public float maxMultiplier = 1.5f;
    public float flickerTime = 2f;
    public float volume = 1f;
    

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            playerIsInTriggerZone = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            playerIsInTriggerZone = false;
        }
    }

    void Start()
    {
        if(player == null)
        {
            // Looks up the fixed tag "Player", not playerTag.
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        // Starting intensity; each flicker scales from it and resets to it.
        startIntensity = target.intensity;

        if(playSound)
        {
            myAudioSource.clip = sound;
            myAudioSource.volume = volume;
            myAudioSource.loop = true;
            myAudioSource.enabled = false;
        }

        if(enableLightOnlyForFlickering)
        {
            target.enabled = false;
        }

        if(objectsToEnableWhileFlickering != null)
        {
            foreach(GameObject go in objectsToEnableWhileFlickering)
            {
                go.SetActive(false);
            }
        }
        if (objectsToDisableWhileFlickering != null)
        {
            foreach (GameObject go in objectsToDisableWhileFlickering)
            {
                go.SetActive(true);
            }
        }
        StartCoroutine(MainThread());
    }

    IEnumerator MainThread()
    {
        while (true)
        {
            // flickerOnStart skips the first wait and forces the first flicker whatever the
            // distance. It is then cleared, so later passes wait.
            if (!flickerOnStart)
            {
                yield return new WaitForSeconds(Random.Range(minTime, maxTime));
            }

            if (!onlyIfPlayerIsInTriggerZone)
            {
                playerIsInTriggerZone = true;
            }
            distance = Vector3.Distance(player.position, transform.position);
            if ((playerIsInTriggerZone && distance <= maximumPlayerDistance) || flickerOnStart)
            {
                flickerOnStart = false;

                if (enableLightOnlyForFlickering)
                {
                    target.enabled = true;
                }
                if (playSound)
                {
                    myAudioSource.enabled = true;
                    myAudioSource.Play();
                }
                if (objectsToEnableWhileFlickering != null)
                {
                    foreach (GameObject go in objectsToEnableWhileFlickering)
                    {
                        go.SetActive(true);
                    }
                }
                if (objectsToDisableWhileFlickering != null)
                {
                    foreach (GameObject go in objectsToDisableWhileFlickering)
                    {
                        go.SetActive(false);
                    }
                }

                // The intensity changes about every 0.1 seconds. With the defaults, flickerTime 2
                // gives about 20 changes, and a starting intensity of 1 gives values from 0.1 to
                // 1.5.
                float timer = Time.time + flickerTime;
                while (Time.time <= timer)
                {
                    target.intensity = startIntensity * Random.Range(minMultiplier, maxMultiplier);
                    yield return new WaitForSeconds(0.1f);
                }

                target.intensity = startIntensity;
                if (enableLightOnlyForFlickering)
                {
                    target.enabled = false;
                }
                if (playSound)
                {
                    myAudioSource.Stop();
                    myAudioSource.enabled = false;
                }
                if (objectsToEnableWhileFlickering != null)
                {
                    foreach (GameObject go in objectsToEnableWhileFlickering)
                    {
                        go.SetActive(false);
                    }
                }
                if (objectsToDisableWhileFlickering != null)
                {
                    foreach (GameObject go in objectsToDisableWhileFlickering)
                    {
                        go.SetActive(true);
                    }
                }
            }
            else
            {
                // This wait comes before the next random wait. With the defaults, the next check
                // comes 35 to 105 seconds later.
                yield return new WaitForSeconds(extraTimeWhenPlayerIsAway);
            }
        }
    }
}
