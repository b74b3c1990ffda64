/*
 * Tests the level trigger components. Each test spawns a trigger with its public fields set, then
 * sends it OnTriggerEnter or OnTriggerExit with a collider tagged by Touching. Entries tagged
 * Enemy are checked to have no effect and only Player entries act. Engine.Run advances time for
 * start delays and delayed destruction, and a destroyed trigger is detected by comparing it to
 * null. Most triggers fire once unless allowMultipleCollision is set.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class TriggerTests : LevelTest
{
    /// <summary>
    /// SendMessage calls the named method on every script of the trigger's GameObject. The collider
    /// passed in carries the given tag, Player by default.
    /// </summary>
    static void Enter(Component trigger, string tag = "Player") => trigger.SendMessage("OnTriggerEnter", Touching(tag));
    static void Exit(Component trigger, string tag = "Player") => trigger.SendMessage("OnTriggerExit", Touching(tag));

    [Fact]
    public void J44_set_active_once_or_again_and_destroy_after()
    {
        GameObject a = Thing();
        var once = Engine.Spawn<TriggerSetActive>(setup: t => (t.targetObject, t.setActiveParameter) = (new[] { a }, false));
        // The Enemy entry does nothing and the first Player entry deactivates the target. After
        // reactivation, a repeat entry changes nothing.
        Enter(once, "Enemy");
        Assert.True(a.activeSelf);
        Enter(once);
        Assert.False(a.activeSelf);
        a.SetActive(true);
        Enter(once);
        Assert.True(a.activeSelf);
        // With multiple collisions allowed, the second entry deactivates the target again.
        // destroyAfterFinish removes only this trigger, seen after one step.
        var again = Engine.Spawn<TriggerSetActive>(setup: t => (t.targetObject, t.setActiveParameter, t.allowMultipleCollision, t.destroyAfterFinish) = (new[] { a }, false, true, true));
        Enter(again);
        a.SetActive(true);
        Enter(again);
        Assert.False(a.activeSelf);
        Engine.Step();
        Assert.True(again == null && once != null);
    }

    [Fact]
    public void J45_zone_sets_value_inside_and_opposite_on_exit()
    {
        GameObject a = Thing(active: false);
        var zone = Engine.Spawn<TriggerZoneSetActive>(setup: t => t.targetObject = new[] { a });
        // The target starts inactive. A Player entry activates it, an Enemy exit is ignored and a
        // Player exit restores false.
        Enter(zone, "Enemy");
        Assert.False(a.activeSelf);
        Enter(zone);
        Exit(zone, "Enemy");
        Assert.True(a.activeSelf);
        Exit(zone);
        Assert.False(a.activeSelf);
    }

    [Fact]
    public void J46_send_message_reaches_the_parent()
    {
        TargetArrow arrow = Arrow();
        // recieverIsParent sends StopAiming to the parent arrow, which hides the arrow's first
        // child.
        var send = Engine.Spawn<TriggerSendMessage>(setup: t => (t.methodToCall, t.recieverIsParent) = ("StopAiming", true));
        send.transform.SetParent(arrow.transform);
        Enter(send, "Enemy");
        Assert.True(arrow.transform.GetChild(0).gameObject.activeSelf);
        Enter(send);
        Assert.False(arrow.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void J47_trigger_forwards_the_collider_to_the_receiver()
    {
        GameObject a = Thing();
        var receiver = Engine.Spawn<TriggerSetActive>(setup: t => (t.targetObject, t.setActiveParameter) = (new[] { a }, false));
        // The forwarding trigger passes the entering collider on to the receiver. The receiver
        // therefore still ignores Enemy and acts on Player.
        var forward = Engine.Spawn<TriggerTriggerTrigger>(setup: t => t.receiver = receiver.transform);
        Enter(forward, "Enemy");
        Assert.True(a.activeSelf);
        Enter(forward);
        Assert.False(a.activeSelf);
    }

    [Fact]
    public void J48_set_message_after_delay_once_text_or_voice()
    {
        Level();
        var text = Engine.Spawn<TriggerSetMessage>(setup: t => (t.message, t.time, t.startDelay) = ("Listen", 3, 1));
        var voice = Engine.Spawn<TriggerSetMessage>(setup: t => (t.message, t.time, t.voiceMessage, t.destroyAfterFinish) = ("Hello", 3, true, true));
        // With startDelay 1 the text is still empty at 0.9 s and shows "Listen" by 1.1 s.
        Enter(text);
        Engine.Run(0.9f);
        Assert.Equal("", Game.guiTextMessage.text);
        Engine.Run(0.2f);
        Assert.Equal("Listen", Game.guiTextMessage.text);
        Game.ClearMessage();
        // After clearing, a second entry shows nothing, so the text trigger fires once.
        Enter(text);
        Engine.Run(1.1f);
        Assert.Equal("", Game.guiTextMessage.text);
        // The voice variant writes to the quest text with a Voice prefix and destroys itself after
        // one step.
        Enter(voice);
        Engine.Step();
        Assert.StartsWith("Voice: \"Hello\"", Game.guiQuestText.text);
        Assert.True(voice == null && text != null);
    }

    [Fact]
    public void J49_play_sound_source_off_until_entry_then_destroyed()
    {
        var play = Engine.Spawn<TriggerPlaySound>(setup: t =>
        {
            // The AudioSource is added during setup so the trigger finds it. After one step the
            // source reads disabled until a Player enters.
            t.gameObject.AddComponent<AudioSource>();
            (t.volume, t.destroyAfterFinish, t.destroyDelay) = (0.5f, true, 2f);
        });
        AudioSource source = play.GetComponent<AudioSource>();
        Engine.Step();
        Enter(play, "Enemy");
        Assert.False(source.enabled);
        Enter(play);
        Assert.True(source.isPlaying && source.clip == play.sound && source.volume == 0.5f);
        // destroyDelay 2 keeps the trigger alive at 1.9 s and removes it by 2.1 s.
        Engine.Run(1.9f);
        Assert.True(play != null);
        Engine.Run(0.2f);
        Assert.True(play == null);
    }

    [Fact]
    public void J50_play_animation_on_other_object_parent_or_self_after_delay()
    {
        var door = new GameObject("Door").AddComponent<Animation>();
        // Three variants: another object's "Open" after 1 s, the parent's Animation by direct
        // call, and the trigger's own "Fall" with destruction after 1 s.
        var other = Engine.Spawn<TriggerPlayAnimation>(setup: t => (t.animIsOnOtherObject, t.otherObject, t.animationName, t.playDelay) = (true, door.transform, "Open", 1f));
        var parent = new GameObject("Gate").AddComponent<Animation>();
        var onParent = Engine.Spawn<TriggerPlayAnimation>(setup: t => (t.animIsOnParent, t.animDirectCall) = (true, true));
        onParent.transform.SetParent(parent.transform);
        var self = Engine.Spawn<TriggerPlayAnimation>(setup: t => (t.animationName, t.destroyAfterFinish, t.destroyDelay) = ("Fall", true, 1f));
        Animation own = self.gameObject.AddComponent<Animation>();
        Enter(other);
        Enter(onParent);
        Enter(self);
        // At 0.9 s the door has not started, and by 1.1 s all three are playing and the self
        // trigger is gone.
        Engine.Run(0.9f);
        Assert.False(door.isPlaying);
        Engine.Run(0.2f);
        Assert.True(door.IsPlaying("Open") && parent.isPlaying && own.IsPlaying("Fall") && self == null);
    }

    /// <summary>
    /// Unity names instantiated copies with a "(Clone)" suffix. FindGameObjectsWithTag returns
    /// active objects only.
    /// </summary>
    static GameObject[] Copies(string name) => GameObject.FindGameObjectsWithTag("Untagged").Where(go => go.name == name + "(Clone)").ToArray();

    [Fact]
    public void J51_instantiate_prefabs_ahead_of_target_or_camera()
    {
        var prefab = new GameObject("Bat");
        prefab.AddComponent<Light>().intensity = 3f;
        var target = new GameObject("Target").transform;
        (target.position, target.rotation) = (new Vector3(0, 1.6f, 0), Quaternion.Euler(0, 90, 0));
        var skull = new GameObject("Skull");
        Probe jaw = Thing("Jaw", skull.transform).AddComponent<Probe>();
        (skull.AddComponent<TriggerSendMessage>().receiver, skull.GetComponent<TriggerSendMessage>().methodToCall) = (jaw.transform, "Ping");
        var spawn = Engine.Spawn<TriggerInstantiatePrefabsAtTarget>(setup: t => (t.target, t.prefabs, t.spawnDistance, t.setYtoZero) = (target, new[] { prefab, skull }, 3f, true));
        Enter(spawn);
        // The second entry spawns nothing, so each prefab has a single copy.
        Enter(spawn);
        GameObject copy = Copies("Bat").Single();
        Assert.True(copy.transform.position == new Vector3(3, 0, 0) && copy.transform.rotation == target.rotation);
        Assert.Equal(3f, copy.GetComponent<Light>().intensity);
        Transform skullCopy = Copies("Skull").Single().transform;
        // Instantiate remaps references inside the copied hierarchy. The copy's trigger therefore
        // pings the copied jaw (1) and leaves the original at 0.
        Enter(skullCopy.GetComponent<TriggerSendMessage>());
        Probe jawCopy = skullCopy.GetChild(0).GetComponent<Probe>();
        Assert.True((jaw.pings, jawCopy.pings) == (0, 1) && jawCopy.enabledAt == new Vector3(3, 0, 0));
        // The camera at (0, 2, 0) faces +z. Without setYtoZero the copies land at (0, 2, 3), and
        // multiple collisions allow two of them.
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 2, 0);
        var ahead = Engine.Spawn<TriggerInstantiatePrefabsAtTarget>(setup: t => (t.useMainCameraAsTarget, t.prefabs, t.spawnDistance, t.allowMultipleCollision) = (true, new[] { prefab }, 3f, true));
        Enter(ahead);
        Enter(ahead);
        Assert.Equal(2, Copies("Bat").Count(c => c.transform.position == new Vector3(0, 2, 3)));
    }

    [Fact]
    public void J52_motion_blur_trigger_finds_game_controller_by_tag()
    {
        Level();
        Engine.Step();
        MotionBlur blur = Player.transform.GetChild(0).GetComponent<MotionBlur>();
        // Motion blur on the player's first child turns on only after the 1 s start delay.
        var trigger = Engine.Spawn<TriggerMotionBlur>(setup: t => (t.startDelay, t.intensity) = (1f, 0.5f));
        Enter(trigger);
        Engine.Run(0.9f);
        Assert.False(blur.enabled);
        Engine.Run(0.2f);
        Assert.True(blur.enabled);
    }

    [Fact]
    public void J53_start_player_sounds_runs_the_first_chosen_routine()
    {
        Level();
        // Breath with looping is requested together with soundIndex2=4 and volume2=0.3. After the
        // delay the breath source holds soundsBreath[4] at 0.3 and does not loop.
        var trigger = Engine.Spawn<TriggerStartPlayerSounds>(setup: t => (t.soundDelay, t.playSoundBreath, t.loopSoundBreath, t.soundIndex2, t.volume2) = (1f, true, true, 4, 0.3f));
        PlayerSounds sounds = Game.GetComponentInChildren<PlayerSounds>();
        Enter(trigger);
        Engine.Run(0.9f);
        Assert.Null(sounds.audioSourceBreath.clip);
        Engine.Run(0.2f);
        Assert.True(sounds.audioSourceBreath.clip == sounds.soundsBreath[4] && !sounds.audioSourceBreath.loop && sounds.audioSourceBreath.volume == 0.3f);
    }

    [Fact]
    public void J54_light_flicker_scripts_switched_after_delay()
    {
        // The script sits on an inactive object yet reads enabled until the 1 s delay disables it.
        // The trigger is destroyed 1 s after that.
        LightFlicker flicker = Thing(active: false).AddComponent<LightFlicker>();
        var trigger = Engine.Spawn<TriggerSetActiveLightFlickerScript>(setup: t =>
            (t.targetScripts, t.setActiveParameter, t.setActiveDelay, t.destroyAfterFinish, t.destroyDelay) = (new[] { flicker }, false, 1f, true, 1f));
        Enter(trigger);
        Engine.Run(0.9f);
        Assert.True(flicker.enabled);
        Engine.Run(0.2f);
        Assert.False(flicker.enabled);
        Assert.True(trigger != null);
        Engine.Run(1f);
        Assert.True(trigger == null);
    }

    [Fact]
    public void J55_unlock_achievement_once()
    {
        Boot();
        SignIn();
        var trigger = Engine.Spawn<TriggerUnlockAchievement>(setup: t => t.achievement = "achievement_good_old_times");
        Enter(trigger, "Enemy");
        Assert.Empty(PlayGames.progress);
        // Two Player entries report ID_01 once, with a single attempt.
        Enter(trigger);
        Enter(trigger);
        Assert.Equal((100.0, 1), (PlayGames.progress["YOUR_ACHIEVEMENT_ID_01"], PlayGames.reportAttempts));
    }

    [Fact]
    public void J56_flashlight_zone_sets_and_reverts()
    {
        Level();
        Game.flashlight.SetActive(false);
        var zone = Engine.Spawn<TriggerZoneFlashlight>(setup: t => t.setActiveParameterInZone = true);
        // The flashlight is on inside the zone. An Enemy exit is ignored and a Player exit turns
        // it back off.
        Enter(zone);
        Exit(zone, "Enemy");
        Assert.True(Game.flashlight.activeSelf);
        Exit(zone);
        Assert.False(Game.flashlight.activeSelf);
    }

    [Fact]
    public void J57_progress_bar_fills_resets_on_leaving_and_sends_once()
    {
        Level();
        TargetArrow arrow = Arrow();
        var zone = Engine.Spawn<TriggerZoneProgressBarSendMessage>(setup: t =>
        {
            t.gameObject.AddComponent<AudioSource>();
            (t.receiver, t.methodToCall, t.playWorkingSound, t.playFinishSound, t.destroyDelay) = (arrow.transform, "StopAiming", true, true, 1f);
        });
        AudioSource sound = zone.GetComponent<AudioSource>();
        Game.progressBar.SetActive(false);
        Engine.Step();
        // The arrow child is switched on so that hiding it shows the message was sent.
        arrow.transform.GetChild(0).gameObject.SetActive(true);
        Enter(zone);
        Assert.True(Game.progressBar.activeSelf && sound.isPlaying && sound.loop);
        Engine.Run(2f);
        // Leaving after 2 s hides the bar and stops the looping work sound.
        Exit(zone);
        Assert.False(Game.progressBar.activeSelf || sound.isPlaying);
        Enter(zone);
        // Re-entering starts the fill near 0.05 instead of keeping the 2 s already made.
        Assert.Equal(0.05f, Game.progressBarFront.fillAmount, 3);
        Engine.Run(4.8f);
        Assert.True(arrow.transform.GetChild(0).gameObject.activeSelf);
        // The fill is not finished at 4.8 s but completes within a further second. Completion
        // hides the bar, sends StopAiming and plays the finish clip without looping.
        Assert.True(RunUntil(() => !Game.progressBar.activeSelf, 1f));
        Assert.False(arrow.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(sound.clip == zone.finishSound && !sound.loop);
        Exit(zone);
        // Once finished, the zone no longer shows the bar and is destroyed after its 1 s delay.
        Enter(zone);
        Assert.False(Game.progressBar.activeSelf);
        Engine.Run(1f);
        Assert.True(zone == null);
    }
}
