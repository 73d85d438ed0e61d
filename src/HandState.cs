/// <summary>
/// What a hand holds or does; Empty is the default value.
/// </summary>
public enum HandState { Empty, Occupied, Using }
