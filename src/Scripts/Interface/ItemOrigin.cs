/// <summary>
/// Where an interface item sits: equipment, inventory, store or buyback.
/// </summary>
public enum ItemOrigin
{
	Equipment,
	Inventory,
	Store,
	Buyback
}
