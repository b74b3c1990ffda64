/*
 * Activates the Google Play Games platform and sends sign-in, the achievement screen and
 * achievement progress through Unity's Social API, with increments going to the plugin directly.
 * The calls that reach the service run only on Android. On other platforms the methods log while
 * debugLog is on, and sign-in shows the menu's warning instead. Each progress report retries
 * inside its own failure callback, so one call sends at most three requests.
 * AchievementUnlockFromTrigger and AchievementUnlockLevel turn trigger names, or the stored level
 * and difficulty, into achievement IDs. The autologin setting is read and written through
 * GlobalGameController.Instance, which must already exist.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GooglePlayGamesController : MonoBehaviour
{
    private static GooglePlayGamesController instance;
    /// <summary>
    /// Controls only the messages that carry debugPrefix; failure messages are logged whatever its
    /// value.
    /// </summary>
    private bool debugLog = false;
    private string debugPrefix = "GPGController: ";
    


    public static GooglePlayGamesController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance == null)
        {
            if (debugLog)
            {
                Debug.Log(debugPrefix + "instance zugewiesen");
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (debugLog)
            {
                Debug.Log(debugPrefix + "instance gelöscht");
            }
            Destroy(gameObject);
        }
        // Runs on every Awake, including for a copy that is destroyed in the branch above.
        ActivatePlayGamesPlatform();
    }

    private void ActivatePlayGamesPlatform()
    {
        // Turns off the plugin's own logging, then makes Play Games the Social platform that the
        // Social calls below go to.
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
        GooglePlayGames.PlayGamesPlatform.Activate();
    }
    
    public void SignInToGooglePlayGames()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Authenticate returns at once and reports its result later in this callback, so the
            // success log or the warning comes afterwards.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    if (debugLog)
                    {
                        Debug.Log(debugPrefix + "login erfolgreich");
                    }
                }
                else
                {
                    ShowSignInWarning();
                    
                    if (debugLog)
                    {
                        Debug.Log(debugPrefix + "login fehlgeschlagen");
                    }
                }
            });
        }
        else
        {
            // Off Android no sign-in is tried and the warning is always shown.
            ShowSignInWarning();
        }
    }

    private void ShowSignInWarning()
    {
        // The warning needs an object tagged MenuScript that has a SceneMenu; when no such object
        // is found, nothing is shown.
        GameObject goMenuScript = GameObject.FindGameObjectWithTag("MenuScript");
        if (goMenuScript != null)
        {
            goMenuScript.GetComponent<SceneMenu>().OnPlayGamesShowSignInWarning();
        }
    }

    /// <summary>
    /// Returns true only when this call opened the achievement screen.
    /// </summary>
    public bool AchievementShow()
    {
        // 1. >> für den fall, dass das autologin im menü ausgeschaltet worden ist aber der spieler sich anmelden will -> Autologin aktivieren
        if (!GlobalGameController.Instance.SettingsGetGooglePlayGamesAutologin())
        {
            // Opening achievements turns autologin back on, and the menu's settings panel is
            // loaded again through LoadPanelSettings.
            GlobalGameController.Instance.SettingsSetGooglePlayGamesAutologin(true);
            GameObject goMenuScript = GameObject.FindGameObjectWithTag("MenuScript");
            if (goMenuScript != null)
            {
                goMenuScript.GetComponent<SceneMenu>().LoadPanelSettings();
            }
        }
        // 2. Anmelden im GPGS versuchen falls noch nicht passiert
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
                return true;
            }
            else
            {
                // SignInToGooglePlayGames finishes through a callback, so the check below sees the
                // sign-in state at the moment the call returns.
                SignInToGooglePlayGames();
                if (Social.localUser.authenticated)
                {
                    Social.ShowAchievementsUI();
                    return true;
                }
                else
                {
                    Debug.Log("error bei erfolge anzeigen");
                    return false;
                }
            }
        }
        else
        {
            if (debugLog)
            {
                Debug.Log(debugPrefix + "Achievements angezeigt");
            }
            // Off Android no screen is opened and the result is always false.
            return false;
        }
    }

    public void AchievementUnlock(string achievement)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // A progress of 100 unlocks the achievement. On failure the same report is sent again
            // from the callback, up to three attempts, and only the last failure ends with a plain
            // log.
            Social.ReportProgress(achievement, 100.0f, (bool success) =>
            {
                if (!success)
                {
                    Debug.Log("Erfolg konnte nicht freigeschaltet werden. Versuche erneut");
                    Social.ReportProgress(achievement, 100.0f, (bool success2) =>
                    {
                        if (!success2)
                        {
                            Debug.Log("Erfolg konnte nicht freigeschaltet werden. Versuche ein letzes mal erneut");
                            Social.ReportProgress(achievement, 100.0f, (bool success3) =>
                            {
                                if (!success3)
                                {
                                    Debug.Log("Erfolg konnte nicht freigeschaltet werden");
                                }
                            });
                        }
                    });
                }
            });
        }
        else
        {
            if (debugLog)
            {
                Debug.Log(debugPrefix + "Achievement " + achievement + " freigeschaltet");
            }
        }
    }

    public void AchievementReveal(string achievement)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // A progress of 0 reveals a hidden achievement without adding progress. It uses the
            // same three-attempt retry chain as AchievementUnlock.
            Social.ReportProgress(achievement, 0.0f, (bool success) =>
            {
                if (!success)
                {
                    Debug.Log("Erfolg konnte nicht offenbart werden. Versuche erneut");
                    Social.ReportProgress(achievement, 0.0f, (bool success2) =>
                    {
                        if (!success2)
                        {
                            Debug.Log("Erfolg konnte nicht offenbart werden. Versuche ein letzes mal erneut");
                            Social.ReportProgress(achievement, 0.0f, (bool success3) =>
                            {
                                if (!success3)
                                {
                                    Debug.Log("Erfolg konnte nicht offenbart werden");
                                }
                            });
                        }
                    });
                }
            });
        }
        else
        {
            if (debugLog)
            {
                Debug.Log(debugPrefix + "Achievement " + achievement + " enthüllt");
            }
        }
    }
    

    public void AchievementIncrement(string achievement, int value)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Uses the plugin's IncrementAchievement, which adds value steps, instead of Social. A
            // retry sends the same value again after a failure.
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievement, value, (bool success) =>
            {
                if (!success)
                {
                    Debug.Log("Erfolg konnte nicht freigeschaltet werden. Versuche erneut");
                    GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievement, value, (bool success2) =>
                    {
                        if (!success2)
                        {
                            Debug.Log("Erfolg konnte nicht freigeschaltet werden. Versuche ein letzes mal erneut");
                            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievement, value, (bool success3) =>
                            {
                                if (!success3)
                                {
                                    Debug.Log("Erfolg konnte nicht freigeschaltet werden");
                                }
                            });
                        }
                    });
                }
            });
        }
        else
        {
            if (debugLog)
            {
                Debug.Log(debugPrefix + "Achievement Fortschritt für " + achievement + " um " + value + " erhöht");
            }
        }
    }

    /// <summary>
    /// Each known trigger name maps to one ID; unknown names are only logged. IDs 02 and 03 are
    /// also revealed in AchievementUnlockLevel.
    /// </summary>
    public void AchievementUnlockFromTrigger(string s)
    {
        if (s == "achievement_good_old_times")
        {
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_01");
        }
        else if (s == "achievement_thats_all")
        {
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_02");
        }
        else if (s == "achievement_everyone_should_do_it")
        {
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_03");
        }
        else
        {
            Debug.Log(s + " konnte keinem Erfolg in AchievementsUnlockFromTrigger zugeordnet werden.");
        }
    }

    public void AchievementUnlockLevel() // setzt ein Achievement falls ein Level in Google Play Games geschafft wurde. hierfür wird das GlobalGameController.Instance.LevelGetCurrentScene() verwendet
    {
        string levelName = GlobalGameController.Instance.LevelGetCurrentScene();
        // Read without a default, so a missing key matches none of Normal, Hard or Insane. For the
        // forest, dungeon and small town levels that leads to the error log.
        string levelDifficulty = PlayerPrefs.GetString("CurrentDifficulty"); // einsammeln des verwendeten Schwirigkeitsgrads. Ist der Schwirigkeitsgrad eines levels einzigartig kann diese funktion ausgelassen werden. das Level Dungeon mit den Schwierigkeitsgraden hard und Insane sind beispiele für diese funktion

        // Levels Erfolg freischalten nach Level
        if (levelName == "LevelTutorial")
        {
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_04");
        }
        else if (levelName == "LevelIntro_Part1")
        {
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_05");
        }
        else if (levelName == "LevelForest")
        {
            // Normal adds no difficulty achievement; the empty branch only keeps it away from the
            // error log.
            if (levelDifficulty == "Normal")
            {
            }
            else if (levelDifficulty == "Hard")
            {
                AchievementUnlock("YOUR_ACHIEVEMENT_ID_06");
            }
            else if (levelDifficulty == "Insane")
            {
                AchievementUnlock("YOUR_ACHIEVEMENT_ID_07");
            }
            else
            {
                Debug.Log("Error bei Level Erfolg freischalten bei " + levelName);
            }
            //global
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_08");
            AchievementReveal("YOUR_ACHIEVEMENT_ID_03");
            AchievementReveal("YOUR_ACHIEVEMENT_ID_09");
        }
        else if (levelName == "LevelDungeon")
        {
            if (levelDifficulty == "Normal")
            {
            }
            else if (levelDifficulty == "Hard")
            {
                AchievementUnlock("YOUR_ACHIEVEMENT_ID_10");
            }
            else if (levelDifficulty == "Insane")
            {
                AchievementUnlock("YOUR_ACHIEVEMENT_ID_11");
            }
            else
            {
                Debug.Log("Error bei Level Erfolg freischalten bei " + levelName);
            }
            //global
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_12");
            // Reveals ID 02, which the trigger "achievement_thats_all" later unlocks.
            AchievementReveal("YOUR_ACHIEVEMENT_ID_02");
        }
        else if (levelName == "LevelSmallTown")
        {
            if (levelDifficulty == "Normal")
            {
            }
            else if (levelDifficulty == "Hard")
            {
                AchievementUnlock("YOUR_ACHIEVEMENT_ID_13");
            }
            else if (levelDifficulty == "Insane")
            {
                AchievementUnlock("YOUR_ACHIEVEMENT_ID_14");
            }
            else
            {
                Debug.Log("Error bei Level Erfolg freischalten bei " + levelName);
            }
            //global
            AchievementUnlock("YOUR_ACHIEVEMENT_ID_15");
            AchievementReveal("YOUR_ACHIEVEMENT_ID_16");
        }
        else
        {
            // Reached by any scene name other than the five listed in
            // GlobalVariables.levels_SceneNames.
            Debug.Log("Errror beim ermitteln des Levels zum Erfolg freischalten");
        }
    }
}
