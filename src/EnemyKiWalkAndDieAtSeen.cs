/*
 * Runs a patrolling enemy that notices a target by sight, then chases and attacks it, and can be
 * killed. A coroutine loop measures the distance each pass and stops the enemy beyond walkRange.
 * Inside that range, sightings push a capped counter up by three and misses lower it by one. The
 * counter picks between following, attacking and patrolling waypoints in a second coroutine.
 * ApplyDamage lowers health and sets isDead, which the loop handles after its sleep: it plays the
 * death, waits a random time and revives the enemy.
 */
using System;
using System.Collections; // for using Coroutine
using System.Collections.Generic;
using UnityEngine;

public class EnemyKiWalkAndDieAtSeen : MonoBehaviour {

	private float attackTime;
	private float sleepTimeMain = 5;

	public float distance;
	public Transform target;
	public Transform rayStartposition;
	/// <summary>
	/// Sight counter from 0 up to followReactionTime*4 (20 with the default 5). Following starts at
	/// followReactionTime and ends only at 0.
	/// </summary>
	private byte followCount;
	private bool isFollowing;

	private NavMeshAgent agent;

	public Transform waypoints;
	private int waypointsAmount;
	private int currenWaypoint;

	public Animator anim;

	private bool agentRunning;

	// Attack
	public int damage = 20;
	public float attackInterval = 1;

	// macro Settings
	private float currentHealth;
	private bool isWalking;

	// inRange-Settings
	public float walkRange = 35; // fuer Idle-Modus
	public float attackRange = 3;
	public float fieldOfViewDegrees = 60;
	public float fieldOfViewDistance = 25;

	public byte followReactionTime = 5; // Reaktionszeit

	private string animCurrent = "None";

	// move
	public float moveSpeedNormal = 3.5f;

	// Sounds
	private AudioSource audiosrc;

	public AudioClip soundAttack;
	public float soundAttackVolume = 1;

	public AudioClip soundFollow; // foot-step etc.
	public float soundFollowVolume = 1;

	public AudioClip soundDamage;
	public float soundDamageVolume = 1;

	public AudioClip soundDead;
	public float soundDeadVolume = 1;

	private string soundCurrent = "None";


	// DamageZone
	public GameObject triggerDamageZone;

	// Damage
	public float health = 100;
	private float damageTime;
	public float damageIntervall = 1;
	public float deadMinTime = 30;
	public float deadMaxTime = 60;
	private bool isDead;
	////////////////////////////////////////



	void Start () {

		// macro Settings
		this.agent = this.GetComponentInChildren<NavMeshAgent>();
		this.audiosrc = this.GetComponent<AudioSource>();
		this.currentHealth = this.health;

		// Starts off; the attack and chase branches turn it on, while patrol start and death turn
		// it off.
		this.triggerDamageZone.SetActive (false);
		damageTime = Time.time;

		// micro Settings
		this.agent.stoppingDistance = attackRange;
		this.agent.speed = moveSpeedNormal;
		this.agent.updateRotation = true;

		// Waypoints are the direct children of waypoints, visited in child order.
		this.waypointsAmount = this.CountChildren(this.waypoints);

		this.StartCoroutine(this.MainThread() );

	}


	////////////////////////////////////////

