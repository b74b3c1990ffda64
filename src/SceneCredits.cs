/*
 * Types out the credits text one character at a time, shows the menu prompt after a second and
 * loads the menu scene once on request. TypeText and SetText are static and take the Text element
 * as a parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneCredits : MonoBehaviour
{
    public float AutoTypeTtime = 0.1f;

    public Text AutoTypeTextElement;

    string AutoTypeTextToType;
    bool buttonPressed = false;

    bool allowLoadScene = false;

    public Text loadingText;

    public Text menuText;


    void Start()
    {
        // The text authored in the scene is captured and cleared, then typed back in.
        AutoTypeTextToType = AutoTypeTextElement.text;
        AutoTypeTextElement.text = string.Empty;

        TypeText(AutoTypeTextElement, AutoTypeTextToType, AutoTypeTtime);

        // A stored mute value of 1 disables the main camera's listener; the default is 0.
        if (PlayerPrefs.GetInt("SettingsMute",0) == 1)
        {
            Camera.main.GetComponent<AudioListener>().enabled = false;
        }
      
        menuText.gameObject.SetActive(false);

        Invoke("ShowMenuText", 1);
    }


    public void LoadMenu()
    {
        // buttonPressed makes repeated presses load the scene once.
        if (!buttonPressed)
        {
            buttonPressed = true;

            AutoTypeTextElement.gameObject.SetActive(false);
            menuText.gameObject.SetActive(false);
            loadingText.gameObject.SetActive(true);

            SceneManager.LoadScene("Menu");
        }
    }


    void ShowMenuText()
    {
        allowLoadScene = true;
        menuText.gameObject.SetActive(true);
    }

    public static void TypeText(Text textElement, string text, float time)
    {
        // Spreads the total time over the characters: 0.1 s over 50 characters gives 0.002 s each.
        // WaitForSeconds resumes at most once per frame, though, so typing runs at about one
        // character per frame. Empty text gives an infinite delay, but the loop then never runs.
        float characterDelay = time / text.Length;

        // The coroutine runs on the Text component, so it stops when that object is deactivated,
        // as LoadMenu does.
        textElement.StartCoroutine(SetText(textElement, text, characterDelay));
    }


    static IEnumerator SetText(Text textElement, string text, float characterDelay)
    {
        for (int i = 0; i < text.Length; ++i)
        {
            textElement.text += text[i];

            yield return new WaitForSeconds(characterDelay);
        }
    }
}
