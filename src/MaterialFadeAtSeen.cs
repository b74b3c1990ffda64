/*
 * Fades a material's alpha from maxAlpha to minAlpha once the player can see this object, then
 * optionally destroys the object. Start picks the ray origin and runs MainPart, which checks
 * visibility every checkInterval seconds and destroys the object early if PlayerIsGone. Once the
 * object is seen, MainPart can schedule TriggerTrigger, waits fadeDelay, lowers alpha every 0.1
 * seconds, then waits destroyDelay.
 */
using System.Collections;
using UnityEngine;

public class MaterialFadeAtSeen : MonoBehaviour {

	public Material material;
	public Transform playerRayStartposition;
	public Transform enemyRayEndPosition;
	public bool skipRaycasting;

	public float playerFieldOfViewDegrees = 90f;
	public float playerFieldOfViewDistance = 30f;
	public float checkInterval = 0.25f;
	public float minAlpha;
	public float maxAlpha = 1f;
	public float fadeDelay = 1f;
	public float fadeTime = 2f;

	[Space(10)]

	public bool autoDestroyAtDistance = true;
	public float autoDestroyDistance = 40;

	[Space(10)]

	public bool destroyAfterFinish = true;
	public float destroyDelay = 1;

	[Space(10)]

	public bool triggerTriggerAtSeen;
	public Transform trigger;
	public Collider playerCollider;
	public float triggerDelay;


	void Start () {
		if (playerRayStartposition == null) {
			// Falls back to the main camera, so the ray origin is set before MainPart starts its
			// checks.
			playerRayStartposition = Camera.main.transform;
		}

		StartCoroutine(MainPart());

	}

	IEnumerator MainPart () {

		Color newColor = material.color;
		float currentAlpha = maxAlpha;
		newColor.a = maxAlpha;
		material.color = newColor;

		while (!PlayerCanSeeGameobject()) {
			if (PlayerIsGone()) {
				Destroy(gameObject);
				yield break;
			}
			yield return new WaitForSeconds(checkInterval);
		}

		if (triggerTriggerAtSeen) {
			Invoke("TriggerTrigger", triggerDelay);
		}

		yield return new WaitForSeconds(fadeDelay);

		// The clamp below lets this exact comparison reach minAlpha. Each step removes (max - min)
		// / fadeTime * 0.1: with max 1, min 0 and fadeTime 2, that is 0.05 per step, 20 steps,
		// about 2 seconds.
		while (currentAlpha != minAlpha) {
			currentAlpha -= (maxAlpha - minAlpha) / fadeTime * 0.1f;
			if (currentAlpha < minAlpha) {
				currentAlpha = minAlpha;
			}
			newColor.a = currentAlpha;
			material.color = newColor;

			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(destroyDelay);

		if (destroyAfterFinish) {
			Destroy(gameObject);
		}
	
	}

	void TriggerTrigger () {
		// Sends OnTriggerEnter with the player collider to the trigger object, as though the
		// player had entered it.
		trigger.SendMessage("OnTriggerEnter", playerCollider);
	}

	bool PlayerCanSeeGameobject () {

		if (skipRaycasting) {
			return true;
		}

		RaycastHit hit;

		Vector3 direction = enemyRayEndPosition.position - playerRayStartposition.position;
		// Uses half the angle, so 90 degrees allows 45 on either side of forward.
		if(Vector3.Angle(direction, playerRayStartposition.forward) <= playerFieldOfViewDegrees * 0.5f) {
			// Only a first hit within playerFieldOfViewDistance on this object or its ray end counts as seen.
			if (Physics.Raycast(playerRayStartposition.position, direction, out hit, playerFieldOfViewDistance)) {
				return hit.transform == enemyRayEndPosition || hit.transform == transform;
			}
		}
		return false;
	}

	bool PlayerIsGone () {

		// With raycasting skipped, the object is never removed for distance.
		if (skipRaycasting) {
			return false;
		}

		float distance = Vector3.Distance(playerRayStartposition.position, enemyRayEndPosition.position);
		if (autoDestroyAtDistance) {
			if (distance >= autoDestroyDistance) {
				return true;
			}
			return false;
		}
		return false;
	}
}
