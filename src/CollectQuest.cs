/*
 * Counts pickups for a collect quest. When a collider tagged itemsTag enters this object's
 * trigger, the item is destroyed and the count goes up. An optional pickup sound plays. Then one
 * of two overridable callbacks posts a progress or completion message through the game controller.
 * The sound coroutine raises the shared audio source's volume for the clip and restores it
 * afterwards.
 */
using System.Collections; // coroutines
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class CollectQuest : Quest {

	private byte currentItemAmount;
	public byte itemsAmount = 10;
	public string itemsTag = "Collectibles";

	public AudioClip pickupSound;
	public bool playSoundOnPickup = true;
	public float pickupSoundVolume = 1;


	////////////////


	protected void OnTriggerEnter(Collider other) {

		// Aktion bei Kollision mit Item

		if (other.gameObject.CompareTag(this.itemsTag)) {
			
			Destroy(other.gameObject); // Objekt aus Spiel entfernen
			IncreaseCurrentItemAmount();

		}
	}


	////////////////


	private void IncreaseCurrentItemAmount(){

		// Anzahl der gefundenen Items — Quest-Status

		currentItemAmount++;

		if(playSoundOnPickup){
			PlayPickupSound();
		}


		// Uses >= so that the last item, e.g. the 10th of 10, shows the completion message instead
		// of "Found 10 / 10 objects."
		if (currentItemAmount >= itemsAmount) {
			this.OnFoundAllItems();
		} else {
			this.OnFoundItem();
		}

	}


	////////////////


	public byte GetCurrentItemAmount(){
		return this.currentItemAmount;
	}

	public byte GetItemsAmount(){
		return this.itemsAmount;
	}


	////////////////


	// Callback-Methoden wenn ein Item oder alle Items gefunden wurden

	public virtual void OnFoundItem(){
		GameController.Instance.SetMessage("Found " + this.currentItemAmount + " / " + this.itemsAmount + " objects.", this.messageTimeNormal, true);
	}

	public virtual void OnFoundAllItems(){
		GameController.Instance.SetMessage("Found all objects", this.messageTimeLong, true);
	}



	////////////////


	public void PlayPickupSound(){
		StartCoroutine(this.CoPlayPickupSound());
	}

	IEnumerator CoPlayPickupSound(){
         // Saves the current volume and writes it back after the clip length plus 0.2 seconds.
         float v = audiosrc.volume;
	 	 audiosrc.volume = this.pickupSoundVolume;
         audiosrc.PlayOneShot(this.pickupSound);
         yield return new WaitForSeconds(this.pickupSound.length + 0.2f);
         audiosrc.volume = v;
    }


	////////////////


}
