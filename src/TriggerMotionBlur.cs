/*
 * On player entry, waits startDelay and then asks the GameController for a motion blur with the
 * configured timing, after which it may rearm or destroy itself.
 */
using UnityEngine;

public class TriggerMotionBlur : MonoBehaviour {
    [SerializeField]
    public string playerTag = "Player";
    
    public GameController gameController;
    public float startDelay;

    public float duration = 1.0f;
    public float intensity = 1.0f;
    public float fadeInTime = 1.0f;
    public float fadeOutTime = 1.0f;
    public bool extraBlur = true;

    public bool allowMultipleCollision;
    public bool destroyAfterFinish;

    private bool playerCollided = false;



    void Awake () {
	    if (gameController == null) {
            // Falls back to the object tagged GameController when none is assigned in the
            // inspector.
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }
    }

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
		    // The flag stays set during the delay, so re-entering before DoMainPart runs starts
		    // nothing; only DoMainPart can clear it.
		    playerCollided = true;
            Invoke("DoMainPart", startDelay);
        }
	}

    void DoMainPart () {
        gameController.MotionBlurEffect(duration, intensity, fadeInTime, fadeOutTime, extraBlur);
        if (allowMultipleCollision == true) {
            playerCollided = false;
        }
        if (destroyAfterFinish == true) {
                Destroy (this.gameObject);
        }
    }
}
