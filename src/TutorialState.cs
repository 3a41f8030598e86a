public enum TutorialState
{
	Done
}
