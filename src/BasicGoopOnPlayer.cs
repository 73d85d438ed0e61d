/*
 * Shows and hides goop visuals as a stack over the children of one object: each GetGoopedSon call
 * turns on the next child, and each HandCleanedSpotEvent raised on the bus turns off the most
 * recently shown one.
 */
using UnityEngine;

public class BasicGoopOnPlayer : MonoBehaviour
{
    private int maxGoop = 5;
    public GameObject goop;
    /// <summary>
    /// Counts active children and indexes the next to show; it stays within 0..maxGoop, so goop
    /// needs at least maxGoop children.
    /// </summary>
    private int nextGoop;

    private EventBinding<HandCleanedSpotEvent> cleanEvent;
    
    private void OnEnable() {
        cleanEvent = new EventBinding<HandCleanedSpotEvent>(DeGoop);
        EventBus<HandCleanedSpotEvent>.Register(cleanEvent);
    }

    private void OnDisable() {
        EventBus<HandCleanedSpotEvent>.Deregister(cleanEvent);
    }

    public void GetGoopedSon() {
        if (nextGoop < maxGoop)
        {
            goop.transform.GetChild(nextGoop).gameObject.SetActive(true);
            nextGoop++;
        }

    }

    private void DeGoop() {
        if (nextGoop > 0)
        {
            nextGoop--;
            goop.transform.GetChild(nextGoop).gameObject.SetActive(false);
        }
    }
}
