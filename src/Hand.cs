/*
 * Each hand turns its two input actions into item pickup, dropping, item use and a cleaning mode
 * that follows the mouse. Its state is worked out on demand from the cleaning flag and the held
 * item, and every input handler branches on that state. Interacting with an empty hand goes
 * through the owner's focused interactable, which can end in HoldItem; interacting with a full
 * hand drops the item. Using starts cleaning with a bare hand or a rag, and raises
 * StartUseItemEvent for InventoryComponent. SetCleaning keeps the owner's animator, the cursor,
 * the hinge joint, the palm pose and MuckManager.cleaning_mode_on in step. Initialise must run
 * before any interaction, because the handlers read Inventory.Owner.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

public class Hand : MonoBehaviour
{
    /// <summary>
    /// The position of the hand relative to the item when held
    /// </summary>
    public Transform BaseRelativePosition;

    /// <summary>
    /// Pose that ToCleaningPosition moves a held non-rag item's palm to; Update also eases the palm
    /// towards its rotation every cleaning frame.
    /// </summary>
    public Transform BaseCleaningPosition; 
    
    /// <summary>
    /// Its started phase picks up or drops an item; its canceled phase has an empty handler.
    /// </summary>
    public InputAction interactInput;
    /// <summary>
    /// Added in Awake; its connectedBody is a rag's rigidbody only while cleaning with that rag,
    /// and null otherwise.
    /// </summary>
    private HingeJoint joint;

    // True when trying to use 
    public InputAction useInput;
    /// <summary>
    /// Set by HoldItem and cleared by ReleaseItem; ConsumeItem leaves it set until the item object
    /// is destroyed, after which Unity's overloaded null check treats it as null.
    /// </summary>
    private WorldItem _heldItem;
    /// <summary>
    /// Assigned by InventoryComponent.OnEnable through Initialise; GetOwner and the empty-hand
    /// interact path read it directly.
    /// </summary>
    public InventoryComponent Inventory { get; private set; }

    /// <summary>
    /// Distance in world units from the camera along the mouse ray where the palm is aimed while
    /// cleaning.
    /// </summary>
    public float cleaningDistance = 0.2f;
    /// <summary>
    /// Length in seconds of both palm transition coroutines.
    /// </summary>
    public float CLEANING_TRANSITION_TIME = 0.2f;

    /// <summary>
    /// Using outranks Occupied, so a hand cleaning with a rag reports Using and an interact press
    /// can't drop the rag mid-wipe.
    /// </summary>
    public HandState handState
    {
        get
        {
            if (IsCleaning)
                return HandState.Using;
            
            if (_heldItem) 
                return HandState.Occupied;

            return HandState.Empty;
        }
    }
    private bool IsCleaning = false;

    public GameObject PalmCentre;
    
    public MuckManager muckManager;

    public MukSplat handClean;
    public MukSplat clothClean;

    public GameObject open_hand, clean_hand;

    private Coroutine handPositionCoroutine;
    
    /// <summary>
    /// The kinematic, non-colliding rigidbody gives the HingeJoint a body on the hand; the hinge
    /// axis is the main camera's forward direction at Awake time, so a main camera must exist then.
    /// </summary>
    public void Awake()
    {
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.detectCollisions = false;
        joint = gameObject.AddComponent<HingeJoint>();
        joint.axis = Camera.main.transform.forward;
        joint.enableCollision = false;
        //fixedjoints don't want to move properly
        
    }

    public void OnEnable()
    {
        interactInput.Enable();
        // Started fires once per press and canceled on release, so each press gives one down call
        // and one up call.
        interactInput.started += OnInteractDown;
        interactInput.canceled += OnInteractUp;
        
        useInput.Enable();
        useInput.started += OnUseDown;
        useInput.canceled += OnUseUp;

        // Stopping a depleted filter from cleaning needs this binding; it is registered here and
        // deregistered in OnDisable.
        filterDepletedEvent = new EventBinding<FilterDepletedEvent>(OnFilterDepleted);
        EventBus<FilterDepletedEvent>.Register(filterDepletedEvent);
    }

    public void OnDisable()
    {
        EventBus<FilterDepletedEvent>.Deregister(filterDepletedEvent);
    }

    /// <summary>
    /// While cleaning with an empty hand or a rag, the palm chases the mouse ray every frame; other
    /// held items are left to the cleaning-position coroutine.
    /// </summary>
    public void Update()
    {
        // When in cleaning state, move the hand to the target position
        if (handState == HandState.Using)
        {
            // But only if the rag is in this hand
            if (_heldItem is RagItem || _heldItem == null)
            {
                Debug.Log("Cleaning with " + name);

                var mousePos = Input.mousePosition;
                var mouseRay = Camera.main.ScreenPointToRay(mousePos);
            
                // GetPoint returns the point cleaningDistance units from the camera along the ray
                // through the cursor.
                var targetPosition = mouseRay.GetPoint(cleaningDistance);

                Debug.Log($"Targeting position {targetPosition}");
            
                // Vector3.Lerp clamps t to 0..1, so 20*deltaTime eases by frame rate: at 60 fps t
                // is about 0.33 and each frame closes a third of the remaining gap; below 20 fps t
                // reaches 1 and the palm snaps straight to the target.
                PalmCentre.transform.position = Vector3.Lerp(PalmCentre.transform.position, targetPosition, 20.0f * Time.deltaTime);
                PalmCentre.transform.rotation = Quaternion.Lerp(PalmCentre.transform.rotation, BaseCleaningPosition.rotation, 20.0f * Time.deltaTime);
                
                // Raised on every cleaning frame, carrying the mouse position in screen pixels,
                // even when the cursor hasn't moved.
                EventBus<HandCleanedSpotEvent>.Raise(new HandCleanedSpotEvent()
                {
                    CleanedSpot = mousePos
                });
            }
        }

        // The separate cleaning-hand model only shows when cleaning bare-handed; rag cleaning
        // keeps the open-hand model.
        if (IsCleaning && _heldItem == null)
        {
            open_hand.SetActive(false);
            clean_hand.SetActive(true);
        }
        else
        {
            open_hand.SetActive(true);
            clean_hand.SetActive(false);
        }
    }

    public void Initialise(InventoryComponent inventory)
    {
        Inventory = inventory;
    }

    public PlayerMovement GetOwner()
    {
        return Inventory.Owner;
    }

    /// <summary>
    /// handState becomes Occupied straight away, although the item is still easing towards the hand
    /// for its transition time.
    /// </summary>
    public void HoldItem(WorldItem item)
    {
        _heldItem = item;
        
        _heldItem.MoveToHand(this);
    }

    /// <summary>
    /// StopInteract puts the item back into the world with physics on; calling this with an empty
    /// hand only clears the already-null field.
    /// </summary>
    public void ReleaseItem()
    {
        if (_heldItem != null)
            _heldItem.StopInteract();

        _heldItem = null;
    }

    /// <summary>
    /// Only starts the item's exit animation; the hand counts as occupied until the item's destroy
    /// step runs.
    /// </summary>
    public void ConsumeItem()
    {
        Debug.Log("consuming");
        if (_heldItem != null)
        {
            _heldItem.GracefullyDestroy();
        }
    }

    private void OnInteractDown(InputAction.CallbackContext context)
    {
        switch (handState)
        {
            // Only this branch needs the owner; it interacts with whatever the owner is focused on
            // and does nothing if there is none.
            case HandState.Empty:
                // Fetch necessary references
                var Owner = Inventory.Owner;
                
                //Contact Owner
                InteractWithItemForOwner(Owner);
            
                break;
            
            case HandState.Occupied:
                
                //Toss away held item
                ReleaseItem();
                
                break;
            
            // Reached when interact is pressed during cleaning, which is why a rag can't be
            // dropped until use is released.
            case HandState.Using:
                Debug.LogWarning("Received another interact action while already using item");
                
                break;

            default:
                Debug.LogWarning("Unhandled interact down event in hand " + name);
                break;
        }
    }

    private void OnUseDown(InputAction.CallbackContext context)
    {
        TryUseItem();
    }

    /// <summary>
    /// Cleaning ends before EndUse is called, so the joint is detached and the rag's collisions are
    /// restored while the item still exists.
    /// </summary>
    private void OnUseUp(InputAction.CallbackContext context)
    {
        if (IsCleaning)
        {
            SetCleaning(false);
            // Releasing use ends it for items that can stop, so a rag is used up after one cleaning.
            if (_heldItem && CanStopItemUse(_heldItem))
                _heldItem.EndUse(this);
        }
    }

    /// <summary>
    /// Eases the palm back to its held pose for CLEANING_TRANSITION_TIME seconds; at 60 fps and 0.2
    /// s that is about 12 steps, each keeping two thirds of the gap, leaving roughly 0.8% of it.
    /// </summary>
    private IEnumerator ResetHandPosition()
    {
        for (float timeSpentTransitioning = 0.0f; timeSpentTransitioning < CLEANING_TRANSITION_TIME; timeSpentTransitioning += Time.deltaTime)
        {
            PalmCentre.transform.SetPositionAndRotation(Vector3.Lerp(PalmCentre.transform.position, BaseRelativePosition.position, 20.0f * Time.deltaTime), Quaternion.Lerp(PalmCentre.transform.rotation, BaseRelativePosition.rotation, 20.0f * Time.deltaTime));
            yield return null;
        }
        // Clearing the handle at the end stops SetCleaning from trying to stop a coroutine that
        // has already finished.
        handPositionCoroutine = null;
    }
    
    /// <summary>
    /// Same easing as ResetHandPosition, but towards BaseCleaningPosition; SetCleaning starts it
    /// only for a held item that isn't a rag.
    /// </summary>
    private IEnumerator ToCleaningPosition()
    {
        Debug.Log($"Moving towards cleaning position {BaseCleaningPosition.position}");
        for (float timeSpentTransitioning = 0.0f; timeSpentTransitioning < CLEANING_TRANSITION_TIME; timeSpentTransitioning += Time.deltaTime)
        {
            PalmCentre.transform.SetPositionAndRotation(Vector3.Lerp(PalmCentre.transform.position, BaseCleaningPosition.position, 20.0f * Time.deltaTime), Quaternion.Lerp(PalmCentre.transform.rotation, BaseCleaningPosition.rotation, 20.0f * Time.deltaTime));
            yield return null;
        }
        handPositionCoroutine = null;
    }

    /// <summary>
    /// Does nothing if the requested state is already set, so repeated presses or a filter-depleted
    /// event during idle don't restart coroutines or toggle the animator.
    /// </summary>
    public void SetCleaning(bool isCleaning)
    {
        if (isCleaning == IsCleaning)
            return;
        if (isCleaning)
        {
            // The owner's animator stays off for the whole cleaning mode and is turned back on
            // when cleaning ends.
            GetOwner().animator.enabled = false;
            Debug.Log("Enabled cleaning mode!");
            IsCleaning = isCleaning;
            // Move to cleaning position

            if (handPositionCoroutine != null)
            {
                StopCoroutine(handPositionCoroutine);
                handPositionCoroutine = null;
            }

            // A rag hangs from the hinge joint with physics on but collisions off; a bare hand
            // gets no coroutine because Update moves the palm itself.
            if (_heldItem is RagItem)
            {
                joint.connectedBody = _heldItem.GetComponent<Rigidbody>();
                _heldItem.SetPhysicsEnabled(true);
                _heldItem.SetCollisionsEnabled(false);
            }
            else if (_heldItem != null)
            {
                handPositionCoroutine = StartCoroutine(ToCleaningPosition());
            }

            // The cursor is confined and hidden while cleaning, so the mouse position stays inside
            // the window for the splat mapping.
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = false;
        }
        else
        {
            GetOwner().animator.enabled = true;
            IsCleaning = isCleaning;
            
            if (handPositionCoroutine != null)
            {
                StopCoroutine(handPositionCoroutine);
                handPositionCoroutine = null;
            }
            
            Debug.Log($"Reseting hand position towards {BaseRelativePosition.position}");
            // The reset coroutine starts whatever was held, so the palm always eases back to
            // BaseRelativePosition.
            handPositionCoroutine = StartCoroutine(ResetHandPosition());

            joint.connectedBody = null;

            // Reverses the rag setup from cleaning: kinematic again and colliding again.
            if (_heldItem is RagItem)
            {
                _heldItem.SetPhysicsEnabled(false);
                _heldItem.SetCollisionsEnabled(true);
            }

            Cursor.lockState = CursorLockMode.Locked;
        }
        // Mirrors the flag into MuckManager, which stamps clean_splat at the mouse every frame
        // while it is true.
        muckManager.cleaning_mode_on = IsCleaning;
    }

    private void OnInteractUp(InputAction.CallbackContext context)
    {
        
    }

    /// <summary>
    /// A bare hand always starts cleaning; a held item starts cleaning only if it is a rag and its
    /// Use returns true. StartUseItemEvent is raised in both cases, with a null item for the bare
    /// hand.
    /// </summary>
    private void TryUseItem()
    {
        Debug.Log("Trying to us item " + (_heldItem ? _heldItem.name : "empty hand"));
    
        // If the player has an empty inventory, they must be wanting to clean
        
            
        if (_heldItem==null)
        {
            SetCleaning(true);
            
            Debug.Log("Using hand to start cleaning");

            // The bare-hand splat is chosen here; the rag branch below picks clothClean instead.
            muckManager.clean_splat = handClean;
            
            EventBus<StartUseItemEvent>.Raise(new StartUseItemEvent()
            {
                itemUsed = null,
                usingHand = this, 
            });
            
            return;
        }
            
            
        
        //else assume the player is trying to use the item they're holding
        if (_heldItem.Use(this))
        {
            if (_heldItem is RagItem)
            {
                Debug.Log("Using rag to start cleaning");
                SetCleaning(true);
                muckManager.clean_splat = clothClean;
            }
            
            // Raised for every item whose Use succeeded; InventoryComponent then plays an
            // animation for filters and consumes other items at once, but ignores rags.
            EventBus<StartUseItemEvent>.Raise(new StartUseItemEvent()
            {
                itemUsed = _heldItem,
                usingHand = this,
            });
        }


    }

    /// <summary>
    /// For a WorldItem target, Interact ends in InventoryComponent.ReceiveItem, which calls
    /// HoldItem on this hand.
    /// </summary>
    private void InteractWithItemForOwner(PlayerMovement Owner)
    {
        Debug.Log("Attempting to interact with hand: " + name);

        if (Owner.focusedInteractable)
        {
            Debug.Log("Interacted with focusedInteractable=" + Owner.focusedInteractable.name);
            Owner.focusedInteractable.Interact(Owner, this);
        }
    }

    //Placeholder for conditons
    private bool CanStopItemUse(WorldItem item)
    {
        // Checks the exact type, so only a plain RagItem can stop use on release; classes derived
        // from RagItem return false.
        if (item.GetType() != typeof(RagItem))
        {
            return false;
        }

        return true;
    }

    //Disable the hand from being able to clean when filter is done.
    private EventBinding<FilterDepletedEvent> filterDepletedEvent;
    
    /// <summary>
    /// Both input actions are disabled and cleaning ends, so this hand takes no more input while
    /// the filter is depleted.
    /// </summary>
    private void OnFilterDepleted(FilterDepletedEvent e)
    {
        interactInput.Disable();
        useInput.Disable();
        SetCleaning(false);
    }
}
