/*
 * Computes where each dropped voltage item is this frame. An item first follows a fixed arc from
 * its start position, rising at a constant speed while falling with acceleration up to a maximum
 * speed. Once it comes within the suck radius of the player, it homes in on the player for the
 * rest of its life. Initialize must run before MoveItem, because it looks up the global property
 * objects that the motion reads.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
    public class VoltageItemMover 
    {
        FloatProperty            m_maxSpeedProp,m_accelerationProp,m_upSpeedProp,m_chargeSpeedProp;
        FloatProperty            m_voltageSuckRadiusProp;
        
        [Inject]
        public IGlobalProperties m_globalProperties { protected get; set; }

        [Inject]
        public IGameTime         m_gameTime { protected get; set; }

        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }

        [Inject]
        public Player m_player { private get; set; }

        public void Initialize() 
        {
            m_accelerationProp          = (FloatProperty) m_globalProperties.GetPropertyByName("droppedItemAcceleration");
            m_upSpeedProp               = (FloatProperty) m_globalProperties.GetPropertyByName("droppedItemUpSpeed");
            m_maxSpeedProp              = (FloatProperty) m_globalProperties.GetPropertyByName("droppedItemMaxSpeed");            
            m_chargeSpeedProp           = (FloatProperty) m_globalProperties.GetPropertyByName("droppedItemChargeSpeed");

            m_voltageSuckRadiusProp     = (FloatProperty) m_globalProperties.GetPropertyByName("voltageSuckRadius");
        }



        public void MoveItem(VoltageItem item)
        {
            float elapsed = m_gameTime.GetLevelTime() - item.StartTime;

            elapsed /= 1000.0f;

            float dist = (item.Position - m_player.GetPosition()).Length();

            // Sucked stays set, so the item keeps homing even if the player moves away.
            if (item.Sucked || dist < m_voltageSuckRadiusProp.Value) {
                item.Sucked = true;

                float speed = m_chargeSpeedProp.Value;
                Vector2 v = m_player.GetPosition() - item.Position;
                Vector2 originalV = v;
                if (v != Vector2.Zero) v.Normalize();
                v *= speed;
                
                // The step is clamped to the remaining gap, so the item lands on the player
                // instead of overshooting.
                var moveV = v * (m_gameTime.GetFrameElapsedTime() * 0.0001f);

                if (moveV.LengthSquared() > originalV.LengthSquared() ) {
                    moveV = originalV;
                }

                item.Position += moveV;

                return ;
            }

            float upSpeed = m_upSpeedProp.Value;
            float upDistance = upSpeed * elapsed;

            // Example: acceleration 2 and max speed 4 give accelTime 2; at elapsed 3 the fall is 4
            // + 4 = 8 and the rise with up speed 1 is 3, so distance is -0.5 after scaling and Y
            // grows by 0.5.
            float accelTime = m_maxSpeedProp.Value / m_accelerationProp.Value;

            float totalDown = 0.0f;
            if (accelTime > elapsed) {
                totalDown = 0.5f * m_accelerationProp.Value * (elapsed * elapsed);
            } else if (accelTime <= elapsed) {
                totalDown = 0.5f * m_accelerationProp.Value * (accelTime * accelTime);
                float tmp = elapsed - accelTime;
                totalDown += m_maxSpeedProp.Value * tmp;
            }

            float distance = upDistance - totalDown;

            distance *= 0.1f;

            // The position is rebuilt from the start point each frame, so X never changes.
            item.Position = new Vector2(item.StartPosition.X, item.StartPosition.Y - distance);
        }
    }
}
