/*
 * Exercises the enemy behaviour scripts, player health, gaze damage, waypoint settings and VR
 * input by building scenes in code and advancing a simulated clock. Target, Route and Point make a
 * tagged player, an ordered route of waypoint children and fixed-wait waypoints. Enemy adds the
 * Animator, NavMeshAgent and AudioSource before the test's own setup, so that setup can already
 * read them. A DamageProbe on the player or an enemy records each damage message with its time,
 * which lets tests check amounts and attack intervals. Each test moves objects, sends messages and
 * runs time with Engine.Run or RunUntil, then asserts animator flags, positions, hits and the
 * active scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Records the damage messages an object receives.</summary>
public class DamageProbe : MonoBehaviour
{
    /// <summary>
    /// Entries are appended in arrival order with Time.time, so the difference between two entries
    /// is the gap between attacks; the enemy tests expect 3 to 3.6 s.
    /// </summary>
    public readonly List<(float time, float amount)> hits = new List<(float, float)>();
    /// <summary>
    /// Private, so only SendMessage reaches these by name; both handlers feed one list, so a probe
    /// records damage whichever of the two message names the sender uses.
    /// </summary>
    void ApplyDamage(float amount) => hits.Add((Time.time, amount));
    void ApplyDamagePlayer(float amount) => hits.Add((Time.time, amount));
}

public class EnemyTests : LevelTest
{
    /// <summary>
    /// Builds the object the enemies get as target, tagged "Player" and given a
    /// CharacterController.
    /// </summary>
    static Transform Target(Vector3 at, bool probe = true)
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<CharacterController>();
        if (probe) player.AddComponent<DamageProbe>();
        player.transform.position = at;
        return player.transform;
    }

    /// <summary>
    /// Waypoint order is the child order, which follows the argument order; VisitsInTurn indexes
    /// waypoints by this order.
    /// </summary>
    static Transform Route(params WaypointsSettings[] points)
    {
        var route = new GameObject("Waypoints").transform;
        foreach (WaypointsSettings point in points) point.transform.SetParent(route);
        return route;
    }

    /// <summary>
    /// Random wait is off and waitTime is 2, so the wait is fixed instead of drawn from the 5 to 20
    /// s range J42 measures; the destroy test's 1.5 s still check fits inside it.
    /// </summary>
    static WaypointsSettings Point(Vector3 at, bool wait = false, bool destroy = false)
    {
        var point = new GameObject("Waypoint").AddComponent<WaypointsSettings>();
        (point.wait, point.destroy, point.randomWaitTime, point.waitTime) = (wait, destroy, false, 2f);
        point.transform.position = at;
        return point;
    }

    /// <summary>An enemy object with its Animator, NavMeshAgent and AudioSource, the ray start (if any) as a child.</summary>
    static T Enemy<T>(System.Action<T> setup) where T : MonoBehaviour => Engine.Spawn<T>("Enemy", e =>
    {
        // Added before setup runs, so setup lambdas can already fetch the Animator with
        // GetComponent, as the J39 tests do for e.anim.
        e.gameObject.AddComponent<Animator>();
        e.gameObject.AddComponent<NavMeshAgent>();
        e.gameObject.AddComponent<AudioSource>();
        (typeof(T).GetField("rayStartposition")?.GetValue(e) as Transform)?.SetParent(e.transform, false);
        setup(e);
    });

    /// <summary>
    /// Requires a probe: a Target built with probe false has none, so GetComponent gives null and
    /// reading hits throws.
    /// </summary>
    static List<(float time, float amount)> Hits(Transform player) => player.GetComponent<DamageProbe>().hits;

    /// <summary>
    /// Over that time, the route's waypoints (indexes) that the enemy comes within 3 m of, after the first (which it may
    /// only pass on its way back to the route); each should follow the one before.
    /// </summary>
    static void VisitsInTurn(Component enemy, Transform route, float seconds)
    {
        // Each sample takes the first waypoint, in child order, within 3 m of the enemy, or -1
        // when none is; the -1 samples are dropped and the first remaining one is skipped.
        List<int> visits = Watch(() => route.Cast<Transform>().ToList().FindIndex(w => Vector3.Distance(w.position, enemy.transform.position) < 3f), seconds)
            .Where(i => i >= 0).Skip(1).ToList();
        // More than three entries means at least four waypoint arrivals, so a three-point route
        // must wrap at least once.
        Assert.True(visits.Count > 3);
        // Each entry must be the successor of the one before, wrapping by childCount: with three
        // points, 0,1,2,0 passes because (2 + 1) % 3 is 0, while 0,2 fails.
        Assert.All(visits.Zip(visits.Skip(1)), v => Assert.Equal((v.First + 1) % route.childCount, v.Second));
    }

    [Fact]
    public void J37_walk_and_follow_idles_patrols_and_attacks_when_seen()
    {
        // The player starts 60 m out on z; after 4 s the enemy is expected to still be at the
        // origin.
        Transform player = Target(new Vector3(0, 0, 60));
        var wall = new GameObject("Wall").AddComponent<SphereCollider>();
        (wall.transform.position, wall.radius) = (new Vector3(0, 0, 14), 2f);
        // Three points, so the patrol check must see index 2 wrap back to 0.
        Transform route = Route(Point(new Vector3(0, 0, 5)), Point(new Vector3(0, 0, -5)), Point(new Vector3(6, 0, -10)));
        Thing("Marker", route.GetChild(0));
        EnemyKiWalkAndFollow enemy = Enemy<EnemyKiWalkAndFollow>(e => (e.target, e.waypoints) = (player, route));
        Animator anim = enemy.GetComponent<Animator>();
        Engine.Run(4f);
        Assert.Equal(Vector3.zero, enemy.transform.position);
        // Moving the player to z=20 must set Walk and move the enemy off the origin within 8 s.
        player.position = new Vector3(0, 0, 20);
        Engine.Run(8f);
        Assert.True(anim.GetBool("Walk"));
        Assert.NotEqual(Vector3.zero, enemy.transform.position);
        player.position = new Vector3(0, 0, 60);
        Engine.Run(3f);
        // After 3 s back at z=60, the player returns to z=20, behind the wall, for the 40 s patrol
        // check.
        player.position = new Vector3(0, 0, 20);
        VisitsInTurn(enemy, route, 40f);
        Assert.Empty(Hits(player));
        Object.Destroy(wall.gameObject);
        // Two hits must arrive within 20 s of removing the wall.
        Assert.True(RunUntil(() => Hits(player).Count == 2, 20f));
        // The first hit must carry 20 damage, with the Attack flag still set after the second.
        Assert.Equal((20f, true), (Hits(player)[0].amount, anim.GetBool("Attack")));
        Assert.InRange(Hits(player)[1].time - Hits(player)[0].time, 3f, 3.6f);
        Assert.Same(enemy.soundAttack, enemy.GetComponent<AudioSource>().clip);
        // After attacking, the enemy is expected to stand 2.9 to 4 m from the player rather than
        // on it.
        Assert.InRange(Vector3.Distance(player.position, enemy.transform.position), 2.9f, 4f);
    }

    [Fact]
    public void Waypoints_make_the_enemy_wait_then_destroy_it()
    {
        // The player is 25 m away on negative z, on the opposite side from the route.
        Transform player = Target(new Vector3(0, 0, -25));
        // The first point waits and the second destroys the enemy on arrival.
        EnemyKiWalkAndFollow enemy = Enemy<EnemyKiWalkAndFollow>(e => (e.target, e.waypoints) =
            (player, Route(Point(new Vector3(0, 0, 3), wait: true), Point(new Vector3(0, 0, 6), destroy: true))));
        // Idle within 4 s marks arrival at the waiting point; the position taken then must not
        // change over the next 1.5 s, which is shorter than the 2 s wait that Point sets.
        Assert.True(RunUntil(() => enemy.GetComponent<Animator>().GetBool("Idle"), 4f));
        Vector3 waiting = enemy.transform.position;
        Engine.Run(1.5f);
        Assert.Equal(waiting, enemy.transform.position);
        // Comparing with null uses Unity's overloaded equality, which is true once the object is
        // destroyed.
        Assert.True(RunUntil(() => enemy == null, 6f));
    }

    [Fact]
    public void J38_wait_and_follow_looks_runs_walks_and_attacks()
    {
        // The enemy faces away (yaw 180) and the player is 120 m off; after 5 s neither Idle nor
        // Walk may be set.
        Transform player = Target(new Vector3(0, 0, 120));
        EnemyKiWaitAndFollow enemy = Enemy<EnemyKiWaitAndFollow>(e => (e.target, e.startRunningAtFollowing, e.transform.rotation) = (player, true, Quaternion.Euler(0, 180, 0)));
        Animator anim = enemy.GetComponent<Animator>();
        Engine.Run(5f);
        Assert.False(anim.GetBool("Idle") || anim.GetBool("Walk"));
        player.position = new Vector3(0, 0, 90);
        Engine.Run(5f);
        Assert.True(anim.GetBool("Idle"));
        // The enemy is still at the origin, so the player's position doubles as the direction to
        // it; the enemy must have turned to within 25 degrees of it.
        Assert.InRange(Vector3.Angle(enemy.transform.forward, player.position), 0f, 25f);
        Assert.Equal(Vector3.zero, enemy.transform.position);
        player.position = new Vector3(0, 0, 50);
        Engine.Run(2f);
        // At 50 m with startRunningAtFollowing set, the enemy must run at agent speed 9 within 2
        // s, then drop to walking at speed 5 within 8 s.
        Assert.Equal((true, 9f), (anim.GetBool("Run"), enemy.GetComponent<NavMeshAgent>().speed));
        Assert.True(RunUntil(() => anim.GetBool("Walk"), 8f));
        Assert.Equal(5f, enemy.GetComponent<NavMeshAgent>().speed);
        // Then two hits within 12 s, 3 to 3.6 s apart as in J37.
        Assert.True(RunUntil(() => Hits(player).Count == 2, 12f));
        Assert.True(anim.GetBool("Attack"));
        Assert.InRange(Hits(player)[1].time - Hits(player)[0].time, 3f, 3.6f);
    }

    [Fact]
    public void J39_walk_and_die_takes_damage_dies_and_revives()
    {
        Boot();
        SignIn();
        Transform player = Target(new Vector3(0, 0, 10));
        // The route points lie 4 m either side of the spawn point on z, with the player 10 m out.
        EnemyKiWalkAndDieAtSeen enemy = Enemy<EnemyKiWalkAndDieAtSeen>(e => (e.target, e.anim, e.waypoints) = (player, e.GetComponent<Animator>(), Route(Point(new Vector3(0, 0, 4)), Point(new Vector3(0, 0, -4)))));
        NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
        // One frame first; the damage zone must then come on within 3 s.
        Engine.Step();
        Assert.True(RunUntil(() => enemy.triggerDamageZone.activeSelf, 3f));
        // Two 40-point hits in the same frame must set the Damage flag and stop the agent.
        enemy.SendMessage("ApplyDamage", 40f);
        enemy.SendMessage("ApplyDamage", 40f);
        Assert.True(enemy.anim.GetBool("Damage") && agent.isStopped);
        Engine.Run(1.1f);
        enemy.SendMessage("ApplyDamage", 40f);
        // Three 40-point hits in all leave the enemy alive 3.5 s later; the fourth must set Dead
        // within 3.1 s, stop the agent and switch the damage zone off.
        Engine.Run(3.5f);
        Assert.False(enemy.anim.GetBool("Dead"));
        enemy.SendMessage("ApplyDamage", 40f);
        Assert.True(RunUntil(() => enemy.anim.GetBool("Dead"), 3.1f));
        Assert.True(agent.isStopped && !enemy.triggerDamageZone.activeSelf);
        // Death must bring the achievement record's progress to 100.
        Assert.Equal(100.0, PlayGames.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        // Still stopped 29 s after death and moving again within the next 32 s, which puts the
        // revival between those bounds.
        Engine.Run(29f);
        Assert.True(agent.isStopped);
        Assert.True(RunUntil(() => !agent.isStopped, 32f));
    }

    [Fact]
    public void J39_walk_and_die_patrols_every_waypoint_in_turn()
    {
        Transform player = Target(new Vector3(0, 0, 20));
        Transform route = Route(Point(new Vector3(0, 0, 8)), Point(new Vector3(0, 0, -8)), Point(new Vector3(8, 0, 0)));
        Thing("Marker", route.GetChild(0));
        // fieldOfViewDistance is zeroed, and with the player 20 m away the enemy is expected to
        // keep patrolling.
        EnemyKiWalkAndDieAtSeen enemy = Enemy<EnemyKiWalkAndDieAtSeen>(e => (e.target, e.anim, e.waypoints, e.fieldOfViewDistance) = (player, e.GetComponent<Animator>(), route, 0f));
        Engine.Run(0.5f);
        // A hit half a second in; the patrol check must still pass after it.
        enemy.SendMessage("ApplyDamage", 40f);
        VisitsInTurn(enemy, route, 20f);
        // Placing the player on the enemy must switch the damage zone on within 1.1 s even at zero
        // view distance; moving away must switch it off within 12 s, and the patrol then resumes
        // in order.
        player.position = enemy.transform.position;
        Assert.True(RunUntil(() => enemy.triggerDamageZone.activeSelf, 1.1f));
        player.position = new Vector3(0, 0, 20);
        Assert.True(RunUntil(() => !enemy.triggerDamageZone.activeSelf, 12f));
        VisitsInTurn(enemy, route, 30f);
        // Its only waypoint sits at its own spawn point and destroys, so the enemy must be gone
        // within 0.1 s.
        var doomed = Enemy<EnemyKiWalkAndDieAtSeen>(e => (e.target, e.anim, e.waypoints) = (player, e.GetComponent<Animator>(), Route(Point(Vector3.zero, destroy: true))));
        Engine.Run(0.1f);
        Assert.True(doomed == null);
    }

    static PlayerHealth Health(string difficulty)
    {
        // The difficulty is written before PlayerHealth spawns with manageByDifficulty on, and 0.1
        // s runs before the caller deals damage.
        PlayerPrefs.SetString("CurrentDifficulty", difficulty);
        Transform player = Target(Vector3.zero, probe: false);
        PlayerHealth health = Engine.Spawn<PlayerHealth>(setup: h => (h.manageByDifficulty, h.transform.position) = (true, Vector3.zero));
        Engine.Run(0.1f);
        return health;
    }

    [Fact]
    public void J40_player_health_by_difficulty_interval_and_death()
    {
        PlayerHealth health = Health("Hard");
        AudioSource sound = health.GetComponent<AudioSource>();
        // Two sends in one frame; the damage overlay must show at once and be gone, with no sound,
        // 0.6 s later.
        health.SendMessage("ApplyDamagePlayer", 20);
        health.SendMessage("ApplyDamagePlayer", 20);
        Assert.True(health.visualDamage.activeSelf);
        Engine.Run(0.6f);
        Assert.False(health.visualDamage.activeSelf || sound.isPlaying);
        Engine.Run(1f);
        // A further 1 s on, the damage clip must be looping.
        Assert.True(sound.isPlaying && sound.loop && sound.clip == health.damageSound);
        Engine.Run(1.5f);
        health.SendMessage("ApplyDamagePlayer", 20);
        Engine.Run(3.1f);
        // The fourth send must switch to the dying clip; the game-over scene must not be active
        // after 0.9 s but must be after 1.1 s.
        health.SendMessage("ApplyDamagePlayer", 20);
        Assert.Same(health.dyingSound, sound.clip);
        Engine.Run(0.9f);
        Assert.NotEqual("GameOverScreen", ActiveScene);
        Engine.Run(0.2f);
        Assert.Equal("GameOverScreen", ActiveScene);
    }

    [Fact]
    public void Player_health_invincibility_and_fall_death()
    {
        PlayerHealth health = Health("Insane");
        // During a 5 s invincibility, a 20-point hit must not end the game within 2 s.
        health.SetInvincible(5f);
        health.SendMessage("ApplyDamagePlayer", 20);
        Engine.Run(2f);
        Assert.NotEqual("GameOverScreen", ActiveScene);
        // Falling to y=-3.5 must end the game within 1.1 s, although invincibility still has about
        // 2 s left.
        health.transform.position = new Vector3(0, -3.5f, 0);
        Engine.Run(1.1f);
        Assert.Equal("GameOverScreen", ActiveScene);
        Engine.Reset();
        // Without invincibility on Insane, a single 20-point hit after 3 s must end the game
        // within 1.1 s.
        health = Health("Insane");
        Engine.Run(3f);
        health.SendMessage("ApplyDamagePlayer", 20);
        Engine.Run(1.1f);
        Assert.Equal("GameOverScreen", ActiveScene);
    }

    [Fact]
    public void J41_gaze_damage_reaches_a_seen_enemy_in_the_zone()
    {
        Level(vr: false);
        (DamageProbe, SphereCollider) Spider()
        {
            Transform spider = new GameObject("Spider") { tag = "Enemy" }.transform;
            spider.gameObject.AddComponent<SphereCollider>();
            spider.position = new Vector3(0, 0, 10);
            var trigger = new GameObject("Zone") { tag = "TriggerZoneEnemy" }.AddComponent<SphereCollider>();
            trigger.transform.SetParent(spider, false);
            return (spider.gameObject.AddComponent<DamageProbe>(), trigger);
        }
        var (probe, zone) = Spider();
        Transform enemy = probe.transform;
        SendDamageWithRaycast gaze = Engine.Spawn<SendDamageWithRaycast>();
        Engine.Step();
        // Two stay calls, then 1.6 s must yield exactly two 20-point hits.
        gaze.OnTriggerStay(zone);
        gaze.OnTriggerStay(zone);
        Engine.Run(1.6f);
        Assert.Equal(new[] { 20f, 20f }, probe.hits.Select(h => h.amount));
        // Moved 10 m sideways, the enemy must get no new hit over 1.5 s.
        enemy.position = new Vector3(10, 0, 10);
        Engine.Run(1.5f);
        Assert.Equal(2, probe.hits.Count);
        enemy.position = new Vector3(0, 0, 10);
        // Back in line but with the zone inactive, one more hit is still expected over 1.5 s,
        // making three.
        zone.gameObject.SetActive(false);
        Engine.Run(1.5f);
        Assert.Equal(3, probe.hits.Count);
        zone.gameObject.SetActive(true);
        // A stay, 0.8 s, then exit; the count must end at four after 1.5 s.
        gaze.OnTriggerStay(zone);
        Engine.Run(0.8f);
        gaze.SendMessage("OnTriggerExit", zone);
        Engine.Run(1.5f);
        Assert.Equal(4, probe.hits.Count);
        // In VR mode the latest hit must carry 40.
        Game.VR_MODE = true;
        gaze.OnTriggerStay(zone);
        Engine.Run(0.8f);
        Assert.Equal(40f, probe.hits.Last().amount);
        Object.Destroy(enemy.gameObject);
        Engine.Run(1f);
        (probe, zone) = Spider();
        gaze.OnTriggerStay(zone);
        Engine.Run(0.8f);
        Assert.Single(probe.hits);
    }

    [Fact]
    public void J42_waypoint_wait_times_and_editor_route()
    {
        var point = new GameObject("Waypoint").AddComponent<WaypointsSettings>();
        // 300 random draws must stay within 5 to 20 and reach above 19.5, so the upper end is
        // really reached.
        float[] waits = Enumerable.Range(0, 300).Select(_ => point.GetWaitTime()).ToArray();
        Assert.True(waits.Min() >= 5f && waits.Max() <= 20f && waits.Max() > 19.5f);
        point.randomWaitTime = false;
        // With randomness off, a point whose wait time was never set returns 10.
        Assert.Equal(10f, point.GetWaitTime());
        EditorWaypoints editor = new GameObject("Route").AddComponent<EditorWaypoints>();
        var route = new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 3) };
        foreach (Vector3 at in route) Point(at).transform.SetParent(editor.transform);
        editor.SendMessage("OnDrawGizmos");
        // Three children must give exactly two segments between neighbours in child order, with
        // none closing back from the last point to the first.
        Assert.Equal(new[] { (route[0], route[1]), (route[1], route[2]) }, Gizmos.lines);
    }

    [Fact]
    public void J21_vr_back_key_loads_menu_and_gaze_key_clicks_buttons()
    {
        new GameObject("Cardboard").AddComponent<Cardboard>().gameObject.AddComponent<VrBackButton>();
        var camera = new GameObject("Camera").transform;
        // The camera sits at the origin, looking along z at the button.
        VrJoystickUiInput input = Engine.Spawn<VrJoystickUiInput>(setup: i => i.playerCamera = camera);
        var button = new GameObject("Button").AddComponent<Button>();
        button.gameObject.AddComponent<SphereCollider>();
        button.transform.position = new Vector3(0, 0, 79);
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        Engine.Step();
        // Both keys are pressed with the button at 79 m, then the joystick key at 81 m; across the
        // three presses exactly one click is expected, so the 81 m press must miss.
        foreach (KeyCode key in new[] { KeyCode.JoystickButton0, KeyCode.Mouse0 }) { Input.PressKey(key); Engine.Step(); }
        button.transform.position = new Vector3(0, 0, 81);
        Input.PressKey(KeyCode.JoystickButton0);
        Engine.Step();
        Assert.Equal(1, clicks);
        // Escape must load the Menu scene within one frame.
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.Equal("Menu", ActiveScene);
    }
}
