/*
 * Drives an enemy that watches and chases a target with a NavMeshAgent. One coroutine loop
 * measures the distance and, by range, attacks, follows or turns toward the target, then sleeps
 * for a time chosen by that branch. A chase can open with a run at moveSpeedRunning that ends on a
 * timeout or on closing to runningStopDistance, and after that the enemy walks. Animations and
 * sounds are switched only when the stored state name changes, except attacks, which replay every
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyKiWaitAndFollow : MonoBehaviour {

	private float attackTime;
	/// <summary>
	/// Seconds the main loop sleeps between passes; each branch overwrites it, e.g. 0.5 while
	/// attacking and 0.1 while turning.
	/// </summary>
	private float mainRefreshRate = 7;
	
	public float distance;
	public Transform target;
	private NavMeshAgent agent;
	private bool mainIsRunning;
	private bool isFollowing;
	
	
	
	public float lookAtDistance = 100; // blickt zum Spieler wenn dieser in Reichweite ist
	public float followRange = 80; // verfolgen des Player in dieser Distanz
	public bool startRunningAtFollowing;
	public float RunningAtFollowingTimeout = 30; // nach Zeit X wird nicht mehr gerannnt sondern nur noch gejagt
	/// <summary>
	/// Once true, FollowTarget walks instead of running; it resets only when the target leaves
	/// lookAtDistance, so each approach gets one run.
	/// </summary>
	private bool followRunning;
	public float runningStopDistance = 15; // nach Erreichen dieser Distanz wird nicht mehr gerannt
	public float attackRange = 3;
	public int damage = 20;
	public float moveSpeedNormal = 5;
	public float moveSpeedRunning = 9;
	public float smoothness = 7;
	public float attackInterval = 3;
	

	private Coroutine coroutineFollowTargetRunTimeout;
	private bool followTargetRunTimeoutRunning;
	
	
	
	private string animCurrent = "None";
	private Animator anim;
	
	// Sounds
	private AudioSource audiosrc;
	public AudioClip soundAttack;
	public float soundAttackVolume = 1;
	public AudioClip soundFollow; // foot-step etc.
	public float soundFollowVolume = 1;
	private string soundCurrent = "None";


	////////////////////////////////////////



	void Start () {

		this.anim = this.GetComponent<Animator> ();
		this.agent = this.GetComponentInChildren<NavMeshAgent>();
		this.audiosrc = this.GetComponent<AudioSource>();

		// The agent halts about attackRange from the target, which is near where the loop switches
		// to attacking.
		this.agent.stoppingDistance = this.attackRange;
		this.agent.speed = this.moveSpeedNormal;
		
		this.attackTime = Time.time;
		
		this.StartCoroutine(this.MainThread() );

	}


	////////////////////////////////////////

	IEnumerator MainThread(){

		while (true) {

			this.mainIsRunning = true;
			this.distance = Vector3.Distance(target.position, transform.position);

			yield return null;

			// This check is outside the else-if chain. With the default ranges nothing below
			// matches beyond lookAtDistance, so the enemy idles with no animation, sleeps 4 s and
			// has its run re-armed.
			if(distance > lookAtDistance){ // ausser Reichweite
				this.PlayAnimNone();
				this.followRunning = false;
				this.mainRefreshRate = 4;
			}

			yield return null;

			if(distance < this.attackRange){ // attack
				this.AttackTarget();
				this.mainRefreshRate = 0.5f;

			}else if(distance < this.followRange){ // follow
				this.FollowTarget();
				this.mainRefreshRate = 1;

			}else if(distance < lookAtDistance){ // lookAt
				// Slerp by deltaTime*smoothness turns only part of the way per pass; the 0.1 s
				// refresh repeats it until the enemy faces the target.
				this.LookAtTarget(true);
				this.mainRefreshRate = 0.1f;

			}

			yield return new WaitForSeconds (mainRefreshRate);
		}
	}


	////////////////////////////////////////

	void LookAtTarget(bool animated = false){

		// The agent is stopped only when following ends; FollowTarget resumes it on the opposite
		// transition.
		if (this.isFollowing) {
			this.agent.Stop();
			this.isFollowing = false;
		}
		Quaternion rotation = Quaternion.LookRotation(this.target.position - transform.position);
		this.transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime*this.smoothness);

		if(animated){
			this.PlayAnimIdle();
		}
	}

	////////////////////////////////////////

	void FollowTarget(){

		if (!this.isFollowing) {
			this.agent.Resume();
			this.isFollowing = true;
		}

		this.agent.SetDestination(this.target.position);
		
		// Run phase: starts the timeout once, and sets followRunning when closer than
		// runningStopDistance so that the next pass walks.
		if(!this.followRunning && this.startRunningAtFollowing){

			this.PlayAnimRun();

			if (!this.followTargetRunTimeoutRunning) {
				this.coroutineFollowTargetRunTimeout = this.StartCoroutine (FollowTargetRunTimeout());
			}
			
			if(this.distance < this.runningStopDistance){
				this.followRunning = true;
			}

		} else {
			this.PlayAnimWalk();
			
			// A walk pass that finds the timeout still pending cancels it and marks the run as
			// used.
			if(this.followTargetRunTimeoutRunning){
				this.followRunning = true;
				this.followTargetRunTimeoutRunning = false;
				this.StopCoroutine(this.coroutineFollowTargetRunTimeout);
			}
		}
	}

	IEnumerator FollowTargetRunTimeout(){
		followTargetRunTimeoutRunning = true;
		yield return new WaitForSeconds(this.RunningAtFollowingTimeout);
		this.followRunning = true;
		this.followTargetRunTimeoutRunning = false;
	}

	////////////////////////////////////////

	void AttackTarget(){

		// attackTime is the next allowed hit. With attackInterval 3, a target in range is hit at
		// most once per 3 s even though the loop checks every 0.5 s.
		if (Time.time > this.attackTime) {
			target.SendMessage("ApplyDamagePlayer", this.damage, SendMessageOptions.DontRequireReceiver);
			attackTime = Time.time + attackInterval;
			
			this.PlayAnimAttack();
		}

	}

	////////////////////////////////////////

	void PlayAttackSound(){

		// The attack sound is 2D (spatialBlend 0) and is set up only when switching to it; Play
		// runs on every call, so each hit replays it.
		if (soundCurrent != "Attack") {
			this.audiosrc.loop = false;
			this.audiosrc.clip = this.soundAttack;
			this.audiosrc.volume = this.soundAttackVolume;
			this.audiosrc.spatialBlend = 0;
			this.soundCurrent = "Attack";
		}

		this.audiosrc.Play();
	}

	void PlayFollowSound(){

		// Footsteps take over the source only when it is idle, so an attack sound finishes before
		// the 3D looping footsteps resume.
		if (!this.audiosrc.isPlaying && soundCurrent != "Follow") {
			this.audiosrc.loop = true;
			this.audiosrc.clip = this.soundFollow;
			this.audiosrc.volume = this.soundFollowVolume;
			this.audiosrc.spatialBlend = 1;
			this.soundCurrent = "Follow";
		}
		
		if (!this.audiosrc.isPlaying && this.soundCurrent == "Follow") {
			this.audiosrc.Play();
		}

	}


	////////////////////////////////////////

	void PlayAnimNone(){
		
		if (this.animCurrent != "None") {
			this.ResetAllAnimTriggers();
			this.animCurrent = "None";
			this.anim.SetTrigger ("None");
		}
	}

	void PlayAnimIdle(){
		
		if (this.animCurrent != "Idle") {
			this.ResetAllAnimTriggers();
			this.animCurrent = "Idle";
			this.anim.SetTrigger ("Idle");
		}
	}
	
	void PlayAnimAttack(){
		
		this.ResetAllAnimTriggers(); // Jedes Mal!

		this.animCurrent = "Attack";
		this.anim.SetTrigger ("Attack");
		this.PlayAttackSound();
	}

	void PlayAnimWalk(){
		
		if (this.animCurrent != "Walk") {
			this.ResetAllAnimTriggers();
			this.agent.speed = this.moveSpeedNormal;

			this.animCurrent = "Walk";
			this.anim.SetTrigger ("Walk");
		}

		this.PlayFollowSound();
	}

	void PlayAnimRun(){
		
		if (this.animCurrent != "Run") {
			this.ResetAllAnimTriggers();
			this.agent.speed = this.moveSpeedRunning;
			
			this.animCurrent = "Run";
			this.anim.SetTrigger ("Run");
		}

		this.PlayFollowSound();
	}



	void ResetAllAnimTriggers(){
		this.anim.ResetTrigger ("Idle");
		this.anim.ResetTrigger ("Walk");
		this.anim.ResetTrigger ("Run");
		this.anim.ResetTrigger ("Attack");
		this.anim.ResetTrigger ("None");
	}

}
