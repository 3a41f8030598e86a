/// <summary>
/// TutorialGUI indexes its hint lines by these values, so order matters.
/// </summary>
public enum TutorialState
{
	State1,
	State2,
	State3,
	State4,
	Done
}
