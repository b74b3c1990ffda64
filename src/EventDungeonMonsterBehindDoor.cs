/*
 * Runs a dungeon scare in steps. TriggerStart enables the baby-voice audio object and the wooden
 * horse animator and arms the main trigger. MainPart slams the entry door and locks controls while
 * turning the player toward it, then knocks and growls for about 28 seconds before the door breaks
 * and the enemy appears. OnDoorKeyFound sets keyFound, and TriggerOpenEntryDoor checks it to
 * either swing the entry door back open and arm the end trigger or report that the door is locked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EventDungeonMonsterBehindDoor : MonoBehaviour {

    public PlayerSounds playerSounds;
    QuestLevelDungeon questLevelDungeonScript;
    public Animator animWoodenHorse;

    public GameObject audioSourceBabyVoice;

    public GameObject triggerMain;

    public AudioClip soundJumpscare;

    public AudioSource audioSourceDoor;

    public AudioSource audioSourceMonster;

    public Transform player;
    public Transform entryDoor;
    float entryDoorStartY;
    public Animation animDoor;
    public AudioClip soundKnocking;
    public AudioClip soundMonster;
    public AudioClip soundDoorBreak;
    public GameObject blackPlane;

    public GameObject enemy;

    public GameObject triggerOpenEntryDoor;
    public GameObject triggerDoorKey;
    bool keyFound = false;
    bool doorLockedMsgShown = false;
    public AudioClip soundDoorLocked;
    public AudioClip soundDoorOpen;
    public AudioClip soundPickup;

    public GameObject triggerEnd;

    void Start()
    {
        questLevelDungeonScript = player.GetComponent<QuestLevelDungeon>();
        // This stores the quaternion's y component, not an Euler angle; OpenEntryDoor turns the
        // door back until its y component drops below this value.
        entryDoorStartY = entryDoor.localRotation.y;
    }

    void TriggerStart()
    {
        audioSourceBabyVoice.SetActive(true);
        triggerMain.SetActive(true);
        animWoodenHorse.enabled = true;
    }

    void TriggerMain()
    {
        StartCoroutine(MainPart());
    }

    IEnumerator MainPart()
    {
        animWoodenHorse.enabled = false;
        Destroy(audioSourceBabyVoice);
        yield return new WaitForSeconds(0.5f);
        AudioSource.PlayClipAtPoint(soundJumpscare, player.transform.position);
        bool VR_MODE = GameController.Instance.VR_MODE;
        GameController.Instance.SetControlsActive(false);

        // Slam loop: each fixed step turns the door by 0.5 × y_rotation degrees and grows
        // y_rotation by 2 %, so the swing speeds up from 0.25° per step to about 0.5° after 35
        // steps. It ends once the rotation's y component turns positive.
        float y_rotation = 0.5f;
        // Die Tür soll ins schloss schlagen
        while (entryDoor.localRotation.y <= 0)
        {
            entryDoor.Rotate(new Vector3(0, 0.5f * y_rotation, 0));
            y_rotation *= 1.02f;

            // The player's body is turned toward the door only outside VR; zeroing x and z strips
            // pitch and roll so that only the yaw remains.
            if (!VR_MODE)
            {
                Quaternion neededRotation = Quaternion.LookRotation(entryDoor.position - player.position);
                Quaternion interpolatedRotation = Quaternion.Slerp(player.rotation, neededRotation, Time.deltaTime * 2.5f);
                interpolatedRotation.x = 0f;
                interpolatedRotation.z = 0f;
                player.rotation = interpolatedRotation;
            }

            yield return new WaitForFixedUpdate();
        }

        AudioSource.PlayClipAtPoint(soundDoorBreak, entryDoor.transform.position);

        yield return new WaitForSeconds(0.5f);

        GameController.Instance.SetControlsActive(true);
        GameController.Instance.MotionBlurEffect(5, 1, 1, 1);
        player.GetComponent<PlayerHealth>().PlayDamageSound(0.5f);
        playerSounds.PlaySoundBreathAndLoopAnother(19, 1, 5, 0.5f, 12);
        triggerOpenEntryDoor.SetActive(true);
        triggerDoorKey.SetActive(true);

        audioSourceDoor.gameObject.SetActive(true);
        audioSourceDoor.clip = soundKnocking;

        audioSourceMonster.gameObject.SetActive(true);
        audioSourceMonster.volume = 0.5f;
        audioSourceMonster.clip = soundMonster;
        // The knock phase lasts 28 s. Each pass knocks once and waits a random 1–2.5 s, split into
        // halves around the growl check. durationMonsterSound starts at 0, so the growl plays on
        // the first pass and then again only after a random 2.5–5 s.
        float durationAll = Time.time+28;
        float durationMonsterSound = 0;

        // Behind Door
        while (durationAll > Time.time)
        {
            animDoor.Play("DoorCKnock");
            audioSourceDoor.Play();
            float rand = Random.Range(1, 2.5f);
            yield return new WaitForSeconds(rand / 2);

            if (durationMonsterSound < Time.time)
            {
                audioSourceMonster.Play();
                durationMonsterSound = Time.time+Random.Range(2.5f, 5);
            }

            yield return new WaitForSeconds(rand / 2);
        }

        animDoor.Play("DoorCBreakDown");
        audioSourceDoor.clip = soundDoorBreak;
        audioSourceDoor.Play();
        enemy.SetActive(true);
        Destroy(blackPlane);
        yield return new WaitForSeconds(3);
        // The break sound gets 3 s to play before both audio objects are destroyed.
        Destroy(audioSourceDoor.gameObject);
        Destroy(audioSourceMonster.gameObject);
        yield break;
    }

    void OnDoorKeyFound()
    {
        questLevelDungeonScript.PlayPickupSound();
        GameController.Instance.SetMessage("Door key found", 5);
        keyFound = true;
    }

    /// <summary>
    /// Without the key, only the first attempt shows the text, but every attempt plays the locked
    /// sound. With the key, the open trigger is destroyed, so the door opens only once.
    /// </summary>
    void TriggerOpenEntryDoor()
    {
        if (keyFound)
        {
            AudioSource.PlayClipAtPoint(soundDoorOpen, entryDoor.position);
            StartCoroutine(OpenEntryDoor());
            Destroy(triggerOpenEntryDoor);
            triggerEnd.SetActive(true);
            GameController.Instance.SetMessage("Door key used", 5);
        }
        else
        {
            if (!doorLockedMsgShown)
            {
                GameController.Instance.SetMessage("You need a key to open this door!", 5);
                doorLockedMsgShown = true;
            }
            AudioSource.PlayClipAtPoint(soundDoorLocked, entryDoor.position);
        }
    }

    IEnumerator OpenEntryDoor()
    {
        // Turns 1° per fixed step, opposite to the slam, until the y component falls below its
        // value from Start.
        while (entryDoor.localRotation.y >= entryDoorStartY)
        {
            entryDoor.Rotate(new Vector3(0, -1, 0));
            yield return new WaitForFixedUpdate();
        }
        yield break;
    }

    void TriggerEnd()
    {
        player.GetComponent<PlayerHealth>().StopDamageSound();
    }

}
