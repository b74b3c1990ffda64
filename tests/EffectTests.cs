/*
 * Drives the level's effect scripts through the engine clock and checks what they leave on the
 * stub objects: light intensity and enabled flags, material alpha and shader, audio sources and
 * one-shot objects, active flags, fog, animator triggers, transforms and UI fades. Most tests
 * spawn a script with a setup delegate that fills its fields, then advance time with Step, Run or
 * RunUntil. Where a script picks random times, the checks use ranges or generous waits rather than
 * an exact frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EffectTests : LevelTest
{
    /// <summary>
    /// J65 counts these objects named One shot audio under the default Untagged tag, expecting one
    /// for each clip played at a point.
    /// </summary>
    static GameObject[] OneShots => GameObject.FindGameObjectsWithTag("Untagged").Where(go => go.name == "One shot audio").ToArray();

    [Fact]
    public void J58_light_flicker_at_start_then_only_in_its_zone()
    {
        Level();
        // One object starts active and one inactive, so the flicker's enable and disable lists
        // each show a change.
        GameObject on = Thing(), off = Thing(active: false);
        var lamp = new GameObject("Lamp").AddComponent<Light>();
        lamp.intensity = 2f;
        LightFlicker flicker = Engine.Spawn<LightFlicker>(setup: f =>
        {
            (f.target, f.flickerOnStart, f.playSound, f.enableLightOnlyForFlickering) = (lamp, true, true, true);
            (f.objectsToEnableWhileFlickering, f.objectsToDisableWhileFlickering) = (new[] { on }, new[] { off });
            (f.minTime, f.maxTime, f.onlyIfPlayerIsInTriggerZone, f.player) = (1f, 1f, true, null);
        });
        // With flickerOnStart and minTime = maxTime = 1, the light flickers during the first
        // second; more than five samples must all lie between 0.2 and 3.
        var seen = Watch(() => lamp.intensity, 1f);
        Assert.True(seen.Count > 5 && seen.All(i => i >= 0.2f && i <= 3f));
        Assert.True(lamp.enabled && on.activeSelf && !off.activeSelf && flicker.myAudioSource.isPlaying && flicker.myAudioSource.loop);
        // By about 2.2 s the flicker is over: intensity is back to the 2 set above, the light is
        // off because enableLightOnlyForFlickering is set, both lists are reversed and the audio
        // source is disabled.
        Engine.Run(1.2f);
        Assert.True(lamp.intensity == 2f && !lamp.enabled && !on.activeSelf && off.activeSelf && !flicker.myAudioSource.enabled);
        // With player left null and onlyIfPlayerIsInTriggerZone set, no flicker starts in 60 s;
        // once the player's collider enters, one must start within 17 s.
        Assert.False(RunUntil(() => lamp.enabled, 60f));
        flicker.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
        Assert.True(RunUntil(() => lamp.enabled, 17f));
    }

    [Fact]
    public void J59_flashlight_dims_for_thirty_steps_then_restores()
    {
        var flashlight = new GameObject("Flashlight");
        GameObject env = Thing("Env", flashlight.transform);
        Light main = Thing("Main", flashlight.transform).AddComponent<Light>();
        main.intensity = 2f;
        flashlight.AddComponent<LightFlickerFlashlight>();
        // The Env child is polled every 0.1 s for up to 601 s; its going inactive marks a dim
        // phase, during which the main light, set to 2, must read between 0.02 and 0.6.
        Assert.True(RunUntil(() => !env.activeSelf, 601f, 0.1f));
        Assert.InRange(main.intensity, 0.02f, 0.6f);
        Engine.Run(2f);
        Assert.True(env.activeSelf && main.intensity == 2f);
    }

    [Fact]
    public void J60_fire_light_flickers_between_min_and_max()
    {
        FireLightScript fire = Engine.Spawn<FireLightScript>();
        // No setup is given, so the 0.25 to 0.5 range comes from the script's own defaults; more
        // than ten samples in 1 s must all lie inside it.
        var seen = Watch(() => fire.fireLight.intensity, 1f);
        Assert.True(seen.Count > 10 && seen.All(i => i >= 0.25f && i <= 0.5f));
    }

    [Fact]
    public void J61_material_alpha_follows_the_player_distance()
    {
        Level();
        // The object sits at z = 10 and fades between distances 2 and 6; alpha is 1 before the
        // player comes close.
        MaterialFadeByDistance fade = Engine.Spawn<MaterialFadeByDistance>(setup: f => (f.minDistance, f.maxDistance, f.transform.position) = (2f, 6f, new Vector3(0, 0, 10)));
        Engine.Step();
        Assert.Equal(1f, fade.material.color.a);
        // Player at z = 6 is 4 away, halfway from 2 to 6, so alpha is 0.5 to three places; at z =
        // 8 it is 2 away and alpha is 0.
        Player.transform.position = new Vector3(0, 0, 6);
        Engine.Run(0.3f);
        Assert.Equal(0.5f, fade.material.color.a, 3);
        Player.transform.position = new Vector3(0, 0, 8);
        Engine.Run(0.3f);
        Assert.Equal(0f, fade.material.color.a);
        // Moving the player back to 10 away leaves alpha at 0, so the fade is expected not to rise
        // again once lowered.
        Player.transform.position = Vector3.zero;
        Engine.Run(0.3f);
        Assert.Equal(0f, fade.material.color.a);
    }

    [Fact]
    public void J62_material_fades_once_seen_and_triggers()
    {
        Level();
        GameObject hidden = Thing();
        var trigger = Engine.Spawn<TriggerSetActive>(setup: t => (t.targetObject, t.setActiveParameter) = (new[] { hidden }, false));
        // The ray end gets a collider and starts at z = -10, and playerRayStartposition is left
        // null for the script to fill; the trigger object is the one hiding the thing.
        MaterialFadeAtSeen ghost = Engine.Spawn<MaterialFadeAtSeen>(setup: g =>
        {
            g.enemyRayEndPosition.gameObject.AddComponent<SphereCollider>();
            g.enemyRayEndPosition.position = new Vector3(0, 0, -10);
            (g.triggerTriggerAtSeen, g.trigger, g.playerCollider, g.playerRayStartposition) = (true, trigger.transform, Player.GetComponent<Collider>(), null);
        });
        // At z = -10 the ghost is not seen for 2 s, so alpha stays 1.
        Engine.Run(2f);
        Assert.Equal(1f, ghost.material.color.a);
        ghost.enemyRayEndPosition.position = new Vector3(0, 0, 10);
        // A wall collider at z = 5, on the line to the end at z = 10, keeps the trigger from
        // firing while it exists.
        SphereCollider wall = Thing("Wall").AddComponent<SphereCollider>();
        wall.transform.position = new Vector3(0, 0, 5);
        Engine.Run(2f);
        Assert.True(hidden.activeSelf);
        // Once the wall is gone the ghost is seen within 0.3 s and the trigger hides the object;
        // the fade then takes about 2 to 3.5 s and the ghost is destroyed within 1.2 s after
        // reaching 0.
        Object.Destroy(wall.gameObject);
        Engine.Run(0.3f);
        Assert.False(hidden.activeSelf);
        Engine.Run(2f);
        Assert.InRange(ghost.material.color.a, 0.01f, 0.99f);
        Engine.Run(1.5f);
        Assert.Equal(0f, ghost.material.color.a);
        Assert.True(RunUntil(() => ghost == null, 1.2f));
        // A ghost whose end sits at z = -45 is destroyed within 0.1 s without ever being seen.
        MaterialFadeAtSeen far = Engine.Spawn<MaterialFadeAtSeen>(setup: g => g.enemyRayEndPosition.position = new Vector3(0, 0, -45));
        Engine.Run(0.1f);
        Assert.True(far == null);
    }

    [Fact]
    public void J63_wallhack_marks_one_collectible_after_five_seconds()
    {
        Transform birds = Thing("Birds").transform;
        Renderer[] renderers = Enumerable.Range(0, 3).Select(_ => Thing("Bird", birds).AddComponent<MeshRenderer>()).ToArray();
        Wallhack wallhack = Engine.Spawn<Wallhack>(setup: w => w.collectibles = birds);
        Engine.Run(4.9f);
        // Reading r.material makes each renderer's own material on first use, so an untouched
        // renderer reports a null shader.
        Assert.DoesNotContain(renderers, r => r.material.shader != null);
        // Between 4.9 and 5.1 s exactly one of the three birds gets wallhackMaterial as its
        // shader, coloured magenta.
        Engine.Run(0.2f);
        Renderer marked = renderers.Single(r => r.material.shader == wallhack.wallhackMaterial);
        Assert.Equal(Color.magenta, marked.material.color);
    }

    [Fact]
    public void J64_random_sound_plays_after_a_random_time_then_goes()
    {
        RandomSound sound = Engine.Spawn<RandomSound>(setup: r =>
        {
            // The AudioSource is added in setup so the script finds it at start.
            r.gameObject.AddComponent<AudioSource>();
            (r.minTime, r.maxTime) = (1f, 2f);
        });
        AudioSource source = sound.GetComponent<AudioSource>();
        Engine.Step();
        // After one frame the source is disabled; it must then play between 1 and 2.1 s, the 1 to
        // 2 s range plus a frame of slack.
        Assert.False(source.enabled);
        Assert.True(RunUntil(() => source.isPlaying, 2.1f));
        Assert.InRange(Time.time, 1f, 2.1f);
        Assert.Same(sound.sound, source.clip);
        // The object must last 9.9 s after the play starts and be gone 0.2 s later, so removal
        // falls about 10 s after the sound begins.
        Engine.Run(9.9f);
        Assert.True(sound != null);
        Engine.Run(0.2f);
        Assert.True(sound == null);
    }

    [Fact]
    public void J65_random_sound_at_target_repeats_ahead_of_it()
    {
        AudioClip[] clips = { Clip(5f), Clip(5f) };
        RandomSoundAtTarget sound = Engine.Spawn<RandomSoundAtTarget>(setup: r =>
        {
            (r.possibleSounds, r.minTime, r.maxTime, r.playDistance) = (clips, 1f, 1f, 5f);
            // Turning the target 90 degrees about y makes its forward +x, so with playDistance 5
            // the one-shot is placed at (5, 0, 0).
            r.target.rotation = Quaternion.Euler(0, 90, 0);
        });
        Engine.Run(1.1f);
        GameObject shot = OneShots.Single();
        Assert.True(shot.transform.position == new Vector3(5, 0, 0) && clips.Contains(shot.GetComponent<AudioSource>().clip));
        // minTime = maxTime = 1, so a second clip plays one second later while the first one-shot
        // object still exists, giving two.
        Engine.Run(1f);
        Assert.Equal(2, OneShots.Length);
    }

    [Fact]
    public void J66_audio_sources_off_when_far_on_when_near()
    {
        Level();
        // Two sources are added; the object is at z = 30 with a distance limit of 20, and player
        // is left null for the script to find.
        DisableAtDistanceAudioSource distant = Engine.Spawn<DisableAtDistanceAudioSource>(setup: d =>
        {
            d.gameObject.AddComponent<AudioSource>();
            d.gameObject.AddComponent<AudioSource>();
            (d.distance, d.transform.position, d.player) = (20f, new Vector3(0, 0, 30), null);
        });
        Engine.Run(10.1f);
        Assert.All(distant.GetComponents<AudioSource>(), s => Assert.False(s.enabled));
        // At z = 15 the player is 15 away, inside 20, so both sources must be on again within 6 s.
        Player.transform.position = new Vector3(0, 0, 15);
        Engine.Run(6f);
        Assert.All(distant.GetComponents<AudioSource>(), s => Assert.True(s.enabled));
    }

    [Fact]
    public void J68_limit_keeps_exactly_the_count_for_each_difficulty()
    {
        // Each difficulty gets a fresh engine, its name stored in CurrentDifficulty and six
        // children; the per-difficulty limits 4, 2 and 1 must leave exactly that many.
        foreach (var (difficulty, kept) in new[] { ("Normal", 4), ("Hard", 2), ("Insane", 1) })
        {
            Engine.Reset();
            PlayerPrefs.SetString("CurrentDifficulty", difficulty);
            Transform birds = Thing("Birds").transform;
            for (int i = 0; i < 6; i++) Thing("Bird", birds);
            Engine.Spawn<LimitGameobjects>(setup: l => (l.container, l.manageByDifficulty, l.maxObjectsNormal, l.maxObjectsHard, l.maxObjectsInsane) = (birds, true, 4, 2, 1));
            Engine.Run(0.1f);
            Assert.Equal(kept, birds.childCount);
        }
        Transform keys = Thing("Keys").transform;
        for (int i = 0; i < 6; i++) Thing("Key", keys, active: false);
        // With DestroyInsteadOfActivate false the six inactive keys are not removed; exactly three
        // are switched on instead.
        Engine.Spawn<LimitGameobjects>(setup: l => (l.container, l.maxObjects, l.DestroyInsteadOfActivate) = (keys, 3, false));
        Engine.Step();
        Assert.Equal(3, keys.Cast<Transform>().Count(k => k.gameObject.activeSelf));
        Transform few = Thing("Few").transform;
        for (int i = 0; i < 2; i++) Thing("Bird", few);
        // Two birds under a limit of 3 stay two, since nothing is destroyed when a container holds
        // fewer than its limit.
        Engine.Spawn<LimitGameobjects>(setup: l => (l.container, l.maxObjects) = (few, 3));
        // A second limiter of 4 on the keys that already have three on must end with all six
        // active, so it adds to those three rather than capping the total at 4.
        Engine.Spawn<LimitGameobjects>(setup: l => (l.container, l.maxObjects, l.DestroyInsteadOfActivate) = (keys, 4, false));
        Engine.Run(0.1f);
        Assert.Equal((2, 6), (few.childCount, keys.Cast<Transform>().Count(k => k.gameObject.activeSelf)));
    }

    [Fact]
    public void J69_disable_objects_on_start_then_itself()
    {
        GameObject a = Thing();
        // After one frame the target is off and the component has destroyed itself, which the
        // overloaded == null shows.
        var disable = Engine.Spawn<DisableGameObjectsOnStart>(setup: d => d.objectsToDisable = new[] { a });
        Engine.Step();
        Assert.True(!a.activeSelf && disable == null);
    }

    [Fact]
    public void J70_game_settings_destroy_dust_when_turned_off()
    {
        GameObject dust = Thing();
        // Without a SettingsDust pref the dust is kept and the settings component still removes
        // itself; after storing 0, a new one destroys the dust.
        var settings = Engine.Spawn<GameSettings>(setup: g => (g.applyDisableDust, g.dusts) = (true, new[] { dust }));
        Engine.Step();
        Assert.True(dust != null && settings == null);
        PlayerPrefs.SetInt("SettingsDust", 0);
        Engine.Spawn<GameSettings>(setup: g => (g.applyDisableDust, g.dusts) = (true, new[] { dust }));
        Engine.Step();
        Assert.True(dust == null);
    }

    [Fact]
    public void J71_fog_rendering_set_on_start()
    {
        // Spawned with defaults the fog is turned on; a second one with setActiveParameter false
        // turns it off.
        Engine.Spawn<FogRenderingSetActive>();
        Engine.Step();
        Assert.True(RenderSettings.fog);
        Engine.Spawn<FogRenderingSetActive>(setup: f => f.setActiveParameter = false);
        Engine.Step();
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void J72_animator_trigger_on_awake_and_enable()
    {
        // animator is left null so the script uses the Animator added in setup; the trigger is
        // already set on spawn, before any Step.
        var anim = Engine.Spawn<AnimatorTriggerAnim>(setup: a =>
        {
            (a.animator, a.triggerName) = (null, "Open");
            a.gameObject.AddComponent<Animator>();
        });
        Animator own = anim.GetComponent<Animator>();
        // The Animator stub's GetBool reads set triggers; resetting first makes the second check
        // show that re-enabling sets it again.
        Assert.True(own.GetBool("Open"));
        own.ResetTrigger("Open");
        anim.gameObject.SetActive(false);
        anim.gameObject.SetActive(true);
        Assert.True(own.GetBool("Open"));
    }

    [Fact]
    public void J73_damped_rotation_eases_toward_the_target()
    {
        var target = new GameObject("Target").transform;
        (target.position, target.rotation) = (new Vector3(10, 0, 0), Quaternion.Euler(30, 90, 0));
        // follow moves and rotates toward a target at x = 10, flat only turns about y, and across
        // moves from z = -4 toward a second target at z = 5.
        var follow = Engine.Spawn<AutomaticDampedRotation>(setup: d => (d.target, d.moveObject) = (target, true));
        var flat = Engine.Spawn<AutomaticDampedRotation>(setup: d => (d.target, d.onlyHorizontalRotation) = (target, true));
        var across = Engine.Spawn<AutomaticDampedRotation>(setup: d => (d.target, d.moveObject, d.transform.position) = (Thing().transform, true, new Vector3(0, 0, -4)));
        across.target.position = new Vector3(0, 0, 5);
        // After 1 s follow is partway: rotation dot 0.5 to 0.999 and x between 1 and 9; after 11 s
        // it nearly matches and across is within 0.01 of its target.
        Engine.Run(1f);
        Assert.InRange(Quaternion.Dot(follow.transform.rotation, target.rotation), 0.5f, 0.999f);
        Assert.InRange(follow.transform.position.x, 1f, 9f);
        Engine.Run(10f);
        Assert.InRange(Quaternion.Dot(follow.transform.rotation, target.rotation), 0.999f, 1.001f);
        Assert.InRange(Vector3.Distance(across.transform.position, across.target.position), 0f, 0.01f);
        // The target's 30 degree pitch is dropped for flat, which keeps x at 0 and turns its yaw
        // to 80 to 91 degrees.
        Assert.Equal(0f, flat.transform.rotation.x);
        Assert.InRange(flat.transform.eulerAngles.y, 80f, 91f);
    }

    [Fact]
    public void J74_move_to_target_faces_it_and_is_destroyed_there()
    {
        // The player is found by its Player tag at (10, 2, 0), about 10 away, so with offset 1
        // about 9 units are left to cover.
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(10, 2, 0);
        var walker = Engine.Spawn<MoveToTargetAndDestroy>(setup: m => (m.speed, m.offset, m.triggerAnimator, m.animTrigger) = (2f, 1f, true, "Walk"));
        var agent = Engine.Spawn<MoveToTargetAndDestroy>(setup: m =>
        {
            (m.speed, m.offset, m.useNavMeshAgent, m.navMeshAgent) = (4f, 1f, true, null);
            m.gameObject.AddComponent<NavMeshAgent>();
        });
        // After 1 s the walker at speed 2 is near x = 2 facing +x with its Walk trigger set, and
        // the agent at speed 4 is near x = 4.
        Engine.Run(1f);
        Assert.True(walker.animator.GetBool("Walk"));
        Assert.InRange(walker.transform.position.x, 1.8f, 2.1f);
        Assert.Equal(90f, walker.transform.eulerAngles.y, 0);
        Assert.InRange(agent.transform.position.x, 3.5f, 4.1f);
        // At speed 4 the agent covers the 9 units in about 2.3 s, so it is gone by 3.5 s; the
        // walker needs about 4.6 s and is gone by 5.5.
        Engine.Run(2.5f);
        Assert.True(agent == null && walker != null);
        Engine.Run(2f);
        Assert.True(walker == null);
    }

    [Fact]
    public void J75_mobile_control_rig_shows_children_and_adds_an_event_system()
    {
        // The rig and its Stick child start inactive while Shown starts active, so the test sees
        // which children the rig turns on.
        GameObject rig = Thing("Rig", active: false);
        Probe stick = Thing("Stick", rig.transform, active: false).AddComponent<Probe>();
        Probe shown = Thing("Shown", rig.transform).AddComponent<Probe>();
        rig.AddComponent<UnityStandardAssets.CrossPlatformInput.MobileControlRig>();
        // Activating the rig turns Stick on, and each Probe counts exactly one enable.
        rig.SetActive(true);
        Assert.True(stick.gameObject.activeSelf);
        Assert.Equal((1, 1), (stick.enables, shown.enables));
        Engine.Step();
        EventSystem system = EventSystem.current;
        Assert.True(system.GetComponent<StandaloneInputModule>() && system.GetComponent<TouchInputModule>());
        // The EventSystem stub sets current in OnEnable, so current staying the same shows the
        // second rig added no new EventSystem.
        Thing("Rig2").AddComponent<UnityStandardAssets.CrossPlatformInput.MobileControlRig>();
        Engine.Step();
        Assert.Same(system, EventSystem.current);
    }

    [Fact]
    public void J76_fade_in_out_cross_fades_and_runs_its_fades()
    {
        FadeInOut fade = Engine.Spawn<FadeInOut>();
        Engine.Step();
        // The first frame stores a cross-fade to alpha 0 with duration 100; the alpha checked
        // later comes from the image colour, which the stub's cross-fade never changes.
        Assert.Equal((0f, 100f), (fade.FadeImg.crossFadeAlpha, fade.FadeImg.crossFadeDuration));
        // StartScene fades out: alpha drops below 0.95 within 1 s, and the image is hidden within
        // 6 s more with alpha under 0.05.
        fade.SendMessage("StartScene");
        Engine.Run(1f);
        Assert.True(fade.FadeImg.gameObject.activeSelf && fade.FadeImg.color.a < 0.95f);
        Assert.True(RunUntil(() => !fade.FadeImg.gameObject.activeSelf, 6f));
        Assert.True(fade.FadeImg.color.a < 0.05f);
        // EndScene(1) fades back in, partway after 1 s, and after 6 more the image is enabled,
        // active and fully black.
        fade.EndScene(1);
        Engine.Run(1f);
        Assert.InRange(fade.FadeImg.color.a, 0.05f, 0.95f);
        Engine.Run(6f);
        Assert.True(fade.FadeImg.enabled && fade.FadeImg.gameObject.activeSelf && fade.FadeImg.color == Color.black);
    }
}
