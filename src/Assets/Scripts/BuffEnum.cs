/// <summary>
/// Names five buffs, valued 0 (OnFire) through 4 (Stunned).
/// </summary>
public enum BuffEnum
{
	OnFire,
	Frozen,
	Slowing,
	Sprinting,
	Stunned
}