	IEnumerator MainThread(){

		while (true) {

			this.distance = Vector3.Distance(target.position, transform.position);

			if(distance > walkRange){ // ausserhalb der Reichweite - MICRO — Idle
				
				this.StopFollowSound ();
				// The string form is needed to stop a coroutine started with
				// StartCoroutine("WalkOverWaypoints").
				this.StopCoroutine("WalkOverWaypoints");
				this.isWalking = false;
				this.AgentStop();
				this.sleepTimeMain = 3;
				yield return null;


			}else{ // innerhalb der Reichweite - bewegen


				/* Folgemodus */

				if (CanSeePlayer () == true) {
					// Three up per sighting and one down per miss. With the default 5, two
					// sighting passes (6) start the chase, and from the cap of 20 it takes 20
					// unseen passes to give up.
					this.SetFollowCountUp();
					this.SetFollowCountUp();
					this.SetFollowCountUp();

				} else {
					this.SetFollowCountDown();
				}

				// Setze Modus anhand des Zaehlers
				if (this.followCount >= this.followReactionTime) {
					this.isFollowing = true;

				} else if (this.followCount == 0) {
					this.isFollowing = false;
				}
	

				// in Reichweite und im Folgemodus, greife an
				if (this.distance < this.attackRange+1 && this.isFollowing == true) {

					this.AgentStart();
					this.isWalking = false;
					this.triggerDamageZone.SetActive(true);
					this.AttackTarget();
					this.sleepTimeMain = 0.25f;
					yield return null;

				// in Reichweite, greife an
				} else if (this.distance < this.attackRange+1 && this.isFollowing == false) {
					
					this.AgentStart();
					// Close but not yet noticed: the enemy switches to following at once, and its
					// first hit is delayed by attackInterval+2 s, e.g. 3 s with the default 1.
					this.isFollowing = true;
					this.triggerDamageZone.SetActive(true);

					this.ForceFollowPlayer();

					this.attackTime = Time.time + this.attackInterval + 2;

					this.sleepTimeMain = 1;
					yield return null;

				// Folge dem Spieler
				}else if (this.isFollowing == true) {

					this.AgentStart();
					this.isWalking = false;
					this.triggerDamageZone.SetActive(true);
					this.FollowTarget();
					this.PlayFollowSound();
					this.sleepTimeMain = 0.5f;
					yield return null;

				// MOVE WAYPOINTS

				}else if(distance < walkRange){

					// A hit stops the agent; patrol starts it again.
					this.AgentStart();
					// Entering patrol from a chase or from idle resets the enemy: damage zone off,
					// animation speed 1, full health and a fresh waypoint coroutine. While it is
					// already walking this is skipped.
					if(this.isWalking == false){
						this.triggerDamageZone.SetActive(false);
						this.anim.speed = 1;
						this.currentHealth = this.health;
						this.StopCoroutine ("WalkOverWaypoints");
						this.StartCoroutine ("WalkOverWaypoints");
					}

					this.sleepTimeMain = 1;
					yield return null;

				}

			}


			yield return new WaitForSeconds (sleepTimeMain);


			// Item getoetet
			if (this.isDead) {
				this.AgentStop ();
				this.PlayAnimDead ();
				this.PlaySoundDead ();
				this.isFollowing = false;
				this.triggerDamageZone.SetActive (false);

				// Achievement unlocken
				GooglePlayGamesController.Instance.AchievementUnlock("ACHIEVEMENT_ID_PLACEHOLDER");


				yield return new WaitForSeconds (UnityEngine.Random.Range (deadMinTime, deadMaxTime));
				this.followCount = 0;
				this.isDead = false;
				this.currentHealth = this.health;
				this.AgentStart ();
			}
		}
	}

	////////////////////////////////////////

	// NavMesh using Waypoints, optional Wait at a Waypoint


	IEnumerator WalkOverWaypoints(){

		this.StopFollowSound ();
		this.AgentStart ();

		isWalking = true;
		// A stopping distance of 0 lets the agent reach each waypoint; FollowTarget restores
		// attackRange once following.
		agent.stoppingDistance = 0;

		// isWalking is rechecked only after a waypoint is reached; the main loop also stops this
		// coroutine directly.
		while (this.isWalking) {

			PlayAnimWalk ();

			Transform wp = this.waypoints.GetChild (this.currenWaypoint);
			this.agent.SetDestination (wp.position);

			WaypointsSettings wpSettings = wp.gameObject.GetComponent<WaypointsSettings> ();

			// A waypoint flagged for destroy removes this enemy as soon as it becomes the
			// destination, before it is walked to.
			if (wpSettings.GetDestroy () == true) {
				this.AgentStop();
				Destroy(this.gameObject);
				yield break;

			} else if (wpSettings.GetWait()==true) {

				// A wait waypoint needs the enemy within 1 unit, polled every second, before the
				// pause starts; an ordinary waypoint counts as reached within 3 units, polled
				// every 0.5 s.
				while (Vector3.Distance (wp.position, this.transform.position) >= 1f) {
					yield return new WaitForSeconds (1);
				}
				yield return new WaitForSeconds (wpSettings.GetWaitTime ()); // Zeit, die pausiert wird

			} else {

				while (Vector3.Distance (wp.position, this.transform.position) >= 3f) {
					yield return new WaitForSeconds (0.5f);
				}
			}


			// Wraps the index, so with 4 waypoints it runs 0, 1, 2, 3, 0.
			if (this.currenWaypoint < this.waypointsAmount - 1) {
				currenWaypoint++;
			} else {
				this.currenWaypoint = 0;
			}

		}


	}



	////////////////////////////////////////

	// FOV Logik - In Range - inRange

	bool CanSeePlayer(){
		
		Vector3 direction = this.target.transform.position - this.rayStartposition.position;
		float angle = Vector3.Angle(direction, this.rayStartposition.forward);

		RaycastHit hit;
		// The target must be within half the field of view either side of forward (30° with the
		// default 60), and the first thing the ray hits within fieldOfViewDistance must be tagged
		// Player, so obstacles block sight.
		if( angle <= this.fieldOfViewDegrees*0.5f
			&& Physics.Raycast(this.rayStartposition.position, direction, out hit, this.fieldOfViewDistance) ){
			return hit.transform.CompareTag("Player");
		}else return false;
	}

	////////////////////////////////////////

