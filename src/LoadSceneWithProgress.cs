using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadSceneWithProgress : MonoBehaviour
{
    /// <summary>
    /// Kann verwendet werden um eine Szene in Unity zu laden und den Ladevorschritt in Prozent auf einem Text Element angezeigt zu bekommen.
    /// </summary>
    /// <param name="sceneToLoad">Die Szene die geladen werden soll im Buildindex von Unity</param>
    /// <param name="loadingTextElement">Text Element in dem LOADING % angezeigt wird</param>
    public void Do(string sceneToLoad, Text loadingTextElement)
    {
        StartCoroutine(MainPart(sceneToLoad, loadingTextElement));
    }

    IEnumerator MainPart(string s, Text t)
    {
        // The scene must be in the build settings. Name or path both work.
        AsyncOperation async = SceneManager.LoadSceneAsync(s);
        // While activation is held back, progress stops at 0.9.
        async.allowSceneActivation = false;
        int fakeCount = 90;
        while (!async.isDone)
        {
            if(async.progress < 0.9f)
            {
                // The cast truncates, so progress 0.456 shows 45%.
                t.text = "LOADING: " + (int)(async.progress * 100) + "%";
            }
            else
            {
                // From 0.9 on, a counter rises by one per frame from 90 to at most 100 while
                // activation proceeds. The new scene usually replaces this one before the counter
                // reaches 100.
                t.text = "LOADING: " + fakeCount + "%";
                if(fakeCount < 100)
                {
                    fakeCount++;
                }
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
