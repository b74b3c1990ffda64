/*
 * Runs the dungeon level on top of CollectQuest's key counting. Start plays a scripted intro: a
 * fade in from black, a head-down motion outside VR, and voice lines, with controls off until the
 * head motion ends. Touching the exit door trigger opens the door once four keys are held, or
 * reports how many are still missing. Opening the door starts the outro, which fades to black,
 * disables enemies and controls, plays the car sound and loads the win screen.
 */
using UnityEngine;
using System.Collections;

public class QuestLevelDungeon : CollectQuest {

    public GameObject door;
    bool doorOpened = false;
    public AudioClip doorOpenSound;
    public GameObject enemysToDestroy;
    public AudioClip carSound;
    
    private float doorOpenSoundVolume = 0.8f;
    private float carSoundVolume = 1f;
    public MobileFPSController mobileFPSController;

    bool allKeysFound = false;

    void Start() {
        // Quest.Start is not virtual, so this explicit call is what sets up audiosrc, playerSounds
        // and the other references used below.
        base.Start();

        StartCoroutine(FadeInAndShowStartMessage());
    }

    void OnTriggerEnter(Collider other) {
        base.OnTriggerEnter(other);

        if (other.gameObject.CompareTag("TriggerExitLevelDoor")) {

            if (GetCurrentItemAmount() >= 4) {

                // The flag keeps a second entry into the trigger from replaying the animation and
                // outro.
                if (!doorOpened) {
                    doorOpened = true;
                    door.GetComponent<Animator>().SetTrigger("Open");
                    GameController.Instance.SetMessage("Door unlocked!", messageTimeNormal);
                    audiosrc.volume = doorOpenSoundVolume;
                    audiosrc.clip = doorOpenSound;
                    audiosrc.Play();

                    StartCoroutine(FadeOutAndShowExitlevel());
                }

            }
            else {

                // Example: one of four keys found leaves 3, which shows the three-keys message.
                // Counts outside 1 to 4 show nothing.
                int itemAmountLeft = GetItemsAmount() - GetCurrentItemAmount();

                switch (itemAmountLeft) {

                    case 1:
                        GameController.Instance.SetMessage("You need one more key to open the door!", messageTimeLong);
                        break;

                    case 2:
                        GameController.Instance.SetMessage("You need two more keys to open the door!", messageTimeLong);
                        break;

                    case 3:
                        GameController.Instance.SetMessage("You need three more keys to open the door!", messageTimeLong);
                        break;

                    case 4:
                        GameController.Instance.SetMessage("You need four more keys to open the door!", messageTimeLong);
                        break;

                }
            }

        }

    }

    public override void OnFoundItem() {
        GameController.Instance.SetMessage("Found a key", messageTimeNormal);
    }

    public override void OnFoundAllItems() {
        // The ad controller advances only on the first call, while the message repeats every time.
        if (!allKeysFound) {
            allKeysFound = true;
            ingameAdController.NextItem();
        }

        GameController.Instance.SetMessage("Found a key", messageTimeNormal);
    }

    IEnumerator FadeInAndShowStartMessage() {

        if (VR_MODE) {
            // In VR the rotation is reset to identity, and the scripted head motion below is
            // skipped.
            transform.localRotation = new Quaternion(0, 0, 0, 1);
        }
        // Screen Fade In - Start
        fadeImg.enabled = false;
        GameController.Instance.SetControlsActive(false);
        // A zero duration makes the image fully opaque at once, so the view starts black before
        // the 8 s fade back to clear.
        fadeImg.CrossFadeAlpha(1.0F, 0.0F, false); //schwarz
        fadeImg.enabled = true;
        yield return new WaitForSeconds(.1f);
        GameController.Instance.MotionBlurEffect(10, 0.8F, 3, 8, true);
        fadeImg.CrossFadeAlpha(0.0F, 8.0F, false);
        yield return new WaitForSeconds(0.5f);
        
        //anschauen
        yield return new WaitForSeconds(2.5f);

        //"mmm?"
        playerSounds.PlaySoundBreath(12, 1f);
        yield return new WaitForSeconds(playerSounds.GetLengthSoundBreath(12));
        playerSounds.LoopSoundBreath(5, 1f);

        // Kopf runter bewegen
        if (!VR_MODE) {
            Transform cameraTransform = transform.GetChild(0);
            // Each physics step pitches the body one degree and turns the camera child one degree
            // until the rotation's x component reaches zero. Both are then snapped to identity,
            // and the body turns 90° about Y.
            while (transform.localRotation.x > 0) {
                transform.Rotate(new Vector3(-1, 0, 0));
                cameraTransform.Rotate(new Vector3(0, -1, 0));
                yield return new WaitForFixedUpdate();
            }

            cameraTransform.localRotation = new Quaternion(0, 0, 0, 1);
            transform.localRotation = new Quaternion(0, 0, 0, 1);
            transform.Rotate(new Vector3(0, -90, 0));
        }

        yield return new WaitForSeconds(0.5f);
        GameController.Instance.SetControlsActive(true);

        yield return new WaitForSeconds(8.5f);
        
        // Screen Fade In - Ende
        fadeImg.enabled = false;
        playerSounds.FadeOutSoundBreath(0.8F);
        
        yield return new WaitForSeconds(1f);
        GameController.Instance.SetMessageVoice("What have you done? We have no time to waste!", 6f, 4f);

        yield return new WaitForSeconds(1f);
        playerSounds.PlaySoundBreath(9, 1f);

        yield return new WaitForSeconds(13);
        GameController.Instance.SetMessageVoice("Find a way out! Quickly!", 4f, 4f);

        yield break;
    }

    IEnumerator FadeOutAndShowExitlevel() {

        // Unsterblich
        gameObject.GetComponent<PlayerHealth>().SetInvincible(30);

        // Fade Out
        fadeImg.CrossFadeAlpha(0.0F, 0.0F, false); 
        fadeImg.enabled = true;
        yield return new WaitForSeconds(2f);

        fadeImg.CrossFadeAlpha(1.0F, 6.0F, false);
        GameController.Instance.SetMessageVoice("Take the car!", 4f, 4f);


        yield return new WaitForSeconds(6f);

        // Deaktivierungen
        enemysToDestroy.SetActive(false); // Monster Deaktivieren

        yield return new WaitForSeconds(2f);
        
        mobileFPSController.SetFootstepSoundsActive(false);
        GameController.Instance.SetControlsVisible(false);
        GameController.Instance.SetControlsActive(false);

        audiosrc.volume = carSoundVolume;
        audiosrc.clip = carSound;
        audiosrc.Play();

        yield return new WaitForSeconds(2f);

        // LoadSceneWinScreen from Quest also saves the medal for the current scene and difficulty.
        Invoke("LoadSceneWinScreen", 3f);


        yield break;
    }
}
