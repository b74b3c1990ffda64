/*
 * Every 30 to 600 seconds it hides the first child and drops the second child's Light to between
 * 1% and 30% of its starting intensity. That lasts 30 steps of 0.05 seconds, about 1.5 seconds,
 * and then both are restored. The order of the children matters.
 */
using UnityEngine;
using System.Collections;


public class LightFlickerFlashlight : MonoBehaviour
{
    private Light lightMain;
    private float lightMainIntensity;
    private GameObject lightEnv;
    private bool lightEnvActive;

    private float minTime = 30f;
    private float maxTime = 600f;

    void Start()
    {
        lightEnv = transform.GetChild(0).gameObject;
        // Read once at Start; every dimming restores this state.
        lightEnvActive = lightEnv.activeSelf;
        lightMain = transform.GetChild(1).GetComponent<Light>();
        lightMainIntensity = lightMain.intensity;
        StartCoroutine(MainThread());
    }
    
    IEnumerator MainThread()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
            lightEnv.SetActive(false);

            //light off - energy sources are almost empty
            for (int i = 1; i <= 30; i++)
            {
                lightMain.intensity = lightMainIntensity * Random.Range(0.01f, 0.3f);
                yield return new WaitForSeconds(0.05f);
            }
            lightMain.intensity = lightMainIntensity;
            lightEnv.SetActive(lightEnvActive);
        }
    }
}
