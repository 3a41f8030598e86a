/// <summary>
/// Names the music states, from menu through hacking to game over.
/// </summary>
public enum MusicState
{
	Menu,
	JackingIn,
	Standard,
	Hacking,
	OutOfRange,
	Shark,
	GameOver
}
