/*
 * The input slots for items and abilities, shared under both alias names.
 */
global using ItemSlot = EquipmentSlot;
global using AbilitySlot = EquipmentSlot;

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
