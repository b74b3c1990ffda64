/*
 * Fades a material's alpha by the distance between this object and a target, checking in a
 * coroutine every checkInterval seconds rather than every frame. Alpha is 0 at or inside
 * minDistance, 1 at or beyond maxDistance, and linear in between.
 */
using UnityEngine;
using System.Collections;

public class MaterialFadeByDistance : MonoBehaviour {

    public Material material;
    public Transform target;
    public float minDistance;
    public bool autoTargetPlayer = true;
    public float maxDistance = 5;
    public float checkInterval = 0.25F;
    public bool stopScriptAtFadeOutComplete = true;


    void Start() {

        if (autoTargetPlayer) {
            target = GameObject.FindGameObjectWithTag("Player").transform;
        }

        StartCoroutine(MainPart());
    }

	IEnumerator MainPart () {

        bool done = false;
        // Starts outside the 0 to 1 alpha range, so the first pass always writes the colour.
        float latestAlpha = -0.1F;
        Color currentColor = material.color;

        while (!done) {
            
            float currentDistance = Vector3.Distance(target.position, transform.position);

            if (currentDistance <= minDistance) {

                currentColor.a = 0F;

                // The zero alpha is still written below before the loop exits.
                if(stopScriptAtFadeOutComplete) {
                    done = true;
                }

            } else if (currentDistance >= maxDistance) {

                currentColor.a = 1F;

            } else if (currentDistance >= minDistance && currentDistance <= maxDistance) {

                // Example: min 1, max 5 and distance 3 give (3 − 1) / (5 − 1) = 0.5.
                currentColor.a = (currentDistance - minDistance) / (maxDistance - minDistance);

            } else {
                Debug.LogWarning("Error bei Fade Material");
            }

            if (currentColor.a != latestAlpha) {
                material.color = currentColor;
                latestAlpha = currentColor.a;
            }

            yield return new WaitForSeconds(checkInterval);
        } 

        yield break;
    }
}
