/*
 * Base class for items that can be picked up. It moves them between world and hand through the
 * states InWorld, TransitioningToHand, InHand and TransitioningToWorld. Interact accepts only
 * InWorld items and passes them to the inventory, which ends in MoveToHand: the item eases to the
 * hand and is then parented to it. StopInteract drops the item back with physics. A child light is
 * divided by the emphasis factor on pickup and multiplied by it on drop, so 8 becomes 2 in hand
 * and 8 again on the ground. Use and EndUse are overridable hooks, and GracefullyDestroy triggers
 * an exit animation before the object is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
public class WorldItem : Interactable
{
    /// <summary>
    /// Duration in seconds of both eased transitions.
    /// </summary>
    private const float TRANSITION_TIME_SEC = 0.15f;   
    protected MeshFilter meshComponent;
    protected Rigidbody rigidbodyComponent;
    protected Animator animatorComponent;
    private float EMPHASIS_LIGHT_ATTENUATION = 4.0f;
    
    public ItemState currentState { get; private set; }

    /// <summary>
    /// At most one transition runs at a time; ExitCurrentState stops the previous one before
    /// another starts.
    /// </summary>
    private Coroutine currentTransition;

    /// <summary>
    /// Stops GracefullyDestroy from firing the Out trigger more than once.
    /// </summary>
    protected bool isDestroying = false;
    
    
    protected virtual void Awake()
    {
        meshComponent = GetComponent<MeshFilter>();
        rigidbodyComponent = GetComponent<Rigidbody>();
        animatorComponent = GetComponent<Animator>();
    }

    /// <summary>
    /// The base version always succeeds, so Hand raises StartUseItemEvent and a plain item is
    /// consumed straight away.
    /// </summary>
    public virtual bool Use(Hand hand)
    {
        //If the player was able to use the item, return true
        Debug.Log("Tried to use " + gameObject.name);
        return true;
    }
    
    public virtual void EndUse(Hand hand)
    {
        Debug.Log("Finished using " + gameObject.name);
    }
    
    /// <summary>
    /// The return value comes from ReceiveItem, so it is false when the target hand isn't empty.
    /// </summary>
    public override bool Interact(PlayerMovement instigator, Hand target)
    {
        //Cannot interact with this object if it is not in the world
        if (currentState != ItemState.InWorld) return false;

        //Delegate to inventory if someone can receive it
        return instigator.inventory.ReceiveItem(this, target);
    }
    
    public override bool StopInteract()
    {
        // Behaviour for dropping an item on the ground
        // Detach from hand
        gameObject.transform.parent = null;
        currentState = ItemState.InWorld;
        
        // Check if the item is already intersecting
        RaycastHit RayCheck;
        Vector3 vectorCamToObj = gameObject.transform.position - Camera.main.transform.position;
        // A 0.1-radius sphere is cast from the camera to the item; if it hits anything on the way,
        // the item is moved to the hit point.
        if (Physics.SphereCast(Camera.main.transform.position, 0.1f, vectorCamToObj.normalized, out RayCheck, vectorCamToObj.magnitude))
        {
            gameObject.transform.position = RayCheck.point;
        }

        SetPhysicsEnabled(true);
        
        Light itemLight = GetComponentInChildren<Light>();
        if (itemLight != null)
        {
            itemLight.intensity = itemLight.intensity * EMPHASIS_LIGHT_ATTENUATION;
        }

        // Applies one step of gravity acceleration right after physics is turned back on.
        rigidbodyComponent.AddForce(Physics.gravity, ForceMode.Acceleration);
        
        return true;
    }

    public void SetPhysicsEnabled(bool shouldUsePhysics)
    {
        // Physics is enabled - turn on gravity, enable collisions, etc.
        rigidbodyComponent.isKinematic = !shouldUsePhysics;
        rigidbodyComponent.detectCollisions = shouldUsePhysics;
    }

    /// <summary>
    /// Leaves isKinematic alone; Hand uses it to keep a rag's physics on while turning its
    /// collisions off.
    /// </summary>
    public void SetCollisionsEnabled(bool shouldCollide)
    {
        rigidbodyComponent.detectCollisions = shouldCollide;
    }

    protected bool MoveToWorld(Hand hand)
    {
        // Both MoveToWorld overloads return false without changes if the item is already in the
        // world.
        if (currentState == ItemState.InWorld) return false;
        
        ExitCurrentState(hand);
        
        currentState = ItemState.InWorld;

        SetPhysicsEnabled(true);
        
        rigidbodyComponent.linearVelocity = Vector3.zero;

        return true;
    }

    protected bool MoveToWorld(Hand hand, Vector3 location)
    {
        //If this item is already in the world, don't do anything
        if (currentState == ItemState.InWorld) return false;

        //Perform any exit actions
        ExitCurrentState(hand);

        // Start a lerp from the current position to the destination
        currentTransition = StartCoroutine(TransitionToWorld(location));
        
        return true;
    }  
    
    private System.Collections.IEnumerator TransitionToWorld(Vector3 location)
    {
        currentState = ItemState.TransitioningToWorld;
        
        Light itemLight = GetComponentInChildren<Light>();
        if (itemLight != null)
        {
            itemLight.intensity = itemLight.intensity * EMPHASIS_LIGHT_ATTENUATION;
        }

        var startLocation = transform.position;
        
        for (float timeSpentTransitioning = 0.0f; timeSpentTransitioning < TRANSITION_TIME_SEC; timeSpentTransitioning += Time.deltaTime)
        {
            // t is elapsed time / 0.15: after 0.075 s the item is halfway. Its physics is turned
            // on only after the loop ends.
            rigidbodyComponent.MovePosition(Vector3.Lerp(startLocation, location, timeSpentTransitioning / TRANSITION_TIME_SEC));

            yield return null; //Propagate delay
        }
        
        currentState = ItemState.InWorld;
        rigidbodyComponent.isKinematic = false;
        rigidbodyComponent.detectCollisions = true;

        rigidbodyComponent.linearVelocity = Vector3.zero;
    }

    public bool MoveToHand(Hand hand)
    {
        ExitCurrentState(hand);
        
        currentTransition = StartCoroutine(TransitionToHand(hand));
        
        return true;
    }

    private System.Collections.IEnumerator TransitionToHand(Hand hand)
    {
        currentState = ItemState.TransitioningToHand;
        
        // Kinematic with no collisions, so MovePosition alone drives the item and nothing can push
        // it on the way.
        rigidbodyComponent.isKinematic = true;
        rigidbodyComponent.detectCollisions = false;
        
        Light itemLight = GetComponentInChildren<Light>();
        if (itemLight != null)
        {
            itemLight.intensity = itemLight.intensity / EMPHASIS_LIGHT_ATTENUATION;
        }
        
        var startLocation = transform.position;
        
        for (float timeSpentTransitioning = 0.0f; timeSpentTransitioning < TRANSITION_TIME_SEC; timeSpentTransitioning += Time.deltaTime)
        {
            // The target is read every frame, so the item follows a hand that moves during the
            // transition.
            rigidbodyComponent.MovePosition(Vector3.Lerp(startLocation, hand.transform.position, timeSpentTransitioning / TRANSITION_TIME_SEC));

            yield return null; //Propagate delay
        }

        currentState = ItemState.InHand;
 
        // Parenting happens only on arrival; until then the item moves in world space.
        gameObject.transform.parent = hand.transform;
    }
    
    private void ExitCurrentState(Hand hand)
    {
        // If we're already transitioning somewhere, stop that
        if (currentTransition != null)
            StopCoroutine(currentTransition);
        
        // Perform any special exit actions
        switch (currentState)
        {
            case ItemState.TransitioningToHand:
                break;
            case ItemState.InWorld:
                break;
            case ItemState.InHand:
                // Leaving InHand unparents the item and calls ReleaseItem on the given hand, which
                // in turn calls StopInteract.
                gameObject.transform.parent = null;
                
                hand.ReleaseItem();
                break;
            case ItemState.TransitioningToWorld:
                break;
        }
    }

    public void GracefullyDestroy()
    {
        // The object is destroyed only when OnDestroyAnimationEnd is called, not here.
        if (isDestroying) return;
            
        isDestroying = true;
        
        animatorComponent.SetTrigger("Out");
    }

    public void OnDestroyAnimationEnd()
    {
        // Destroy self
        Destroy(gameObject);
    }
}
