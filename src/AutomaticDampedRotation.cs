/*
 * Each frame eases this object's rotation, and optionally its position, toward a target, which
 * defaults to the main camera. The weight 0.98^(deltaTime·60·tightness) keeps the easing
 * independent of frame rate: at 60 fps with tightness 1, 98% of the current value is kept each
 * frame.
 */
using UnityEngine;

public class AutomaticDampedRotation : MonoBehaviour
{

    public Transform target                                 = null;

    public float     tightness                              = 1f;

    public bool      onlyHorizontalRotation                 = false;

    [Space(10)]
    public bool      moveObject                             = false;

    public float     moveTightness                          = 1f;

    private Quaternion neededRotation;

    /* Use this for initialization */
    void Start()
    {
        if (target == null)
            target = Camera.main.transform;
    }

    /* Update is called once per frame */
    void Update()
    {
        // Rotate and move towards a Point (damped)
        if (onlyHorizontalRotation)
        {
            neededRotation = Quaternion.Slerp (target.rotation, this.transform.rotation, Mathf.Pow(0.98f, Time.deltaTime * 60 * tightness));
            // Dropping x and z leaves only the y and w parts, so only rotation about the vertical
            // axis remains.
            neededRotation.x = 0f;
            neededRotation.z = 0f;
            this.transform.rotation = neededRotation;
        }
        else
        {
            this.transform.rotation = Quaternion.Slerp (target.rotation, this.transform.rotation, Mathf.Pow(0.98f, Time.deltaTime * 60 * tightness));
        }
        if (moveObject)
        {
            this.transform.position = Vector3.Slerp (target.position, this.transform.position, Mathf.Pow(0.98f, Time.deltaTime * 60 * moveTightness));
        }
    }
}
