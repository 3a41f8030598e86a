global using ItemSlot = EquipmentSlot;

public enum EquipmentSlot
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
