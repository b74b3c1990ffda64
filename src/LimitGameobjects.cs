/*
 * Limits how many of a container's children end up active, choosing children at random: it either
 * switches off and destroys random active children until at most maxObjects stay active, or
 * switches on random inactive children until maxObjects were added or none are left inactive.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LimitGameobjects : MonoBehaviour {
	public Transform container;
	public int maxObjects;
	public bool DestroyInsteadOfActivate = true;
	
	public bool manageByDifficulty;
	public int maxObjectsNormal;
	public int maxObjectsHard;
	public int maxObjectsInsane;

	
	private int containerChilds;
	private int randomChild;
	/// <summary>
	/// Counts the children changed by either branch, and both loop conditions read it.
	/// </summary>
	private int de_activatetCollectibles;
	
	
    private List<GameObject> destroyList = new List<GameObject>();
	
	
	//SHuffle kind of - guarantees always max amount of choosen objects
	private void Start (){
		//if manageByDifficulty == true -> set maxObjects accordingly
		if (manageByDifficulty == true) {
			string difficultyStr = PlayerPrefs.GetString("CurrentDifficulty", "None");

			if (difficultyStr == "Normal") {
				maxObjects = maxObjectsNormal;
			} 
			else if (difficultyStr == "Hard") {
				maxObjects = maxObjectsHard;
			} 
			else if (difficultyStr == "Insane") {
				maxObjects = maxObjectsInsane;
			} 
			else {
				// Any other value keeps the maxObjects set on the component.
				Debug.Log ("Error bei LimitGameobjects");
			}
		}

		int activeChilds = 0;
		foreach (Transform child in container) { if (child.gameObject.activeSelf) activeChilds++; }

		//Destroy instead of SetActive(false)
		if (DestroyInsteadOfActivate) {
			containerChilds = container.childCount;
			// For example, with 10 active children and maxObjects 6, four random active children
			// get switched off.
			while (maxObjects < activeChilds - de_activatetCollectibles){
				randomChild = UnityEngine.Random.Range(0, containerChilds);
				// Children already switched off fail this check, so a repeated pick only costs
				// another try.
				if (container.GetChild(randomChild).gameObject.activeSelf){
					container.GetChild(randomChild).gameObject.SetActive(false);
					destroyList.Add(container.GetChild(randomChild).gameObject);
					de_activatetCollectibles++;
				}
			}
			foreach (GameObject item in destroyList) {
				Destroy (item);
			}
		}
		else {
			containerChilds = container.childCount;
			

			// For example, with 8 children, 3 active and maxObjects 7, this stops after 5, when no
			// inactive child is left.
			while (de_activatetCollectibles < maxObjects && activeChilds + de_activatetCollectibles < containerChilds){
				randomChild = UnityEngine.Random.Range(0, containerChilds);
				if (!container.GetChild(randomChild).gameObject.activeSelf){
					container.GetChild(randomChild).gameObject.SetActive(true);
					de_activatetCollectibles++;
				}
			}
		}

	}
	
}
