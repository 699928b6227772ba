/*
 * Collects every bullet position drawn in a frame into a fixed list of 500 entries and tests each
 * bullet against the player. Update clears the list and the collision flag, updates the shared
 * bullet entities, then runs UpdateBullets on each registered module. Each module calls
 * DrawBulletAndCheckVoltageLaserCollision per bullet, which appends the bullet and ORs any player
 * hit into one flag. Draw then reuses one entity per bullet name, moving and rotating it for every
 * entry. RegisterBullet must run for a name before any bullet of that name is drawn, since lookups
 * index the repository directly.
 */
namespace LorraDor {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using SyveRa;

	public class BulletManager {
		const int m_maxBullets = 500;

		public struct BulletStruct {
			public string Name;
			public Vector2 Position;
			public float Angle;
			public BulletStruct(string name, Vector2 position, float angle) {
				this.Name = name;
				this.Position = position;
				this.Angle = angle;
			}
		};

		[Inject]
		public NinjectKernelWrapper m_kernel {protected get; set; }
		[Inject]
		public IEntityFactory m_entityFactory { private get; set; }
		[Inject]
		public ISystemInfo m_systemInfo { private get; set; }
		[Inject]
		public IGraphicsDeviceWrapper m_graphicsWrapper { private get; set; }
		[Inject]
		public PlayerWrapper m_player { private get; set; }
		[Inject]
		public AttackStateManager m_attackStateManager { private get; set; }
		[Inject]
		public CollisionSpriteManager m_collisionSpriteManager { private get; set; }
		[Inject]
		public IRankManager m_rankManager { private get; set; }

		/// <summary>
		/// Slots past BulletCount hold entries from earlier frames.
		/// </summary>
		BulletStruct[] m_bullets;
		public BulletStruct[] Bullets {
			get {
				return m_bullets;
			}
		}
		int m_bulletCount;
		public int BulletCount {
			get {
				return m_bulletCount;
			}
		}

		public BulletManager() {
			this.m_bullets = new BulletStruct[m_maxBullets];
			this.m_modules = new List<IBulletModule>(512);
			this.m_bulletRepository = new Dictionary<string, IDynamicEntity2D>();
			this.m_bulletCount = 0;
			this.m_playerOBBox = new OBBox2D();
			this.m_bulletOBBox = new OBBox2D();
			this.m_playerAABBox = new AABBox2D();
			this.m_bulletAABBox = new AABBox2D();
		}

		List<IBulletModule> m_modules;
		public void AddModule(IBulletModule module) {
			if (!m_modules.Contains(module)) {
				// Rank bounds are inclusive; a module out of range is not kept and has its waves
				// cleared instead.
				if (m_rankManager.CurrentRank >= module.MinRank && m_rankManager.CurrentRank <= module.MaxRank) {
					m_modules.Add(module);
				} else {
					module.ClearBullets();
				}
			}
		}

		public bool DrawBulletAndCheckVoltageLaserCollision(string bulletName, Vector2 position, Vector2 previousPosition, float angle) {
			// Once 500 entries are stored, further bullets are neither drawn nor tested, and the
			// false result keeps them alive.
			if (m_bulletCount > m_maxBullets - 1) {
				return false;
			}

			// While the bullet cancel state is on, every bullet reports true before any drawing,
			// so its module removes it.
			if (m_attackStateManager.GetCancelBulletState()) {
				return true;
			}
			if (m_collisionSpriteManager.CheckCollision(position, "bulletCollide")) {
				return true;
			}

			bool collide = false;
			float playerCollisionRadius = m_player.CollisionRadius;
			Vector2 playerPos = m_player.GetPosition();
			Vector2 playerPrevPos = m_player.GetPreviousPosition();

			float bulletCollisionRadius = ((FloatProperty)(m_bulletRepository[bulletName].GetPropertyByName("collisionRadius"))).Value;

			// Broad phase: each box covers both the current and the previous position, grown by
			// the radius. A player at (0.5, 0.5) coming from (0.5, 0.48) with radius 0.01 spans
			// (0.49, 0.47) to (0.51, 0.51).
			m_playerAABBox.SetMinMax(new Vector2(Math.Min(playerPos.X, playerPrevPos.X) - playerCollisionRadius, Math.Min(playerPos.Y, playerPrevPos.Y) - playerCollisionRadius),
                                     new Vector2(Math.Max(playerPos.X, playerPrevPos.X) + playerCollisionRadius, Math.Max(playerPos.Y, playerPrevPos.Y) + playerCollisionRadius));
			m_bulletAABBox.SetMinMax(new Vector2(Math.Min(position.X, previousPosition.X) - bulletCollisionRadius, Math.Min(position.Y, previousPosition.Y) - bulletCollisionRadius),
                                     new Vector2(Math.Max(position.X, previousPosition.X) + bulletCollisionRadius, Math.Max(position.Y, previousPosition.Y) + bulletCollisionRadius));

			if (Collision.IntersectAABBox(m_playerAABBox, m_bulletAABBox)) {
				SetOBBoxFromPosition(m_playerOBBox, playerPos, playerPrevPos, playerCollisionRadius);
				SetOBBoxFromPosition(m_bulletOBBox, position, previousPosition, bulletCollisionRadius);

				collide = Collision.IntersectOBBox(m_playerOBBox, m_bulletOBBox);

				// A plain circle test on the current positions also counts as a hit, but only
				// inside the broad-phase check.
				if ((position - m_player.GetPosition()).Length() < playerCollisionRadius + bulletCollisionRadius) {
					collide = true;
				}
			}

			// Other bullets are just displayed regardless of collision
			m_bullets[m_bulletCount++] = new BulletStruct(bulletName, position, angle);
			m_collide |= collide;

            // Player hits are kept in m_collide for CheckBulletPlayerCollide, so the bullet itself
            // stays alive.
            return false;
		}

