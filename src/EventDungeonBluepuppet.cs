/*
 * Stages a puppet-throw scare. Start hides the second trigger and turns off the puppet's gravity.
 * ActivateSecondTrigger shows that trigger and loops a heartbeat. ThrowPuppet makes the puppet
 * visible, hurls it and starts a timed sequence that swaps enemies, makes the player invincible
 * and finally removes this object. ThrowPuppet relies on the audio source and rigidbody that Start
 * caches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EventDungeonBluepuppet : MonoBehaviour
{
    public Transform player;
    AudioSource my_audiosource;
    public Transform secondTrigger;
    public AudioClip heartbeatSound;
    public Transform puppet;
    Rigidbody puppetRigidbody;
    public Transform hurlTarget;
    public AudioClip throwSound;

    public GameObject enemytoDestroy;
    public GameObject enemytoSpawn;

    void Start()
    {
        my_audiosource = GetComponent<AudioSource>();
        puppetRigidbody = puppet.GetComponent<Rigidbody>();
        puppetRigidbody.useGravity = false;
        secondTrigger.gameObject.SetActive(false);

    }

    void Update()
    {
    }

    void ActivateSecondTrigger()
    {
        secondTrigger.gameObject.SetActive(true);
        my_audiosource.clip = heartbeatSound;
        my_audiosource.loop = true;
        my_audiosource.Play();
    }

    void ThrowPuppet()
    {
        puppet.GetComponent<MeshRenderer>().enabled = true;
        puppetRigidbody.useGravity = true;
        // Gravity was turned back on just above, so after this impulse of 13 along the target's
        // forward axis the puppet falls in an arc.
        puppetRigidbody.AddForce(hurlTarget.forward * 13, ForceMode.Impulse);
        my_audiosource.Stop();
        my_audiosource.clip = throwSound;
        my_audiosource.loop = false;
        my_audiosource.Play();
        StartCoroutine(SpawnEnemyAndDestroySelf());
    }

    IEnumerator SpawnEnemyAndDestroySelf()
    {
        // Timeline from the throw: the enemies swap at 3 s and this object is destroyed at 13 s.
        yield return new WaitForSeconds(3);
        enemytoSpawn.SetActive(true);
        Destroy(enemytoDestroy);
        player.GetComponent<PlayerHealth>().SetInvincible(15);
        yield return new WaitForSeconds(10);
        Destroy(gameObject);
    }
}
