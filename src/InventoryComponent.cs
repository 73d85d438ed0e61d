/*
 * Links the player's two hands to their owner, lets items into empty hands only, and turns
 * StartUseItemEvent into per-hand animations. Filter items play a left or right use animation, and
 * their consumption waits for a HandAnimationEnded call. Any other non-rag item is consumed at
 * once through the same method. Rags and bare-hand use are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerMovement))]
public class InventoryComponent : MonoBehaviour
{
    public PlayerMovement Owner;
    public Hand LeftHand;
    public Hand RightHand;

    /// <summary>
    /// Registered in OnEnable and deregistered in OnDisable; the bus delivers use events from any
    /// hand to this handler.
    /// </summary>
    private EventBinding<StartUseItemEvent> itemUsedEventBinding;
    
    public void OnEnable()
    {
        //Bind hands together
        LeftHand.Initialise(this);
        RightHand.Initialise(this);

        itemUsedEventBinding = new EventBinding<StartUseItemEvent>(PlayUseItemAnimation);
        EventBus<StartUseItemEvent>.Register(itemUsedEventBinding);
    }

    public void OnDisable()
    {
        EventBus<StartUseItemEvent>.Deregister(itemUsedEventBinding);
    }

    /// <summary>
    /// Both Occupied and Using refuse the item and return false, so a cleaning hand can't pick
    /// things up.
    /// </summary>
    public bool ReceiveItem(WorldItem item, Hand targetHand)
    {
        //Currently, we only support worlditems getting added to an empty hand, but this is where any additional item management should be
        if (targetHand.handState != HandState.Empty) return false;
        
        targetHand.HoldItem(item);
        
        return true;
    }

    /// <summary>
    /// Rag use and bare-hand cleaning return early, so they never trigger animations or
    /// consumption.
    /// </summary>
    public void PlayUseItemAnimation(StartUseItemEvent e)
    {
        if (e.itemUsed is RagItem || e.itemUsed == null)
            return;

        Debug.Log("Triggering animation from event");
        
        if (e.usingHand == LeftHand && e.itemUsed is FilterItem)
        {
            // Layer 0 at normalized time 0 restarts the clip even if it is already playing.
            Owner.animator.Play("PlayerUseLeft", 0, 0f);
            return;
        }
        else if (e.usingHand == RightHand && e.itemUsed is FilterItem)
        {
            Owner.animator.Play("PlayerUseRight", 0, 0f);
            return;
        }
        
        // Cheat and just say the animation has ended for anything that doesn't play an animation yet
        HandAnimationEnded(e.usingHand == LeftHand ? 0 : 1);
    }

    /// <summary>
    /// 0 is the left hand and 1 the right; any other value only logs a warning.
    /// </summary>
    public void HandAnimationEnded(int i)
    {
        switch (i)
        {
            case 0:
                LeftHand.ConsumeItem();
                break;
            case 1:
                RightHand.ConsumeItem();
                break;
            default:
                Debug.LogWarning("Unknown hand type in HandAnimationEnded event invocation");
                break;
        }
    }

    public void CancelUseAnimation(EndUseItemEvent e)
    {
        
    }
}
