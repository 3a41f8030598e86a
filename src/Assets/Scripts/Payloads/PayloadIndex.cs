/// <summary>
/// Picks which payload prefab PrefabContainer.getPayload hands out for spawning.
/// </summary>
public enum PayloadIndex
{
	Laser,
	Fireball,
	Frostbolt,
	Missile,
	PlasmaBall,
	Railgun,
	RainbowShot,
	Slowbolt,
	LasgunLaser,
	Hammer,
	SlowingLasgunLaser,
	Disc
}
