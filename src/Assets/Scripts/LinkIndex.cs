/// <summary>
/// Picks one of the two hacking links, Icebreaker or Laserbreaker.
/// </summary>
public enum LinkIndex
{
	Icebreaker,
	Laserbreaker
}
