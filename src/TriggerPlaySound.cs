/*
 * Keeps its AudioSource disabled until the player enters. It then enables the source and plays the
 * configured clip at the configured volume, and may rearm or destroy itself after destroyDelay.
 */
using UnityEngine;

public class TriggerPlaySound : MonoBehaviour {
    private AudioSource my_audiosource;
    [SerializeField]
    public string playerTag = "Player";
    public AudioClip sound;
    public float volume = 1.0f;
    public bool allowMultipleCollision;
    public bool destroyAfterFinish;
    public float destroyDelay = 15.0f;
    private bool playerCollided = false;

    void Start () {
	    my_audiosource = GetComponent <AudioSource> ();
	    my_audiosource.enabled = false;
	}

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
		    playerCollided = true;
		    my_audiosource.enabled = true;
		    my_audiosource.volume = volume;
		    my_audiosource.clip = sound;
		    my_audiosource.Play ();
            if (allowMultipleCollision == true) {
                // Cleared right after Play, so each re-entry restarts the same clip from the
                // beginning.
                playerCollided = false;
            }
            if (destroyAfterFinish == true) {
                // Destroying this object also removes its AudioSource, so a delay shorter than the
                // clip cuts the sound off.
                Invoke("InvokeDestroy", destroyDelay);
            }
        }
	}
    void InvokeDestroy () {
        Destroy (this.gameObject);
    }
}
