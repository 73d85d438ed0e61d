using System;

/// <summary>
/// The callbacks EventBus runs on a raise: the typed one, then the argument-free one.
/// </summary>
public interface IEventBinding<T>
{
    public Action<T> OnEvent { get; set; }
    public Action OnEventNoArgs { get; set; }
}
