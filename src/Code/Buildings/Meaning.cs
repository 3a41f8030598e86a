/// <summary>
/// Seven meaning categories; the last one, nothing, marks none.
/// </summary>
public enum Meaning
{
	space,
	weapons,
	country,
	tech,
	biology,
	bank,
	nothing
}
