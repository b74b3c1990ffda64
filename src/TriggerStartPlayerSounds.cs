/*
 * When the player enters, waits soundDelay and then starts one kind of breathing sound on
 * PlayerSounds, chosen by the first true flag. Afterwards it may rearm or destroy itself after
 * destroyDelay.
 */
using UnityEngine;
using System.Collections;

public class TriggerStartPlayerSounds : MonoBehaviour {
    [SerializeField]
	public string playerTag = "Player";

    /// <summary>
    /// Looked up by the PlayerSounds tag in Awake when left unassigned.
    /// </summary>
    public PlayerSounds playerSounds;
    public float soundDelay;

    public bool playSoundBreathAndLoopAnother = false;
    
    /// <summary>
    /// Only the combined breath-and-loop mode reads soundIndex1 and volume1; every other mode uses
    /// the second set.
    /// </summary>
    public int soundIndex1 = 0;
    public float volume1 = 0.75f;
    
    public bool playSoundBreath = false;
    public bool loopSoundBreath = false;
    
    public bool loopSoundBreathAndFadeOut = false;
    
    public int soundIndex2 = 0;
    public float volume2 = 0.5f;
    public float duration2;
    public float fadeTime2 = 1f;

    public bool allowMultipleCollision;
    public bool destroyAfterFinish;
    public float destroyDelay;

	private bool playerCollided = false;
    

    void Awake () {
        if (playerSounds == null) {
            playerSounds = GameObject.FindGameObjectWithTag("PlayerSounds").GetComponent<PlayerSounds>();
        }  
    }


	void OnTriggerEnter (Collider other) {
		if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
            // Stays set through soundDelay, so entries during the wait start nothing.
            playerCollided = true;

			StartCoroutine(DoMainPart());

			
		}
	}

    IEnumerator DoMainPart () {
        yield return new WaitForSeconds(soundDelay);

        // The flags are checked in order, so with both playSoundBreath and loopSoundBreath true
        // only the single breath plays. With no flag set, only a log line is written.
        if (playSoundBreathAndLoopAnother == true) {
            playerSounds.PlaySoundBreathAndLoopAnother(soundIndex1, volume1, soundIndex2, volume2, duration2, fadeTime2);
        } else if (playSoundBreath == true) {
            playerSounds.PlaySoundBreath(soundIndex2, volume2);
        } else if (loopSoundBreath == true) {
            playerSounds.LoopSoundBreath(soundIndex2, volume2);
        } else if (loopSoundBreathAndFadeOut == true) {
            playerSounds.LoopSoundBreath(soundIndex2, volume2, duration2, fadeTime2);
        } else {
            Debug.Log("TriggerPlayerSounds: Kein Soundtyp ausgewählt!");
        }

        if (allowMultipleCollision == true) {
            playerCollided = false;
        }
        if (destroyAfterFinish == true) {
            yield return new WaitForSeconds(destroyDelay);
                Destroy (this.gameObject);
        }
    }
}
