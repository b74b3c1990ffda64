/*
 * Tracks player health. When manageByDifficulty is set, Start picks the starting value from the
 * difficulty string in PlayerPrefs. Damage is accepted at most once per damageIntervall seconds
 * and costs nothing while invincible. Reaching zero health or falling below fallValue runs Dying
 * once, which plays the dying sound and loads GameOverScreen a second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PlayerHealth : MonoBehaviour {

    private float currentHealth;
    public bool manageByDifficulty;
    private bool invincible;
    private float damageTime;
    private bool isDying;
    public GameObject visualDamage;
    private AudioSource audiosrc;
    public AudioClip damageSound;
    public AudioClip dyingSound;
    public float health = 100;
    public int healthNormal = 100;
    public int healthHard = 60;
    public int healthInsane = 20;
    public float damageIntervall = 3;
    public float damageSoundVolume = 1;
    public float damageSoundDelay = 1.5F;
    public float dyingSoundVolume = 1;
    public float fallValue = -3;

    void Start() {
        audiosrc = gameObject.AddComponent<AudioSource>();

        if (manageByDifficulty) {
            string difficulty = PlayerPrefs.GetString("CurrentDifficulty", "None");

            if (difficulty == "Normal") {
                health = healthNormal;
            } else if (difficulty == "Hard") {
                health = healthHard;
            } else if (difficulty == "Insane") {
                health = healthInsane;
            } else {
                Debug.Log("Error bei PlayerHealth");
            }
        }

        currentHealth = health;
        damageTime = Time.time;
    }

    void FixedUpdate() {
        // The isDying check keeps the fall from restarting the death sequence on every physics
        // step.
        if (transform.position.y <= fallValue && !isDying) {
            Dying();
        }
    }

    void ApplyDamagePlayer(float damage) {
        // Stopping by name before restarting resets the 0.5 s flash, so it shows on every hit,
        // even during the cooldown.
        StopCoroutine("ShowVisualDamage");
        StartCoroutine("ShowVisualDamage");

        // Example: with the default interval of 3, a hit accepted at 10 s blocks further damage
        // until after 13 s.
        if (Time.time > damageTime && !isDying) {

            if (!invincible) {
                currentHealth -= damage;
            }

            if (currentHealth <= 0) {
                Dying();
            } else {
                // The looping damage sound starts after damageSoundDelay, and PlayDamageSound
                // schedules its own stop 10 s later.
                Invoke("PlayDamageSound", damageSoundDelay);
            }

            damageTime = Time.time + damageIntervall;
        }
    }

    void Dying() {
        isDying = true;
        // CancelInvoke with no argument drops every pending Invoke on this component, so a queued
        // damage sound or stop cannot replace the dying sound.
        CancelInvoke();
        PlayDyingSound();
        Invoke("LoadGameOverScene", 1F);
    }

    void LoadGameOverScene() {
        SceneManager.LoadScene("GameOverScreen");
    }

    void PlayDamageSound() {
        CancelInvoke();
        audiosrc.clip = damageSound;
        audiosrc.loop = true;
        audiosrc.volume = damageSoundVolume;
        audiosrc.Play();
        Invoke("StopDamageSound", 10F);
    }

    public void PlayDamageSound(float volume) {
        CancelInvoke();
        audiosrc.clip = damageSound;
        audiosrc.loop = true;
        audiosrc.volume = volume;
        audiosrc.Play();
    }

    public void StopDamageSound() {
        audiosrc.Stop();
    }

    void PlayDyingSound() {
        audiosrc.clip = dyingSound;
        audiosrc.loop = false;
        audiosrc.volume = dyingSoundVolume;
        audiosrc.Play();
    }

    IEnumerator ShowVisualDamage() {
        visualDamage.SetActive(true);
        yield return new WaitForSeconds(0.5F);
        visualDamage.SetActive(false);
    }

    public void SetInvincible(float time) {
        StartCoroutine(BeInvincible(time));
    }

    /// <summary>
    /// While the flag is set, ApplyDamagePlayer still runs its cooldown and sound; only the health
    /// loss is skipped.
    /// </summary>
    IEnumerator BeInvincible(float time) {
        invincible = true;
        yield return new WaitForSeconds(time);
        invincible = false;
    }
}
