/*
 * Computes a dropped item's position each frame from the time since its StartTime. Once the item
 * has been in flight for 0.2 s and is near the player, it homes in on the player. Otherwise it
 * follows an arc computed from global tuning properties. Initialize must run first, because it
 * fetches those properties.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public class DropItemMover
	{
		private FloatProperty	m_maxSpeedProp;
		private FloatProperty	m_accelerationProp;
		private FloatProperty	m_upSpeedProp;
		private FloatProperty	m_chargeSpeedProp;
		private FloatProperty	m_itemSuckRadiusProp;

		[Inject]
		public IGlobalProperties	m_globalProperties		{ protected get; set; }

		[Inject]
		public IGameTime			m_gameTime				{ protected get; set; }

		[Inject]
		public RunnerPlayer			m_player				{ private get; set; }

		[Inject]
		public RunnerParameterProxy	m_parameter				{ private get; set; }

		/// <summary>
		/// Extra radius added to the suck radius. Initialize resets it to 0.
		/// </summary>
		public float				SuckRadiusIncrease		{ get; set; }

		public void Initialize()
		{
			m_accelerationProp = m_globalProperties.GetPropertyByName ( "droppedItemAcceleration" ) as FloatProperty;
			m_upSpeedProp = m_globalProperties.GetPropertyByName ( "droppedItemUpSpeed" ) as FloatProperty;
			m_maxSpeedProp = m_globalProperties.GetPropertyByName ( "droppedItemMaxSpeed" ) as FloatProperty;
			m_chargeSpeedProp = m_globalProperties.GetPropertyByName ( "droppedItemChargeSpeed" ) as FloatProperty;
			m_itemSuckRadiusProp = m_globalProperties.GetPropertyByName ( "droppedItemSuckRadius" ) as FloatProperty;
			SuckRadiusIncrease = 0f;
		}

		public void MoveItem( VoltageItem item )
		{
			float levelTime = m_gameTime.GetLevelTime();
			float deltaTime = levelTime - item.StartTime;
			// Level time is divided by 1000, so deltaTime and the tuning speeds work in seconds
			// when level time is in milliseconds.
			deltaTime /= 1000f;
			float x = item.SideDrift * deltaTime;
			float playerDist = ( item.Position - m_player.GetPosition() ).Length();

			float magnetRad = 0f;
			if ( m_player.GetShipType() == RunnerPlayer.ShipType.Magnet ) {
				magnetRad = m_parameter.Data.ItemMagnetRadiusIncrease;
			}

			// Sucked stays set, so a captured item keeps homing even if the player moves out of
			// range. The range is the base radius plus SuckRadiusIncrease plus the magnet ship's
			// bonus.
			if ( deltaTime > 0.2f && ( item.Sucked || playerDist < m_itemSuckRadiusProp.Value + SuckRadiusIncrease + magnetRad ) ) {
				item.Sucked = true;
				float chargeSpeed = m_chargeSpeedProp.Value + 10f;
				Vector2 toPlayer = m_player.GetPosition() - item.Position;
				Vector2 realToPlayer = toPlayer;
				toPlayer.Normalize();
				toPlayer *= chargeSpeed;
				// The frame step is capped at the remaining distance so the item lands on the
				// player instead of overshooting.
				Vector2 displacementCharged = toPlayer * ( m_gameTime.GetFrameElapsedTime() * 0.0001f );
				if ( displacementCharged.LengthSquared() > realToPlayer.LengthSquared() ) {
					displacementCharged = realToPlayer;
				}
				item.Position += displacementCharged;
			}
			else {
				// Upward travel at constant speed minus a fall that accelerates until it reaches
				// max speed and then grows linearly. Example: acceleration 2 and max speed 4 give
				// timeT = 2, so at t = 3 the fall is 0.5·2·4 + 4·1 = 8.
				float maxUpDistance = m_upSpeedProp.Value * deltaTime;
				float timeT = m_maxSpeedProp.Value / m_accelerationProp.Value;
				float decelerationDist = 0f;
				if ( timeT > deltaTime ) {
					decelerationDist = 0.5f * m_accelerationProp.Value * ( deltaTime * deltaTime );
				}
				else if ( timeT <= deltaTime ) {
					decelerationDist = 0.5f * m_accelerationProp.Value * ( timeT * timeT );
					float remainTime = deltaTime - timeT;
					decelerationDist += m_maxSpeedProp.Value * remainTime;
				}
				float y = maxUpDistance - decelerationDist;
				// Items not thrown up lose their upward part, so y becomes just the negative fall
				// distance.
				if ( !item.ThrowUp ) {
					y -= maxUpDistance;
				}
				y *= 0.1f;
				// y is subtracted, so falling raises the Y value, toward the Y > 1 limit where
				// DropItemManager removes items.
				item.Position = new Vector2 ( item.StartPosition.X + x, item.StartPosition.Y - y );
			}
		}
	}
}
