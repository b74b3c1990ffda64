/*
 * Acts as the per-scene hub that other scripts reach through the static Instance, which Awake
 * sets. Awake also reads the VR flag and switches between the normal and VR camera and interface.
 * Most getters and setters then pick the VR or non-VR copy of the flashlight, arrow, progress bar
 * and text fields from that flag. Start loads the global settings into the pause-menu widgets and
 * applies them to the first-person controller, and the pause buttons save and apply settings and
 * set the time scale. It also drives motion-blur fades, timed on-screen messages and a queued,
 * typed-out voice subtitle with a volume ramp.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Holds the last GameController to run Awake; callers use it through Instance.
    /// </summary>
    static GameController instance;
    public static GameController Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// True when the stored "VR" preference equals 1; SetupDisplayMode sets it in Awake, and most
    /// methods here branch on it.
    /// </summary>
    [HideInInspector]
    public bool VR_MODE=false;

    // Controls
    public GameObject controlsLeft;
    public GameObject controlsRight;
    public Image[] controlsImages;
    public GameObject guiPauseMenu;
    public Button guiBtnPause;
    public Text guiQuestText;
    [Space(10)]
    public Toggle guiSettingsInvertYAxis;
    public Slider guiSettingsSensitivity;
    public Dropdown guiSettingsGraphicsQualitity;
    public GameObject guiMainMenuMesssage;
    public GameObject guiAdFailMessage;
    public Text guiLoadingText;

    [Space(10)]
    public GameObject firstPersonController;
    public IngameAdController ingameAdController;

    UnityStandardAssets.ImageEffects.MotionBlur motionBlurComponent;
    Coroutine motionBlurCoroutine;
    [Space(10)]
    public GameObject controlsParent;
    public GameObject interfaceNonVrParent;
    public GameObject playerCamera;
    public GameObject playerCamera_VR;

    public GameObject flashlight;
    public GameObject flashlight_VR;

    public TargetArrow targetArrow;
    public TargetArrow targetArrow_VR;

    
    public Text guiTextMessage;
    public Text guiTextMessage_VR;

    public Text guiTextMessageVoice;
    public Text guiTextMessageVoice_VR;

    public GameObject progressBar;
    public Image progressBarFront;
    public GameObject progressBar_VR;
    public Image progressBarFront_VR;

    bool messageVoiceIsRunning = false;
    public AudioSource audioSourceMessageVoice;
    public AudioClip soundMessageVoice;
    public float soundMessageVoiceVolume=1;

    // Timer
    [Space(10)]
    public float pauseTimeScale;

    /// <summary>
    /// Queue of quoted voice messages; the head is the one being typed, and it is removed once
    /// fully shown.
    /// </summary>
    [Space(10)]
    List<string> messageVoicesList = new List<string>();

    void Awake()
    {
        instance = this;
        SetupDisplayMode();
    }

    void SetupDisplayMode()
    {
        VR_MODE = PlayerPrefs.GetInt("VR", 0) == 1;

        if (playerCamera)
        {
            playerCamera.SetActive(!VR_MODE);
        }

        if (playerCamera_VR)
        {
            playerCamera_VR.SetActive(VR_MODE);
        }

        // The non-VR controls are shown only outside VR; in VR the non-VR interface is also hidden
        // and the Cardboard view is recentred.
        controlsParent.SetActive(!VR_MODE);

        if (VR_MODE)
        {
            controlsParent.SetActive(false);

            interfaceNonVrParent.SetActive(false);

            Cardboard.SDK.Recenter();
        }
    }


    void Start()
    {
        // Expects the MotionBlur component on the first child of the first-person controller; the
        // blur coroutine drives this component.
        motionBlurComponent = firstPersonController.transform.GetChild(0).GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();

        LoadSettings();
        ApplySettings();
    }

    void LoadSettings()
    {
        guiSettingsSensitivity.value = GlobalGameController.Instance.SettingsGetJoystickSensitivity();
        guiSettingsInvertYAxis.isOn = GlobalGameController.Instance.SettingsGetJoystickInvertYAxis();
        guiSettingsGraphicsQualitity.value = GlobalGameController.Instance.SettingsGetQualitySettings();
    }

    void SaveSettings()
    {
        GlobalGameController.Instance.SettingsSetJoystickSensitivity(guiSettingsSensitivity.value);
        GlobalGameController.Instance.SettingsSetJoystickInvertYAxis(guiSettingsInvertYAxis.isOn);
        GlobalGameController.Instance.SettingsSetQualitySettings(guiSettingsGraphicsQualitity.value);
    }

    void ApplySettings()
    {
        GlobalGameController.Instance.SettingsApplyQualitySettings();
        // The Y axis is inverted by multiplying the Y sensitivity by -1; for example, sensitivity
        // 3 with invert on gives X 3 and Y -3.
        float invert;

        if (GlobalGameController.Instance.SettingsGetJoystickInvertYAxis())
        {
            invert = -1;
        }
        else
        {
            invert = 1;
        }

        firstPersonController.GetComponent<MobileFPSController>().SetXSensitive(GlobalGameController.Instance.SettingsGetJoystickSensitivity());
        firstPersonController.GetComponent<MobileFPSController>().SetYSensitive(GlobalGameController.Instance.SettingsGetJoystickSensitivity()* invert);
    }

    public void ButtonPause()
    {
        AdvertisementController.Instance.InitializeRewardedAdvertisements();
        // The time scale is set to the configurable pauseTimeScale, not fixed at 0; ButtonResume
        // restores it to 1.
        Time.timeScale = pauseTimeScale;
        guiPauseMenu.SetActive(true);
        guiBtnPause.gameObject.SetActive(false);
        SetControlsActive(false);
    }

    public void OnButtonShowAchievements()
    {
        GooglePlayGamesController.Instance.AchievementShow();
    }

    public void ButtonShowAd()
    {
        ingameAdController.OnButtonShowAd();
    }

    public void ButtonAdFailBack()
    {
        guiAdFailMessage.SetActive(false);
    }

    public void ButtonResume()
    {
        // Saving must come before applying, because ApplySettings reads the values back from the
        // global controller, not from the widgets.
        SaveSettings();
        ApplySettings();
        guiMainMenuMesssage.SetActive(false);
        guiAdFailMessage.SetActive(false);
        guiPauseMenu.SetActive(false);
        guiBtnPause.gameObject.SetActive(true);
        SetControlsActive(true);
        Time.timeScale = 1;
    }

    public void ButtonMainMenu() {
        guiMainMenuMesssage.SetActive(true);
    }

    public void ButtonMainMenuYes()
    {
        SaveSettings();
        guiPauseMenu.SetActive(false);
        guiLoadingText.gameObject.SetActive(true);
        // The time scale is reset before loading because it is global and would otherwise carry
        // the pause value into the menu scene.
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }

    public void ButtonMainMenuNo()
    {
        guiMainMenuMesssage.SetActive(false);
    }

    public void SetFlashlightActive(bool stat) {
        if (VR_MODE)
        {
            flashlight_VR.SetActive(stat);
        }
        else
        {
            flashlight.SetActive(stat);
        }
    }

    public TargetArrow GetTargetArrow()
    {
        if (VR_MODE)
        {
            return targetArrow_VR;
        }
        else
        {
            return targetArrow;
        }
    }

    public GameObject GetProgressBar()
    {
        if (VR_MODE)
        {
            return progressBar_VR;
        }
        else
        {
            return progressBar;
        }
    }

    public Image GetProgressBarFront()
    {
        if (VR_MODE)
        {
            return progressBarFront_VR;
        }
        else
        {
            return progressBarFront;
        }
    }

    public void MotionBlurEffect(float duration, float intensity, float fadeInTime=1, float fadeOutTime=1, bool extraBlur=true)
    {
        if (!VR_MODE && GlobalGameController.Instance.SettingsGetMotionBlur())
        {
            // Stopping the previous run keeps a single coroutine writing blurAmount, and a new
            // call restarts from zero blur. Nothing happens in VR or when the blur setting is off.
            if (motionBlurCoroutine != null) StopCoroutine(motionBlurCoroutine);
            motionBlurCoroutine = StartCoroutine(ApplyMotionBlurEffect(duration, intensity, fadeInTime, fadeOutTime, extraBlur));
        }
    }

    IEnumerator ApplyMotionBlurEffect(float duration, float intensity, float fadeInTime, float fadeOutTime, bool extraBlur)
    {
        motionBlurComponent.enabled = true;
        motionBlurComponent.extraBlur = extraBlur;

        // Fade-in takes 20 steps of 0.05, each waiting fadeInTime/20 (0.05 s for 1 s). The loop's
        // last value is about 0.95 × intensity, so blurAmount is then set to exactly intensity.
        // These waits use scaled time.
        float fi = 0;
        while (fi < 1)
        {
            motionBlurComponent.blurAmount = intensity * fi;
            fi += 0.05f;
            yield return new WaitForSeconds(fadeInTime / 20);
        }
        motionBlurComponent.blurAmount = intensity;

        yield return new WaitForSeconds(duration);

        // Fade-out mirrors the fade-in from 1 down to 0 before the component is disabled; the
        // whole effect takes about fadeInTime + duration + fadeOutTime.
        float fo = 1;
        while (fo > 0)
        {
            motionBlurComponent.blurAmount = intensity * fo;
            fo -= 0.05f;
            yield return new WaitForSeconds(fadeOutTime / 20);
        }
        motionBlurComponent.enabled = false;
        yield break;
    }

    public void SetControlsActive(bool stat)
    {
        if (stat)
        {
            if (!VR_MODE)
            {
                controlsLeft.SetActive(true);
                controlsRight.SetActive(true);
                SetButtonPauseActive(true);
            }

            firstPersonController.GetComponent<MobileFPSController>().SetControlsLocked(false);
        }
        else
        {
            // When locking outside VR, both named joysticks are reset before being hidden and the
            // pause button is made non-interactable; the controller lock applies in both modes.
            if (!VR_MODE)
            {
                UltimateJoystick.ResetJoystick("Movement");
                UltimateJoystick.ResetJoystick("Rotation");
                controlsLeft.SetActive(false);
                controlsRight.SetActive(false);
                SetButtonPauseActive(false);
            }

            firstPersonController.GetComponent<MobileFPSController>().SetControlsLocked(true);
        }
    }

    public void SetControlsVisible(bool state)
    {
        if (!VR_MODE)
        {
            foreach (Image img in controlsImages)
            {
                img.enabled = state;
            }
        }
    }

    /// <summary>
    /// Changes only the alpha of each control image and keeps its RGB colour.
    /// </summary>
    public void SetControlsAlpha(float a)
    {
        if (!VR_MODE)
        {
            foreach (Image img in controlsImages)
            {
                Color col = img.color;
                col.a = a;
                img.color = col;
            }
        }
    }

    public void SetButtonPauseActive(bool state)
    {
        if (!VR_MODE)
        {
            guiBtnPause.interactable = state;
        }
    }

    public void StopWalkingVR()
    {
        firstPersonController.GetComponent<MobileFPSController>().moveForward = false;
    }

    public void SetPauseTimeScale(float t)
    {
        pauseTimeScale = t;
    }

    public Text GetGuiTextMessage()
    {
        if (VR_MODE)
        {
            return guiTextMessage_VR;
        }
        else
        {
            return guiTextMessage;
        }
    }

    public Text GetGuiTextMessageVoice()
    {
        if (VR_MODE)
        {
            return guiTextMessageVoice_VR;
        }
        else
        {
            return guiTextMessageVoice;
        }
    }

    public void SetMessage(string message, float time, bool clear=true)
    {
        // Cancelling any pending clear stops an earlier message's timer from wiping this one
        // early. For example, a 5 s message followed 2 s later by another 5 s message stays until
        // 7 s. With clear false, the text stays until the next SetMessage or ClearMessage.
        CancelInvoke("ClearMessage");
        GetGuiTextMessage().text = message;
        SetLastMessage(message);

        if(clear){
            Invoke("ClearMessage", time);
        }
    }

    public void ClearMessage()
    {
        GetGuiTextMessage().text = string.Empty;
    }

    public void SetMessageVoice(string message, float time, float timeAfterFinish)
    {
        // A call made while the coroutine runs only queues the message, which is later shown with
        // the time and timeAfterFinish of the call that started the run.
        message = "\"" + message + "\"";
        SetLastMessage("Voice: " + message);
        messageVoicesList.Add(message);

        if (!messageVoiceIsRunning)
        {
            StartCoroutine(CoSetMessageVoice(time, timeAfterFinish));
        }else
        {
            Debug.LogWarning("SetMessageVoice Notfallsystem aktiv");
        }
    }

    IEnumerator CoSetMessageVoice(float time, float timeAfterFinish)
    {
        messageVoiceIsRunning = true;
        audioSourceMessageVoice.loop = false;
        audioSourceMessageVoice.clip = soundMessageVoice;

        audioSourceMessageVoice.volume = soundMessageVoiceVolume / 5;
        audioSourceMessageVoice.Play();

        while (messageVoicesList.Count != 0)
        {
            // Each message ramps the volume up over 1 s in four 0.25 s steps before typing and
            // down over 1 s after it, then stays silent for timeAfterFinish.
            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 4;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 3;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 2;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 1.5f;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = soundMessageVoiceVolume;

            // The 2 s subtracted covers those two ramps, so typing plus ramps take about time
            // seconds. For example, time 6 with the quoted message "Hi" (4 characters) gives 1 s
            // per character; a time of 2 or less leaves no real pause between characters.
            float characterDelay = time-2;
            characterDelay /= messageVoicesList[0].Length;

            for (int i = 0; i < messageVoicesList[0].Length; i++)
            {
                // Characters are appended, relying on the text being emptied after each message.
                GetGuiTextMessageVoice().text += messageVoicesList[0][i];
                yield return new WaitForSeconds(characterDelay);
            }

            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 1.5f;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 2;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 3;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = soundMessageVoiceVolume / 4;
            yield return new WaitForSeconds(0.25f);
            audioSourceMessageVoice.volume = 0;
            yield return new WaitForSeconds(timeAfterFinish);

            GetGuiTextMessageVoice().text = string.Empty;

            messageVoicesList.RemoveAt(0);
        }

        // Clearing the flag only after the queue is empty lets the next SetMessageVoice start a
        // new run.
        messageVoiceIsRunning = false;
        audioSourceMessageVoice.Stop();
        yield break;
    }

    public void SetLastMessage(string message)
    {
        // Prepends each entry, so the quest log shows the newest first with a blank line between
        // entries.
        guiQuestText.text = message+"\n\n"+guiQuestText.text;
    }
}
