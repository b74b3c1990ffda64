/*
 * Controls one breathing AudioSource using clips chosen by index. It supports single plays,
 * endless loops, timed loops that fade out, and a play-then-loop sequence. Each entry point that
 * starts a clip first calls StopAllBreathInvokesAndCoroutines, so the newest request cancels any
 * pending stop, fade or sequence from an earlier one. StopSoundBreath ends each path by stopping,
 * clearing and disabling the source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerSounds : MonoBehaviour {

    public AudioClip[] soundsBreath;
    public AudioSource audioSourceBreath;
    Coroutine fadeOutCoroutine;
    Coroutine playAndLoopCoroutine;
    
    /// <summary>
    /// Coroutine handles are kept because StopCoroutine needs the handle to stop a particular run.
    /// </summary>
    void StopAllBreathInvokesAndCoroutines() {
        CancelInvoke("StopSoundBreath");
        CancelInvoke("FadeOutSoundBreath");
        if (fadeOutCoroutine != null) {
            StopCoroutine(fadeOutCoroutine);
            fadeOutCoroutine = null;
        }
        if (playAndLoopCoroutine != null) {
            StopCoroutine(playAndLoopCoroutine);
            playAndLoopCoroutine = null;
        }
    }

    public void PlaySoundBreathAndLoopAnother(int soundIndex1, float volume1, int soundIndex2, float volume2,
                                              float duration2 = 0, float fadeTime2 = 1.0F) {
        // StartCoroutine runs the sequence up to its first yield before returning. Its
        // PlaySoundBreath call therefore stops any earlier sequence still held in the field before
        // this assignment replaces it.
        playAndLoopCoroutine = StartCoroutine(DoPlaySoundBreathAndLoopAnother(soundIndex1, volume1, soundIndex2, volume2, duration2, fadeTime2));
    }

    IEnumerator DoPlaySoundBreathAndLoopAnother(int soundIndex1, float volume1, int soundIndex2, float volume2, 
                                                float duration2, float fadeTime2) {

        PlaySoundBreath(soundIndex1, volume1);

        // The extra 0.1 s leaves a short gap after the first clip's length before the loop takes
        // over.
        yield return new WaitForSeconds(GetLengthSoundBreath(soundIndex1) + 0.1F);

        // A duration of 0 means the loop runs until something else stops it.
        if (duration2 == 0) {
            LoopSoundBreath(soundIndex2, volume2);
        } else {
            LoopSoundBreath(soundIndex2, volume2, duration2, fadeTime2);
        }
    }

    public void PlaySoundBreath(int soundIndex, float volume = 1.0F) {
        StopAllBreathInvokesAndCoroutines();

        audioSourceBreath.enabled = true;
        audioSourceBreath.loop = false;
        audioSourceBreath.clip = soundsBreath[soundIndex];
        audioSourceBreath.volume = volume;

        audioSourceBreath.Play();

        // A fallback stop is scheduled 5 s past the clip's length, so a 2 s clip disables the
        // source at 7 s.
        Invoke("StopSoundBreath", soundsBreath[soundIndex].length + 5);
    }

    public void LoopSoundBreath(int soundIndex, float volume = 1.0F) {
        StopAllBreathInvokesAndCoroutines();

        audioSourceBreath.enabled = true;
        audioSourceBreath.loop = true;
        audioSourceBreath.clip = soundsBreath[soundIndex];
        audioSourceBreath.volume = volume;

        audioSourceBreath.Play();
    }

    public void LoopSoundBreath(int soundIndex, float volume, float duration, float fadeTime = 1.0F) {
        StopAllBreathInvokesAndCoroutines();

        audioSourceBreath.enabled = true;
        audioSourceBreath.loop = true;
        audioSourceBreath.clip = soundsBreath[soundIndex];
        audioSourceBreath.volume = volume;
        audioSourceBreath.Play();

        // The fade is delayed so that it ends at duration. For example, 5 s with a 1 s fade loops
        // for 4 s, then fades for 1 s.
        FadeOutSoundBreath(fadeTime, duration - fadeTime);
    }

    public void FadeOutSoundBreath(float fadeTime, float delay = 0) {
        fadeOutCoroutine = StartCoroutine(DoFadeOutSoundBreath(fadeTime, delay));
    }

    IEnumerator DoFadeOutSoundBreath(float time, float delay) {

        yield return new WaitForSeconds(delay);

        float startVolume = audioSourceBreath.volume;
        float f = 1.0F;
        // Each step lowers the volume by a tenth of the start volume and waits time / 10. The fade
        // therefore spans about the given time before the source is stopped.
        while (f > 0.1) {
            audioSourceBreath.volume = startVolume * f;
            f = f - 0.1F;
            yield return new WaitForSeconds(time / 10);
        }

        StopSoundBreath();
    }

    public void StopSoundBreath() {
        audioSourceBreath.Stop();
        audioSourceBreath.clip = null;
        audioSourceBreath.enabled = false;
    }

    public float GetLengthSoundBreath(int soundIndex) {
        return soundsBreath[soundIndex].length;
    }

}
