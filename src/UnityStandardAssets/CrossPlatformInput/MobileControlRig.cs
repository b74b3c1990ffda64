/*
 * Activates every child control on enable, which ExecuteInEditMode also does in the editor. At
 * Start it creates an EventSystem with standalone and touch input modules when the scene has none,
 * so the UI controls can receive input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.CrossPlatformInput
{
	[ExecuteInEditMode]
	public class MobileControlRig : MonoBehaviour
	{
        void OnEnable()
        {
            CheckEnableControlRig();
        }
        void Start()
        {

            var system = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
            if (system == null)
            {
                var go = new GameObject("EventSystem");
                go.AddComponent<UnityEngine.EventSystems.EventSystem>();
                go.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
                go.AddComponent<UnityEngine.EventSystems.TouchInputModule>();
            }
        }


        private void CheckEnableControlRig() 
		{
            // The rig is always enabled; no condition is checked.
            EnableControlRig(true);
		}

		private void EnableControlRig(bool enabled)
		{
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(enabled);
			}
		}

	}
}
