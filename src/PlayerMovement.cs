/*
 * First-person controller driven by two Input System actions. Update moves a CharacterController
 * by smoothed input plus a steady downward pull, picks the focused Interactable by casting from
 * the camera, and starts or stops footsteps and a head-bob coroutine depending on whether there is
 * movement input. The coroutine only sets a target offset: Update eases the real offset toward it,
 * and LateUpdate writes it to headBobTransform after applying yaw to the body and pitch to the
 * main camera. Start must run first because it enables the actions and fetches the components used
 * later.
 */
using System.Collections;
using UnityEngine.InputSystem;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [Header("Input")]
    public InputAction movementInput; 
    public InputAction aimingInput;

    /// <summary>
    /// SPEED is in units per second, because input is scaled by it and by deltaTime before use.
    /// </summary>
    [Header("Movement")]
    private const float SPEED = 2.0f;
    /// <summary>
    /// SmoothDamp time, in seconds, for easing the per-frame move vector toward the input target.
    /// </summary>
    private const float MOVEMENT_SMOOTHING = 0.06f;
    /// <summary>
    /// Smoothed per-frame displacement passed to Move; a local in Update shadows this name, so it
    /// is reached there through this.
    /// </summary>
    private Vector3 targetMovementVector;
    private Vector3 smoothMovementVelocity;
    public AudioClip footstepClip;

    /// <summary>
    /// Aim input is multiplied by MOUSE_SENS to give the degrees added to the target rotation each
    /// frame.
    /// </summary>
    [Header("Camera")]
    private const float MOUSE_SENS = 0.04f;
    private const float LOOK_SMOOTHING = 0.04f;
    public Transform headBobTransform;
    private const float HEAD_BOB_INITIAL_DELAY = 0.15f;
    private const float HEAD_BOB_SPEED = 8.15f;
    private const float HEAD_BOB_SMOOTH_SPEED = 5.0f;
    /// <summary>
    /// Sine plus one spans 0 to 2, so the bob target swings between 0 and 0.014 units above rest.
    /// </summary>
    private const float HEAD_BOB_AMPLITUDE = 0.007f;
    private Vector2 currentRotation;
    /// <summary>
    /// currentRotation chases this target; x is pitch and y is yaw, both in degrees.
    /// </summary>
    private Vector2 targetRotation;
    private Vector2 smoothVelocity;
    private float originalCameraHeight;
    private float headBobOffset;
    private float targetHeadBobOffset;
    /// <summary>
    /// Non-null only while the bob coroutine runs, which prevents a second copy and lets Update
    /// stop it.
    /// </summary>
    private Coroutine headBobCoroutine;

    [Header("Interactables")]
    public Interactable focusedInteractable;
    public LayerMask interactableLayer;
    public float interactRange = 3.5f;

    // Member references:
    [Header("Components")]
    public CharacterController characterController;
    public InventoryComponent inventory;
    public FilterComponent filter;
    public Animator animator;
    public AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        // Disabled actions read as zero, so both are enabled before the first Update.
        movementInput.Enable();
        aimingInput.Enable();
        Cursor.lockState = CursorLockMode.Locked;

        // These lookups overwrite inspector assignments; filter is not fetched and keeps its
        // serialized value.
        characterController = GetComponent<CharacterController>();
        inventory = GetComponent<InventoryComponent>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        audioSource.clip = footstepClip;

        originalCameraHeight = Camera.main.transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Input becomes a distance for this frame: at full input and 60 fps, 2 × 1/60 ≈ 0.033
        // units.
        Vector2 movementInput = this.movementInput.ReadValue<Vector2>() * SPEED * Time.deltaTime;

        // Built from the body's axes, so forward input follows yaw but not camera pitch.
        Vector3 targetMovementVector = transform.forward * movementInput.y + transform.right * movementInput.x;
        // Adding 9.8 × deltaTime each frame gives a constant fall speed rather than acceleration,
        // which keeps the controller pressed down.
        targetMovementVector += new Vector3(0, -1, 0) * Time.deltaTime * 9.8f;
        // Easing the displacement itself means starting and stopping blend over about 0.06
        // seconds.
        this.targetMovementVector = Vector3.SmoothDamp(this.targetMovementVector, targetMovementVector, ref smoothMovementVelocity, MOVEMENT_SMOOTHING);
        characterController.Move(this.targetMovementVector);

        SetFocusedInteractable();

        // This uses the scaled vector, so any non-zero input counts, and a zero deltaTime counts
        // as standing still.
        if (movementInput.sqrMagnitude > 0)
        {
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
            if(headBobCoroutine == null)
            {
                headBobCoroutine = StartCoroutine(HeadBob());
            }
        }
        else
        {
            if(headBobCoroutine != null)
            {
                StopCoroutine(headBobCoroutine);
                headBobCoroutine = null;
                audioSource.Stop();
            }
            // Resetting the target lets the Lerp below settle the head at rest instead of freezing
            // mid-bob.
            targetHeadBobOffset = 0;
        }
        // This ease depends on frame rate: at 60 fps each frame closes about 5/60 ≈ 8% of the gap.
        headBobOffset = Mathf.Lerp(headBobOffset, targetHeadBobOffset, HEAD_BOB_SMOOTH_SPEED * Time.deltaTime);
    }
    /// <summary>
    /// Searches this object and its children on every call, while the rest of this class uses
    /// Camera.main.
    /// </summary>
    public Camera GetCamera()
    {
        return GetComponentInChildren<Camera>();
    }

    void LateUpdate()
    {
        // There is no deltaTime factor, so each frame turns by the raw input value × 0.04 degrees.
        Vector2 cameraInput = this.aimingInput.ReadValue<Vector2>() * MOUSE_SENS;

        // Subtracting vertical input makes upward motion give negative pitch, which in Unity tilts
        // the view up.
        targetRotation.x -= cameraInput.y ;
        targetRotation.y += cameraInput.x;
        // Pitch is held to ±80 degrees; yaw is unbounded, which SmoothDampAngle handles by taking
        // the shortest angular path.
        targetRotation.x = Mathf.Clamp(targetRotation.x, -80, 80);

        //// Smoothing targetRotation with currentRotation using SmoothDamp()
        currentRotation.x = Mathf.SmoothDampAngle(currentRotation.x, targetRotation.x, ref smoothVelocity.x, LOOK_SMOOTHING);
        Camera.main.transform.localRotation = Quaternion.Euler(currentRotation.x, 0, 0);

        currentRotation.y = Mathf.SmoothDampAngle(currentRotation.y, targetRotation.y, ref smoothVelocity.y, LOOK_SMOOTHING);
        transform.rotation = Quaternion.Euler(0, currentRotation.y, 0);

        headBobTransform.transform.localPosition = new Vector3(0, headBobOffset, 0);


    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Focus is cleared first, so a miss, or a hit without an Interactable component, leaves it
    /// null.
    /// </summary>
    void SetFocusedInteractable()
    {
        focusedInteractable = null;

        // A sphere of radius 0.1 is cast along the camera's view, limited to interactRange and
        // interactableLayer.
        bool hasHit = Physics.SphereCast(Camera.main.transform.position, 0.1f, Camera.main.transform.forward, out RaycastHit hit, interactRange, interactableLayer);
        if (!hasHit)
        {
            // If the spherecast does not hit anything, try utilising a small, narrow raycast for more precise detecting focused interactables
            // Primarily due to an issue where spherecast hits objects easier than they realistically should be
            hasHit = Physics.Linecast(Camera.main.transform.position, Camera.main.transform.position + Camera.main.transform.forward * interactRange, out hit, interactableLayer);
        }

        if (!hasHit)
        {
            return;
        }

        // GetComponent looks only on the object that hit.transform refers to, not on its parents
        // or children.
        Interactable newFocusedInteractable = hit.transform.gameObject.GetComponent<Interactable>();
        if (newFocusedInteractable)
        {
            focusedInteractable = newFocusedInteractable;
        }

    }

    /// <summary>
    /// Waits 0.15 s, so a tap shorter than that never bobs, then loops until Update stops it.
    /// </summary>
    private IEnumerator HeadBob()
    {
        yield return new WaitForSeconds(HEAD_BOB_INITIAL_DELAY);
        float startTime = Time.time;
        while (true)
        {
            // Timing restarts at zero each run, so the bob begins at mid-height (sin 0 + 1 = 1)
            // and rises.
            float sineVal = Mathf.Sin((Time.time - startTime) * HEAD_BOB_SPEED) + 1;
            targetHeadBobOffset = sineVal * HEAD_BOB_AMPLITUDE;
            yield return null;
        }
    }
}
