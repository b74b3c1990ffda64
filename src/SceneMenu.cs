/*
 * Drives the main menu: a chain of panels from level selection through difficulty and display mode
 * to loading a level, plus settings, medals, achievements, credits and a social link. Level
 * progress lives in PlayerPrefs keys built from a scene name in GlobalVariables.levels_SceneNames,
 * the word "Difficulty" and a difficulty name. The levelIndex field, kept within 0 to 4 by the
 * Next and Previous buttons, ties the selection panel to the unlock and load steps. Loading stores
 * the chosen scene in GlobalGameController before the scene change, and later scenes read it back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Advertisements;

public class SceneMenu : MonoBehaviour 
{
    // Game title and hint
        public Text loadingText;
        public Text hintText;

    // Main menu panels
        public GameObject panelMedals;
        public Text txtMedals;
        public GameObject panelWarningEarlyAcces;
        public GameObject startElements;
        public GameObject panelSelectLevel;
        public GameObject panelVrInformation;
        public GameObject panelSelectDisplayMode;
        public GameObject panelWarningAdFail;
        public GameObject panelSelectDifficulty;
        public GameObject panelSettings;	
        public GameObject panelPlayGamesInfo;

    // Select level panel
        public Text txtLevelNumber;
        public Text txtLevelName;
        public Button btnNextLevel;
        public Button btnPreviousLevel;

        public Sprite imgStarEmpty;
        public Sprite imgStarGold;
        public Image imgNormal;
        public Image imgHard;
        public Image imgInsane;
        public Text txtNormal;
        public Text txtHard;
        public Text txtInsane;

        public GameObject btnPlay;
        public GameObject btnUnlockLevel;
        public GameObject panelPlayPreviousLevel;

        public Button btnStartVrMode;
        public GameObject panelVrModeNotAvailable;

    // Select display mode menu
        public Text textVrInfoWaittime;
        public Button btnVrInfoStart;
        public Button btnVrInfoBack;

    // Variables
        private int levelIndex = 0;
        /// <summary>
        /// Difficulty names indexed 0 to 2; the d argument of GetDifficultyFinished indexes this
        /// array, and the same names are written to "CurrentDifficulty".
        /// </summary>
        private string[] difficultyArray = new string[3] {"Normal", "Hard", "Insane"};

    // Settings menu
        public Toggle guiInvertYAxis;
        public Slider guiSensitivity;
        public Dropdown guiGraphicsQualitity;
        public Toggle guiGooglePlayGamesAutologin;

    // Facebook menu
        public Button btnFacebook;
        /// <summary>
        /// Cleared by OpenFacebookPage and set by OnApplicationPause, so it tells whether the app
        /// paused during the 2 s check.
        /// </summary>
        private bool leftApp = false;

    // Other
        private bool adShown = false;
        public Text txtGoogleServicesFail;

        private bool buttonPlayPressed = false;


    private void Start()
    {
        AdvertisementController.Instance.InitializeNormalAdvertisements();
        AdvertisementController.Instance.InitializeRewardedAdvertisements();

        // Index 0 matches the initial value of levelIndex, so the panel and the field start in
        // step.
        LoadPanelSelectLevelData(0);
        LoadMedalsAmount();
        LoadPanelSettings();

        // The flag is cleared as soon as it is read, so the warning shows once per time the flag
        // is set and later menu loads skip it.
        if (PlayerPrefs.GetInt("ShowEarlyAccessWarnung", 0) == 1) 
        {
            PlayerPrefs.SetInt("ShowEarlyAccessWarnung", 0);
            panelWarningEarlyAcces.SetActive(true);
            startElements.SetActive(false);
        }

        QualitySettings.SetQualityLevel(1);

        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;  

        // Resets the difficulty to Normal on each menu load; the difficulty buttons overwrite it
        // before a level starts.
        PlayerPrefs.SetString("CurrentDifficulty", "Normal");
    }

    private void Awake ()
    {
        if (Application.platform == RuntimePlatform.Android) 
        {
            // Google Play Games sign-in is only attempted on Android, after a 0.5 s delay, and
            // SignIn still checks the autologin setting.
            Invoke("SignIn", 0.5f);
        }
    }

    private void SignIn ()
    {
        if (GlobalGameController.Instance.SettingsGetGooglePlayGamesAutologin ()) 
        {
            GooglePlayGamesController.Instance.SignInToGooglePlayGames();        
        }
    }

    public void OnPlayGamesShowSignInWarning ()
    {
        panelPlayGamesInfo.SetActive (true);
    }

    /// <summary>
    /// Counts eleven possible medals: Normal only for levels 0 and 1, and all three difficulties
    /// for levels 2 to 4 (2 + 9 = 11), which is why the total is written as 11.
    /// </summary>
    private void LoadMedalsAmount ()
    {
        int i = 0;

        if (GetDifficultyFinished (0, 0)) 
        {
            i++;
        }
        if (GetDifficultyFinished (1, 0)) 
        {
            i++;
        }
        if (GetDifficultyFinished (2, 0)) 
        {
            i++;
        }
        if (GetDifficultyFinished (2, 1)) 
        {
            i++;
        }
        if (GetDifficultyFinished (2, 2)) 
        {
            i++;
        }
        if (GetDifficultyFinished (3, 0)) 
        {
            i++;
        }
        if (GetDifficultyFinished (3, 1)) 
        {
            i++;
        }
        if (GetDifficultyFinished (3, 2)) 
        {
            i++;
        }
        if (GetDifficultyFinished (4, 0)) 
        {
            i++;
        }
        if (GetDifficultyFinished (4, 1)) 
        {
            i++;
        }
        if (GetDifficultyFinished (4, 2)) 
        {
            i++;
        }
        txtMedals.text = i + " / " + "11";
    }

    // Returns if level was finished on given difficulty
    private bool GetDifficultyFinished (int i, int d)
    {
        // A level counts as finished on a difficulty only when its key holds exactly 1, and a
        // missing key reads as 0. For a scene name S and d = 1, the key is S + "DifficultyHard".
        if (PlayerPrefs.GetInt (GlobalVariables.levels_SceneNames [i] + "Difficulty" + difficultyArray[d], 0) == 1) 
        {
            return true;
        } 
        else 
        {
            return false;
        }
    }

    // Returns if a single level was finnished (on any difficulty)
    private bool GetLevelFinished (int i)
    {
        // Any of the three difficulties marks the level as finished, so a Hard-only finish still
        // counts.
        if (GetDifficultyFinished(i, 0) || GetDifficultyFinished(i, 1) || GetDifficultyFinished(i, 2))  
        {
            return true;
        } 
        else 
        {
            return false;
        }
    }

    private void LoadPanelSelectLevelData (int i)
    {
    // Check if level supports VR mode
        if (GlobalVariables.levels_VrSupported [i]) 
        {
            btnStartVrMode.enabled = true;
            panelVrModeNotAvailable.SetActive (false);
        } 
        else 
        {
            // Without VR support, the VR button component is disabled rather than hidden, and a
            // notice panel is shown instead.
            btnStartVrMode.enabled = false;
            panelVrModeNotAvailable.SetActive (true);
        }




    // Stars
        imgNormal.sprite = imgStarEmpty;
        imgHard.sprite = imgStarEmpty;
        imgInsane.sprite = imgStarEmpty;

        // Together with the empty sprites above, this resets every star and label, so nothing from
        // the previously shown level carries over.
        imgNormal.enabled = true;
        imgHard.enabled = true;
        imgInsane.enabled = true;

        txtNormal.enabled = true;
        txtHard.enabled = true;
        txtInsane.enabled = true;




    // Check if level is playable
        if (i == 0 || i == 1  
            || PlayerPrefs.GetInt("LevelUnlocked" + GlobalVariables.levels_SceneNames [i], 0) == 1
            || GetLevelFinished (i) 
            || GetLevelFinished(i - 1)) 
        {
            // Reached when the level is 0 or 1, was unlocked by a rewarded ad, is finished, or the
            // level before it is finished. The i == 0 test short-circuits first, so
            // GetLevelFinished is never called with -1. Example: level 3 opens once level 2 is
            // finished on any difficulty.
            btnPlay.SetActive(true);
            btnUnlockLevel.SetActive(false);
            panelPlayPreviousLevel.SetActive(false);
        } 
        else 
        {
            btnPlay.SetActive(false);
            btnUnlockLevel.SetActive(true);
            // Makes the unlock button interactable again after OnButtonUnlockLevel disabled it
            // during an ad.
            btnUnlockLevel.GetComponent<Button>().interactable = true;
            panelPlayPreviousLevel.SetActive(true);
        }




    // Tutorial
        if (i == 0) 
        {
            txtLevelNumber.text = "Level 0:";
            txtLevelName.text = "Tutorial";

            btnNextLevel.gameObject.SetActive(true);
            // Level 0 hides Previous and level 4 hides Next, which keeps levelIndex within the 0
            // to 4 range this method handles.
            btnPreviousLevel.gameObject.SetActive(false);

            if (GetDifficultyFinished (0, 0)) 
            {
                imgNormal.sprite = imgStarGold;
            }

            // Levels 0 and 1 only show the Normal star; their Hard and Insane stars and labels are
            // hidden.
            imgHard.enabled = false;
            imgInsane.enabled = false;

            txtHard.enabled = false;
            txtInsane.enabled = false;
        } 
    // Intro
        else if (i == 1) 
        {
            txtLevelNumber.text = "Level 1:";
            txtLevelName.text = "Intro";

            btnNextLevel.gameObject.SetActive(true);
            btnPreviousLevel.gameObject.SetActive(true);

            if (GetDifficultyFinished (1, 0)) 
            {
                imgNormal.sprite = imgStarGold;
            }

            imgHard.enabled = false;
            imgInsane.enabled = false;

            txtHard.enabled = false;
            txtInsane.enabled = false;
        } 
    // Forest
        else if (i == 2) 
        {
            txtLevelNumber.text = "Level 2:";
            txtLevelName.text = "Forest";

            btnNextLevel.gameObject.SetActive(true);
            btnPreviousLevel.gameObject.SetActive(true);

            if (GetDifficultyFinished (2, 0))   
            {
                imgNormal.sprite = imgStarGold;
            }

            if (GetDifficultyFinished (2, 1))    
            {
                imgHard.sprite = imgStarGold;
            }

            if (GetDifficultyFinished (2, 2))   
            {
                imgInsane.sprite = imgStarGold;
            }
        } 
    // Detours
        else if (i == 3) 
        {
            txtLevelNumber.text = "Level 3:";
            txtLevelName.text = "Detours";

            btnNextLevel.gameObject.SetActive(true);
            btnPreviousLevel.gameObject.SetActive(true);

            if (GetDifficultyFinished (3, 0))   
            {
                imgNormal.sprite = imgStarGold;
            }

            if (GetDifficultyFinished (3, 1))    
            {
                imgHard.sprite = imgStarGold;
            }

            if (GetDifficultyFinished (3, 2))   
            {
                imgInsane.sprite = imgStarGold;
            }
        }
    // Burglar
        else if (i == 4) 
        {
            txtLevelNumber.text = "Level 4:";
            txtLevelName.text = "Burglar";

            btnNextLevel.gameObject.SetActive(false);
            btnPreviousLevel.gameObject.SetActive(true);

            if (GetDifficultyFinished (4, 0))   
            {
                imgNormal.sprite = imgStarGold;
            }

            if (GetDifficultyFinished (4, 1))    
            {
                imgHard.sprite = imgStarGold;
            }

            if (GetDifficultyFinished (4, 2))   
            {
                imgInsane.sprite = imgStarGold;
            }
        }
        else 
        {
            // Reached only for an index outside 0 to 4.
            Debug.Log("Error bei select level menu");
        }
    }

	public void LoadPanelSettings ()
	{
		guiSensitivity.value = GlobalGameController.Instance.SettingsGetJoystickSensitivity ();
		guiInvertYAxis.isOn = GlobalGameController.Instance.SettingsGetJoystickInvertYAxis ();
		guiGooglePlayGamesAutologin.isOn = GlobalGameController.Instance.SettingsGetGooglePlayGamesAutologin ();

		// The dropdown position is used directly as the stored quality value.
		guiGraphicsQualitity.value = GlobalGameController.Instance.SettingsGetQualitySettings ();
	}

	private void SavePanelSettings ()
	{
		GlobalGameController.Instance.SettingsSetJoystickSensitivity (guiSensitivity.value);
		GlobalGameController.Instance.SettingsSetJoystickInvertYAxis (guiInvertYAxis.isOn);
		GlobalGameController.Instance.SettingsSetGooglePlayGamesAutologin (guiGooglePlayGamesAutologin.isOn);

		GlobalGameController.Instance.SettingsSetQualitySettings (guiGraphicsQualitity.value);
	}

	public void OnButtonSettingsSave ()
	{
		SavePanelSettings ();
		// Settings are stored only through this button; leaving through OnButtonBack alone keeps
		// the old values.
		OnButtonBack ();
	}

	public void OnButtonSettingsDefaultSettings ()
	{
		GlobalGameController.Instance.SettingsRestoreDefault ();
		// Reloads the controls so they show the restored values instead of the edited ones.
		LoadPanelSettings ();
	}
		
	private void ShowLoading ()
	{
        Hints hints = new Hints();
        hintText.text = hints.GetRandomHint ();

        loadingText.gameObject.SetActive (true);
        hintText.gameObject.SetActive (true);

        startElements.SetActive (false);
        panelSelectLevel.SetActive (false);
        panelSelectDifficulty.SetActive (false);
        panelSelectDisplayMode.SetActive (false);
        panelVrInformation.SetActive (false);
    }
		
	/// <summary>
	/// Records the scene name and index in GlobalGameController first. In VR mode it then swaps the
	/// target to "VrWarmup", which loads the recorded scene itself. After requesting an ad, it
	/// waits 2 s before starting the load.
	/// </summary>
	private IEnumerator LoadLevel (int i)
	{
        ShowLoading ();
		// Applies the saved quality before loading, replacing the fixed level 1 that Start sets.
		GlobalGameController.Instance.SettingsApplyQualitySettings ();

        string lvl = GlobalVariables.levels_SceneNames[i];

        GlobalGameController.Instance.LevelSetCurrentScene (lvl);
        GlobalGameController.Instance.LevelSetCurrentIndex (i);

        if (PlayerPrefs.GetInt("VR", 0) == 1) 
        {
            lvl = "VrWarmup";

            // Unlike the rolls elsewhere, Random.Range(0, 101) yields 0 to 100, so a chance value
            // of 30 passes on 31 of 101 possible rolls.
            if (Random.Range (0, 101) <= GlobalVariables.rndAdChance_Menu_StartLevel_VR) 
            {
                ShowAd ();
                yield return new WaitForSeconds (2f);
            }
        }
        else 
        {
            if (Random.Range (0, 101) <= GlobalVariables.rndAdChance_Menu_StartLevel) 
            {
                ShowAd ();
                yield return new WaitForSeconds (2f);
            }	
        }

        LoadSceneWithProgress load = gameObject.AddComponent(typeof(LoadSceneWithProgress)) as LoadSceneWithProgress;
        load.Do (lvl, loadingText);
    }

    public void OnButtonBack ()
    {
        startElements.SetActive (true);

        panelMedals.SetActive(false);
        panelWarningEarlyAcces.SetActive (false);
        panelSelectLevel.SetActive (false);
        panelSelectDifficulty.SetActive (false);
        panelSettings.SetActive (false);
        panelSelectDisplayMode.SetActive (false);
    }

    public void OnButtonCredits ()
    {
        ShowLoading ();
        SceneManager.LoadScene ("Credits");
    } 

    public void OnButtonAchievements ()
    {
        txtGoogleServicesFail.gameObject.SetActive(false);

        if (GooglePlayGamesController.Instance.AchievementShow() == false) 
        {
            txtGoogleServicesFail.gameObject.SetActive(true);
            // The alpha is set back to 1 instantly first, because an earlier 5 s fade leaves the
            // text at 0.
            txtGoogleServicesFail.CrossFadeAlpha(1f, 0f, false);
            txtGoogleServicesFail.CrossFadeAlpha(0f, 5f, false);
        }
    } 

    public void OnButtonSelectLevel ()
    {
        panelMedals.SetActive(true);
        startElements.SetActive (false);
        panelSelectLevel.SetActive (true);
    }

    public void OnButtonSettings ()
    {
        startElements.SetActive (false);
        panelSettings.SetActive (true);
    }

    public void OnButtonDownloadVrMinigame ()
    {
        Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.vrminigame");
    }

    public void OnButtonFacebook ()
    {
        StartCoroutine(OpenFacebookPage());  
    }

    /// <summary>
    /// Unity calls this on both pause and resume, so any call during the 2 s window counts as
    /// having left the app.
    /// </summary>
    private void OnApplicationPause ()
    {
        leftApp = true;
    }

    IEnumerator OpenFacebookPage ()
    {
        // Disabled for the 2 s check, so a second press cannot start an overlapping attempt that
        // resets leftApp.
        btnFacebook.interactable = false;
        leftApp = false;

        // Tries the Facebook app link first; if no pause happens within 2 s, the app is taken as
        // not opened and the web page opens instead.
        Application.OpenURL ("fb://page/100000000000000");

        yield return new WaitForSeconds (2f);

        if (leftApp == true) 
        {
            leftApp = false;
        } 
        else 
        {
            Application.OpenURL ("https://facebook.com/100000000000000");
        }

        btnFacebook.interactable = true;
    }

    public void OnButtonNext ()
    {
        // Both arrows are hidden here, and LoadPanelSelectLevelData shows only the ones valid for
        // the new index.
        btnNextLevel.gameObject.SetActive (false);
        btnPreviousLevel.gameObject.SetActive (false);
        levelIndex++;
        LoadPanelSelectLevelData (levelIndex);
    }

    public void OnButtonPrevious ()
    {
        btnNextLevel.gameObject.SetActive (false);
        btnPreviousLevel.gameObject.SetActive (false);
        levelIndex--;
        LoadPanelSelectLevelData (levelIndex);
    }

    public void OnButtonPlay ()
    {
        panelMedals.SetActive(false);
        panelSelectLevel.SetActive (false);

    // For intro levels do not show difficulty
        if (levelIndex == 0 || levelIndex == 1) 
        {
            // Levels 0 and 1 skip the difficulty panel and go straight to display mode with
            // Normal.
            OnButtonDifficultyNormal ();
        } 
        else 
        {
            panelSelectDifficulty.SetActive (true);
        }
    }

    public void OnButtonUnlockLevel ()
    {
        // This also blocks ShowAd for the rest of this menu, so no normal ad follows a rewarded ad
        // request.
        adShown = true;
        panelWarningAdFail.SetActive (false);
        btnUnlockLevel.GetComponent<Button>().interactable = false;
        // The button stays non-interactable until AdvertisementController_OnRewardedAdFailed or
        // LoadPanelSelectLevelData enables it again.
        AdvertisementController.Instance.ShowRandomRewardedAdvertisement(this);
    }

    public void AdvertisementController_OnRewardedAdSuccessful ()
    {
        // Writes the same key that LoadPanelSelectLevelData checks, so the redraw below shows Play
        // instead of Unlock for this level.
        PlayerPrefs.SetInt("LevelUnlocked" + GlobalVariables.levels_SceneNames [levelIndex], 1);

        panelSelectLevel.SetActive (true);
        panelWarningAdFail.SetActive (false);
        LoadPanelSelectLevelData (levelIndex);
    }   

    public void AdvertisementController_OnRewardedAdFailed ()
    {
        panelWarningAdFail.SetActive (true);
        panelSelectLevel.SetActive (false);
        btnUnlockLevel.GetComponent<Button>().interactable = true;
    }

    public void OnButtonBackToSelectLevel ()
    {
        panelSelectLevel.SetActive (true);
        panelWarningAdFail.SetActive (false);
        panelSelectDifficulty.SetActive (false);
        panelSelectDisplayMode.SetActive (false);
        panelVrInformation.SetActive (false);
    }

    public void OnButtonDifficultyNormal ()
    {
        PlayerPrefs.SetString("CurrentDifficulty", "Normal");
        panelSelectDifficulty.SetActive (false);
        panelSelectDisplayMode.SetActive (true);
    }

    public void OnButtonDifficultyHard ()
    {
        PlayerPrefs.SetString("CurrentDifficulty", "Hard");
        panelSelectDifficulty.SetActive (false);
        panelSelectDisplayMode.SetActive (true);
    }

    public void OnButtonDifficultyInsane ()
    {
        PlayerPrefs.SetString("CurrentDifficulty", "Insane");
        panelSelectDifficulty.SetActive (false);
        panelSelectDisplayMode.SetActive (true);
    }

    public void OnButtonDisplayModeStandard ()
    {
        PlayerPrefs.SetInt ("VR", 0);
        StartCoroutine(LoadLevel(levelIndex));
    }

    public void OnButtonDisplayModeVR ()
    {
        panelVrInformation.SetActive (true);
        panelSelectDisplayMode.SetActive (false);

        StartCoroutine(VrCountdown ());

        CancelInvoke("ShowAd");
    }

    private IEnumerator VrCountdown ()
    {
        // The countdown runs only while this flag is unset, and the flag is set before counting,
        // so later visits unlock the buttons at once. The loop shows 15 down to 0, which is
        // sixteen one-second steps with Start and Back locked.
        if (PlayerPrefs.GetInt ("VrWithCountdownShown", 0) != 1) 
        {
            PlayerPrefs.SetInt ("VrWithCountdownShown", 1);

            btnVrInfoStart.interactable = false;
            btnVrInfoBack.interactable = false;

            int i = 15;
            while (i >= 0) 
            {
                textVrInfoWaittime.text = i + " seconds left";
                yield return new WaitForSeconds(1f);
                i--;
            }

            textVrInfoWaittime.gameObject.SetActive (false);

            btnVrInfoStart.interactable = true;
            btnVrInfoBack.interactable = true;
        } 
        else 
        {
            textVrInfoWaittime.gameObject.SetActive (false);
        }
    }

    public void OnButtonVrInformationStart ()
    {
        PlayerPrefs.SetInt ("VR", 1);
        // VR is stored as 1 before loading, so LoadLevel and the scenes after it run in VR mode.
        StartCoroutine(LoadLevel(levelIndex));
    }

    public void ShowAd ()
    {
        // adShown is set after the first ad here and by OnButtonUnlockLevel, so at most one ad
        // goes through this method per menu instance.
        if (adShown == false) 
        {        
            AdvertisementController.Instance.ShowRandomNormalAdvertisement ();
            adShown = true;
        }
    }
}
