/*
 * Moves a first-person player through its CharacterController in one of two modes, read from
 * GameController at Start. In VR mode, any key press toggles walking forward along the direction
 * playerCameraVr faces. Otherwise, one UltimateJoystick moves the player and another turns the
 * body and pitches the camera. Turns are accumulated in cached quaternions and then written to the
 * transforms, so SetControlsLocked resyncs those caches on unlock. Both modes play footsteps
 * through one throttled method.
 */
using UnityEngine;

public class MobileFPSController : MonoBehaviour
{

    // Properties
    [HideInInspector]
    public bool moveForward;

    public Camera myCamera;
    public Transform playerCameraVr;
    public Transform cameraPivot;


    // References to the components including the camera, transform and CharacterController.

    private Transform myTransform;
    private CharacterController characterController;
    private Quaternion myCharacterRotation;
    private Quaternion myCameraRotation;

    //Changeable Attributes
    public string moveJoystickName = "Movement";
    public string lookJoystickName = "Rotation";
    /// <summary>
    /// Joystick values below this on both axes trigger no footsteps and no rotation, but movement
    /// is still applied.
    /// </summary>
    float deadZone = 0.15f;
    public float speed = 3.0f;
    public float xSensitivity = 1f;
    public float ySensitivity = 1f;
    public float minViewingAngle = -45f;
    public float maxViewingAngle = 45f;

    //For Footsteps
    AudioSource myAudioSource;
    public AudioClip[] footstepSounds;
    public float footstepVolume = 1f;
    float footstepTime;
    public float footstepMultiplier = 1.5f;
    private bool playFootstepSounds = true;

    Vector3 movement = Vector3.zero;
    Vector3 moveDirection = Vector3.zero;

    private bool controlsLocked;
    private bool VR_MODE = true;


    void Start()
    {
        myTransform = GetComponent<Transform>();
        characterController = GetComponent<CharacterController>();
        myCharacterRotation = myTransform.localRotation;
        myCameraRotation = myCamera.transform.localRotation;

        myAudioSource = GetComponent<AudioSource>();
        footstepTime = Time.time;
        myAudioSource.volume = footstepVolume;

        VR_MODE = GameController.Instance.VR_MODE;
        Debug.Log("VR Mode: " + GameController.Instance.VR_MODE);
        moveForward = false;
    }

    void Update()
    {
        if (VR_MODE) {
            // This is read in Update because anyKeyDown is true only for the frame of the press,
            // and a FixedUpdate step can miss that frame.
            if (Input.anyKeyDown)
            {
                moveForward = !moveForward;
            }
        } 
    }



    void FixedUpdate()
    {
        if (VR_MODE)
        {
            if (moveForward && !controlsLocked)
            {
                var direction = playerCameraVr.TransformDirection(Vector3.forward);
                // SimpleMove ignores the vector's Y and applies gravity itself, so a camera
                // pitched up or down never moves the player vertically.
                this.characterController.SimpleMove(direction * this.speed);
                PlayFootstepSound();
            }

        } else
        {

            // Getting the Vector2 position of the Movement Joystick and assigning it to variables.
            Vector2 movePosition = UltimateJoystick.GetPosition(moveJoystickName);
            // Zeroing the input instead of returning keeps SimpleMove running, so gravity still
            // applies while locked.
            if (controlsLocked) { movePosition = Vector2.zero; }
            movement = new Vector3(movePosition.x, 0, movePosition.y);

            // Moving the Character
            moveDirection = transform.TransformDirection(movement);
            moveDirection *= speed;

            characterController.SimpleMove(moveDirection);

            if (Mathf.Abs(movePosition.x) >= deadZone || Mathf.Abs(movePosition.y) >= deadZone)
            {
                PlayFootstepSound();
            }

            // Getting the Vector2 position of the Rotation Joystick and assigning it to variables.
            Vector2 lookPosition = UltimateJoystick.GetPosition(lookJoystickName);
            if (controlsLocked) { lookPosition = Vector2.zero; }

            // Rotating the camera and the player
            if (Mathf.Abs(lookPosition.x) >= deadZone || Mathf.Abs(lookPosition.y) >= deadZone)
            {
                float lookRotationX = lookPosition.x * xSensitivity;
                float lookRotationY = lookPosition.y * ySensitivity;

                // Rotating over the Y axis
                myCharacterRotation *= Quaternion.Euler(0f, lookRotationX, 0f);

                // Rotating over the X axis
                myCameraRotation *= Quaternion.Euler(-lookRotationY, 0f, 0f);

                // Clamping the XAxis between set values
                Quaternion q = myCameraRotation;
                // Dividing by w puts the quaternion in a form where, for a rotation about X only,
                // x equals tan(angle / 2).
                q.x /= q.w;
                q.y /= q.w;
                q.z /= q.w;
                q.w = 1.0f;

                // Example: a 60° pitch gives x = tan(30°) ≈ 0.577 and 2·atan(0.577) = 60°. A 45°
                // maximum clamps that, and tan(22.5°) ≈ 0.414 is written back.
                float angleX = Mathf.Rad2Deg * 2.0f * Mathf.Atan(q.x);
                angleX = Mathf.Clamp(angleX, minViewingAngle, maxViewingAngle);
                q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

                // The clamped value goes back into the cache, so further input builds from the
                // limit rather than past it.
                myCameraRotation = q;

                // Applying the rotations to the camera and player
                myTransform.localRotation = myCharacterRotation;
                myCamera.transform.localRotation = myCameraRotation;
            }
        }
    }

	private void PlayFootstepSound()
    {
        if (playFootstepSounds)
        {
            if (Time.time > footstepTime)
            {
                // footstepMultiplier is the gap in seconds, so at 1.5 a step sounds at most once
                // every 1.5 s.
                footstepTime = Time.time + footstepMultiplier;
                // With int arguments, Random.Range excludes its upper bound, so this picks a slot
                // from 1 to Length − 1. Swapping the played clip into slot 0 below keeps it from
                // playing twice in a row. With a single clip, slot 0 is used every time.
                int randomFootstep = footstepSounds.Length > 1 ? Random.Range(1, footstepSounds.Length) : 0;
                myAudioSource.clip = footstepSounds[randomFootstep];
                myAudioSource.PlayOneShot(myAudioSource.clip);
                footstepSounds[randomFootstep] = footstepSounds[0];
                footstepSounds[0] = myAudioSource.clip;
            }
        }
    }

    public void SetFootstepSoundsActive(bool b)
    {
        if (b)
        {
            playFootstepSounds = true;
        } else
        {
            playFootstepSounds = false;
        }
    }

    public void SetXSensitive(float value)
    {
        xSensitivity = value;
    }

    public void SetYSensitive(float value)
    {
        ySensitivity = value;
    }

    public void SetControlsLocked(bool b)
    {
        controlsLocked = b;
        if (!b && !VR_MODE)
        {
            // Re-reading the transforms on unlock keeps rotations set elsewhere during the lock
            // from being overwritten by stale caches.
            myCharacterRotation = myTransform.localRotation;
            myCameraRotation = myCamera.transform.localRotation;
        }
    }
}
