/*
 * Drives the level controller, the player and related components through LevelTest helpers. Level
 * builds a standard or VR level, Engine.Step and Engine.Run advance frames and seconds, Look and
 * Move push the on-screen joysticks, and Watch samples a value over a span. Settings reach the
 * level through PlayerPrefs written before Level is called. Tests that compare both modes call
 * Engine.Reset before building the second level. The checks cover camera choice, pause and menu
 * flow, message and voice queues, motion blur, controls, movement, the target arrow, quality and
 * fog, the tutorial quests and breathing sounds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class GameTests : LevelTest
{
    /// <summary>
    /// Read through the player's first child on each access, so it follows whichever level was
    /// built after a reset.
    /// </summary>
    static MotionBlur Blur => Player.transform.GetChild(0).GetComponent<MotionBlur>();

    [Fact]
    public void J22_display_mode_picks_cameras_and_applies_sensitivity()
    {
        // Written before Level so the inverted setting is in place at start; the checks below
        // expect sensitivity 2 and a ySensitivity of -2, the inverted sign of xSensitivity.
        PlayerPrefs.SetInt("SettingsInvertYAxis", 1);
        Level();
        Engine.Step();
        Assert.True(Game.playerCamera.activeSelf && !Game.playerCamera_VR.activeSelf && Game.controlsParent.activeSelf);
        Assert.Equal((2f, true), (Game.guiSettingsSensitivity.value, Game.guiSettingsInvertYAxis.isOn));
        Assert.Equal((2f, -2f), (Player.xSensitivity, Player.ySensitivity));
        Engine.Reset();
        Level(vr: true);
        Assert.True(!Game.playerCamera.activeSelf && Game.playerCamera_VR.activeSelf);
        Assert.False(Game.controlsParent.activeSelf || Game.interfaceNonVrParent.activeSelf);
        // A VR start must hide the touch controls and the non-VR interface and recenter the view
        // once.
        Assert.Equal(1, Cardboard.SDK.recenterCount);
    }

    [Fact]
    public void J23_pause_resume_and_main_menu()
    {
        Level();
        Engine.Step();
        SignIn();
        Game.ButtonPause();
        // Pausing must freeze time and swap the pause button for the pause menu.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.guiPauseMenu.activeSelf && !Game.guiBtnPause.gameObject.activeSelf && !Game.controlsLeft.activeSelf);
        Game.guiSettingsSensitivity.value = 3f;
        // Resume must restore time scale 1, save the slider's 3 and apply it to the player.
        Game.ButtonResume();
        Assert.Equal((1f, 3f, 3f), (Time.timeScale, PlayerPrefs.GetFloat("SettingsSensitivity"), Player.xSensitivity));
        Assert.True(!Game.guiPauseMenu.activeSelf && Game.controlsLeft.activeSelf);
        Game.OnButtonShowAchievements();
        Assert.Equal(1, PlayGames.achievementsUIShown);
        Game.guiAdFailMessage.SetActive(true);
        // Leaving the ad failure message must hide it.
        Game.ButtonAdFailBack();
        Game.ButtonMainMenu();
        Assert.True(Game.guiMainMenuMesssage.activeSelf && !Game.guiAdFailMessage.activeSelf);
        // Declining closes the confirm message and stays in the level.
        Game.ButtonMainMenuNo();
        Assert.False(Game.guiMainMenuMesssage.activeSelf);
        Game.ButtonPause();
        Game.guiSettingsGraphicsQualitity.value = 4;
        // Confirming from pause must restore time scale 1, which Unity would otherwise carry into
        // the next scene, save the quality choice and show loading text; the Menu scene follows
        // one frame later.
        Game.ButtonMainMenuYes();
        Assert.True(Game.guiLoadingText.gameObject.activeSelf);
        Assert.Equal((1f, 4), (Time.timeScale, PlayerPrefs.GetInt("GraphicsSettings")));
        Engine.Step();
        Assert.Equal("Menu", ActiveScene);
    }

    [Fact]
    public void J24_messages_clear_cancel_and_voice_queue()
    {
        Level();
        Game.SetMessage("Find a key", 2);
        Assert.Equal("Find a key", Game.guiTextMessage.text);
        // A new message heads the quest log, followed by a blank line.
        Assert.StartsWith("Find a key\n\n", Game.guiQuestText.text);
        Engine.Run(1.5f);
        // "Run" replaces "Find a key" at 1.5 s and must still show at 2.5 s, past the first
        // message's 2 s, so the earlier timer may not clear it; it clears at about 3.5 s.
        Game.SetMessage("Run", 2);
        Engine.Run(1f);
        Assert.Equal("Run", Game.guiTextMessage.text);
        Engine.Run(1.1f);
        Assert.Equal("", Game.guiTextMessage.text);
        // Passing false keeps the text on screen beyond its 1 s duration.
        Game.SetMessage("Stay", 1, false);
        Engine.Run(2f);
        Assert.Equal("Stay", Game.guiTextMessage.text);
        Game.SetMessageVoice("Hello", 3, 1);
        Game.SetMessageVoice("World", 3, 1);
        // Voice lines are logged newest first.
        Assert.StartsWith("Voice: \"World\"\n\nVoice: \"Hello\"", Game.guiQuestText.text);
        var shown = Watch(() => Game.guiTextMessageVoice.text, 8.5f);
        // The text is typed one character per sample inside quotes, blanked, and then the next
        // queued line starts; the whole queue must finish blank, with the voice audio stopped,
        // within 8.5 s.
        Assert.Equal(new[] { "", "\"", "\"H", "\"He", "\"Hel", "\"Hell", "\"Hello", "\"Hello\"", "", "\"" }, shown.Take(10));
        Assert.Contains("\"World\"", shown);
        Assert.Equal("", shown.Last());
        Assert.False(Game.audioSourceMessageVoice.isPlaying);
    }

    [Fact]
    public void J25_motion_blur_rises_falls_and_turns_off()
    {
        Level();
        Engine.Step();
        Game.MotionBlurEffect(1, 0.8f);
        Assert.True(Blur.enabled && Blur.extraBlur);
        var amounts = Watch(() => Blur.blurAmount, 3.5f);
        // The peak must reach the requested 0.8 to three decimals.
        Assert.Equal(0.8f, amounts.Max(), 3);
        // The peak must come more than five samples before the end, so the amount falls again
        // before the effect switches off by 3.5 s.
        Assert.True(amounts.IndexOf(amounts.Max()) < amounts.Count - 5);
        Assert.False(Blur.enabled);
    }

    [Fact]
    public void Motion_blur_is_off_in_vr_and_at_quality_2_to_4()
    {
        Level(vr: true);
        Engine.Step();
        Game.MotionBlurEffect(1, 0.8f);
        Assert.False(Blur.enabled);
        Engine.Reset();
        // At quality 2 in standard mode the effect must also stay off.
        PlayerPrefs.SetInt("GraphicsSettings", 2);
        Level();
        Engine.Step();
        Game.MotionBlurEffect(1, 0.8f);
        Assert.False(Blur.enabled);
    }

    [Fact]
    public void J26_controls_flashlight_arrow_and_bars_follow_display_mode()
    {
        Level();
        Engine.Step();
        Look.Touch(new Vector2(1, 0));
        // Disabling controls must reset the rotation joystick that was just touched and block the
        // pause button.
        Game.SetControlsActive(false);
        Assert.Equal(Vector2.zero, UltimateJoystick.GetPosition("Rotation"));
        Assert.False(Game.controlsRight.activeSelf || Game.guiBtnPause.interactable);
        Game.SetControlsVisible(false);
        // Alpha still applies to images that are hidden.
        Game.SetControlsAlpha(0.5f);
        Assert.False(Game.controlsImages[0].enabled);
        Assert.Equal(0.5f, Game.controlsImages[0].color.a);
        Game.flashlight.SetActive(false);
        Game.SetFlashlightActive(true);
        Assert.True(Game.flashlight.activeSelf);
        // In standard mode each getter returns the standard object; after the VR rebuild they must
        // return the _VR ones.
        Assert.Equal((Game.targetArrow, Game.progressBar, Game.progressBarFront, Game.guiTextMessage, Game.guiTextMessageVoice),
            (Game.GetTargetArrow(), Game.GetProgressBar(), Game.GetProgressBarFront(), Game.GetGuiTextMessage(), Game.GetGuiTextMessageVoice()));
        Engine.Reset();
        Level(vr: true);
        Engine.Step();
        Assert.Equal((Game.targetArrow_VR, Game.progressBar_VR, Game.progressBarFront_VR, Game.guiTextMessage_VR, Game.guiTextMessageVoice_VR),
            (Game.GetTargetArrow(), Game.GetProgressBar(), Game.GetProgressBarFront(), Game.GetGuiTextMessage(), Game.GetGuiTextMessageVoice()));
        Game.flashlight_VR.SetActive(false);
        Game.SetFlashlightActive(true);
        Assert.True(Game.flashlight_VR.activeSelf);
        Player.moveForward = true;
        // StopWalkingVR must clear the player's forward walking flag.
        Game.StopWalkingVR();
        Assert.False(Player.moveForward);
    }

    [Fact]
    public void J27_joysticks_move_and_turn_the_player_with_footsteps()
    {
        Level();
        Engine.Step();
        Move.Touch(new Vector2(0, 1));
        Engine.Run(1.6f);
        // Full forward stick for 1.6 s must cover 4.8 m, which is 3 m/s, with two footstep
        // one-shots.
        Assert.Equal(4.8f, Player.transform.position.z, 1);
        Assert.Equal(2, Player.GetComponent<AudioSource>().oneShots.Count);
        Move.Touch(Vector2.zero);
        Look.Touch(new Vector2(1, 0));
        Engine.Run(0.2f);
        // Full right stick for 0.2 s must turn the player 20 degrees.
        Assert.Equal(20f, Player.transform.eulerAngles.y, 1);
        Look.Touch(new Vector2(0.1f, 0.1f));
        Engine.Run(0.2f);
        // A 0.1 deflection must not turn the player at all.
        Assert.Equal(20f, Player.transform.eulerAngles.y, 1);
        Look.Touch(new Vector2(1, 0));
        Engine.Run(0.2f, 0.05f);
        // Another 0.2 s, run with 0.05 as the second argument, must add exactly another 20
        // degrees.
        Assert.Equal(40f, Player.transform.eulerAngles.y, 1);
        Look.Touch(new Vector2(0, 1));
        Engine.Run(1f);
        // Full up stick for 1 s must stop the pitch at -45 degrees, which Unity reports as 315.
        Assert.Equal(315f, Player.myCamera.transform.localRotation.eulerAngles.x, 1);
        Game.SetControlsActive(false);
        Vector3 at = Player.transform.position;
        Engine.Run(0.5f);
        // With controls disabled, the player must not move.
        Assert.Equal(at, Player.transform.position);
    }

    [Fact]
    public void Inverted_y_turns_the_camera_the_other_way()
    {
        PlayerPrefs.SetInt("SettingsInvertYAxis", 1);
        Level();
        Engine.Step();
        Look.Touch(new Vector2(0, 1));
        Engine.Run(0.2f);
        // Inverted, the same up stick for 0.2 s pitches to +20 instead.
        Assert.Equal(20f, Player.myCamera.transform.localRotation.eulerAngles.x, 1);
    }

    [Fact]
    public void J27_vr_any_key_toggles_walking_along_the_vr_camera()
    {
        Level(vr: true);
        Engine.Step();
        // With the VR camera turned 90 degrees, walking goes along +x.
        Player.playerCameraVr.localRotation = Quaternion.Euler(0, 90, 0);
        Input.PressKey(KeyCode.JoystickButton0);
        Engine.Run(1f);
        // One press starts walking, and 1 s must cover 2.9 to 3 m.
        Assert.InRange(Player.transform.position.x, 2.9f, 3f);
        Input.PressKey(KeyCode.JoystickButton0);
        // A second press stops it; from the next frame on, the position must not change.
        Engine.Step();
        Vector3 at = Player.transform.position;
        Engine.Run(1f);
        Assert.Equal(at, Player.transform.position);
    }

    [Fact]
    public void J28_target_arrow_hidden_until_aiming_and_turns_to_target()
    {
        TargetArrow arrow = Arrow();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 0);
        Engine.Step();
        Assert.False(arrow.transform.GetChild(0).gameObject.activeSelf);
        arrow.StartAiming(target);
        // The arrow's first child is the part that shows, and only while aiming.
        Assert.True(arrow.transform.GetChild(0).gameObject.activeSelf);
        Engine.Run(3f);
        // With the target on +x, the yaw must be 90 after 3 s, to whole degrees.
        Assert.Equal(90f, arrow.transform.eulerAngles.y, 0);
        arrow.StopAiming();
        Assert.False(arrow.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void J29_quality_settings_set_blur_and_fog_with_one_rescan_per_request()
    {
        SceneManager.LoadScene("LevelForest");
        Engine.Step();
        Boot();
        var fog = new GameObject("Fog") { tag = "Fog" };
        var global = GlobalGameController.Instance;
        PlayerPrefs.SetInt("GraphicsSettings", 3);
        global.SettingsApplyQualitySettings();
        // Quality 3 must set level 3, store motion blur 0 and switch the fog off.
        Assert.Equal((3, 0, false), (QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("SettingsMotionBlur"), fog.activeSelf));
        var later = new GameObject("Fog2") { tag = "Fog" };
        PlayerPrefs.SetInt("GraphicsSettings", 0);
        // Fog2 appears after the first call; quality 0 sets blur 1 and turns the first fog back
        // on.
        global.SettingsApplyQualitySettings();
        Assert.Equal((0, 1, true), (QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("SettingsMotionBlur"), fog.activeSelf));
        PlayerPrefs.SetInt("GraphicsSettings", 4);
        global.SettingsApplyQualitySettings();
        // At quality 4, Fog2 keeps the active state it was created with, because the fog list was
        // not rescanned.
        Assert.True(later.activeSelf);
        PlayerPrefs.SetInt("GlobalGameController_RefreshFogList", 1);
        PlayerPrefs.SetInt("GraphicsSettings", 2);
        // The refresh flag makes the next call rescan; after the following quality-4 call both
        // fogs must be off and the flag back to 0.
        global.SettingsApplyQualitySettings();
        PlayerPrefs.SetInt("GraphicsSettings", 4);
        global.SettingsApplyQualitySettings();
        Assert.False(later.activeSelf || fog.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("GlobalGameController_RefreshFogList"));
        PlayerPrefs.SetInt("GraphicsSettings", 7);
        // An out-of-range 7 must end at quality level 4 with Fog2 active again.
        global.SettingsApplyQualitySettings();
        Assert.True(later.activeSelf && QualitySettings.GetQualityLevel() == 4);
    }

    /// <summary>
    /// Wires the quest to the level's controller object and the player.
    /// </summary>
    static QuestLevelTutorial Tutorial() =>
        Engine.Spawn<QuestLevelTutorial>(setup: q => (q.gameController, q.player) = (Game.gameObject, Player.transform));

    [Fact]
    public void J30_tutorial_waits_for_each_control_then_exits_to_win_screen()
    {
        Level();
        QuestLevelTutorial quest = Tutorial();
        Engine.Step();
        // At start, the left joystick and the exit trigger are hidden while the opening messages
        // follow one another.
        Assert.False(Game.controlsLeft.activeSelf || quest.triggerExit.activeSelf);
        Assert.True(MessageShown("Don't worry", 2.1f) && MessageShown("It's only", 5.1f) && MessageShown("Hold and drag the right", 8.1f));
        Engine.Run(10f);
        Assert.True(Game.controlsLeft.activeSelf);
        Assert.StartsWith("Hold and drag the right", Game.guiTextMessage.text);
        // Dragging the look stick advances to the move prompt; dragging the move stick then
        // advances to the pause prompt.
        Look.Touch(new Vector2(1, 0));
        Assert.True(MessageShown("Good!", 3.1f) && MessageShown("And now hold and drag the left", 4.1f));
        Engine.Run(5f);
        Move.Touch(new Vector2(0, 1));
        Assert.True(MessageShown("Good!", 3.1f) && MessageShown("Maybe you noticed", 4.1f) && MessageShown("Now touch the pause button", 8.1f));
        Game.ButtonPause();
        // In the tutorial, pausing slows time to 0.1 instead of stopping it, and the message must
        // clear within 1.1 s.
        Assert.Equal(0.1f, Time.timeScale);
        Assert.True(RunUntil(() => Game.guiTextMessage.text == "", 1.1f));
        Game.ButtonResume();
        Assert.False(quest.triggerExit.activeSelf);
        // After resume, the exit trigger must appear within 5 s.
        Assert.True(RunUntil(() => quest.triggerExit.activeSelf, 5f));
        Assert.StartsWith("That's all you must know!", Game.guiTextMessage.text);
        quest.SendMessage("ExitLevel");
        Engine.Step();
        // Exiting must mark the tutorial finished on Normal and load the win screen.
        Assert.Equal((1, "WinScreen"), (PlayerPrefs.GetInt("LevelTutorialDifficultyNormal"), ActiveScene));
    }

    [Fact]
    public void J31_vr_tutorial_waits_for_a_walk_and_a_stop()
    {
        Level(vr: true);
        QuestLevelTutorial quest = Tutorial();
        Assert.True(MessageShown("Don't worry", 2.6f) && MessageShown("It's only", 6.1f) && MessageShown("Press any button", 7.1f));
        Engine.Run(5f);
        Assert.False(quest.triggerExit.activeSelf);
        // The first press starts walking and the second, a second later, stops it; the exit
        // trigger must then appear within 6 s.
        Input.PressKey(KeyCode.JoystickButton0);
        Engine.Run(1f);
        Input.PressKey(KeyCode.JoystickButton0);
        Assert.True(RunUntil(() => quest.triggerExit.activeSelf, 6f));
        Assert.StartsWith("Good! That's all", Game.guiTextMessage_VR.text);
    }

    [Fact]
    public void J67_player_sounds_play_loop_fade_and_chain()
    {
        Level();
        PlayerSounds sounds = Game.GetComponentInChildren<PlayerSounds>();
        AudioSource source = sounds.audioSourceBreath;
        sounds.PlaySoundBreath(0, 0.5f);
        // A one-shot plays unlooped at the given volume; 7.1 s later the clip must be cleared and
        // the source disabled.
        Assert.True(source.isPlaying && !source.loop && source.clip == sounds.soundsBreath[0] && source.volume == 0.5f);
        Engine.Run(7.1f);
        Assert.True(source.clip == null && !source.enabled);
        sounds.LoopSoundBreath(1, 0.7f);
        Engine.Run(10f);
        Assert.True(source.isPlaying && source.loop && source.clip == sounds.soundsBreath[1]);
        // The two extra arguments start a fade, after which the source must end cleared and
        // disabled.
        sounds.LoopSoundBreath(2, 1f, 3f, 1f);
        var volumes = Watch(() => source.volume, 3.5f);
        Assert.Equal(9, volumes.Count); // 1.0 down to 0.2 in steps of 0.1
        Assert.Equal(0.2f, volumes.Last(), 2);
        Assert.True(source.clip == null && !source.enabled);
        // Must play clip 0 once, then within 2.2 s loop clip 3 at 0.6.
        sounds.PlaySoundBreathAndLoopAnother(0, 1f, 3, 0.6f);
        Assert.True(source.clip == sounds.soundsBreath[0] && !source.loop);
        Engine.Run(2.2f);
        Assert.True(source.isPlaying && source.loop && source.clip == sounds.soundsBreath[3] && source.volume == 0.6f);
    }
}
