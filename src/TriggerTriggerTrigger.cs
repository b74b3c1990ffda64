/*
 * Forwards the player's entry to the receiver, or to this object's parent, by sending it an
 * OnTriggerEnter message with the same collider, then may rearm or destroy itself.
 */
using UnityEngine;

public class TriggerTriggerTrigger : MonoBehaviour {
    [SerializeField]
    public string playerTag = "Player";

    public bool recieverIsParent;
    public Transform receiver;

    public bool allowMultipleCollision;
    public bool destroyAfterFinish;

    private bool playerCollided = false;

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
            playerCollided = true;
            if (recieverIsParent == true) {
                receiver = transform.parent;
            }
            // Any OnTriggerEnter on the receiver's components runs as if the receiver itself had
            // been entered.
            receiver.SendMessage("OnTriggerEnter", other);
            if (allowMultipleCollision == true) {
                playerCollided = false;
            }
            if (destroyAfterFinish == true) {
                Destroy (this.gameObject);
            }
        }
	}
}
