/*
 * Moves this object toward a target, by default the object tagged Player, and destroys it once
 * within offset. Without a NavMeshAgent it steps toward the target every frame in Update. With
 * one, a coroutine sets the destination and checks every 0.5 s, re-aiming when staticTarget is
 * false. An optional Animator trigger fires once at Start.
 */
using UnityEngine;
using System.Collections;

public class MoveToTargetAndDestroy : MonoBehaviour {

    public Transform target;
	public float speed;
    public float offset;
    public bool useNavMeshAgent;
    public NavMeshAgent navMeshAgent;
    public bool triggerAnimator;
    public Animator animator;
    public string animTrigger;
    public bool autoTargetPlayer = true;
    public bool staticTarget = true;

    void Start() {

        if (autoTargetPlayer) {
            target = GameObject.FindGameObjectWithTag("Player").transform;
        }

        if (useNavMeshAgent && navMeshAgent == null) {
            navMeshAgent = GetComponent<NavMeshAgent>();

        }

        if (triggerAnimator && animator == null) {
            animator = GetComponent<Animator>();
        }

        if(triggerAnimator) {
            animator.SetTrigger(animTrigger);
        }

        if (useNavMeshAgent) {
            StartCoroutine(WalkToTarget());
        }


    }

    // Update is called once per frame
    void Update () {

        if (!useNavMeshAgent) {

            // The target is flattened to y = 0 but this object's position is not, so both the
            // check and MoveTowards pull the object onto the y = 0 plane.
            if (Vector3.Distance(new Vector3(target.position.x, 0, target.position.z), this.transform.position) > offset) {

                float step = speed * Time.deltaTime;

                transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.position.x, 0, target.position.z), step);

                float speedRotation = 360f;
                Vector3 targetDir = target.position - this.transform.position;
                // Slerp clamps t to 1, and t = 360 × deltaTime reaches 1 for any frame longer than
                // about 2.8 ms, so the object usually faces the target at once.
                Quaternion q = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(targetDir), speedRotation * Time.deltaTime);
                this.transform.rotation = q;
                // Keeping only yaw stops the object tilting toward targets above or below it.
                this.transform.eulerAngles = new Vector3(0, this.transform.eulerAngles.y, 0);

            } else {
                Destroy(gameObject);
            }
        }
	}

    IEnumerator WalkToTarget() {
        navMeshAgent.SetDestination(target.position);
        navMeshAgent.speed = speed;
        // A zero stopping distance lets the agent walk all the way in, since the loop waits for
        // the full 3D distance to fall under offset.
        navMeshAgent.stoppingDistance = 0;

        while (Vector3.Distance(target.position, this.transform.position) >= offset) {
            yield return new WaitForSeconds(0.5F);
            if (!staticTarget) {
                navMeshAgent.SetDestination(target.position);
            }
        }

        Destroy(gameObject);
        yield break;
    }

}
