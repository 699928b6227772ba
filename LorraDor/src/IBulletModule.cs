/*
 * Contract for a bullet group: rank bounds, completion check, update and clear.
 */
namespace LorraDor
{
	public interface IBulletModule
	{
		int MinRank { get; }
		int MaxRank { get; }

		bool HasFinished ();

		void UpdateBullets();

		void ClearBullets();
	}
}
