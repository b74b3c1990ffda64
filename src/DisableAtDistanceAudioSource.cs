/*
 * Switches a set of audio sources off while the player is at least distance away, and back on when
 * the player is nearer, checking every checkIntervall seconds in a coroutine. If player is unset
 * it falls back to the object tagged Player, and if targets is empty it falls back to every
 * AudioSource on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class DisableAtDistanceAudioSource : MonoBehaviour {
	
	public Transform player;

	public AudioSource[] targets;
	public float distance;

	public float checkIntervall = 5;

	/// <summary>
	/// Holds the last applied state, so enabled is written only when it changes.
	/// </summary>
	private bool targtetsAreOn = true;



	////////////////////////////////



	void Start() {

		if(this.player == null){
			this.player = GameObject.FindGameObjectWithTag("Player").transform;
		}
		
		if(this.targets.Length==0){
			this.targets = this.transform.GetComponents<AudioSource>();
		}

		this.StartCoroutine(this.MainPart());

	}

	////////////////////////////////


	IEnumerator MainPart(){

		// The random 1–10 s start delay spreads out the checks of instances started together.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 10f));

		while(true){

			if(Vector3.Distance(this.player.position, this.transform.position) >= this.distance){

				if(this.targtetsAreOn){
					this.targtetsAreOn = false;

					foreach (var target in this.targets){
						target.enabled = false;
					}
				}
				

			}else{

				if(!this.targtetsAreOn){
					this.targtetsAreOn = true;

					foreach (var target in this.targets){
						target.enabled = true;
					}
				}

			}

			yield return new WaitForSeconds(this.checkIntervall);
		}



	}

	////////////////////////////////
}
