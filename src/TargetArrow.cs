/*
 * Shows the first child as an arrow only while aiming and turns this object toward a target,
 * easing the rotation a fraction every 0.05 seconds. StartAiming restarts the loop, and StopAiming
 * ends it and hides the arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetArrow : MonoBehaviour {

	void Start () {
		transform.GetChild(0).gameObject.SetActive(false);
	}

	public void StartAiming (Transform target) {
		StopAllCoroutines();
		transform.GetChild(0).gameObject.SetActive(true);
		StartCoroutine(Aiming (target));
	}

	public void StopAiming () {
		StopAllCoroutines();
		transform.GetChild(0).gameObject.SetActive(false);
	}

	IEnumerator Aiming (Transform target) {
		while (true) {
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (target.transform.position - transform.position), Time.deltaTime * 5);
			yield return new WaitForSeconds(0.05f);
		}
	}
}