	void AttackTarget(){

		// attackTime is the earliest next hit; the branch for a close but unnoticed target pushes
		// it further ahead.
		if (Time.time > this.attackTime) {
			target.SendMessage("ApplyDamagePlayer", this.damage, SendMessageOptions.DontRequireReceiver);
			this.attackTime = Time.time + attackInterval;
			
			this.PlayAnimAttack();
			this.PlayAttackSound();
		}

	}

	////////////////////////////////////////

	void FollowTarget(){

		if (this.isFollowing) {
			this.agent.stoppingDistance = attackRange;
		}
		this.agent.SetDestination(this.target.position);

		if(!this.isDead){
			this.PlayAnimWalk(); // animiere ihn beim Walken
		}
	}

	void ForceFollowPlayer(){

		for(byte i=0; i<8; i++){
			this.SetFollowCountUp();
		}

	}

	////////////////////////////////////////

	void PlayAttackSound(){

		if (this.soundCurrent != "Attack") {
			this.audiosrc.loop = false;
			this.audiosrc.clip = this.soundAttack;
			this.audiosrc.volume = this.soundAttackVolume;
			this.soundCurrent = "Attack";
		}
		
		this.audiosrc.Play();
	}

	void PlayFollowSound(){

		// Footsteps take over the source only once it is idle, so attack, damage or death sounds
		// finish first.
		if (!this.audiosrc.isPlaying && this.soundCurrent != "Follow") {
			this.audiosrc.loop = true;
			this.audiosrc.clip = this.soundFollow;
			this.audiosrc.volume = this.soundFollowVolume;
			this.soundCurrent = "Follow";
		}

		if (!this.audiosrc.isPlaying && this.soundCurrent == "Follow") {
			this.audiosrc.Play();
		}

	}

	void PlaySoundDamage(){

		this.audiosrc.loop = false;
		this.audiosrc.clip = this.soundDamage;
		this.audiosrc.volume = this.soundDamageVolume;
		this.soundCurrent = "Damage";
		this.audiosrc.Play();

	}

	void PlaySoundDead(){

		this.audiosrc.loop = false;
		this.audiosrc.clip = this.soundDead;
		this.audiosrc.volume = this.soundDeadVolume;
		this.soundCurrent = "Dead";
		this.audiosrc.Play();

	}

	void StopFollowSound(){
		
		this.audiosrc.Stop();
	}


	////////////////////////////////////////

	void PlayAnimWalk(){

		if (this.animCurrent != "Walk") {
			this.ResetAllAnimTriggers();
			
			this.animCurrent = "Walk";
			this.anim.SetTrigger ("Walk");
		}
	}

	void PlayAnimAttack(){
		
		this.ResetAllAnimTriggers(); // Jedes Mal!

		this.animCurrent = "Attack";
		this.anim.SetTrigger ("Attack");
	}


	void PlayAnimDamage(){

		this.ResetAllAnimTriggers(); // Jedes Mal!

		this.animCurrent = "Damage";
		this.anim.SetTrigger ("Damage");
	}


	void PlayAnimDead(){

		this.ResetAllAnimTriggers(); // Jedes Mal!

		this.animCurrent = "Dead";
		this.anim.SetTrigger ("Dead");
	}

	void ResetAllAnimTriggers(){
		this.anim.ResetTrigger ("Dead");
		this.anim.ResetTrigger ("Walk");
		this.anim.ResetTrigger ("Attack");
		this.anim.ResetTrigger ("Damage");
	}
	

	////////////////////////////////////////

	int CountChildren(Transform parent){
		
		int count = 0;
		foreach(Transform child in parent){
			count += 1;
		}

		return count;
	}

	void SetFollowCountUp(){
		if(this.followCount < this.followReactionTime*4){
			this.followCount++;
		}
	}

	void SetFollowCountDown(){
		if(this.followCount > 0){
			this.followCount--;
		}
	}

	////////////////////////////////////////

	void AgentStart(){
		// agentRunning starts false, so the first AgentStart resumes the agent and later calls do
		// nothing until AgentStop.
		if (!this.agentRunning) {
			this.agentRunning = true;
			this.agent.Resume ();
		}
	}

	void AgentStop(){
		if (this.agentRunning) {
			this.agentRunning = false;
			this.agent.Stop ();
		}
	}

	////////////////////////////////////////

	void ApplyDamage(float damage){

		// damageTime spaces hits by damageIntervall: with 1 s, a second hit within that second is
		// ignored. A hit the enemy survives stops the agent; a lethal one only sets isDead for the
		// main loop.
		if (Time.time >= this.damageTime) {
			
			this.currentHealth -= damage;
			
			if (this.currentHealth <= 0) {
				this.isDead = true;
			}else{
				this.PlayAnimDamage ();
				this.PlaySoundDamage ();
				this.AgentStop ();
			}
			this.damageTime = Time.time + this.damageIntervall;
		}
	}

}
