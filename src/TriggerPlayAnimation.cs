/*
 * Plays an Animation after playDelay once the player enters, and can destroy this object on its
 * own separate timer.
 */
using UnityEngine;

public class TriggerPlayAnimation : MonoBehaviour {
    [SerializeField]
    public string playerTag = "Player";

    public bool animDirectCall = false;
    public string animationName;
    public bool animIsOnParent = false;
    public bool animIsOnOtherObject = false;
    public Transform otherObject;
    public float playDelay;


    public bool destroyAfterFinish;
    public float destroyDelay;

    private bool playerCollided = false;



	void OnTriggerEnter (Collider other) {
	// Never reset, so each instance fires at most once.
	if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
		    playerCollided = true;
            // The destroy timer starts together with the play delay, not after playback. With a
            // destroyDelay shorter than playDelay, the object is gone before InvokePlayAnim runs.
            Invoke("InvokePlayAnim", playDelay);
            if (destroyAfterFinish == true) {
                Invoke("InvokeDestroy", destroyDelay);
            }
        }
	}

    void InvokePlayAnim () {
        // The other object takes precedence over the parent, and the parent over this object.
        // animDirectCall plays the default clip instead of animationName.
        if (animIsOnOtherObject == true) {
            if (animDirectCall == false) {
                otherObject.GetComponent<Animation>().Play(animationName);
            } else {
                otherObject.GetComponent<Animation>().Play();
            }
        } else if (animIsOnParent == true) {
            if (animDirectCall == false) {
                transform.parent.GetComponent<Animation>().Play(animationName);
            } else {
                transform.parent.GetComponent<Animation>().Play();
            }
        } else {
            if (animDirectCall == false) {
                GetComponent<Animation>().Play(animationName);
            } else {
                GetComponent<Animation>().Play();
            }
        }
    }

    void InvokeDestroy () {
        Destroy (this.gameObject);
    }
}
