/*
 * Teaches the controls, with separate VR and touch-screen coroutines chosen at start. Each hides
 * the exit trigger, locks controls and shows timed messages, then waits for the player to act. In
 * VR it watches the player position start and stop changing; on touch screens it polls the look
 * and move joysticks and spots the pause menu through the time scale. At the end the exit trigger
 * is revealed. ExitLevel records completion for the current scene and difficulty in PlayerPrefs
 * and loads the win screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestLevelTutorial : MonoBehaviour
{
    public GameObject triggerExit;

    public Text guiMessage;

    public GameObject gameController;

    public Transform player;

    /// <summary>
    /// Last sampled player position, which the VR coroutine compares to tell when walking starts
    /// and stops.
    /// </summary>
    public Vector3 latestPlayerPos;

    /// <summary>
    /// Passed by name to UltimateJoystick.GetPosition to read each stick.
    /// </summary>
    public string moveJoystickName = "Movement";
    public string lookJoystickName = "Rotation";

    void Start()
    {
        if (GameController.Instance.VR_MODE)
        {
            StartCoroutine(MainThread_VR());
        }
        else
        {
            StartCoroutine(MainThread());
        }
    }


    IEnumerator MainThread_VR()
    {
        triggerExit.SetActive(false);

        GameController.Instance.SetControlsActive(false);

        yield return new WaitForEndOfFrame();

        GameController.Instance.StopWalkingVR();

        yield return new WaitForSeconds(2.5f);

        GameController.Instance.SetMessage("Don't worry ;-) This is a very short tutorial.", 5, true);

        // Each wait is the message's display time plus one second of gap.
        yield return new WaitForSeconds(5 + 1f);

        GameController.Instance.SetMessage("It's only for getting comfortable with the controls in a secure zone before you start a real level.", 6, true);

        yield return new WaitForSeconds(6 + 1f);

        GameController.Instance.SetControlsActive(true);

        GameController.Instance.SetMessage("Press any button to start walking and look in the direction you want to walk. Then Press the button again to stop walking.\n\nNote: If your VR headset doesn’t have a button, you can connect a Bluetooth controller for start / stop walking.\nBut further control options for Bluetooth controllers are currently not available.", 0, false);

        yield return new WaitForSeconds(1);

        latestPlayerPos = player.position;

        // The first loop ends when the player starts moving. The second samples every half second
        // and ends once two samples match, meaning walking stopped. Unity's Vector3 == treats
        // points closer than about 1e-5 as equal, so tiny drift counts as standing still.
        while(latestPlayerPos == player.position)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1);

        while (latestPlayerPos != player.position)
        {
            latestPlayerPos = player.position;
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(2);

        GameController.Instance.ClearMessage();

        yield return new WaitForSeconds(1);

        GameController.Instance.SetMessage("Good! That's all you must know! Now just walk a little bit around to make sure that you can deal with the controls. \nIf you're ready walk into the green particles to exit the tutorial!", 14, true);

        triggerExit.gameObject.SetActive(true);

        yield break;
    }


    IEnumerator MainThread()
    {
        triggerExit.SetActive(false);

        GameController.Instance.SetControlsActive(false);

        yield return new WaitForSeconds(2f);

        GameController.Instance.SetMessage("Don't worry ;-) This is a short tutorial.", 4, true);

        yield return new WaitForSeconds(4 + 1f);

        GameController.Instance.SetMessage("It's only for getting comfortable with the controls in a secure zone before you start a real level.", 7, true);

        yield return new WaitForSeconds(7 + 1f);

        GameController.Instance.SetMessage("Hold and drag the right joystick to look around. Maybe it helps you to imagine that you're holding an Xbox or Playstation controller ;)", 0, false);

        yield return new WaitForSeconds(5f);

        GameController.Instance.SetControlsActive(true);

        while (true)
        {
            // Any non-zero look-stick position ends the wait; it is checked every half second.
            Vector2 joystickRightPos = UltimateJoystick.GetPosition(lookJoystickName);

            if (joystickRightPos != Vector2.zero)
                break;

            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(2f);

        GameController.Instance.ClearMessage();

        yield return new WaitForSeconds(0.5f);

        GameController.Instance.SetMessage("Good!", 3, true);

        yield return new WaitForSeconds(3 + 1f);

        GameController.Instance.SetMessage("And now hold and drag the left joystick to move the character.", 0, false);

        while (true)
        {
            Vector2 joystickLeftPos = UltimateJoystick.GetPosition(moveJoystickName);
            if (joystickLeftPos != Vector2.zero)
                break;

            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(2f);

        GameController.Instance.ClearMessage();

        yield return new WaitForSeconds(0.5f);

        GameController.Instance.SetMessage("Good!", 3, true);

        yield return new WaitForSeconds(3 + 1f);

        GameController.Instance.SetMessage("Maybe you noticed that you needn't hit the joysticks perfectly. They jump to your fingers position!", 7, true);

        yield return new WaitForSeconds(7 + 1f);

        GameController.Instance.SetMessage("Now touch the pause button in the upper left corner. There you can do things like adjust the look around sensitivity or invert the y-axis. There is also a quest log!", 0, false);

        // WaitForSeconds runs on scaled time. With a pause scale of 0.1, each 0.1 s poll takes
        // about one real second instead of never ending, so this coroutine still sees the pause.
        gameController.GetComponent<GameController>().SetPauseTimeScale(0.1f);

        // Any time scale other than exactly 1 counts as paused.
        while (Time.timeScale == 1)
        {
            yield return new WaitForSeconds(0.1f);
        }

        GameController.Instance.ClearMessage();

        // Once the pause is seen, the pause scale is set to 0; the loop below waits until the time
        // scale is back at 1, when the player resumes.
        GameController.Instance.GetComponent<GameController>().SetPauseTimeScale(0);

        yield return new WaitForSeconds(2f);

        while (Time.timeScale != 1)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(2f);

        GameController.Instance.SetMessage("That's all you must know! Now just walk a little bit around to make sure that you can deal with the controls. \nIf you're ready walk into the green particles to exit the tutorial!", 14, true);

        triggerExit.gameObject.SetActive(true);

        yield break;
    }


    void ExitLevel()
    {
        string currentLevel = GlobalGameController.Instance.LevelGetCurrentScene();
        string currentDifficulty = PlayerPrefs.GetString("CurrentDifficulty");

        // The key joins scene name and difficulty; for example, scene "Tutorial" with difficulty
        // "Normal" stores "TutorialDifficultyNormal" = 1.
        PlayerPrefs.SetInt(currentLevel + "Difficulty" + currentDifficulty, 1);

        SceneManager.LoadScene("WinScreen");
    }
}
