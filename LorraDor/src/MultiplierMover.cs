/*
 * Moves multiplier pickup items by rewriting the struct passed by ref, either sending an item
 * along its fixed direction from its start point or pulling it toward the player. Initialize must
 * run first so the two speed properties are loaded.
 */
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorraDor
{
    public class MultiplierMover
    {
        [Inject]
        public IGlobalProperties m_globalProperties { protected get; set; }
        [Inject]
        public IGameTime m_gameTime  { protected get; set; }
        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }
        [Inject]
        public Player m_player { private get; set; }

        private FloatProperty m_upSpeedProp;
        private FloatProperty m_chargeSpeedProp;

        public void Initialize()
        {
            m_upSpeedProp = (FloatProperty)m_globalProperties.GetPropertyByName("multiplierItemUpSpeed");
            m_chargeSpeedProp = (FloatProperty)m_globalProperties.GetPropertyByName("multiplierItemChargeSpeed");
        }

        public void SuckItem(ref MultiplierManager.MultiplierStruct multiplier)
        {
            float speed = m_chargeSpeedProp.Value;

			Vector2 toMove = m_player.GetPosition() - multiplier.Position;
			Vector2 toMoveAux = toMove;
			toMove.Normalize();
			toMove *= speed;

            // The step scales with frame time and is capped at the remaining distance, so the item
            // lands on the player instead of passing it.
            Vector2 frameMove = toMove * (m_gameTime.GetFrameElapsedTime() * 0.0001f);
			if (frameMove.LengthSquared() > toMoveAux.LengthSquared())
			{
				frameMove = toMoveAux;
			}
			multiplier.Position = multiplier.Position + frameMove;
						
			// Within 0.1 units of the player (0.01 squared), the item is marked dead.
			if ((multiplier.Position - m_player.GetPosition()).LengthSquared() < 0.01)
			{
				multiplier.Alive = false;
			}
        }

        public void MoveItemUp(ref MultiplierManager.MultiplierStruct multiplier)
        {
            // The position comes from total time since StartTime, not from an accumulated step.
            // For speed 2 after 3000 ms, time is 3 and distance is 6, scaled to 0.6 along
            // MoveDirection.
            float time = (m_gameTime.GetLevelTime() - multiplier.StartTime);
            time /= 1000.0f;
            float moveSpeed = m_upSpeedProp.Value;
            float distance = moveSpeed * time;
            float distance2 = distance;
            distance2 *= 0.1f;
            Vector2 position = multiplier.StartPosition + multiplier.MoveDirection * distance2;
            multiplier.Position = position;
        }
    }
}
