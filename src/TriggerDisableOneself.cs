/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class TriggerDisableOneself : MonoBehaviour {

	void Start () {
		
	}
	

	void Update () {
		
	}
}
