/*
 * Event payloads for EventBus: filter amount and depletion, a hand-cleaned spot, and an item's use
 * starting and ending.
 */
using UnityEngine;

public struct FilterAmountUpdatedEvent : IEvent
{
    public float newAmount;
    public float percent;
}

public struct FilterDepletedEvent : IEvent { }

public struct HandCleanedSpotEvent : IEvent
{
    public Vector3 CleanedSpot;
}

public struct StartUseItemEvent : IEvent
{
    public WorldItem itemUsed;
    public Hand usingHand;
}

public struct EndUseItemEvent : IEvent { }
