using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VrJoystickUiInput : MonoBehaviour
{
	public Transform playerCamera;


	void Start ()
	{
		if (playerCamera == null) {
			// The fallback needs a camera tagged MainCamera.
			playerCamera = Camera.main.transform;
		}
	}

	void Update ()
	{

		// Special code for VR Joystic.  If joystick enabled, allow Unity to recieve "Any Key" as a pointer for selecting UI buttons.
		if (Input.anyKeyDown && !Input.GetMouseButtonDown (0) && !Input.GetMouseButtonUp (0)) {
			Ray r = new Ray (playerCamera.position, playerCamera.forward);
			RaycastHit hit;
			// Only colliders within 80 units are hit, so menu items need colliders.
			if (Physics.Raycast (r, out hit, 80f)) {
				try {
					ExecuteEvents.Execute (hit.transform.gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
				} catch {
				}


			}
		}
	}
}
