/// <summary>
/// Five single rarities first, then Any and three OrBetter groupings.
/// </summary>
public enum RarityType
{
	Common,
	Uncommon,
	Rare,
	Epic,
	Unique,
	Any,
	UncommonOrBetter,
	RareOrBetter,
	EpicOrBetter
}
