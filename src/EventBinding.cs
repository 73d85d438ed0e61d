/*
 * Holds the two callbacks EventBus invokes for event type T, one taking the event and one taking
 * no arguments. Both start as empty delegates so the bus can call both without checking which one
 * was supplied. Each constructor sets one of them, and Add/Remove combine further handlers.
 */
using System;
using UnityEngine;

public class EventBinding<T>: IEventBinding<T> where T: IEvent
{
    private Action<T> onEvent = _ => { };
    private Action onEventNoArgs = () => { };
    
    /// <summary>
    /// Explicit implementation makes these delegates reachable only through IEventBinding&lt;T&gt;,
    /// which is how EventBus calls them.
    /// </summary>
    Action<T> IEventBinding<T>.OnEvent { get => onEvent; set => onEvent = value; }
    Action IEventBinding<T>.OnEventNoArgs { get => onEventNoArgs; set => onEventNoArgs = value; }
    
    public EventBinding(Action<T> onEvent) => this.onEvent = onEvent;
    public EventBinding(Action onEventNoArgs) => this.onEventNoArgs = onEventNoArgs;
    public void Add(Action onEvent) => onEventNoArgs += onEvent;
    public void Remove(Action onEvent) => onEventNoArgs -= onEvent;
    public void Add(Action<T> onEvent) => this.onEvent += onEvent;
    public void Remove(Action<T> onEvent) => this.onEvent -= onEvent;
}
