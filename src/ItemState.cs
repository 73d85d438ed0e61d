/// <summary>
/// InWorld comes first: an item starts at the default, and only an InWorld item can be picked up.
/// </summary>
public enum ItemState { InWorld, TransitioningToHand, InHand, TransitioningToWorld }
