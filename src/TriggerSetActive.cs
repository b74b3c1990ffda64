/*
 * On player entry, sets every listed object active or inactive according to setActiveParameter,
 * then may rearm or destroy itself.
 */
using UnityEngine;

public class TriggerSetActive : MonoBehaviour {
    public GameObject[] targetObject;
    public bool setActiveParameter = true;

    public bool allowMultipleCollision;
    public bool destroyAfterFinish;

    [SerializeField]
    public string playerTag = "Player";
    private bool playerCollided = false;

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
            playerCollided = true;

            // Later entries only repeat the same state; nothing here switches the objects back.
            foreach (GameObject targetObjectX in targetObject) {
                targetObjectX.SetActive(setActiveParameter);
            }
            if (allowMultipleCollision == true) {
                playerCollided = false;
            }
            if (destroyAfterFinish == true) {
                Destroy (this.gameObject);
            }
        }
	}
}
