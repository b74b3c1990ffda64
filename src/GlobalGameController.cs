/*
 * Keeps one object alive across scene loads that stores level progress and player settings in
 * PlayerPrefs. It also applies the stored graphics setting to Unity's quality level, to a
 * motion-blur flag and to scene objects tagged "Fog". Awake keeps the first instance and destroys
 * later copies, so Instance always refers to the surviving one. The getters fall back to
 * GlobalVariables defaults when a key was never written. Fog objects are cached per active scene
 * name and looked up again when the scene changes or when the refresh key has been set to 1.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GlobalGameController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; null until an object with this component has woken.
    /// </summary>
    private static GlobalGameController instance;
    /// <summary>
    /// Name of the scene the fog cache belongs to; it starts empty so the first apply always looks
    /// up fog objects.
    /// </summary>
    private string latestScene = string.Empty;
    private List<GameObject> listFogs = new List<GameObject>();



    public static GlobalGameController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A second copy, for example one placed in a scene that is loaded again, is destroyed
            // so all state stays on the persistent instance.
            Destroy(gameObject);
        }
    }
    
    // PlayerPrefs

    public void LevelSetCurrentIndex(int levelIndex)
    {
        PlayerPrefs.SetInt("LevelCurrentIndex", levelIndex);
    }

    public int LevelGetCurrentIndex()
    {
        return PlayerPrefs.GetInt("LevelCurrentIndex", 0);
    }

    public void LevelSetCurrentScene(string levelName)
    {
        PlayerPrefs.SetString("LevelCurrentScene", levelName);
    }

    public string LevelGetCurrentScene()
    {
        // Without a stored value the tutorial is returned, which is also the first entry of
        // GlobalVariables.levels_SceneNames.
        return PlayerPrefs.GetString("LevelCurrentScene", "LevelTutorial");
    }
    
    /// <summary>
    /// Only writes the values; the graphics level takes effect once SettingsApplyQualitySettings
    /// runs. The false and true written here match the defaults 0 and 1 in GlobalVariables.
    /// </summary>
    public void SettingsRestoreDefault()
    {
        SettingsSetQualitySettings(GlobalVariables.defaultSettings_GraphicsQuality);
        SettingsSetJoystickSensitivity(GlobalVariables.defaultSettings_JoystickSensitivity);
        SettingsSetJoystickInvertYAxis(false);
        SettingsSetGooglePlayGamesAutologin(true);
    }

    public void SettingsSetQualitySettings(int index)
    {
        PlayerPrefs.SetInt("GraphicsSettings", index);
    }

    public int SettingsGetQualitySettings()
    {
        return PlayerPrefs.GetInt("GraphicsSettings", GlobalVariables.defaultSettings_GraphicsQuality);
    }

    public void SettingsApplyQualitySettings() // Ausgabe setzen abhängig der vorher in der GameController:_QualitySettings gesetzten Graphics Variable
    {
        int x = PlayerPrefs.GetInt("GraphicsSettings", GlobalVariables.defaultSettings_GraphicsQuality);
        bool enableFog = true;
        // Indexes 0 to 4 set Unity's quality level and apply expensive changes. Indexes 0 and 1
        // store motion blur 1 and the others store 0. Fog stays on up to 2. Example: a stored 3
        // gives quality 3, motion blur 0 and deactivated fog objects. Any other index leaves
        // quality and motion blur unchanged and keeps fog on.
        switch (x)
        {
            case 0:
                QualitySettings.SetQualityLevel(0, true);
                PlayerPrefs.SetInt("SettingsMotionBlur", 1);
                enableFog = true;
                break;
            case 1:
                QualitySettings.SetQualityLevel(1, true);
                PlayerPrefs.SetInt("SettingsMotionBlur", 1);
                enableFog = true;
                break;
            case 2:
                QualitySettings.SetQualityLevel(2, true);
                PlayerPrefs.SetInt("SettingsMotionBlur", 0);
                enableFog = true;
                break;
            case 3:
                QualitySettings.SetQualityLevel(3, true);
                PlayerPrefs.SetInt("SettingsMotionBlur", 0);
                enableFog = false;
                break;
            case 4:
                QualitySettings.SetQualityLevel(4, true);
                PlayerPrefs.SetInt("SettingsMotionBlur", 0);
                enableFog = false;
                break;
        }
        if (latestScene != SceneManager.GetActiveScene().name || PlayerPrefs.GetInt("GlobalGameController_RefreshFogList", 0) == 1)
        {
            // The flag is cleared before the lookup, so one request to refresh causes exactly one
            // lookup.
            PlayerPrefs.SetInt("GlobalGameController_RefreshFogList", 0);
            latestScene = SceneManager.GetActiveScene().name;
            listFogs.Clear();
            // FindGameObjectsWithTag returns only active objects, so fog that is already switched
            // off is not added to the list on a new lookup.
            GameObject[] goFogs = GameObject.FindGameObjectsWithTag("Fog");
            if (goFogs != null)
            {
                foreach (GameObject go in goFogs)
                {
                    listFogs.Add(go);
                }
            }
        }
        // Every cached object gets the same fog state chosen by the switch above.
        if (listFogs.Count != 0)
        {
            foreach (GameObject go in listFogs)
            {
                go.SetActive(enableFog);
            }
        }
    }

    public void SettingsSetJoystickSensitivity(float sensitivity)
    {
        PlayerPrefs.SetFloat("SettingsSensitivity", sensitivity);
    }

    public float SettingsGetJoystickSensitivity()
    {
        return PlayerPrefs.GetFloat("SettingsSensitivity", GlobalVariables.defaultSettings_JoystickSensitivity);
    }

    public void SettingsSetJoystickInvertYAxis(bool invertYAxis)
    {
        if (invertYAxis)
        {
            PlayerPrefs.SetInt("SettingsInvertYAxis", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SettingsInvertYAxis", 0);
        }
    }

    public bool SettingsGetJoystickInvertYAxis()
    {
        // Only a stored 1 counts as true; any other number reads as false.
        if (PlayerPrefs.GetInt("SettingsInvertYAxis", GlobalVariables.defaultSettings_JoystickInvertYAxis) == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SettingsSetGooglePlayGamesAutologin(bool autologin)
    {
        if (autologin)
        {
            PlayerPrefs.SetInt("GPGS_autoSignIn", 1);
        }
        else
        {
            PlayerPrefs.SetInt("GPGS_autoSignIn", 0);
        }
    }

    public bool SettingsGetGooglePlayGamesAutologin() // ist das Autologin in den Settings an/aus
    {
        if (PlayerPrefs.GetInt("GPGS_autoSignIn", GlobalVariables.defaultSettings_GooglePlayGamesAutologin) == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    
    public bool SettingsGetMotionBlur()
    {
        // Reads as on until SettingsApplyQualitySettings has stored a value.
        if (PlayerPrefs.GetInt("SettingsMotionBlur", 1) == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
