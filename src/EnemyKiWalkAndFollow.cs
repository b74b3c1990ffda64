using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class EnemyKiWalkAndFollow : MonoBehaviour {

	//===============================================VARIABLES===================================


	//DAMAGE
	public int damage = 20;

	//ATTACK
	public float attackInterval = 3.0f;

	//DISTANCE
	public float walkRange = 35.0f;
	public float attackRange = 3.0f;
	public float fieldOfViewDegrees = 60.0f;
	public float fieldOfViewDistance = 25.0f;

	//FIND PLAYER
	public byte followReactionTime = 5;

	//RUNTIME
	private float sleepTimeMain = 5.0f;
	private float attackTime;
	public float distance;

	//OBJEKTE
	public Transform target;
	public Transform rayStartposition;

	//FOLLOW
	private byte followCount;
	private bool isFollowing = false;

	//AGENT
	private NavMeshAgent agent;
	private bool agentRunning = false;
	public float moveSpeedNormal = 2.0f;
	public float moveSpeedFollow = 3.0f;

	//WAYPOINTS
	public Transform waypoints;	
	private int waypointsAmount;
	private int currenWaypoint;

	//OVERALL SETTINGS
	private bool isWalking;
	public bool followOnStart;
	public bool runInsteadOfWalk;

	//ANIMATOR
	private Animator anim;
	private string animCurrent = "None";

	//AUDIO SOURCE
	private AudioSource audiosrc;
    public AudioClip soundAttack;
    public AudioClip soundNormal;
    public AudioClip soundNormal2;

	//AUDIO CLIP ALLGEMEIN
	public float soundAttackVolume = 1.0f;
	public float soundNormalVolume = 1.0f;
	public float soundNormal2Volume = 1.0f;

	//AUDIO CLIP NORMAL 2
	private float rndSound;

	//AUDIO ZUFALLSINTERVAL NORMAL 1
	public float soundNormalDelayMin = 5.0f;
	public float soundNormalDelayMax = 20.0f;
	private float soundNormalDelayCount;

	//AUDIO CLIP ALLGEMEIN
	public bool playSoundOnStart;
	private string soundCurrent = "None";

	//AUDIO DESTRUKTOR
	public bool destroyAutomatically;

	//AUDIO WARTE BIS SPIELER ERKENNBAR
	public bool waitOnStartUntilPlayerSeen;


	//===============================================ONSTART======================================
	void Start () {

		//ANIMATOR
		anim = GetComponent<Animator>();

		//AGENT
		agent = GetComponentInChildren<NavMeshAgent>();
		agent.stoppingDistance = attackRange;
		agent.speed = moveSpeedNormal;
		agent.updateRotation = true;

		//RUNTIME
		attackTime = Time.time;

		//GET AUDIO SOURCE
		audiosrc = (AudioSource)GetComponent(typeof(AudioSource));

		//AUDIO FIRST SOUND DELAY
		soundNormalDelayCount = Time.time + soundNormalDelayMax;

		//WAYPOINTS
		waypointsAmount = CountChildren (waypoints);


		//START FOLLOWING
		if(followOnStart){ForceFollowPlayer();}


		//START SOUND ON GAME START
		if(playSoundOnStart){soundNormalDelayCount = 0.0f;PlayNormalSound();}

		StartCoroutine(MainThread());
    }


	//===============================================THREAD=======================================
	IEnumerator MainThread(){

		//WARTET BIS SPIELER IN DETEKTIONSRANGE
		while(waitOnStartUntilPlayerSeen){
		
			yield return new WaitForSeconds(0.5f);
			distance = Vector3.Distance(target.position, transform.position);
		
			if (distance > walkRange){
				
				PlayAnimNone();
				yield return new WaitForSeconds(3.0f);
			}
			else{PlayAnimIdle();PlayNormalSound();}

			//WENN SPIELER IN VORWARNRANGE
			if(CanSeePlayer()){

				waitOnStartUntilPlayerSeen = false;
				AgentStart();
				ForceFollowPlayer();
				PlayAnimWalk();
				isWalking = false;
			}
			else if(distance < attackRange + 1){waitOnStartUntilPlayerSeen = false;}
		}


		//MAINTHREAD
		while(true){

			//SPIELERDISTANZ
			distance = Vector3.Distance(target.position, transform.position);

			//WENN AUßERHALB DER DETEKTIONSRANGE UND NICHT FOLLOWING
			if (distance > walkRange && isFollowing == false){

				//ANIMATION STOP
				PlayAnimNone();
				StopCoroutine("WalkOverWaypoints");
				isWalking = false;
				AgentStop();
				sleepTimeMain = 3.0f;

				//AUTO DESTRUKTOR
				if(destroyAutomatically){Destroy(gameObject);}
				yield return null;
			}

			//AGENTENSTATUS
			else{

				//FOLLOWCOUNT
				if(CanSeePlayer()){
				
					SetFollowCountUp();
					SetFollowCountUp();
				}else{SetFollowCountDown();}

				
				//WENN AUßERHALB DER VORWARNRANGE
				if (followCount >= followReactionTime){isFollowing = true;}

				//WENN IN VORWARNRANGE
				else if(followCount == 0){isFollowing = false;}
				


				//WENN FOLLOWING UND SPIELER IN ANGRIFFSRANGE
				if (distance < attackRange + 1 && isFollowing == true){

					AgentStart();
					isWalking = false;

					//NACHSETZEN
					ForceFollowPlayer();

					//ATTACK
					AttackTarget();
					sleepTimeMain = 0.5f;
					yield return null;
				}

				//WENN NICHT FOLLOWING ABER SPIELER IN ANGRIFFSRANGE
				else if(distance < attackRange + 1 && isFollowing == false){

					AgentStart();

					//WAIT AND SET FOLLOWING
					isFollowing = true;
					ForceFollowPlayer();

					//RESET ATTACK TIME
					attackTime = Time.time + attackInterval;
					sleepTimeMain = 1.0f;
					yield return null;
				}
				
				//WENN AUSSERHALB DER ATTACK RANGE UND FOLLOWING
				else if(isFollowing == true){

					AgentStart();
					isWalking = false;

					//FOLLOW
					FollowTarget();
					PlayNormalSound();
					sleepTimeMain = 1.0f;
					yield return null;
				}
				
				//WENN INNERHALB DER DETEKTIONSRANGE
				else if(distance < walkRange){
					
					//WAYPOINTS
					if(isWalking == false){StopCoroutine("WalkOverWaypoints");StartCoroutine("WalkOverWaypoints");}
					PlayNormalSound();
					sleepTimeMain = 1.0f;
					yield return null;
				}
			}

			//SCHLAFENSZEIT
            yield return new WaitForSeconds(sleepTimeMain);
		}
	}

	//===============================================WAYPOINTS====================================
	IEnumerator WalkOverWaypoints(){

		AgentStart();

		//WALK AGAIN OVER WAYPOINTS
		isWalking = true;

		//AGENT SETTINGS FOR WAYPOINTS
		agent.stoppingDistance = 0.0f;
		agent.speed = moveSpeedNormal;

		while(isWalking){

			PlayAnimWalk();

			//GET WAYPOINT
			Transform wp = waypoints.GetChild(currenWaypoint);

			//WALK TO WAYPOINT
			agent.SetDestination(wp.position);

			//WAYPOINTSSETTINGS
			GameObject wpgo = wp.gameObject;
			WaypointsSettings wpSettings = wpgo.GetComponent<WaypointsSettings>();

			//WAYPOINT DESTROY
			if(wpSettings.GetDestroy()){

				//WARTE OBERHALB DER DISTANZ
				while(Vector3.Distance(wp.position, transform.position) >= 1.0f){yield return new WaitForSeconds(1.0f);}

				AgentStop();

				//DESTROY
				Destroy(gameObject);
				yield return new WaitForSeconds(10.0f);
			}

			//WAYPOINT WAIT
			else if(wpSettings.GetWait()){

				//WARTE OBERHALB DER DISTANZ
				while(Vector3.Distance(wp.position, transform.position) >= 1.0f){yield return new WaitForSeconds(1.0f);}

				PlayAnimIdle();
                yield return new WaitForSeconds(wpSettings.GetWaitTime());
			}

			//WAYPOINT STANDARD
			else{while(Vector3.Distance(wp.position, transform.position) >= 2.0f){yield return new WaitForSeconds(0.5f);}}


			//IF NEXT WAYPOINT EXIST THEN ADD 1 ELSE RESET
			if(currenWaypoint < waypointsAmount - 1){currenWaypoint++;}
			else{currenWaypoint = 0;}

		}

		yield break;
    }


	//===============================================SPIELERTRACKING==============================
	bool CanSeePlayer(){

		//RAYCASTHIT STRUKTUR
		RaycastHit hit;
		
		//RICHTUNG DES RAYCASTS
		Vector3 tmp = target.transform.position - rayStartposition.position;
		
		//FAZIT DER BEIDEN OPERATOREN
		if (Vector3.Angle(tmp, rayStartposition.forward) <= (fieldOfViewDegrees * 0.5f)){if(Physics.Raycast(rayStartposition.transform.position, tmp, out hit, fieldOfViewDistance))
			{return hit.transform.CompareTag ("Player");}}
		
		return false;
	}


	//===============================================ATTACK=======================================
	void AttackTarget(){

		//WENN ZEITPUNKT X ERREICHT WIRD WIRD NORMAL ANGEGRIFFEN
		if (Time.time > attackTime){

			//SEND DAMAGE
			target.SendMessage ("ApplyDamagePlayer", damage, SendMessageOptions.DontRequireReceiver);
			
			//RESET ATTACKINTERVAL
			attackTime = Time.time + attackInterval;
			
			//LOOK YO THE TARGET
			transform.LookAt (target.position);
			
			//PLAY ATTACK ANIM
			PlayAnimAttack();

			//PLAY ATTACK SOUND
			PlayAttackSound();
		}
	}
	

	
	//===============================================FOLLOWTARGET=================================
	void FollowTarget(){
	
		//WENN IN DER NÄHE SCHNELLER WERDEN, NÄHER STOPPEN
		if(isFollowing){
			agent.speed = moveSpeedFollow;
			agent.stoppingDistance = attackRange;
		}

		//NAVMESH AGENT GEHEN NACH SPIELERPOSI
		agent.SetDestination (target.position);

		//PLAY RUN ANIM
		PlayAnimWalk();
	}


	//===============================================EXTRAS=======================================
	void ForceFollowPlayer(){

		isFollowing = true;

		for (var i = 0; i < 8; i++){SetFollowCountUp();}
	}

	void PlayAttackSound(){

		if (soundCurrent != "Attack"){

			audiosrc.clip = soundAttack;
			audiosrc.volume = soundAttackVolume;
			soundCurrent = "Attack";
		}
		audiosrc.Play();
	}

	void PlayNormalSound(){

		if(!audiosrc.isPlaying && Time.time > soundNormalDelayCount){

			//RANDOM NUMBER 1 OR 2
			rndSound = Random.Range(1, 3);

			if(rndSound == 1){
				if (soundCurrent != "Normal1"){
					audiosrc.clip = soundNormal;
					audiosrc.volume = soundNormalVolume;
					soundCurrent = "Normal1";
				}
			}
			else{
				if (soundCurrent != "Normal2"){
					audiosrc.clip = soundNormal2;
					audiosrc.volume = soundNormal2Volume;
					soundCurrent = "Normal2";
				}
			}
		
			//PLAY
			audiosrc.Play();

			//ZUFALLSINTERVALL
			soundNormalDelayCount = Time.time + Random.Range(soundNormalDelayMin, soundNormalDelayMax + 1);			
		}
	}

	void PlayAnimNone(){
		
		if(animCurrent != "None"){
			ResetAllAnimTriggers();
			animCurrent = "None";
			anim.SetTrigger("None");
		}
	}

	void PlayAnimIdle(){
		
		if(animCurrent != "Idle"){
			//SKELLETON ANIMATION FIX
			ResetAllAnimTriggers();
			animCurrent = "Idle";
			anim.enabled = false; anim.enabled = true;
			anim.SetTrigger("Idle");
		}
	}

	void PlayAnimAttack(){
		ResetAllAnimTriggers();
		animCurrent = "Attack";
		anim.SetTrigger("Attack");
	}

	void PlayAnimWalk(){
		if(animCurrent != "Walk"){

			ResetAllAnimTriggers();
			animCurrent = "Walk";

			//RUN OR WALK
			if(runInsteadOfWalk == false){anim.SetTrigger("Walk");}
			else{anim.SetTrigger("Run");}
		}
	}

	void ResetAllAnimTriggers(){
		anim.ResetTrigger("Idle");
		anim.ResetTrigger("Walk");
		anim.ResetTrigger("Run");
		anim.ResetTrigger("Attack");
		anim.ResetTrigger("None");
	}


	//===============================================WAYPOINTS EXTRA==============================

	int CountChildren(Transform theElement){
		
		int total = 0;
		foreach(Transform child in theElement){
			total++;
		}
		return total;
	}


	//===============================================FOLLOW COUNT=================================

	//ADD FOLLOW COUNT
	void SetFollowCountUp (){

		//INCREASE NUMBER WHILE NOT 4 TIMES OVER REACTION NUMBER
		if (followCount < (followReactionTime * 4)){followCount ++;}
	}

	//REMOVE FOLLOW COUNT
	void SetFollowCountDown (){

		//DECREASE NUMBER UNTIL 0
		if (followCount > 0){followCount --;}
	}


	//================================================AGENT CONTROL===============================

	void AgentStart(){

		if(!agentRunning){
			agentRunning = true;
			agent.Resume();
		}
	}

	void AgentStop(){
		
		if(agentRunning){
			agentRunning = false;
			agent.Stop();
		}
	}
}
