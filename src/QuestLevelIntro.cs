/*
 * Drives the opening level as one long coroutine. The player wakes with controls locked, is turned
 * level in non-VR mode and is told to find a flashlight. When the flashlight trigger sets a flag,
 * the ambient sound is ducked, the flashlight and the extra sounds and objects switch on, and the
 * volume is ramped back up. The exit trigger is then revealed and the arrow points at it; entering
 * it fades to black and loads the win screen three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class QuestLevelIntro : Quest
{
    [Space(10)]
    public AudioSource ambientAudioSource;
    /// <summary>
    /// Cached from the inspector-assigned source in Start, so MainThread can restart the track and
    /// scale its volume relative to the original level.
    /// </summary>
    AudioClip ambientSound;
    float ambientSoundVolume;

    public Transform cameraTransform;

    bool flashlightFound;

    public AudioClip[] soundsAfterFlashlight;
    public GameObject[] objectsAfterFlashlight;

    public Transform triggerExitLevel;

    void Start()
    {
        base.Start();

        ambientSound = ambientAudioSource.clip;
        ambientSoundVolume = ambientAudioSource.volume;

        // Hidden until the flashlight phase is over; MainThread enables it again near its end.
        triggerExitLevel.gameObject.SetActive(false);

        StartCoroutine(MainThread());
    }


    IEnumerator MainThread()
    {
        GameController.Instance.SetControlsActive(false);

        if (VR_MODE)
        {
            // VR skips the turning sequence below, so the rotation is reset here and controls come
            // back at once.
            transform.localRotation = new Quaternion(0, 0, 0, 1);
        }

        ambientAudioSource.Stop();
        ambientAudioSource.clip = ambientSound;
        ambientAudioSource.volume = ambientSoundVolume;
        ambientAudioSource.loop = true;
        ambientAudioSource.Play();

        if (VR_MODE)
        {
            GameController.Instance.SetControlsActive(true);   
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
            GameController.Instance.MotionBlurEffect(5, 0.8f, 2.5f, 2.5f, true);

            yield return new WaitForSeconds(1f);
        }

        playerSounds.PlaySoundBreathAndLoopAnother(12, 0.7f, 7, 0.7f, 0, 1);

        yield return new WaitForSeconds(0.5f);

        if (!VR_MODE)
        {
            // Compares the quaternion's x component, not an angle. Each fixed step turns the body
            // -1 degree about x and the camera -1 degree about y until x is no longer positive. A
            // 30 degree start (x ≈ 0.26) takes about 30 steps, after which both are snapped to
            // identity.
            while (transform.localRotation.x > 0)
            {
                transform.Rotate(new Vector3(-1, 0, 0));
                cameraTransform.Rotate(new Vector3(0, -1, 0));

                yield return new WaitForFixedUpdate();
            }

            transform.localRotation = new Quaternion(0, 0, 0, 1);
            cameraTransform.localRotation = new Quaternion(0, 0, 0, 1);

            GameController.Instance.SetControlsActive(true);
        }

        yield return new WaitForSeconds(1f);

        GameController.Instance.SetMessageVoice("fuck, it happened again!", 4, 2);

        yield return new WaitForSeconds(9f);

        GameController.Instance.SetMessage("Find a flashlight", messageTimeLong, true);

        // Polled every 0.1 s and set only by OnTriggerFlashlightFound.
        while (!flashlightFound)
        {
            yield return new WaitForSeconds(0.1f);
        }

        ingameAdController.SetAdsActive(false);

        playerSounds.FadeOutSoundBreath(0.25f, 0);
        GameController.Instance.MotionBlurEffect(1f, 0.5f, 1, 3, true);

        // Ducks the ambient track in five steps over 0.65 s; a base volume of 0.6 goes 0.4, 0.3,
        // 0.2, 0.15, 0.1.
        ambientAudioSource.volume = ambientSoundVolume / 1.5f;
        yield return new WaitForSeconds(0.1f);
        ambientAudioSource.volume = ambientSoundVolume / 2;
        yield return new WaitForSeconds(0.1f);
        ambientAudioSource.volume = ambientSoundVolume / 3;
        yield return new WaitForSeconds(0.15f);
        ambientAudioSource.volume = ambientSoundVolume / 4;
        yield return new WaitForSeconds(0.15f);
        ambientAudioSource.volume = ambientSoundVolume / 6;
        yield return new WaitForSeconds(0.15f);

        GameController.Instance.SetFlashlightActive(true);

        // Each clip plays once at the player's position; empty arrays play and enable nothing.
        foreach (AudioClip cilp in soundsAfterFlashlight)
        {
            AudioSource.PlayClipAtPoint(cilp, transform.position, 1);
        }

        foreach (GameObject obj in objectsAfterFlashlight)
        {
            obj.SetActive(true);
        }

        playerSounds.PlaySoundBreathAndLoopAnother(8, 1, 7, 1, 3, 20);

        yield return new WaitForSeconds(3f);

        GooglePlayGamesController.Instance.AchievementUnlock("ACHIEVEMENT_ID_INTRO_PLACEHOLDER");

        yield return new WaitForSeconds(1f);

        // Raises the volume back in five steps over two seconds, ending at the cached original.
        ambientAudioSource.volume = ambientSoundVolume / 3;
        yield return new WaitForSeconds(0.5f); 
        ambientAudioSource.volume = ambientSoundVolume / 2.5f;
        yield return new WaitForSeconds(0.5f);
        ambientAudioSource.volume = ambientSoundVolume / 2;
        yield return new WaitForSeconds(0.5f);
        ambientAudioSource.volume = ambientSoundVolume / 1.5f;
        yield return new WaitForSeconds(0.5f);
        ambientAudioSource.volume = ambientSoundVolume;

        yield return new WaitForSeconds(3f);

        GameController.Instance.SetMessage("Walk deeper into the forest", messageTimeLong, true);

        // The trigger becomes active two seconds before the arrow is aimed at it.
        triggerExitLevel.gameObject.SetActive(true);

        yield return new WaitForSeconds(2f);

        _TargetArrow.StartAiming(triggerExitLevel);

        yield return new WaitForSeconds(3f);

        GameController.Instance.SetMessageVoice("You must stop this ...", 4, 2);

        yield return new WaitForSeconds(10f);

        GameController.Instance.SetMessageVoice("... it's the only way to escape from this place.", 5, 3);

        yield return new WaitForSeconds(10f);

        GameController.Instance.SetMessageVoice("Not far from here is a house. Maybe we find something useful there.", 7, 3);

        yield break;
    }


    void OnTriggerFlashlightFound()
    {
        flashlightFound = true;
    }


    void OnTriggerExitLevel()
    {
        // The win screen loads three seconds later by method name, after the two-second fade below
        // has finished. The player's health component is made invincible across this gap.
        Invoke("LoadSceneWinScreen", 3);

        GetComponent<PlayerHealth>().SetInvincible(5);

        fadeImg.CrossFadeAlpha(0, 0, false);
        fadeImg.enabled = true;
        fadeImg.CrossFadeAlpha(1, 2, false);
    }
}
