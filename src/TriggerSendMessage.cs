/*
 * On player entry, calls the method named methodToCall by SendMessage on the receiver or on this
 * object's parent, then may rearm or destroy itself.
 */
using UnityEngine;

public class TriggerSendMessage : MonoBehaviour {
    [SerializeField]
    public string playerTag = "Player";

    public string methodToCall;
    public bool recieverIsParent;
    public Transform receiver;

    public bool allowMultipleCollision;
    public bool destroyAfterFinish;

    private bool playerCollided = false;

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
            playerCollided = true;
            if (recieverIsParent == true) {
                // Replaces any inspector-assigned receiver on the first trigger.
                receiver = transform.parent;
            }
            receiver.SendMessage(methodToCall);
            if (allowMultipleCollision == true) {
                playerCollided = false;
            }
            if (destroyAfterFinish == true) {
                Destroy (this.gameObject);
            }
        }
	}
}
