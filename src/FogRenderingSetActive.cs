/*
 * On start, sets the scene-wide fog flag from setActiveParameter.
 */
using UnityEngine;

public class FogRenderingSetActive : MonoBehaviour {

    public bool setActiveParameter = true;

	void Start() {
        RenderSettings.fog = setActiveParameter;
    }
}
