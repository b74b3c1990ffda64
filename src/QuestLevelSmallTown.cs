/*
 * Runs the small-town level with a timed voice intro. Finding the manhole reveals a wrench.
 * Picking the wrench up activates an enemy and a trigger at the manhole and guides the player
 * there with the target arrow. Exiting fades to black and loads the win screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestLevelSmallTown : Quest
{
    public TargetArrow targetArrow;

    public Transform player;

    public GameObject manholeContainer;
    public GameObject wrenchContainer;

    public bool wrenchFound;

    void Start()
    {
        base.Start();

        StartCoroutine(QuestStart());
    }


    IEnumerator QuestStart()
    {
        yield return new WaitForSeconds(1);
        // Hidden one second in and shown again by OnManholeFound, so the wrench can't be picked up
        // before the manhole is found.
        wrenchContainer.SetActive(false);

        GameController.Instance.SetMessageVoice("You are getting closer to our goal.", 4.5f, 2.5f);

        // The 4.5 s display time plus four seconds of gap.
        yield return new WaitForSeconds(4.5f + 4);

        GameController.Instance.SetMessageVoice("In this town is an asylum.", 4.25f, 2.5f);

        yield return new WaitForSeconds(8.5f);

        GameController.Instance.SetMessageVoice("There you will find what you need.", 4.5f, 2.5f);

        yield return new WaitForSeconds(9f);

        GameController.Instance.SetMessage("Find a way into the asylum!", 7, true);

        yield break;
    }


    void OnManholeFound()
    {
        ingameAdController.NextItem();

        GameController.Instance.SetMessageVoice("That should work. Find something to open the manhole.", 7, 4);

        wrenchContainer.SetActive(true);
    }


    void OnWrenchFound()
    {
        // The flag keeps a second pickup from restarting PullEnemyAway and its arrow.
        if (!wrenchFound)
        {
            ingameAdController.SetAdsActive(false);

            wrenchFound = true;

            GameController.Instance.SetMessageVoice("Now break up the manhole and get over the sewer into the asylum!", 9, 3);

            StartCoroutine(PullEnemyAway());
        }
    }


    IEnumerator PullEnemyAway()
    {
        // Depends on child order: the container's first child is the manhole, whose child 0 is the
        // enemy and child 2 the trigger; child 1 is left as it is.
        Transform targetManhole = manholeContainer.transform.GetChild(0);

        Transform enemy = targetManhole.GetChild(0);
        enemy.gameObject.SetActive(true);

        Transform trigger = targetManhole.GetChild(2);
        trigger.gameObject.SetActive(true);

        GameController.Instance.GetTargetArrow().StartAiming(targetManhole);

        float distance;

        // Distance is checked every two seconds. The first loop ends within 35 units; ten seconds
        // later the arrow stops, and the second loop waits until the player is within 10 units.
        do
        {
            yield return new WaitForSeconds(2f);
            distance = Vector3.Distance(targetManhole.position, player.position);
        }
        while (distance >= 35);

        yield return new WaitForSeconds(10f);

        GameController.Instance.GetTargetArrow().StopAiming();

        ingameAdController.NextItem();

        do
        {
            yield return new WaitForSeconds(2f);
            distance = Vector3.Distance(targetManhole.position, player.position);
        }
        while (distance >= 10);

        GameController.Instance.GetTargetArrow().StopAiming();

        yield break;
    }


    void OnExitLevel()
    {
        player.GetComponent<PlayerHealth>().SetInvincible(5);

        fadeImg.CrossFadeAlpha(0, 0, false);
        fadeImg.enabled = true;
        // The 0.75 s fade ends well before the load two seconds later.
        fadeImg.CrossFadeAlpha(1, 0.75f, false);

        Invoke("LoadSceneWinScreen", 2);
    }
}
