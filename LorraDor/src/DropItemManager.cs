/*
 * Creates, moves, collects and draws the pickups that drop during a run. DropItem and
 * DropChestItem take a pooled VoltageItem, set its type, position and start time, and add it to
 * m_dropItems. Update moves each item through DropItemMover, tests it against the player, applies
 * pickup effects through OnItemCollect and returns removed items to the pool. Every item name must
 * first be passed to RegisterItem, because collision and drawing look up that name's entity with
 * the dictionary indexer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public class DropItemManager
	{
		/// <summary>
		/// Used only as the list's starting capacity; the list can grow past it.
		/// </summary>
		private	const int							m_maxItems = 16;
		/// <summary>
		/// Blocks special items until more than this many drops have followed the last special one.
		/// </summary>
		private const int							m_minItemsSinceSpecialItem = 7;
		private List<VoltageItem>					m_dropItems;
		/// <summary>
		/// Pool of recycled items, filled with 256 in the constructor; GetFreeItem allocates a new
		/// item once it runs empty.
		/// </summary>
		private Queue<VoltageItem>					m_freeItems;
		private int									m_itemCountSinceSpecialItem;
		private bool								m_collide;
		private SyveRa.Random						m_random;
		/// <summary>
		/// One entity per item name, shared by every drop of that name; Draw moves it to each
		/// item's position before drawing it.
		/// </summary>
		private Dictionary<string, IDynamicEntity2D>	m_itemRepository;

		[Inject]
		public IEntityFactory						m_entityFactory			{ private get; set; }

		[Inject]
		public ISystemInfo							m_systemInfo			{ private get; set; }

		[Inject]
		public RunnerPlayer							m_player				{ private get; set; }

		[Inject]
		public PlayerBullets						m_playerBullets			{ private get; set; }

		[Inject]
		public IGameTime							m_gameTime				{ private get; set; }

		[Inject]
		public DropItemMover						m_itemMover				{ private get; set; }

		[Inject]
		public RunnerState							m_runnerState			{ private get; set; }

		[Inject]
		public RunnerModeManager					m_runnerModeManager		{ private get; set; }

		[Inject]
		public RunnerParameterProxy					m_parameter				{ private get; set; }

		[Inject]
		public BulletFactory						m_bulletFactory			{ private get; set; }

		[Inject]
		public ISoundManager						m_soundManager			{ private get; set; }

		[Inject]
		public StockItemManager						m_stockItemManager		{ private get; set; }

		[Inject]
		public DataProxy							m_dataProxy				{ protected get; set; }

		public DropItemManager()
		{
			m_dropItems = new List<VoltageItem>( m_maxItems );
			m_itemRepository = new Dictionary<string, IDynamicEntity2D>();

			m_freeItems = new Queue<VoltageItem>();
			for ( int i = 0; i < 0x100; i++ ) {
				m_freeItems.Enqueue( new VoltageItem ( "", Vector2.Zero, 0f ) );
			}
			m_random = new SyveRa.Random();
		}

		VoltageItem GetFreeItem()
		{
			if ( m_freeItems.Count > 0 ) {
				return m_freeItems.Dequeue();
			}
			return new VoltageItem ( "", Vector2.Zero, 0f );
		}

		public void DropBulletFactoryItem ( Vector2 position )
		{
			DropItem ( position, false );
		}

		public void DropItem ( Vector2 position )
		{
			DropItem ( position, true );
		}

		public void DropItem ( Vector2 position, bool throwUp )
		{
			// The counter is raised before the check, so with the limit at 7 the eighth drop after
			// a special is the first one that can be special again.
			m_itemCountSinceSpecialItem++;
			VoltageItem newItem = GetFreeItem();
			float sideDrift = ( m_random.NextFloat() - 0.5f ) * 0.17f;

			bool seldomSpecialItem = true;
			if ( m_itemCountSinceSpecialItem > m_minItemsSinceSpecialItem ) {
				seldomSpecialItem = false;
			}

			float random = m_random.NextFloat();
			float specialPositionBoost = 1f;
			if ( m_stockItemManager.ItemProbabilityBoost ) {
				specialPositionBoost = 2f;
			}

			// Beginner's luck replaces the stock boost instead of multiplying it: the factor
			// becomes 3, not 6.
			if ( m_dataProxy.GetRunnerTotalCoins() < m_parameter.Data.BeginnersLuckCoins ) {
				specialPositionBoost = 3f;
			}

			// A special item needs eligibility, no bullet-factory attack and no speed-up, plus a
			// roll under the scaled probability. A second roll then splits magnet, speed-up and
			// double shot into roughly equal thirds.
			if ( !seldomSpecialItem && !m_bulletFactory.Attack && !m_runnerModeManager.SpeedUp && random < m_parameter.Data.ItemSpecialProbability * specialPositionBoost ) {
				random = m_random.NextFloat();
				if ( random < 0.33f ) {
					newItem.Set ( "item_magnet", position, sideDrift, m_gameTime.GetLevelTime() );
				}
				else if ( random < 0.66f ) {
					newItem.Set ( "item_speed_up", position, sideDrift, m_gameTime.GetLevelTime() );
				}
				else {
					newItem.Set ( "item_double_shot", position, sideDrift, m_gameTime.GetLevelTime() );
				}
				m_itemCountSinceSpecialItem = 0;
			}
			else {
				// Each coin tier uses a fresh roll, and lv1 is the fallback. Example: with a boost
				// of 2 and a lv2 probability of 0.1, a roll under 0.2 gives lv2. Otherwise lv3 is
				// tried, but only when level is above 0, and lv4 only when level is above 1.
				int level = m_parameter.GetLevel();
				random = m_random.NextFloat();
				string itemName = "item_coin_lv1";
				if ( random < m_parameter.Data.ItemCoinLv2Probability * specialPositionBoost ) {
					itemName = "item_coin_lv2";
				}
				else {
					random = m_random.NextFloat();
					if ( random < m_parameter.Data.ItemCoinLv3Probability * specialPositionBoost && level > 0 ) {
						itemName = "item_coin_lv3";
					}
					else {
						random = m_random.NextFloat();
						if ( random < m_parameter.Data.ItemCoinLv4Probability * specialPositionBoost && level > 1 ) {
							itemName = "item_coin_lv4";
						}
					}
				}
				newItem.Set ( itemName, position, sideDrift, m_gameTime.GetLevelTime() );
				newItem.ThrowUp = throwUp;
			}

			m_dropItems.Add ( newItem );
		}

		public void DropChestItem ( Vector2 position, string itemName )
		{
			VoltageItem item = GetFreeItem();
			float sideDrift = ( m_random.NextFloat() - 0.5f ) * 0.6f;
			// The start time is moved back by up to 200 level-time units (0.2 s in DropItemMover's
			// scale). Chest items dropped together therefore sit at different points of their arc.
			// They also leave the special-item counter untouched.
			item.Set ( itemName, position, sideDrift, m_gameTime.GetLevelTime() + Extensions.Between ( m_random, -200f, 0f ) );
			m_dropItems.Add ( item );
		}

		public int NumOfItems()
		{
			return m_dropItems.Count;
		}

		public IDynamicEntity2D GetItemEntityByName ( string name )
		{
			return m_itemRepository[name];
		}

		public bool CollisionCheckItem ( VoltageItem item )
		{
			bool collide = false;

			float playerCollisionRadius = m_player.CollisionRadius;
			// Requires the item's name to be registered and its entity to carry a float
			// "collisionRadius" property.
			float itemCollisionRadius = ( m_itemRepository[item.Name].GetPropertyByName ( "collisionRadius" ) as FloatProperty ).Value;
			if ( ( item.Position - m_player.GetPosition() ).Length() < playerCollisionRadius + itemCollisionRadius ) {
				collide = true;
			}

			m_collide |= collide;

			return collide;
		}

		public void RegisterItem ( string itemName )
		{
			// Registering a name again replaces its earlier entity.
			m_itemRepository[itemName] = m_entityFactory.Create ( itemName ) as IDynamicEntity2D;
		}

		public void Clear()
		{
			m_dropItems.Clear();
			m_itemCountSinceSpecialItem = 0;
		}

		public void Draw()
		{
			foreach ( var item in m_dropItems ) {
				m_itemRepository[item.Name].PositionProp.Value = item.Position;
				m_itemRepository[item.Name].Draw();
			}
		}

		/// <summary>
		/// Special items apply their effect and return early. Any other name pays coins, and names
		/// not listed pay 1. With DoubleCoin on, lv4 pays 50 × 2 = 100.
		/// </summary>
		public void OnItemCollect ( string itemName )
		{
			switch ( itemName ) {
			case "item_magnet":
				m_runnerModeManager.MagnetItemOn();
				m_soundManager.PlayEffect ( "sounds/item_pickup" );
				return;
			case "item_double_shot":
				m_playerBullets.DoDoubleShot();
				m_soundManager.PlayEffect ( "sounds/item_pickup" );
				return;
			case "item_speed_up":
				m_runnerModeManager.SpeedUpOn();
				m_soundManager.PlayEffect ( "sounds/flight_rush" );
				return;
			default:
				int coin = 1;
				switch ( itemName ) {
				case "item_coin_lv1":
					coin = 1;
					break;
				case "item_coin_lv2":
					coin = 10;
					break;
				case "item_coin_lv3":
					coin = 25;
					break;
				case "item_coin_lv4":
					coin = 50;
					break;
				}

				if ( m_stockItemManager.DoubleCoin ) {
					coin *= 2;
				}

				m_runnerState.NumOfCoins += coin;
				m_soundManager.PlayEffect ( "sounds/item_coin" );
				return;
			}
		}

		public void Update()
		{
			m_collide = false;
			m_itemRepository.Values.ForEach( item => item.Update() );

			// The index advances only when an item stays, because RemoveAt shifts the next item
			// into slot i.
			for ( int i = 0; i < m_dropItems.Count; ) {
				VoltageItem item = m_dropItems[i];

				m_itemMover.MoveItem( item );

				// Items on screen (X between 0 and 1, Y at most 1) are tested for pickup. Items
				// outside that range are dropped and pooled without being collected.
				if ( item.Position.X >= 0f && item.Position.X <= 1f && item.Position.Y <= 1f ) {
					bool collide = CollisionCheckItem( item );
					if ( collide ) {
						m_collide = false;
						OnItemCollect ( item.Name );
						m_dropItems.RemoveAt( i );
						m_freeItems.Enqueue( item );
					}
					else {
						i++;
					}
				}
				else {
					m_dropItems.RemoveAt( i );
					m_freeItems.Enqueue( item );
				}
			}
		}

		public bool CheckItemPlayerCollide()
		{
			// With collision turned off in system info this always reports no collision.
			if ( !m_systemInfo.CollisionOff ) {
				return m_collide;
			}
			return false;
		}

		public void ForeachItem( Action<VoltageItem> action )
		{
			m_dropItems.ForEach( action );
		}

		public Dictionary<string, IDynamicEntity2D> GetItmeRepository()
		{
			// Returns the live dictionary, so callers' changes affect drawing and collision.
			return m_itemRepository;
		}
	}
}
