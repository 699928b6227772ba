/*
 * Holds the runner's ship entity and decides, once per Update, whether it survives the frame.
 * Initialize builds the entity and textures, resets the state through Clear and picks the ship
 * animation from the selected ship. Update merges collisions from the enemy rows, the mega bullet
 * drop and the bullet manager. A collision then goes through the temporary immortality, a life
 * shield, a deferred death with a delay, or a wait for the post-death item selection before Die
 * marks the player dead. Draw renders the optional shield, the entity and the hitbox sprite.
 * UpdateCollisionRadius resizes the hitbox each frame from the parameter data and the hitbox
 * upgrade level.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
    public class RunnerPlayer : IPlayer
    {
        #region Injected Members

        [Inject]
        public IEntityFactory m_entityFactory {private get; set;}

        [Inject]
        public IGameTime m_gameTime {private get; set;}

        [Inject]
        public ISoundManager m_soundManager {private get; set;}

        [Inject]
        public IEffectManager m_effectManager {private get; set;}

        [Inject]
        public PlayerBullets m_playerBullets {private get; set;}

        [Inject]
        public EnemyRowManager m_enemyRowManager {private get; set;}

        [Inject]
        public MegaBulletDrop m_megaBulletDrop {private get; set;}

        [Inject]
        public BulletManager m_bulletManager {private get; set;}

        [Inject]
        public RunnerModeManager m_runnerModeManager {private get; set;}

        [Inject]
        public IContentLoader m_contentLoader {private get; set;}

        [Inject]
        public RunnerParameterProxy m_parameter {private get; set;}

        [Inject]
        public DataProxy m_dataProxy {private get; set;}

        [Inject]
        public ISceneManager m_sceneManager {private get; set;}

        [Inject]
        public StockItemManager m_stockItemManager {private get; set;}

        #endregion

        private const int m_hitboxLevels = 15;
        private IDynamicEntity2D m_player;
        private float m_collisionRadius;
        private ShipType m_shipType;
        private Vector2 m_previousPosition;
        private bool m_dead;
        private BelbedorTexture2D m_hitboxTexture;
        /// <summary>
        /// Length of the immortality that follows a used life shield, counted in level time from
        /// m_immortalTime.
        /// </summary>
        private float m_immortalDuration = 2000;
        private bool m_immortal;
        private float m_immortalTime;
        /// <summary>
        /// Set when a collision happens while StockItemManager.DeferredDeath is on; from then on
        /// Update only blinks and pauses the bullets until Die runs.
        /// </summary>
        private bool m_deferredDeath;
        /// <summary>
        /// Set while the post-death item selection is on screen; Update does nothing else until
        /// ShowEndItems turns false.
        /// </summary>
        private bool m_waitPostDieItemSelection;
        private float m_deferredDeathTime;
        private BelbedorTexture2D m_shieldTexture;
        /// <summary>
        /// Width passed to the scene manager when the shield sprite is drawn.
        /// </summary>
        private float m_shieldWith = 0.4f;

        public IDynamicEntity2D PlayerDynob
        {
            get
            {
                return m_player;
            }
            set
            {
                m_player = value;
            }
        }

        public float CollisionRadius
        {
            get
            {
                return m_collisionRadius;
            }
            set
            {
                m_collisionRadius = value;
            }
        }

        public bool Dead
        {
            get
            {
                return m_dead;
            }
            set
            {
                m_dead = value;
            }
        }

        /// <summary>
        /// When true, Update discards every collision for the frame, just as it does while
        /// RunnerModeManager.SpeedUp is on.
        /// </summary>
        public bool CollisionOff { get; set; }

        public RunnerPlayer()
        {
            this.CollisionOff = false;
        }

        public void Initialize()
        {
            // The collision radius read here from the entity's "collisionRadius" property is
            // recalculated by UpdateCollisionRadius on every Update that gets past the death
            // checks.
            this.m_player = (IDynamicEntity2D)this.m_entityFactory.Create("player");
            this.m_collisionRadius = ((FloatProperty)this.m_player.GetPropertyByName("collisionRadius")).Value;
            this.m_hitboxTexture = this.m_contentLoader.LoadBelbedorTexture2D("level_r/hitbox", "level");

            this.m_shieldTexture = this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_1", "level");
            // The shield texture becomes an animation: voltage_1 is the first frame and the seven
            // textures added below follow it, for eight frames in all.
            this.m_shieldTexture.SetAnimated(this.m_gameTime, 15);
            this.m_shieldTexture.AddAnimationTexture(this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_2", "level"));
            this.m_shieldTexture.AddAnimationTexture(this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_3", "level"));
            this.m_shieldTexture.AddAnimationTexture(this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_4", "level"));
            this.m_shieldTexture.AddAnimationTexture(this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_5", "level"));
            this.m_shieldTexture.AddAnimationTexture(this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_6", "level"));
            this.m_shieldTexture.AddAnimationTexture(this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_7", "level"));
            this.m_shieldTexture.AddAnimationTexture(this.m_contentLoader.LoadBelbedorTexture2D("player/voltage_8", "level"));

            //Start Animation
            this.m_player.OnStart();
            this.m_playerBullets.Initialize();
            // Clear reads m_player.PositionProp, so it has to come after the entity is created
            // above. Calling Clear before Initialize would dereference a null entity.
            this.Clear();
            this.UpdateShipType();
        }

        public ShipType GetShipType()
        {
            return this.m_shipType;
        }

        /// <summary>
        /// Casts the integer selected ship from DataProxy to ShipType and picks the matching
        /// animation. A value outside the three members keeps whatever animation was already set.
        /// </summary>
        public void UpdateShipType()
        {
            this.m_shipType =(ShipType) this.m_dataProxy.GetSelectedShip();
            switch(this.m_shipType)
            {
            case ShipType.Standard:
                this.m_player.GetAnimationHandler().SetAnimation("default");
                break;
            case ShipType.Magnet:
                this.m_player.GetAnimationHandler().SetAnimation("magnet");
                break;
            case ShipType.Shield:
                this.m_player.GetAnimationHandler().SetAnimation("shield");
                break;
            }
        }

        public void Draw()
        {
            // The shield sprite is drawn first, before the ship, and only while immortality from a
            // life shield is active.
            if(this.m_immortal)
            {
                this.m_sceneManager.DrawGameSpriteByWidthCentered(this.m_shieldTexture, this.m_player.GetPosition(), this.m_shieldWith, 0.4f, Color.White);
            }
            this.m_player.Draw();
            this.DrawCollisionBox(this.m_player.GetPosition());

        }

        /// <summary>
        /// The sprite width is the diameter, twice the radius; a radius of 0.0375 draws a sprite
        /// 0.075 wide.
        /// </summary>
        public void DrawCollisionBox(Vector2 position)
        {
            this.m_sceneManager.DrawGameSpriteByWidthCentered(this.m_hitboxTexture, position, this.m_collisionRadius * 2, 0.6f, Color.White);
        }

        /// <summary>
        /// Resets the bullets, the death and immortality flags, the deferred death timers and the
        /// bullet pause, and moves the ship to X = 0.5 while keeping its Y. Its position history
        /// and ship type are not changed.
        /// </summary>
        public void Clear()
        {
            m_playerBullets.Clear();
            m_dead = false;
            Vector2 pos = m_player.PositionProp.Value;
            pos.X = 0.5f;
            m_player.PositionProp.Value=pos;
            m_immortal = false;
            m_immortalTime = 0;
            m_deferredDeath = false;
            m_waitPostDieItemSelection = false;
            m_deferredDeathTime = 0;
            m_playerBullets.Pause = false;
        }

        public Vector2 GetPreviousPosition()
        {
            return m_previousPosition;
        }

        public void Update()
        {
            // A dead player stays frozen until Clear resets m_dead.
            if(m_dead)
            {
                return;
            }
            // Once the selection screen closes, the choice is read from
            // StockItemManager.DeferredDeath: either the deferred death starts now or the player
            // dies at once.
            if(m_waitPostDieItemSelection)
            {    if(m_stockItemManager.ShowEndItems)
                    return;
                m_waitPostDieItemSelection = false;
                m_deferredDeath = m_stockItemManager.DeferredDeath;
                if(m_deferredDeath)
                {
                    m_deferredDeathTime = m_gameTime.GetLevelTime();
                }
                else
                {
                    Die();
                    return;
                }
            }
            if(m_deferredDeath)
            {
                // After 3000 units of level time the bullets are unpaused and the player dies.
                if(m_gameTime.GetLevelTime() - m_deferredDeathTime > 3000)
                {
                    m_playerBullets.Pause = false;
                    m_deferredDeath = false;
                    Die();
                    return;
                }
                else if((int)m_gameTime.GetTotalGameTime()/300%2==0)
                {
                    m_playerBullets.Pause = true;
                    m_effectManager.CreateEffect("effect_enemy_destroy_medium", m_player, 1500);    
                }
                // The bullets stay paused for the whole delay, but their Update still runs.
                m_playerBullets.Pause = true;
                m_playerBullets.Update();
                return;
            }

            this.UpdateCollisionRadius();
            this.m_playerBullets.Update();

            bool collision = this.m_enemyRowManager.CheckPlayerCollide(this.m_player.GetPosition());
            // The |= operator does not short-circuit, so all three collision checks run every
            // frame even after one has found a hit. All of them test the position from before this
            // frame's m_player.Update.
            collision |= this.m_megaBulletDrop.CheckPlayerCollide(this.m_player.GetPosition());
            collision |= this.m_bulletManager.CheckBulletPlayerCollide();

            if(this.CollisionOff)
            {
                collision = false;
            }

            if(this.m_runnerModeManager.SpeedUp)
            {
                collision = false;
            }

            // Immortality ends once more than m_immortalDuration has passed since the shield was
            // used.
            if(this.m_immortal && this.m_gameTime.GetLevelTime() - this.m_immortalTime > this.m_immortalDuration)
            {
                this.m_immortal = false;
            }

            if(!this.m_immortal)
            {
                // A collision with no immortality active uses up one life shield. It also starts
                // immortality, so the collision handling below is skipped for this frame.
                if(collision && m_stockItemManager.LifeShield > 0)
                {
                    m_stockItemManager.DisplayItemInfo("Life Shield activated");
                    m_stockItemManager.LifeShield -= 1;
                    this.m_soundManager.PlayEffect("sounds/shield_activated");
                    m_immortal = true;
                    m_immortalTime = m_gameTime.GetLevelTime();
                    
                }
            }

            if(!m_immortal)
            {
                // The order of checks decides the outcome: a deferred death is tried first, then
                // the post-death item selection, and Die runs only if neither applies.
                if(collision)
                {
                    if(m_stockItemManager.DeferredDeath)
                    {   
                        m_deferredDeathTime = m_gameTime.GetLevelTime();
                        m_deferredDeath = true;
                        return;
                    }
                    if(m_stockItemManager.DisplayPostDieItemSelection())
                    {
                        m_waitPostDieItemSelection = true;
                        return;
                    }
                    Die();
                    return;
                }
            }

            // The position is saved just before the entity moves, so GetPreviousPosition gives the
            // last frame's position. On frames that return early the saved position is not
            // updated.
            this.m_previousPosition = this.m_player.GetPosition();
            this.m_player.Update();
        }

        /// <summary>
        /// Shrinks linearly from PlayerMaxHitbox at hitbox level 0 to PlayerMinHitbox at level 14,
        /// then halves the result to give a radius. With 0.075 and 0.02, level 0 gives 0.0375 and
        /// level 14 gives 0.01.
        /// </summary>
        public void UpdateCollisionRadius()
        {
            this.m_collisionRadius = this.m_parameter.Data.PlayerMaxHitbox;
            this.m_collisionRadius -= (this.m_parameter.Data.PlayerMaxHitbox - this.m_parameter.Data.PlayerMinHitbox) * (this.m_dataProxy.GetRunnerHitboxLevel() / 14f);
            this.m_collisionRadius *= 0.5f;
        }

        /// <summary>
        /// Plays the destruction sound, the explosion effect and the camera shake, then sets m_dead
        /// so that Update does nothing more.
        /// </summary>
        public void Die()
        {
            this.m_soundManager.PlayEffect("sounds/user_destroy");
            this.m_effectManager.CreateEffect("effect_enemy_destroy_medium", this.m_player, 1500);
            this.m_effectManager.CreateEffect("effect_camerashake", new Vector2(0, 0), 500);
            this.m_dead = true;
        }

        public Vector2 GetPosition()
        {
            return this.m_player.GetPosition();
        }

        /// <summary>
        /// Members take the default values 0, 1 and 2, which are matched against the integer from
        /// DataProxy.GetSelectedShip.
        /// </summary>
        public enum ShipType
        {
            Standard,
            Magnet,
            Shield,
        }
    }
}
