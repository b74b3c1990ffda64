/*
 * When an object with the player tag enters, spawns every prefab spawnDistance ahead of the target
 * with the target's rotation, then may rearm or destroy itself.
 */
using UnityEngine;

public class TriggerInstantiatePrefabsAtTarget : MonoBehaviour {	
    
    [SerializeField]
    public string playerTag = "Player";

    public Transform target;
    public bool useMainCameraAsTarget;

    public GameObject[] prefabs;

    public float spawnDistance;
    public bool setYtoZero;

    public bool allowMultipleCollision;
    public bool destroyAfterFinish;

    /// <summary>
    /// Blocks repeat spawns and is reset only when allowMultipleCollision is set.
    /// </summary>
    private bool playerCollided = false;

    void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
            playerCollided = true;
            if (useMainCameraAsTarget == true) {
                // Overwrites target on every trigger, so the main camera replaces any assigned
                // transform.
                target = Camera.main.transform;
            }

            foreach (GameObject prefabX in prefabs) {
                //Instantiate prefab X
                Vector3 spawnPosition;
                // Example: a target at (0,1.6,0) facing +z with spawnDistance 3 gives (0,1.6,3),
                // or (0,0,3) with setYtoZero.
                spawnPosition = target.transform.position + target.transform.forward * spawnDistance;
                if (setYtoZero == true) {
                    spawnPosition.y = 0.0f;
                }
                Quaternion spawnRotation;
                spawnRotation = target.transform.rotation;
                Instantiate (prefabX, spawnPosition, spawnRotation);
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
