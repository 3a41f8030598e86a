public enum AbilitySlot
{
	LeftClick,
	RightClick,
	Button1,
	Button2,
	Button3,
	Button4,
	Button5,
	Shift,
	Space
}
