/// <summary>
/// levels_VrSupported is indexed in parallel with levels_SceneNames. Both arrays must keep the same
/// length and order.
/// </summary>
public static class GlobalVariables
{
    public static string[] levels_SceneNames = new string[] { "LevelTutorial", "LevelIntro_Part1", "LevelForest", "LevelDungeon", "LevelSmallTown" };
    public static bool[] levels_VrSupported = new bool[] { true, true, true, true, true };
    
    public const float defaultSettings_JoystickSensitivity = 2f;
    public const int defaultSettings_JoystickInvertYAxis = 0;
    public const int defaultSettings_GooglePlayGamesAutologin = 1;
    public const int defaultSettings_GraphicsQuality = 1;

    /// <summary>
    /// Each network pair adds up to 100: Unity Ads 25 plus Chartboost 75 here, and 50 plus 50 for
    /// rewarded ads.
    /// </summary>
    public const int rndAdChance_Network_UnityAds = 25;
    public const int rndAdChance_Network_Chartboost = 75;
    
    public const int rewAdChance_Network_UnityAds = 50;
    public const int rewAdChance_Network_Chartboost = 50;

    public const int rndAdChance_Menu_StartLevel = 65;
    public const int rndAdChance_Menu_StartLevel_VR = 80;

    public const int rndAdChance_GameOverScreen_TryAgain = 50;
    public const int rndAdChance_GameOverScreen_ReturnToMenu = 60;
    public const int rndAdChance_GameOverScreen_ReturnToMenu_VR = 70;

    public const int rndAdChance_WinScreen_NextLevel = 80;
    public const int rndAdChance_WinScreen_ReturnToMenu = 80;
    public const int rndAdChance_WinScreen_ReturnToMenu_VR = 90;
}
