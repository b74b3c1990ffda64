/*
 * Each physics step sets the light's intensity between minIntensity and maxIntensity from Perlin
 * noise sampled at a random x and the current time.
 */
using UnityEngine;

public class FireLightScript : MonoBehaviour {

	public Light fireLight;
	private float random;
	public float minIntensity = 0.25f;
	public float maxIntensity = 0.5f;

	void FixedUpdate() {
		random = Random.Range (0.0f, 150.0f);
		float noise = Mathf.PerlinNoise(random, Time.time);
		fireLight.GetComponent<Light>().intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
	}
}
