/*
 * Each frame, finds the enemy the laser strikes nearest the player, drains its life energy and
 * stops the beam at that enemy's collision point, or lets the beam grow to full length when
 * nothing is hit. CheckForCollisionAndDistroyHits walks the active sequences. LaserEnemyBBoxTest
 * screens each entity with LaserHitCheck and keeps the best candidate, carrying its point in
 * m_collisionPointY between calls. EnemyHit then applies damage, and LaserWrapper receives the new
 * beam top.
 */
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public class LaserCollision
	{
		[InjectAttribute]public Player m_player { private get; set; }
		[InjectAttribute]public global::SyveRa.ISequenceManager m_sequenceManager { private get; set; }
		[InjectAttribute]public ISoundManager m_soundManager { private get; set; }
		[InjectAttribute]public LaserWrapper m_laserWrapper { private get; set; }
		[InjectAttribute]public ISystemInfo m_systemInfo { private get; set; }
		[InjectAttribute]public IEffectManager m_effectManager { private get; set; }
		[InjectAttribute]public IGameTime m_gameTime { private get; set; }
		[InjectAttribute]public EnemyManager m_enemyManager { private get; set; }
		[InjectAttribute]public AttackStateManager m_attackStateManager { private get; set; }
		[InjectAttribute]public IGlobalProperties m_globalProperties { private get; set; }
		[InjectAttribute]public LevelState m_levelState { private get; set; }
		[InjectAttribute]public HudRenderer m_hudRenderer { private get; set; }
		
		private const float m_laserPower = 30f;
		private Vector2Property m_enemySaveMarginProp;
		private FloatProperty m_voltageLaserFactorProp;
		/// <summary>
		/// Collision Y of the current best candidate, shared across LaserEnemyBBoxTest calls in one
		/// pass; it is set to -1 when a first candidate is dropped.
		/// </summary>
		private float m_collisionPointY;
		
		public void CheckForCollisionAndDistroyHits()
		{
			float laserHitWidthHalf = m_laserWrapper.GetLaserWidth() / 2f;
			float playerXPosition = m_player.GetPosition().X;

			IDynamicEntity2D entityHitAndClosestToPlayer = null;
			// Entity sequences are tested unless they hold an Entity2DBatch; groups are opened one
			// level and each active child is tested.
			foreach (ISequence s in m_sequenceManager.ActiveSequences)
			{
				if (s is EntitySequence)
				{
					if(!((s as EntitySequence).GetEntity() is Entity2DBatch))
						entityHitAndClosestToPlayer = LaserEnemyBBoxTest(laserHitWidthHalf, playerXPosition, entityHitAndClosestToPlayer, s);
				}
				else if(s is GroupSequence)
				{
					GroupSequence groupSequece = (s as GroupSequence);
					foreach(ISequence child in groupSequece.ActiveSequences)
						entityHitAndClosestToPlayer = LaserEnemyBBoxTest(laserHitWidthHalf, playerXPosition, entityHitAndClosestToPlayer, child);
				}
			}

			if (entityHitAndClosestToPlayer != null)
			{
				EnemyHit(entityHitAndClosestToPlayer);

				// The top stays between 0 and 0.07 above the player, e.g. player Y 0.9 and point
				// 0.88 gives 0.83.
				float newLimitY = m_collisionPointY;
				//Clamp laserTop Position
				newLimitY = MathHelper.Clamp(newLimitY, 0f, m_player.GetPosition().Y - 0.07f);
				
				m_laserWrapper.LimitLaserToYPosition(newLimitY);
			}
			else
			{
				m_laserWrapper.SetFullLaserLength();
			}
		}

		/// <summary>
		/// Returns the better of the current candidate and the entity in s, where larger Y is
		/// nearer the player: with the player at 0.9, points 0.3 and 0.6 keep 0.6, while 0.95 is
		/// rejected.
		/// </summary>
		private IDynamicEntity2D LaserEnemyBBoxTest(float laserHitWidthHalf, float playerXPosition,
			IDynamicEntity2D entityHitAndClosestToPlayer, ISequence s)
		{
			if ((s as EntitySequence).GetEntity() is IDynamicEntity2D)
			{
				IDynamicEntity2D enemy = (IDynamicEntity2D) (s as EntitySequence).GetEntity();
				FloatProperty enemyLEProp = (FloatProperty) enemy.GetPropertyByName("lifeEnergy");

				if (enemyLEProp != null && !enemy.Dead && s.Active && LaserHitCheck(laserHitWidthHalf, playerXPosition, enemy))
				{
					if (entityHitAndClosestToPlayer == null)
					{
						entityHitAndClosestToPlayer = enemy;
						m_collisionPointY = FindCollisionPointY(playerXPosition, entityHitAndClosestToPlayer);
						if (m_collisionPointY > m_player.GetPosition().Y)
						{
							entityHitAndClosestToPlayer = null;
							m_collisionPointY = -1;
						}
					}
					else
					{
						float tmpCollisionPointY = FindCollisionPointY(playerXPosition, enemy);
					
						if (tmpCollisionPointY < m_player.GetPosition().Y && tmpCollisionPointY > m_collisionPointY)
						{
							entityHitAndClosestToPlayer = enemy;
							m_collisionPointY = tmpCollisionPointY;
						}
					}
				}
			}
		
			return entityHitAndClosestToPlayer;
		}

		private float FindCollisionPointY(float playerXPosition, IDynamicEntity2D entityHitAndClosestToPlayer)
		{
			IAnimation enemyAnim = entityHitAndClosestToPlayer.GetActiveAnimation();
			EnemyVis vis = (EnemyVis)enemyAnim.GetDefaultVis();
			return vis.GetCollisionPointY(playerXPosition);
		}

		private void EnemyHit(IDynamicEntity2D enemy)
		{

				if (!m_systemInfo.CollisionOff)
				{
				// Damage factor is 1 normally, the cached voltageLaserFactor global in voltage
				// mode, or 1.5 in a boss battle.
				float factor = 1f;

				if (m_attackStateManager.AttackState == AttackState.Voltage)
				{
					if (m_voltageLaserFactorProp == null)
						m_voltageLaserFactorProp = (FloatProperty)m_globalProperties.GetPropertyByName("voltageLaserFactor");
					
					factor = m_voltageLaserFactorProp.Value;

					if (m_hudRenderer.BossBattle) {
						factor = 1.5f;
					}
				}
					
				bool enemyDestroyed = false;

				Vector2 enemyPos = enemy.GetPosition ();
				bool damageEnemy = false;

				// Enemies flagged saveMargin are damaged only inside the global margin, e.g.
				// margin (0.1, 0.05) spares an enemy at X 0.95.
				BoolProperty enemySaveMarginProp = enemy.GetPropertyByName ("saveMargin") as BoolProperty;
				if (enemySaveMarginProp.Value) {
					Vector2 saveMargin = m_enemySaveMarginProp.Value;
					if (enemyPos.X > saveMargin.X && enemyPos.X < 1.0f - saveMargin.X && enemyPos.Y > saveMargin.Y) {
						damageEnemy = true;
					}
				} else {
					damageEnemy = true;
				}
				
				if (damageEnemy) {
					// Damage is 30 × factor × elapsed / 100, e.g. 30 × 1 × 16 / 100 = 4.8.
					enemyDestroyed = EnemyWrap.ReduceLifeEnergyAndCheckZero (enemy, m_laserPower * factor * (m_gameTime.GetFrameElapsedTime () / 100.0f));

					FloatProperty enemyLEProp = enemy.GetPropertyByName ("lifeEnergy") as FloatProperty;
					if(enemyLEProp.Value < 100000)
						m_levelState.HitEnemy = enemy;					
					}
				
				if (enemyDestroyed)
					m_enemyManager.EnemyDestroy (enemy);
				}
		}
		
		/// <summary>
		/// Hits when the player's X lies strictly inside the enemy's transformed box and the box's
		/// minimum Y is below the player box's maximum Y.
		/// </summary>
		private bool LaserHitCheck(float laserHitWidthHalf, float playerXPosition, IDynamicEntity2D enemy)
		{
			// Loaded on first call; EnemyHit reads it too, and only runs for an enemy that has
			// passed this check.
			if (m_enemySaveMarginProp == null)
				m_enemySaveMarginProp = (Vector2Property)m_globalProperties.GetPropertyByName("enemySaveMargin");

			Vector2 enemyPos = enemy.GetPosition();
			AABBox2D transformedEnemyBBox = enemy.GetActiveAnimation().GetTransformedBBox();

			if (playerXPosition > transformedEnemyBBox.MinVector.X && playerXPosition < transformedEnemyBBox.MaxVector.X
			    && enemy.GetActiveAnimation().GetTransformedBBox().MinVector.Y < m_player.PlayerDynob.GetActiveAnimation().GetTransformedBBox().MaxVector.Y)
			{
				return true;
			}

			return false;
		}
	}
}
