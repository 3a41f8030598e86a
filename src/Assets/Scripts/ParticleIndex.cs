/// <summary>
/// Names the four particle effects that a value of this type selects.
/// </summary>
public enum ParticleIndex
{
	Fire,
	Ice,
	Slowed,
	Stunned
}
