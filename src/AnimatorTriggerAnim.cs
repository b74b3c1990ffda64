/*
 * Fires the named Animator trigger on wake and on every enable, using this object's Animator if
 * none is assigned.
 */
using UnityEngine;

public class AnimatorTriggerAnim : MonoBehaviour
{

    public Animator        animator;
    public string          triggerName;

    void Awake()
    {
        if (animator == null)
            animator = GetComponent<Animator>();

        animator.SetTrigger(triggerName);
    }

    void OnEnable()
    {
        animator.SetTrigger(triggerName);
    }

}
