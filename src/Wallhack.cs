/*
 * Waits five seconds after start, then picks one random child of collectibles and switches the
 * first renderer found on or under it to the given shader, tinted magenta.
 */
using UnityEngine;
using System.Collections;

public class Wallhack : MonoBehaviour
{
    public Transform collectibles;
    public Shader wallhackMaterial;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(ShowNextItem());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator ShowNextItem()
    {
        yield return new WaitForSeconds(5);

        // The integer overload excludes the upper bound, so with five children the index is 0 to
        // 4.
        int randomChild = Random.Range(0, collectibles.childCount);
        Debug.Log(randomChild);

        var targetRenderer = collectibles.GetChild(randomChild).GetComponentInChildren<Renderer>();
        targetRenderer.material.shader = wallhackMaterial;
        targetRenderer.material.color = Color.magenta;
    }
}
