using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the player stays in an enemy trigger zone, this casts a ray from the main camera toward
/// the zone's parent every 0.75 s. It sends damage only when the enemy is inside the view cone and
/// range.
/// </summary>
public class SendDamageWithRaycast : MonoBehaviour {

	private Transform target;
	public float fieldOfViewDegrees = 40;
	public float fieldOfViewDistance = 20;
	public string enemyTag = "Enemy";
	public string triggerZoneTag = "TriggerZoneEnemy";

	public float damage = 20;
	public float damage_VR = 40;

	//if player stays in trigger, generate ray every x second and check if enemy is in field of view
	//only send damage to enemy if enemy is within view of player
	//check distance of enemy to player

	bool sendDamageIsRunning = false;

	GameObject triggerZone;


	void Start() {
		rayStartposition = Camera.main.transform;
	}

	public void OnTriggerStay(Collider other) {
		// OnTriggerStay fires every physics step, so the flag keeps more than one damage loop from
		// starting.
		if (!sendDamageIsRunning && other.CompareTag(triggerZoneTag)) {
			// The zone must be a child of the enemy, since its parent is aimed at.
			target = other.transform.parent;
			triggerZone = other.gameObject;
			sendDamageIsRunning = true;
			StartCoroutine(SendDamage());
		}
	}

	void OnTriggerExit(Collider other) {
		sendDamageIsRunning = false;
		target = null;
		StopAllCoroutines();
	}

	IEnumerator SendDamage () {
		while (true) {
			// A destroyed or deactivated zone ends the loop and clears the flag, so a later stay can
			// start it again.
			if (triggerZone == null || triggerZone.activeSelf == false) {
				target = null;
				sendDamageIsRunning = false;
				yield break;
			}
			yield return new WaitForSeconds(0.75f);
			
			Debug.Log("SendDamage running");
			if (target != null) {
				Vector3 rayDirection = target.transform.position - rayStartposition.position;

				RaycastHit hit;

				// The cone is split on both sides: 40 degrees allows up to 20 away from camera
				// forward.
				if (Vector3.Angle(rayDirection, rayStartposition.forward) <= fieldOfViewDegrees * 0.5f) {

					if (Physics.Raycast(rayStartposition.position, rayDirection, out hit, fieldOfViewDistance)) {
						// Only a first hit on an enemy-tagged object counts. Anything closer along
						// the ray blocks the damage.
						if (hit.transform.CompareTag(enemyTag)) {
							float dmg;
							if (GameController.Instance.VR_MODE) {
								dmg = damage_VR;
							} else {
								dmg = damage;
							}
							// VR deals damage_VR (40 by default) instead of 20. Receivers without
							// ApplyDamage are ignored.
							hit.transform.SendMessage("ApplyDamage", dmg, SendMessageOptions.DontRequireReceiver);
						}
					}

				}
			}
		}
	}

	void CanSeeEnemy() {
	}

	RaycastHit hit;
	Transform rayStartposition;
}
