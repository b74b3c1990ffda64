/*
 * After a rewarded ad, points an arrow at the current quest item until the player is within 3
 * units of it or the quest moves on. A press of the ad button disables the button and asks
 * AdvertisementController for an ad. AdvertisementController then calls the success or failure
 * method here. NextItem moves to the next quest entry and enables the button again. adShown allows
 * one ad per level. It is also set when useAds is off or on Insane difficulty, and from then on
 * SetAdsActive stops the guidance instead of touching the button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IngameAdController : MonoBehaviour
{
    public GameController gameController;

    public GameObject adFailMessage;
    public Button buttonShowAd;
    private Text buttonShowAdText;

    public Transform player;
    public Shader wallhackShader;
    public TargetArrow targetArrow;
    
    /// <summary>
    /// Shared index into questItems, containsMultipleItems and useWallhack, so all three arrays
    /// need an entry at every index it reaches.
    /// </summary>
    private int currentIndex = 0;
    public Transform[] questItems;
    public bool[] containsMultipleItems;
    public bool[] useWallhack;
    private bool adShown = false;
    
    public bool useAds = true;
    private string normalAdText;
    
    private void Start()
    {
        buttonShowAdText = buttonShowAd.GetComponentInChildren<Text>();
        normalAdText = buttonShowAdText.text;

        if(!useAds)
        {
            SetAdsActive(false);
            adShown = true;
            buttonShowAdText.text = "Currently you can't watch an ad to get help for the next quest item, because this feature is not available in this level.";
        }

        // Runs after the useAds check, so on Insane its message replaces the other one.
        if (PlayerPrefs.GetString("CurrentDifficulty", "None") == "Insane")
        {
            SetAdsActive(false);
            adShown = true;
            buttonShowAdText.text = "This feature is not available in this difficult level!";
        }
    }
    
    public void OnButtonShowAd()
    {
        adFailMessage.SetActive(false);
        // The button stays disabled until one of the callbacks runs, which prevents a second
        // request in the meantime.
        buttonShowAd.interactable = false;
        buttonShowAdText.text = "Ad is loading ...";
        AdvertisementController.Instance.ShowRewardedAdvertisement_UnityAdsThenChartboost(this);
    }

    public void AdvertisementController_OnRewardedAdSuccessful()
    {
        gameController.ButtonResume();
        buttonShowAdText.text = "You already watched an ad in this level!";
        StartCoroutine(ShowNextItem());
        // Set once the guidance has started; from then on NextItem's call to SetAdsActive stops
        // the arrow instead of enabling the button.
        adShown = true;
    }

    public void AdvertisementController_OnRewardedAdFailed()
    {
        adFailMessage.SetActive(true);
        // adShown is still false here, so this enables the button again and restores its original
        // text.
        SetAdsActive(true);
    }
    

    IEnumerator ShowNextItem()
    {
        Transform target;
        if (containsMultipleItems[currentIndex])
        {
            // Picks one child of the quest entry at random; the integer range excludes childCount.
            int randomChild = UnityEngine.Random.Range(0, questItems[currentIndex].childCount);
            target = questItems[currentIndex].GetChild(randomChild);
        }
        else
        {
            target = questItems[currentIndex];
        }

        if(useWallhack[currentIndex])
        {
            Renderer targetRenderer = target.GetComponent<Renderer>();
            // The shader and magenta colour stay on the target after the arrow stops.
            targetRenderer.material.shader = wallhackShader;
            targetRenderer.material.color = Color.magenta;
        }
        targetArrow.StartAiming(target);
        // Remembers the index so that the loop ends once NextItem advances the quest.
        int usedIndex = currentIndex;

        float distance;
        do
        {
            yield return new WaitForSeconds(1.0f);
            try
            {
                distance = Vector3.Distance(target.position, player.position);
            }
            catch
            {
                Debug.Log("Distanzberechnung in IngameAdController gecatcht");
                distance = 0.0f;
            }
        } while (distance >= 3.0f && usedIndex == currentIndex);

        targetArrow.StopAiming();
    }

    public void NextItem()
    {
        SetAdsActive(true);
        currentIndex++;
    }

    public void SetAdsActive(bool stat)
    {
        if (adShown == false)
        {
            if (stat == true)
            {
                buttonShowAd.interactable = true;
                buttonShowAdText.text = normalAdText;
            }
            else
            {
                buttonShowAd.interactable = false;
                buttonShowAdText.text = "Currently you can't watch an ad to get help for the next quest item, because there is nothing to help.";
            }
        }
        else
        {
            // Once the ad has been used, either argument stops the guidance.
            StopAllCoroutines();
            targetArrow.StopAiming();
        }
    }
}
