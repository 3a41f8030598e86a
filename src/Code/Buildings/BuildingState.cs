/// <summary>
/// The four stages of a building, from idle through hacking to dead.
/// </summary>
public enum BuildingState
{
	Idle,
	BeingHacked,
	EndingHack,
	Dead
}
