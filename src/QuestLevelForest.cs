/*
 * Runs the forest level as a collect quest. An intro coroutine talks the player past two
 * waypoints, then switches on the enemies and the origami-bird collectibles. Collecting every
 * bird, entering the castle, reaching the gargoyle, opening the gate, finding the car key and
 * exiting are each handled by their own method. Each of these enables the next trigger and
 * retargets the shared target arrow, so the steps advance as a chain. Some steps are scheduled
 * with Invoke by method name. The exit runs a fade-out cutscene before loading the win screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestLevelForest : CollectQuest
{
    public Transform tp1;
    public Transform tp2;
    /// <summary>
    /// Set by the waypoint trigger handlers and polled by QuestIntro every half second, so a
    /// waypoint reached early lets the matching wait loop pass at once.
    /// </summary>
    private bool tp1Reached;
    private bool tp2Reached;

    public GameObject containerEnemies;
    public GameObject containerCollectibles;

    public GameObject triggerDisableDust;

    public TargetArrow targetArrow;

    public GameObject castleTriggerToActivate;
    public Transform tpCastle;

    public Transform tpGargoyle;

    public Transform tpGate;

    public GameObject gargoyleTriggerToActivate;
    /// <summary>
    /// Guards ActivateTriggerGargoyle so the voice line, the gargoyle and castle triggers and the
    /// castle arrow are set up only once.
    /// </summary>
    private bool gargoyleTriggerhasBeenActivated;

    public GameObject gateTriggerToActivate;
    public GameObject gateTriggerToDeactivate;

    public GameObject[] enemysToDestroy;

    public GameObject carTriggerToActivate;
    public GameObject carTriggerToDeactivate;

    public MobileFPSController mobileFPSController;
    public GameObject playerCamera;
    public GameObject cutscene;
    public GameObject cutsceneCamera_VR;
    public GameObject cutsceneCamera_NonVR;
    public GameObject jumpscareEnemy;
    public AudioClip exitLevelSound;
    public float exitLevelSoundVolume = 1;

    /// <summary>
    /// Keeps OnFoundAllItems from repeating the ad toggle, the achievement and the scheduled
    /// gargoyle step if it is reported more than once.
    /// </summary>
    bool allItemsFound;

    void Start()
    {
        // Base quest setup runs before the intro coroutine starts using inherited members such as
        // the ad controller and the fade image.
        base.Start();

        StartCoroutine(QuestIntro());
    }


    IEnumerator QuestIntro()
    {
        yield return new WaitForSeconds(0.1f);

        ingameAdController.SetAdsActive(false);
        fadeImg.enabled = false;

        yield return new WaitForSeconds(1);

        GameController.Instance.SetMessageVoice("Good ... we are there.", 3, 2.5f);

        // Together with the next wait, 8.5 s pass between the first and second voice line.
        yield return new WaitForSeconds(5.5f);

        yield return new WaitForSeconds(3);

        GameController.Instance.SetMessageVoice("But you need a key for the house.", 4, 3);

        yield return new WaitForSeconds(3f);

        _TargetArrow.StartAiming(tp1);

        yield return new WaitForSeconds(5);

        while (!tp1Reached)
            yield return new WaitForSeconds(0.5f);

        GameController.Instance.SetMessageVoice("It will be hard to get the key ...", 4, 3);

        yield return new WaitForSeconds(6f);

        while (!tp2Reached)
            yield return new WaitForSeconds(0.5f);

        // Enemies and collectibles stay off until the second waypoint is reached, so no bird can
        // be collected before the gargoyle is explained.
        containerEnemies.SetActive(true);
        containerCollectibles.SetActive(true);

        ingameAdController.SetAdsActive(true);

        triggerDisableDust.SetActive(true);

        GameController.Instance.SetMessageVoice("In front of you is a magic gargoyle statue. Bring ten origami birds to him.", 6, 3);

        yield return new WaitForSeconds(13f);

        GameController.Instance.SetMessageVoice("Then you will receive the key from him for the house on the other side of the forest.", 7, 3);

        yield break;
    }


    void OnTriggerTpIntro1()
    {
        tp1Reached = true;

        // Hands the arrow straight on to the second waypoint.
        _TargetArrow.StartAiming(tp2);
    }


    void OnTriggerTpIntro2()
    {
        tp2Reached = true;

        _TargetArrow.StopAiming();
    }


    void OnTriggerEnter(Collider other)
    {
        // Forwards to the base handler, so the base quest's trigger handling still runs for this
        // level.
        base.OnTriggerEnter(other);
    }


    public override void OnFoundItem()
    {
        // Uses the counts kept by the base quest; after the third of ten birds it reads "Found 3 /
        // 10 origami birds.".
        GameController.Instance.SetMessage("Found " + GetCurrentItemAmount() + " / " + GetItemsAmount() + " origami birds.", 6, true);
    }


    public override void OnFoundAllItems()
    {
        if (!allItemsFound)
        {
            allItemsFound = true;

            ingameAdController.SetAdsActive(false);

            // Invoke finds the method by its name string, so renaming ActivateTriggerGargoyle
            // silently drops this step; it runs two seconds later.
            Invoke("ActivateTriggerGargoyle", 2);

            GooglePlayGamesController.Instance.AchievementUnlock("ACHIEVEMENT_ID_FOREST_PLACEHOLDER");
        }
    }


    void ActivateTriggerGargoyle()
    {
        if (!gargoyleTriggerhasBeenActivated)
        {
            gargoyleTriggerhasBeenActivated = true;

            GameController.Instance.SetMessageVoice("Found enough origami birds. Now bring them to the gargoyle statue in the castle!", 6, 5);

            gargoyleTriggerToActivate.SetActive(true);

            // The arrow points at the castle first, and TriggerEnterCastle switches it to the
            // statue.
            _TargetArrow.StartAiming(tpCastle);

            castleTriggerToActivate.SetActive(true);
        }  
    }


    void TriggerEnterCastle()
    {
        _TargetArrow.StopAiming();

        _TargetArrow.StartAiming(tpGargoyle);
    }


    void OnGargoyleTrigger()
    {
        _TargetArrow.StopAiming();

        GameController.Instance.SetMessageVoice("Good! You received the key for the house on the other side of this forest!", 7, 4);

        gateTriggerToActivate.SetActive(true);
        // Swaps the gate triggers: the opening trigger is enabled and the other one destroyed, so
        // the gate only opens after the key is given.
        Destroy(gateTriggerToDeactivate);

        foreach (GameObject obj in enemysToDestroy)
        {
            Destroy(obj);
        }

        _TargetArrow.StartAiming(tpGate);
    }


    void OnGateOpenTrigger()
    {
        // The car hint appears five seconds after the gate opens, again through Invoke by name.
        Invoke("SetMessageOnGateOpenTrigger", 5);

        ingameAdController.NextItem();

        _TargetArrow.StopAiming();
    }


    void SetMessageOnGateOpenTrigger()
    {
        GameController.Instance.SetMessageVoice("There is a car ... Get in the car!", 6, 5);
    }


    void OnCarKeysFound()
    {
        ingameAdController.SetAdsActive(false);

        PlayPickupSound();

        GameController.Instance.SetMessage("Car key found", 6, true);

        // Same swap as at the gate: the car's active trigger replaces the locked one.
        carTriggerToActivate.SetActive(true);

        Destroy(carTriggerToDeactivate);
    }


    void OnExitLevel()
    {
        StartCoroutine(CutsceneExitLevel());
    }


    IEnumerator CutsceneExitLevel()
    {
        // Footsteps, input and both player cameras are shut off before the cutscene camera takes
        // over.
        mobileFPSController.SetFootstepSoundsActive(false);

        gameControllerScript.SetControlsActive(false);

        GameController.Instance.playerCamera.SetActive(false);
        Destroy(GameController.Instance.playerCamera_VR);

        cutscene.SetActive(true);

        // In VR the cutscene camera is enabled one frame after the cutscene object, and the view
        // is recentred a frame later, once that camera is active.
        if (VR_MODE)
        {
            yield return new WaitForEndOfFrame();
            cutsceneCamera_VR.SetActive(true);
            yield return new WaitForEndOfFrame();
            Cardboard.SDK.Recenter();
        }
        else
        {
            cutsceneCamera_NonVR.SetActive(true);
        }

        jumpscareEnemy.GetComponent<Animator>().SetTrigger("Attack");

        // Alpha is set to zero at once before the image is enabled, so it appears transparent and
        // then fades in. The 1.5 s wait matches the 1.5 s fade, so the sound starts on a black
        // screen. From here to loading the win screen takes 0.5 + 1.5 + 4 = 6 s.
        fadeImg.CrossFadeAlpha(0, 0, false);
        fadeImg.enabled = true;

        yield return new WaitForSeconds(0.5f);

        fadeImg.CrossFadeAlpha(1, 1.5f, false);

        yield return new WaitForSeconds(1.5f);

        audiosrc.volume = exitLevelSoundVolume;
        audiosrc.clip = exitLevelSound;
        audiosrc.Play();

        yield return new WaitForSeconds(4f);

        LoadSceneWinScreen();

        yield break;
    }


    void SetMessageDoorLocked()
    {
        GameController.Instance.SetMessage("Gate locked.", 5, true);
    }


    void SetMessageCarLocked()
    {
        GameController.Instance.SetMessage("Car locked. Find the key.", 6, true);
    }
}