		/// <summary>
		/// Builds a box 2 × radius wide along the segment between the two points, with no extension
		/// past its ends. Points (0,0) and (1,0) with radius 0.1 give corners (0,0.1), (1,0.1),
		/// (1,-0.1) and (0,-0.1).
		/// </summary>
		private void SetOBBoxFromPosition(OBBox2D bbox, Vector2 position, Vector2 previousPosition, float radius) {
            Vector2 p1, p2;
            if (position.X < previousPosition.X)
            {
                p1 = position;
                p2 = previousPosition;
            }
            else
            {
                p1 = previousPosition;
                p2 = position;
            }
			Vector2 dir = p2 - p1;
			Vector2 n = dir;
			n.Normalize();
			Vector2 dirNrm = Vector2.Transform(n, Matrix.CreateRotationZ((float)(Math.PI / 2f)));
            bbox.Set(p1 + dirNrm * radius, p2 + dirNrm * radius, p2 - dirNrm * radius, p1 - dirNrm * radius);
		}
		
		bool m_collide;
		OBBox2D m_playerOBBox;
		OBBox2D m_bulletOBBox;

		AABBox2D m_playerAABBox;
		AABBox2D m_bulletAABBox;

		Dictionary<string, IDynamicEntity2D> m_bulletRepository;

		/// <summary>
		/// One entity per bullet name is created and shared by all bullets of that name;
		/// registering a name again replaces it.
		/// </summary>
		public void RegisterBullet(string bulletName) {
            m_bulletRepository[bulletName] = (IDynamicEntity2D)m_entityFactory.Create(bulletName);
		}

		public IDynamicEntity Create(string bulletName) {
			return null;
		}

		public void CreateBullet(string bulletName, Vector2 position, Vector2 direction, float bulletSpeed) {

		}

		/// <summary>
		/// Drops every module without asking it to clear its waves.
		/// </summary>
		public void Clear() {
			m_modules.Clear();
			m_bulletCount = 0;
		}

		/// <summary>
		/// Modules stay registered and can keep firing later waves.
		/// </summary>
		public void ClearBullets() {
			m_modules.ForEach(module => module.ClearBullets());
		}

		public void Draw() {
			for (int i = 0; i < m_bulletCount; ++i) {
                ((ITransform2D)m_bulletRepository[m_bullets[i].Name]).PositionProp.Value = m_bullets[i].Position;
				((ITransform2D)m_bulletRepository[m_bullets[i].Name]).RotationProp.Value = m_bullets[i].Angle;
				((IDynamicEntity)(m_bulletRepository[m_bullets[i].Name])).Draw();
			}
		}

		/// <summary>
		/// Must run before Draw and CheckBulletPlayerCollide each frame, since it rebuilds the list
		/// and the flag that both read.
		/// </summary>
		public void Update() {
			this.m_bulletCount = 0;
			m_collide = false;
                foreach (var item in m_bulletRepository) {
                    item.Value.Update();
                }
				int count = m_modules.Count;
				// The count is read once, so a module added during this loop waits until the next
				// frame.
				for (int i = 0; i < count; ++i) {
					m_modules[i].UpdateBullets();
				}

				m_modules.RemoveAll(module => module.HasFinished());
		}
		
		public bool CheckBulletPlayerCollide() {
			// Reflects only the bullets processed in the last Update.
			return !m_systemInfo.CollisionOff && m_collide;
		}

		public void ForeachBullet(Action<BulletStruct> action) {
			for (int i = 0; i < this.m_bulletCount; ++i) {
				action(this.m_bullets[i]);
			}
		}

		public Dictionary<string, IDynamicEntity2D> GetBulletRepository() {
			return this.m_bulletRepository;
		}
	}
}
