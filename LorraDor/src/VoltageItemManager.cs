/*
 * Keeps the voltage items dropped by defeated enemies: it spawns them from an enemy's item counts,
 * moves them each frame through VoltageItemMover, adds those that touch the player to Scoring and
 * drops those that leave the play area. Item objects are recycled through a free queue. A
 * repository holds one entity per item name, and all items of that name share it for drawing,
 * animation and property lookups. RegisterItem must have run for every item name before items of
 * that name are updated or drawn.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SyveRa;

using LorraDor;

namespace LorraDor
{
    public class VoltageItemManager
    {
        /// <summary>
        /// Capacity of the active list; the free queue is prefilled with half of it, 256 items.
        /// </summary>
        const int m_maxItems = 256 * 2;
        List<VoltageItem> m_voltageItems;
        Queue<VoltageItem> m_freeItems;
        /// <summary>
        /// Set when any item touched the player since the last Update reset it.
        /// </summary>
        bool m_collide;
        Dictionary<string, IDynamicEntity2D> m_itemRepository;

        [Inject]
        public NinjectKernelWrapper m_kernel { protected get; set; }

        [Inject]
        public IEntityFactory m_entityFactory { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }
        
        [Inject]
        public IGraphicsDeviceWrapper m_graphicsWrapper { private get; set; }

        [Inject]
        public Player m_player { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public VoltageItemMover m_itemMover { private get; set; }

        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }

        [Inject]
        public Scoring m_scoring { private get; set; }

        public VoltageItemManager()
        {
            m_voltageItems = new List<VoltageItem>(m_maxItems);
            m_itemRepository = new Dictionary<string, IDynamicEntity2D>();
            m_freeItems = new Queue<VoltageItem>();

            for (int i = 0; i < m_maxItems / 2; i++) {
                m_freeItems.Enqueue(
                    new VoltageItem("", Vector2.Zero, 0f));
            }
        }

        /// <summary>
        /// When the queue is empty a new item is allocated, so the pool grows instead of failing;
        /// Update queues removed items back.
        /// </summary>
        VoltageItem GetFreeItem()
        {
            if (m_freeItems.Count > 0) {
                return m_freeItems.Dequeue();
            }

            return new VoltageItem("", Vector2.Zero, 0f);
        }

        /// <summary>
        /// Each of the three enemy properties is a count of items of one size.
        /// </summary>
        public void DropVoltage(IDynamicEntity2D entity, Vector2 position)
        {
            string itemName;
            int voltageSmall = ((IntProperty) entity.GetPropertyByName("voltageItemSmall")).Value;
            itemName = "item_voltage_small";
            CreateItems(itemName, entity, position, voltageSmall);

            int voltageMedium = ((IntProperty) entity.GetPropertyByName("voltageItemMedium")).Value;
            itemName = "item_voltage_medium";
            CreateItems(itemName, entity, position, voltageMedium);

            int voltageLarge = ((IntProperty) entity.GetPropertyByName("voltageItemLarge")).Value;
            itemName = "item_voltage_large";
            CreateItems(itemName, entity, position, voltageLarge);
        }

        void CreateItems(string itemName, IDynamicEntity2D entity, Vector2 position, int count)
        {
            // A single item spawns at the given position; several are scattered over the enemy
            // through EnemyWrap.GetRandomPoint, and a count of zero spawns nothing.
            if (count == 1) {
                var voltageItem = GetFreeItem();
                
                voltageItem.Set(itemName, position, m_gameTime.GetLevelTime());
                m_voltageItems.Add(voltageItem);
            } else {
                for (int i = 0; i < count; ++i) {
                    var voltageItem = GetFreeItem();
                    
                    position = EnemyWrap.GetRandomPoint(entity);

                    voltageItem.Set(itemName, position, m_gameTime.GetLevelTime());
                    m_voltageItems.Add(voltageItem);
                }
            }
        }

        public int NumOfItems()
        {
            return m_voltageItems.Count;
        }

        public IDynamicEntity2D GetItemEntityByName(string name)
        {
            return m_itemRepository[name];
        }

        public bool CollisionCheckItem(VoltageItem item)
        {
            bool ret = false;

            float playerRadius = m_player.CollisionRadius;
            // The hit test is circle overlap: with player radius 0.02 and item radius 0.01, a
            // distance of 0.025 is a hit and 0.035 is not.
            float itemRadius = ((FloatProperty) m_itemRepository[item.Name].GetPropertyByName("collisionRadius")).Value;

            if ((item.Position - m_player.GetPosition()).Length() < playerRadius + itemRadius) {
                ret = true;
            }
            // OR-ed in so that one hit keeps the flag true until the next Update clears it.
            m_collide |= ret;
            return ret;
        }

        public void RegisterItem(string itemName)
        {
            m_itemRepository[itemName] = (IDynamicEntity2D) m_entityFactory.Create(itemName);
        }

        public void Clear()
        {
            m_voltageItems.Clear();
        }

        public void Draw()
        {
            foreach (var voltageItem in m_voltageItems) {
                m_itemRepository[voltageItem.Name].PositionProp.Value = voltageItem.Position;
                m_itemRepository[voltageItem.Name].Draw();
            }
        }

        public void Update()
        {
            m_collide = false;
            // Each repository entity updates once per frame, however many items share it.
            foreach (var itemEntity in m_itemRepository) {
                itemEntity.Value.Update();
            }
            // The index only advances when an item stays, since RemoveAt shifts the next item into
            // slot i.
            for (int i = 0; i < m_voltageItems.Count;) {
                var item = m_voltageItems[i];

                m_itemMover.MoveItem(item);

                // Items stay while X is within 0 to 1 and Y is at most 1; Y has no lower check.
                if (item.Position.X >= 0.0f && 
                    item.Position.X <= 1.0f && 
                    item.Position.Y <= 1.0f) {
                    if (CollisionCheckItem(item)) {

                        int val = ((m_itemRepository[item.Name].GetPropertyByName("voltage")) as IntProperty).Value;
                        m_scoring.CollectVoltage(val);

                        m_voltageItems.RemoveAt(i);
                        m_freeItems.Enqueue(item);
                    } else {
                        ++i;
                    }
                } else {
                    m_voltageItems.RemoveAt(i);
                    m_freeItems.Enqueue(item);
                }
            }
        }

        public bool CheckItemPlayerCollide()
        {
            // True only when collisions are enabled and an item touched the player during the last
            // Update.
            return !m_systemInfo.CollisionOff && m_collide;
        }

        public void ForeachItem(System.Action<VoltageItem> action)
        {
            m_voltageItems.ForEach(action);
        }

        public Dictionary<string, IDynamicEntity2D> GetItmeRepository()
        {
            return m_itemRepository;
        }
    }
}
