/*
 * Drives each level's quest script through its whole run on the simulated engine. A test builds
 * the level with LevelTest.Level, using a setup callback to fill fields a scene would have wired,
 * and fetches the quest from the player with Main. It then sends the quest trigger messages by
 * name and advances time with Engine.Step, Engine.Run and RunUntil. Assertions read the shared
 * GameController GUI texts, the Play Games progress table, PlayerPrefs and the active scene name,
 * so every test relies on Engine.Reset having cleared them. Aiming is how the tests see that a
 * quest pointed the player at a goal.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests : LevelTest
{
    /// <summary>
    /// Arrow() gives the target arrow a single child named "Arrow", so this reads whether the
    /// visible arrow is switched on, not the parent object.
    /// </summary>
    static bool Aiming => Game.targetArrow.transform.GetChild(0).gameObject.activeSelf;

    [Fact]
    public void J32_intro_finds_the_flashlight_then_exits_to_win_screen()
    {
        // The completion key read at the end is built from this scene name plus "Difficulty" plus
        // the difficulty: "LevelIntro_Part1" + "Difficulty" + "Normal", with "Normal" being the
        // default that Level writes.
        PlayerPrefs.SetString("LevelCurrentScene", "LevelIntro_Part1");
        var shown = new GameObject("Trees");
        shown.SetActive(false);
        // The tuple assigns both fields in one statement. Clip(60) is 60 × 44100 = 2,646,000
        // samples, so the ambient clip is still playing when it is checked.
        Level<QuestLevelIntro>(setup: q => (q.objectsAfterFlashlight, q.ambientAudioSource.clip) = (new[] { shown }, Clip(60)));
        var quest = Main<QuestLevelIntro>();
        SignIn();
        // The flashlight starts off, so the check five seconds later shows the quest does not
        // light it before the flashlight is found.
        Game.flashlight.SetActive(false);
        // One step lets Start run and begin the ambient loop.
        Engine.Step();
        Assert.True(quest.ambientAudioSource.isPlaying && quest.ambientAudioSource.loop);
        Assert.False(quest.triggerExitLevel.gameObject.activeSelf);
        // RunUntil advances time, so the voice line must appear within 5 s and the message within
        // a further 10 s after it.
        Assert.True(VoiceShown("fuck, it happened again!", 5f) && MessageShown("Find a flashlight", 10f));
        Engine.Run(5f);
        Assert.False(Game.flashlight.activeSelf);
        // SendMessage calls the method by name on every component of the player object, which is
        // where the quest sits.
        quest.SendMessage("OnTriggerFlashlightFound");
        Engine.Run(1f);
        Assert.True(Game.flashlight.activeSelf && shown.activeSelf);
        Assert.True(MessageShown("Walk deeper into the forest", 9f) && quest.triggerExitLevel.gameObject.activeSelf);
        Assert.Equal(100.0, PlayGames.progress["ACHIEVEMENT_ID_INTRO_PLACEHOLDER"]);
        // The target arrow is expected to appear only after about two seconds more.
        Engine.Run(2.1f);
        Assert.True(Aiming);
        quest.SendMessage("OnTriggerExitLevel");
        // A crossFadeAlpha of 1 means the fade image is being faded to opaque as the level exits.
        Assert.True(quest.fadeImg.enabled && quest.fadeImg.crossFadeAlpha == 1f);
        Engine.Run(3.1f);
        Assert.Equal((1, "WinScreen"), (PlayerPrefs.GetInt("LevelIntro_Part1DifficultyNormal"), ActiveScene));
    }

    [Fact]
    public void J33_forest_birds_gargoyle_gate_car_and_cutscene()
    {
        PlayerPrefs.SetString("LevelCurrentScene", "LevelForest");
        Level<QuestLevelForest>(setup: q =>
        {
            // Setup runs after Level has added the MobileFPSController to the player, and the
            // quest sits on that same object, so GetComponent finds it.
            q.mobileFPSController = q.GetComponent<MobileFPSController>();
            q.jumpscareEnemy.AddComponent<Animator>();
            // Each object starts hidden so the later asserts prove the quest itself switched it
            // on.
            foreach (GameObject hidden in new[] { q.containerEnemies, q.containerCollectibles, q.gargoyleTriggerToActivate, q.castleTriggerToActivate, q.gateTriggerToActivate, q.carTriggerToActivate, q.cutscene })
                hidden.SetActive(false);
        });
        var quest = Main<QuestLevelForest>();
        SignIn();
        // The opening sequence is given 17 s before the intro triggers are sent.
        Engine.Run(17f);
        quest.SendMessage("OnTriggerTpIntro1");
        Assert.True(Aiming);
        quest.SendMessage("OnTriggerTpIntro2");
        Assert.False(Aiming);
        Assert.True(RunUntil(() => quest.containerEnemies.activeSelf && quest.containerCollectibles.activeSelf, 8f));
        // Touching creates a fresh tagged collider on every call, so these count as nine separate
        // birds.
        for (int i = 1; i <= 9; i++) quest.SendMessage("OnTriggerEnter", Touching("Collectibles"));
        Engine.Step();
        Assert.Equal("Found 9 / 10 origami birds.", Game.guiTextMessage.text);
        // The tenth bird reaches the goal and completes the forest achievement.
        quest.SendMessage("OnTriggerEnter", Touching("Collectibles"));
        Assert.Equal(100.0, PlayGames.progress["ACHIEVEMENT_ID_FOREST_PLACEHOLDER"]);
        // An eleventh bird beyond the goal checks that the completion text is not repeated.
        quest.SendMessage("OnTriggerEnter", Touching("Collectibles"));
        // The gargoyle trigger must still be off at 1.9 s and on at 2.1 s, which brackets its
        // delay.
        Engine.Run(1.9f);
        Assert.False(quest.gargoyleTriggerToActivate.activeSelf);
        Engine.Run(0.2f);
        Assert.True(quest.gargoyleTriggerToActivate.activeSelf && quest.castleTriggerToActivate.activeSelf && Aiming);
        // Splitting on the phrase and skipping the first piece leaves one piece per occurrence, so
        // Single asserts the phrase appears exactly once.
        Assert.Single(Game.guiQuestText.text.Split("Found enough origami birds").Skip(1));
        quest.SendMessage("TriggerEnterCastle");
        quest.SendMessage("OnGargoyleTrigger");
        Engine.Step();
        // A destroyed Unity object compares equal to null, so this checks the deactivate trigger
        // was destroyed.
        Assert.True(quest.gateTriggerToActivate.activeSelf && quest.gateTriggerToDeactivate == null && Aiming);
        quest.SendMessage("SetMessageDoorLocked");
        Assert.Equal("Gate locked.", Game.guiTextMessage.text);
        quest.SendMessage("OnGateOpenTrigger");
        Assert.True(VoiceShown("There is a car", 5.1f));
        quest.SendMessage("SetMessageCarLocked");
        Assert.Equal("Car locked. Find the key.", Game.guiTextMessage.text);
        quest.SendMessage("OnCarKeysFound");
        Assert.True(Game.guiTextMessage.text == "Car key found" && quest.carTriggerToActivate.activeSelf);
        quest.SendMessage("OnExitLevel");
        Assert.True(quest.cutscene.activeSelf && quest.cutsceneCamera_NonVR.activeSelf && !Game.playerCamera.activeSelf);
        Assert.True(quest.jumpscareEnemy.GetComponent<Animator>().GetBool("Attack"));
        Engine.Run(6.1f);
        Assert.Equal((1, "WinScreen"), (PlayerPrefs.GetInt("LevelForestDifficultyNormal"), ActiveScene));
    }

    [Fact]
    public void J34_dungeon_door_needs_four_keys_then_opens_once()
    {
        PlayerPrefs.SetString("LevelCurrentScene", "LevelDungeon");
        // The door is a bare object here, and its Animator is added before the first step so Start
        // can find it.
        Level<QuestLevelDungeon>(setup: q => (q.itemsAmount, q.door, q.mobileFPSController) = (4, new GameObject("Door"), q.GetComponent<MobileFPSController>()));
        var quest = Main<QuestLevelDungeon>();
        Animator door = quest.door.AddComponent<Animator>();
        Engine.Step();
        // The level is expected to open with the fade image going to opaque.
        Assert.True(quest.fadeImg.enabled && quest.fadeImg.crossFadeAlpha == 1f);
        Assert.True(VoiceShown("What have you done?", 16f));
        // Each pass tries the door first and then picks up a key, so the count falls from four to
        // one.
        foreach (string left in new[] { "four", "three", "two", "one" })
        {
            quest.SendMessage("OnTriggerEnter", Touching("TriggerExitLevelDoor"));
            // Replace gives the singular form on the last pass: "You need one more key to open the
            // door!".
            Assert.Equal($"You need {left} more keys to open the door!".Replace("one more keys", "one more key"), Game.guiTextMessage.text);
            quest.SendMessage("OnTriggerEnter", Touching("Collectibles"));
            Assert.Equal("Found a key", Game.guiTextMessage.text);
        }
        quest.SendMessage("OnTriggerEnter", Touching("TriggerExitLevelDoor"));
        Assert.True(door.GetBool("Open") && Game.guiTextMessage.text == "Door unlocked!");
        // Clearing the trigger lets the next touch prove the door is told to open only once.
        door.ResetTrigger("Open");
        quest.SendMessage("OnTriggerEnter", Touching("TriggerExitLevelDoor"));
        Assert.False(door.GetBool("Open"));
        Assert.True(VoiceShown("Take the car!", 2.1f));
        Assert.True(RunUntil(() => ActiveScene == "WinScreen", 14f));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelDungeonDifficultyNormal"));
    }

    [Fact]
    public void J35_small_town_manhole_wrench_once_and_exit()
    {
        Level<QuestLevelSmallTown>(setup: q =>
        {
            // The manhole gets Enemy, Lid and Trigger children in that order, and Enemy (child 0)
            // starts hidden. The wrench assert later reads that same child.
            Transform manhole = new GameObject("Manhole").transform;
            manhole.SetParent(q.manholeContainer.transform);
            foreach (string part in new[] { "Enemy", "Lid", "Trigger" }) new GameObject(part).transform.SetParent(manhole);
            manhole.GetChild(0).gameObject.SetActive(false);
            q.player = q.transform;
        });
        var quest = Main<QuestLevelSmallTown>();
        Assert.True(MessageShown("Find a way into the asylum!", 28f));
        // Split gives one more piece than there are matches, so Length − 1 counts three "Voice:"
        // lines.
        Assert.Equal(3, Game.guiQuestText.text.Split("Voice:").Length - 1);
        quest.SendMessage("OnManholeFound");
        Assert.True(quest.wrenchContainer.activeSelf);
        quest.SendMessage("OnWrenchFound");
        // The second wrench message checks that the follow-up quest line is still added only once.
        quest.SendMessage("OnWrenchFound");
        Assert.True(quest.manholeContainer.transform.GetChild(0).GetChild(0).gameObject.activeSelf && Aiming);
        Assert.Equal(1, Game.guiQuestText.text.Split("Now break up the manhole").Length - 1);
        quest.SendMessage("OnExitLevel");
        Assert.True(quest.fadeImg.enabled);
        Engine.Run(2.1f);
        Assert.Equal("WinScreen", ActiveScene);
    }

    [Fact]
    public void J36_collect_quest_counts_only_its_items()
    {
        Level<CollectQuest>(setup: q => q.itemsAmount = 2);
        var quest = Main<CollectQuest>();
        Engine.Step();
        Collider item = Touching("Collectibles");
        // An Untagged collider must be ignored, so only one pickup sound and one count follow.
        quest.SendMessage("OnTriggerEnter", Touching("Untagged"));
        quest.SendMessage("OnTriggerEnter", item);
        Engine.Step();
        // After a step, the picked-up collider's object is expected to be destroyed, which makes
        // it compare equal to null.
        Assert.True(item == null);
        Assert.Equal("Found 1 / 2 objects.", Game.guiTextMessage.text);
        // All AudioSources on the quest are summed, so any duplicate pickup sound would raise the
        // count.
        Assert.Equal(1, quest.GetComponents<AudioSource>().Sum(a => a.oneShots.Count));
        quest.SendMessage("OnTriggerEnter", Touching("Collectibles"));
        Assert.Equal(("Found all objects", 2), (Game.guiTextMessage.text, (int)quest.GetCurrentItemAmount()));
    }

    [Fact]
    public void J77_bluepuppet_heartbeat_throw_swap_and_cleanup()
    {
        Level();
        EventDungeonBluepuppet puppet = Engine.Spawn<EventDungeonBluepuppet>(setup: e =>
        {
            e.gameObject.AddComponent<AudioSource>();
            e.player = Player.transform;
            // The puppet starts hidden with a rigidbody, and the enemy to spawn starts inactive,
            // so the asserts can see each change the event makes.
            e.puppet.gameObject.AddComponent<Rigidbody>();
            e.puppet.gameObject.AddComponent<MeshRenderer>().enabled = false;
            e.enemytoSpawn.SetActive(false);
        });
        Rigidbody body = puppet.puppet.GetComponent<Rigidbody>();
        AudioSource sound = puppet.GetComponent<AudioSource>();
        Engine.Step();
        Assert.False(body.useGravity || puppet.secondTrigger.gameObject.activeSelf);
        puppet.SendMessage("ActivateSecondTrigger");
        Assert.True(puppet.secondTrigger.gameObject.activeSelf && sound.isPlaying && sound.loop && sound.clip == puppet.heartbeatSound);
        puppet.SendMessage("ThrowPuppet");
        Assert.True(body.useGravity && puppet.puppet.GetComponent<MeshRenderer>().enabled && sound.clip == puppet.throwSound && !sound.loop);
        // The thrown puppet's velocity must equal the hurl target's forward direction scaled by
        // 13.
        Assert.Equal(puppet.hurlTarget.forward * 13, body.velocity);
        Engine.Run(3.1f);
        Assert.True(puppet.enemytoSpawn.activeSelf && puppet.enemytoDestroy == null);
        // This deals 200 damage; the test then expects no switch to GameOverScreen within ten
        // seconds.
        Player.SendMessage("ApplyDamagePlayer", 200);
        Engine.Run(10f);
        Assert.NotEqual("GameOverScreen", ActiveScene);
        // The event object is expected to have destroyed itself by now.
        Assert.True(puppet == null);
    }

    [Fact]
    public void J78_monster_behind_door_knocks_breaks_in_and_key_opens_door()
    {
        Level<QuestLevelDungeon>(setup: q => q.itemsAmount = 4);
        var sounds = Game.GetComponentInChildren<PlayerSounds>();
        EventDungeonMonsterBehindDoor door = Engine.Spawn<EventDungeonMonsterBehindDoor>(setup: e =>
        {
            (e.playerSounds, e.player) = (sounds, Player.transform);
            // Quaternion.Euler(0, −90, 0) has a y component of sin(−45°) ≈ −0.707. The later y > 0
            // and y < 0 checks read which way the door has swung.
            e.entryDoor.localRotation = Quaternion.Euler(0, -90, 0);
            foreach (GameObject hidden in new[] { e.audioSourceBabyVoice, e.triggerMain, e.enemy, e.triggerOpenEntryDoor, e.triggerDoorKey, e.triggerEnd })
                hidden.SetActive(false);
        });
        Engine.Step();
        door.SendMessage("TriggerStart");
        Assert.True(door.audioSourceBabyVoice.activeSelf && door.triggerMain.activeSelf && door.animWoodenHorse.enabled);
        door.SendMessage("TriggerOpenEntryDoor");
        Assert.Equal("You need a key to open this door!", Game.guiTextMessage.text);
        door.SendMessage("TriggerMain");
        Engine.Run(1f);
        // One second after TriggerMain the player controls are hidden, and they return 2.5 s
        // later.
        Assert.True(door.audioSourceBabyVoice == null && !door.animWoodenHorse.enabled && !Game.controlsLeft.activeSelf);
        Engine.Run(2.5f);
        Assert.True(door.entryDoor.localRotation.y > 0 && Game.controlsLeft.activeSelf);
        Assert.True(door.triggerDoorKey.activeSelf && door.animDoor.IsPlaying("DoorCKnock"));
        // Over 26 s the enemy must stay hidden, then appear within the next 5 s as the door is
        // broken down.
        Engine.Run(26f);
        Assert.False(door.enemy.activeSelf);
        Assert.True(RunUntil(() => door.enemy.activeSelf, 5f));
        Assert.True(door.animDoor.IsPlaying("DoorCBreakDown") && door.blackPlane == null);
        door.SendMessage("OnDoorKeyFound");
        Assert.Equal("Door key found", Game.guiTextMessage.text);
        door.SendMessage("TriggerOpenEntryDoor");
        Assert.True(Game.guiTextMessage.text == "Door key used" && door.triggerEnd.activeSelf);
        Engine.Run(3f);
        Assert.True(door.triggerOpenEntryDoor == null && door.entryDoor.localRotation.y < 0);
        // The test reads the player's last AudioSource and expects it to play until TriggerEnd
        // stops it.
        AudioSource damage = Player.GetComponents<AudioSource>().Last();
        Assert.True(damage.isPlaying);
        door.SendMessage("TriggerEnd");
        Assert.False(damage.isPlaying);
    }

    [Fact]
    public void J79_spawn_and_look_at_enemy_turns_the_locked_player()
    {
        Level();
        EventGlobalSpawnAndLookAtEnemy spawn = Engine.Spawn<EventGlobalSpawnAndLookAtEnemy>(setup: e =>
        {
            (e.player, e.gamecontroller, e.destroyAfterFinish) = (Player.transform, Game, true);
            e.enemyToEnable.position = new Vector3(10, 0, 0);
            e.enemyToEnable.gameObject.SetActive(false);
        });
        Engine.Step();
        // A collider tagged Enemy must not fire the event; only the player's collider does.
        spawn.SendMessage("OnTriggerEnter", Touching("Enemy"));
        Assert.False(spawn.enemyToEnable.gameObject.activeSelf);
        spawn.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
        Assert.True(spawn.enemyToEnable.gameObject.activeSelf && Played(spawn.soundJumpscare));
        Assert.False(Game.controlsLeft.activeSelf);
        Engine.Run(2.1f);
        Assert.True(Game.controlsLeft.activeSelf && spawn == null);
        // The enemy sits at (10, 0, 0), along +x, where the yaw is 90°. The range accepts a final
        // yaw near that.
        Assert.InRange(Player.transform.eulerAngles.y, 60f, 91f);
    }
}
