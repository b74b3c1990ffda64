/*
 * Runs a timed progress bar while a player-tagged collider stays in the trigger, and when the bar
 * fills, sends a named message to a receiver. The bar objects are shared ones fetched from
 * GameController in Start. Leaving early hides the bar and stops the fill, and since the fill
 * coroutine resets the amount to zero on each entry, progress never carries over between visits.
 * Once full, the zone ignores further enters and exits, plays a finish sound or stops the working
 * sound, and optionally destroys itself after destroyDelay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TriggerZoneProgressBarSendMessage : MonoBehaviour
{
    public float fillTime = 5f;
    public float fillInterval = 0.25f;
    public float workingSoundVolume = 1f;
    public float finishSoundVolume = 1f;
    public float destroyDelay;

    public string playerTag = "Player";

    public Transform receiver;
    public string methodToCall;

    public bool destroyAfterFinish = true;

    public bool playWorkingSound;
    public AudioClip workingSound;

    public bool playFinishSound;
    public AudioClip finishSound;

    private GameObject progressBar;
    private Image progressBarFront;
    /// <summary>
    /// Set only in ProgressBarFull; both trigger handlers check it, so a finished zone no longer
    /// shows, hides or refills the shared bar.
    /// </summary>
    private bool IsProgressBarFull;

    private AudioSource audioSource;

    private void Start()
    {
        if (playWorkingSound || playFinishSound)
        {
            audioSource = GetComponent<AudioSource>();
            audioSource.enabled = false;
        }

        progressBar = GameController.Instance.GetProgressBar();
        progressBarFront = GameController.Instance.GetProgressBarFront();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag) && !IsProgressBarFull)
        {
            PlayWorkingSound();
            progressBar.SetActive(true);
            StartCoroutine(FillProgressBar());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag) && !IsProgressBarFull)
        {
            StopSound();
            progressBar.SetActive(false);
            StopAllCoroutines();
        }
    }

    private IEnumerator FillProgressBar()
    {
        progressBarFront.fillAmount = 0f;
        while (progressBarFront.fillAmount < 1f)
        {
            // Each step adds fillInterval divided by fillTime; with 5 and 0.25 that is 0.05 every
            // 0.25 seconds, about 20 steps, so the bar fills after roughly fillTime seconds.
            progressBarFront.fillAmount += 1f / (fillTime / fillInterval);
            yield return new WaitForSeconds(fillInterval);
        }

        ProgressBarFull();
    }

    private void ProgressBarFull()
    {
        IsProgressBarFull = true;
        progressBar.SetActive(false);

        if (playFinishSound)
        {
            PlayFinishSound();
        }
        else if (playWorkingSound)
        {
            StopSound();
        }

        // SendMessage calls methodToCall by name on the components of the receiver's GameObject,
        // so the name must match a method there.
        receiver.SendMessage(methodToCall);

        if (destroyAfterFinish)
        {
            Invoke("InvokeDestroy", destroyDelay);
        }
    }

    private void InvokeDestroy()
    {
        Destroy(gameObject);
    }

    private void PlayWorkingSound()
    {
        if (playWorkingSound)
        {
            audioSource.enabled = true;
            audioSource.clip = workingSound;
            audioSource.volume = workingSoundVolume;
            audioSource.loop = true;
            audioSource.Play();
        }
    }

    private void StopSound()
    {
        if (playWorkingSound || playFinishSound)
        {
            audioSource.Stop();
            audioSource.enabled = false;
        }
    }

    private void PlayFinishSound()
    {
        if (playFinishSound)
        {
            audioSource.enabled = true;
            audioSource.clip = finishSound;
            audioSource.volume = finishSoundVolume;
            audioSource.loop = false;
            audioSource.Play();
        }
    }
}
