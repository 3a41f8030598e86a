/// <summary>
/// Chooses between the two laser sounds, plain laser and railgun.
/// </summary>
public enum LaserSoundIndex
{
	Laser,
	Railgun
}
