/*
 * Tracks pickup entities, each paired with a callback. Each Update fires the callback for any live
 * pickup that overlaps the player and marks that pickup dead so it fires only once. Draw renders
 * only the pickups that are not yet dead.
 */
using System;
using System.Collections.Generic;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class ExtraItemManager
    {
        [Inject]
        public Player m_player { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }


        /// <summary>
        /// Keyed by entity, so RegisterItem throws if the same entity is added twice.
        /// </summary>
        Dictionary<IDynamicEntity2D, Action> m_items;

        public ExtraItemManager()
        {
            m_items = new Dictionary<IDynamicEntity2D, Action>(8);
        }

        public void RegisterItem(IDynamicEntity2D entity, Action action)
        {
            m_items.Add(entity, action);
        }

        public void DeleteItem(IDynamicEntity2D entity)
        {
            if (m_items.ContainsKey(entity))
            {
                m_items.Remove(entity);
            }
        }

        public void Update()
        {
            Single playerSize = m_player.CollisionRadius;
            Vector2 playerPos = m_player.GetPosition();

            Single eSize;

            foreach (KeyValuePair<IDynamicEntity2D, Action> pair in m_items)
            {
                if (!pair.Key.Dead)
                {
                    eSize = ((FloatProperty)pair.Key.GetPropertyByName("collisionRadius")).Value;

                    // Circle overlap test: the centres must be closer than the sum of both radii.
                    // For example, radii 10 and 6 collide below a distance of 16.
                    if ((pair.Key.GetPosition() - playerPos).Length() < playerSize + eSize)
                    {
                        // The pickup is marked dead before its callback runs. The callback runs
                        // inside the enumeration, so it must not register or delete items.
                        pair.Key.Dead = true;
                        pair.Value();
                    }
                }
            }
        }

        public void Draw()
        {
            foreach (KeyValuePair<IDynamicEntity2D, Action> pair in m_items)
            {
                if (!pair.Key.Dead)
                {
                    pair.Key.Draw();
                }
            }
        }
    }
}
