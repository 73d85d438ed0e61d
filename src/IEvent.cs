/// <summary>
/// Marker for anything raised through EventBus.
/// </summary>
public interface IEvent { }
