/// <summary>
/// The main menu's screens, one value per state of its state machine.
/// </summary>
public enum MainMenuGameState
{
	Main,
	CharacterSelect,
	NewCharacter,
	DeleteSave,
	EnterPassword,
	SinglePlayerOptions,
	Multiplayer,
	Options,
	Mods,
	Achievements,
	About
}
