/*
 * Base behaviour for level quests. Start caches the VR flag and target arrow from
 * GameController.Instance, adds its own AudioSource, and reads GameController and PlayerSounds
 * from the assigned gameController object; subclasses rely on it having run. Text messages clear
 * on a timer. Voice messages are queued and typed out letter by letter while a voice sound ramps
 * up and down. Finishing a level records a medal in PlayerPrefs before WinScreen loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Quest : MonoBehaviour {

    protected bool VR_MODE = false;

    // Allgemein
    public GameObject gameController;
    public IngameAdController ingameAdController;
    protected TargetArrow _TargetArrow;
    protected GameController gameControllerScript;
    protected PlayerSounds playerSounds;
    protected AudioSource audiosrc;

    // Platformspezifisch
    // Message
    public Image fadeImg;
    public Text guiMessage;
    public float messageTimeNormal = 4;
    public float messageTimeLong = 6;
    // MessageVoice
    public Text guiMessageVoice;
    public AudioClip voiceSound;
    public float voiceSoundVolume = 1;
    List<string> messageVoicesList = new List<string>();
    bool messageVoicesIsRunning = false;

    // Gemeinsam benutzte Memberfunktionen
    protected void Start () {
        VR_MODE = GameController.Instance.VR_MODE;

        _TargetArrow = GameController.Instance.GetTargetArrow();

        audiosrc = gameObject.AddComponent<AudioSource>(); 
        audiosrc.priority = 1;
        audiosrc.maxDistance = 2;

        gameControllerScript = gameController.GetComponent<GameController>();
        playerSounds = gameController.GetComponentInChildren<PlayerSounds>();
    }

    // Message
    public void SetMessage(string message, float time, bool clear = true) {
        // Cancelling first stops an earlier message's timer from clearing this one early. With
        // clear set to false, the text stays until it is replaced.
        CancelInvoke("ClearMessage");
        guiMessage.text = message;
        gameControllerScript.SetLastMessage(message);

        if (clear) {
            Invoke("ClearMessage", time);
        }
    }

    void ClearMessage() {
        guiMessage.text = string.Empty;
    }

    // MessageVoice
    public void SetMessageVoice(string message, float time, float timeAfterFinish) {
        message = "\"" + message + "\"";
        gameControllerScript.SetLastMessage("Voice: " + message);
        messageVoicesList.Add(message);

        // A message added while the coroutine runs is picked up by its while loop. It is shown
        // with the time values of the call that started the coroutine.
        if (!messageVoicesIsRunning) {
            StartCoroutine(CoSetMessageVoice(time, timeAfterFinish));
        } else {
            Debug.LogWarning("SetMessageVoice Notfallsystem aktiv");
        }
    }

    IEnumerator CoSetMessageVoice(float time, float timeAfterFinish) {

        messageVoicesIsRunning = true;
        audiosrc.loop = false;
        audiosrc.clip = voiceSound;
        audiosrc.volume = voiceSoundVolume / 3;
        // The clip starts once for the whole queue; only its volume is stepped for each message.
        audiosrc.Play();

        while (messageVoicesList.Count != 0) {

            audiosrc.volume = voiceSoundVolume / 4;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = voiceSoundVolume / 3;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = voiceSoundVolume / 2;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = voiceSoundVolume / 1.5F;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = voiceSoundVolume;


            // Two seconds go to the volume ramps, and the rest is spread over the characters. For
            // example, time 6 with a 10-character message, quotes included, gives 0.4 s per
            // character.
            float characterDelay = time - 2;
            characterDelay = characterDelay / messageVoicesList[0].Length;
            for (int i = 0; i < messageVoicesList[0].Length; i++) {
                guiMessageVoice.text += messageVoicesList[0][i];
                yield return new WaitForSeconds(characterDelay);
            }

            audiosrc.volume = voiceSoundVolume / 1.5f;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = voiceSoundVolume / 2;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = voiceSoundVolume / 3;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = voiceSoundVolume / 4;
            yield return new WaitForSeconds(.25f);
            audiosrc.volume = 0;
            // The volume stays at 0 during this pause, and the text is cleared and removed only
            // afterwards. Each message therefore takes about time + timeAfterFinish seconds.
            yield return new WaitForSeconds(timeAfterFinish);

            guiMessageVoice.text = string.Empty;
            messageVoicesList.RemoveAt(0);
        }

        messageVoicesIsRunning = false;
        audiosrc.Stop();
    }

    // Allgemein
    public void LoadSceneWinScreen() {
        SaveMedal();
        SceneManager.LoadScene("WinScreen");
    }

    public void SaveMedal() {
        string currentScene = GlobalGameController.Instance.LevelGetCurrentScene();
        string currentDifficulty = PlayerPrefs.GetString("CurrentDifficulty");
        // Example key: a scene named Dungeon on Hard stores DungeonDifficultyHard = 1.
        PlayerPrefs.SetInt(currentScene + "Difficulty" + currentDifficulty, 1);
    }
}
