/*
 * After the player enters and startDelay passes, shows a message through the GameController
 * instance, either as text or as a voice message, and can then destroy itself.
 */
using UnityEngine;

public class TriggerSetMessage : MonoBehaviour {
    [SerializeField]
    public string playerTag = "Player";

    public string message;
    public float time;
    public bool voiceMessage;
    public float timeAfterFinish;
    public float startDelay;

    public bool destroyAfterFinish;

    private bool playerCollided = false;

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
            // Never cleared, so the message shows at most once per instance.
            playerCollided = true;
            Invoke("DoMainPart", startDelay);
        }
	}

    void DoMainPart () {
        if (voiceMessage == false) {
            GameController.Instance.SetMessage(message, time, true);
        } else {
            GameController.Instance.SetMessageVoice(message, time, timeAfterFinish);
        }

        if (destroyAfterFinish == true) {
            Destroy (this.gameObject);
        }
    }
}
