/// <summary>
/// Five named crosshair kinds, numbered from zero in declaration order.
/// </summary>
public enum CrosshairType
{
	Normal,
	Enemy,
	Hack,
	Store,
	Info
}
