/*
 * Declares an attack-state enum and the contract that bullet-firing enemies follow for setup,
 * shooting, per-frame update and drawing.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public enum AttackState
	{
		Shoot,
		Voltage,
		Dead
	}

	interface IBulletAttacker
	{
		void Clear();
		void CreateAttack(float shootDuration);
		void StartShoot();
		void Draw(Vector2 position);
		ISequence GetSequence();
		void Initialize();
		void OnAttackEnd();
		void Update();
		EnemyVis GetVis();
		DynamicEntity2D GetEntity();
	}
}
