/*
 * Fades a full-screen image. Start begins a slow alpha cross-fade, FadeToClear and FadeToBlack
 * move the image colour toward clear or black, and StartScene and EndScene launch those fades.
 */
using UnityEngine;
using System.Collections;

public class FadeInOut : MonoBehaviour
{
    public UnityEngine.UI.Image FadeImg;
    float fadeSpeed = 0.5f; //Wert für die FadeOut Geschwinkdigkeit  

    void Start()
    {
        Debug.Log("TEst");
        FadeImg.CrossFadeAlpha(0, 100, false);
    }

    IEnumerator FadeToClear()
    {
        FadeImg.gameObject.SetActive(true);
        // Color.Lerp by fadeSpeed × deltaTime closes only a fraction of the remaining gap each
        // frame (0.8 % at 0.5 and 0.016 s). Alpha therefore approaches its target without reaching
        // it, so the loops stop at 0.05 or 0.95 instead.
        FadeImg.color = Color.Lerp(FadeImg.color, Color.clear, fadeSpeed * Time.deltaTime);
        while (FadeImg.color.a >= 0.05f)
        {
            FadeImg.color = Color.Lerp(FadeImg.color, Color.clear, fadeSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        FadeImg.gameObject.SetActive(false);
    }
    IEnumerator FadeToBlack()
    {
        Debug.Log("Test2");
        FadeImg.gameObject.SetActive(true);
        while (FadeImg.color.a < 0.95f)
        {
            FadeImg.color = Color.Lerp(FadeImg.color, Color.black, fadeSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        FadeImg.color = Color.black;
    }

    void StartScene()
    {
        StartCoroutine(FadeToClear());
        if (FadeImg.color.a <= 0.05f)
        {
            FadeImg.color = Color.clear;
            FadeImg.enabled = false;
        }
    }

    public void EndScene(int SceneNumber)
    {
        FadeImg.enabled = true;
        StartCoroutine(FadeToBlack());
    }

}
