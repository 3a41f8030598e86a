/// <summary>
/// An ability index type that declares no named members.
/// </summary>
public enum AbilityIndex
{
}
