/// <summary>
/// Enemy AI modes; Wandering is first, so it is the default value.
/// </summary>
public enum EnemyAiState { Wandering, Chasing, Investigating, Distracted }
