/*
 * Lists the consumable item kinds the player can hold in stock.
 */
namespace LorraDor
{
	public enum StockItem
	{
		FlightRush1,
		FlightRush2,
		LifeShield,
		BulletCancel,
		SlowDown,
		Surprise,
		DeferredDestruction,
	}
}
