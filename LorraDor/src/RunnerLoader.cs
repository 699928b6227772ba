/*
 * Prepares and tears down everything a runner level needs, through a queue of loading tasks on
 * AsynchLoader. Load queues one task per atlas file, the collision maps, the sound and effect
 * registrations, the bullet and drop item setup, the player setup and the level song. It also
 * reads the level script directly and registers a FinishLoading callback on the RunnerState it was
 * given. A caller drives the loading by calling Update each frame and can poll IsLoading, Finished
 * or GetLoadProgress. UnLoad reverses the work: ClearAll resets the injected managers and the
 * player, then the textures in the "level" group are released.
 */
using SyveRa;

namespace LorraDor
{
    public class RunnerLoader
    {
        [Inject]
        public RunnerPlayer m_player
        {
            private get; set;
        }


        [Inject]
        public PlayerWrapper m_playerWrapper
        {
            private get; set;
        }

        [Inject]
        public LaserCollision m_laserCollision
        {
            private get; set;
        }



        [Inject]
        public IGlobalProperties m_globalProperties
        {
            private get; set;
        }
        [Inject]
        public IEntityFactory m_entityFactory
        {
            private get; set;
        }
        [Inject]
        public IEntityRepository m_entityRepository
        {
            private get; set;
        }
        [Inject]
        public BulletManager m_bulletManager
        {
            private get; set;
        }

        [Inject]
        public IGraphicsDeviceWrapper m_graphicWrapper
        {
            private get; set;
        }
        
        [Inject]
        public IGameTime m_gameTime
        {
            private get; set;
        }

     

        [Inject]
        public ISoundManager m_soundManager
        {
            private get; set;
        }

        [Inject]
        public IGameDataLoader m_gameDataLoader
        {
            private get; set;
        }

        [Inject]
        public IEffectManager m_effectManager
        {
            private get; set;
        }
        [Inject]
        public ISystemInfo m_systemInfo
        {
            private get; set;
        }
        [Inject]
        public IContentLoader m_contentLoader
        {
            protected get; set;
        }
        [Inject]
        public ITouchInput m_touchInput
        {
            private get; set;
        }
        [Inject]
        public ISongManager m_songManager
        {
            private get; set;
        }

        [Inject]
        public ILogger m_logger
        {
            private get; set;
        }

        [Inject]
        public AsynchLoader m_asynchLoader
        {
            private get; set;
        }

        [Inject]
        public ITextureAtlasManager m_textureAtlasManager
        {
            private get; set;
        }
        [Inject]
        public ISceneManager m_sceneManager
        {
            private get; set;
        }
        [Inject]
        public ICollisionMapManager m_collisionMapManager
        {
            private get; set;
        }
        [Inject]
        public SpriteParticleManager m_spriteParticleManager
        {
            private get; set;
        }
        
        [Inject]
        public HudRenderer m_hudRenderer
        {
            private get; set;
        }

        [Inject]
        public EnemyRowManager m_enemyRowManager
        {
            private get; set;
        }

        [Inject]
        public DropItemManager m_dropItemManager
        {
            private get; set;
        }

        [Inject]
        public DropItemMover m_droppedItemMover
        {
            private get; set;
        }

        [Inject]
        public MegaBulletDrop m_megaBulletDrop
        {
            private get; set;
        }

        [Inject]
        public BulletFactory m_bulletFactory
        {
            private get; set;
        }
        [Inject]
        public BulletFormulaReleaseEvaluator m_bulletFormulaReleaseEvaluator
        {
            private get; set;
        }

        [Inject]
        public StockItemManager m_stockItemManager
        {
            private get; set;
        }

        /// <summary>
        /// Reports the opposite of AsynchLoader.Finished, so it stays true until every queued task
        /// has been processed.
        /// </summary>
        public bool IsLoading()
        {
            return !m_asynchLoader.Finished;
        }

        /// <summary>
        /// Gives AsynchLoader one step of work and passes on its boolean result unchanged; Load
        /// must have queued the tasks before this does anything useful.
        /// </summary>
        public bool Update()
        {
            return m_asynchLoader.Update();
        }

        public float GetLoadProgress()
        {
            return m_asynchLoader.GetLoadProgress();
        }

        public bool Finished()
        {
            return m_asynchLoader.Finished;
        }

        /// <summary>
        /// ClearAll runs before the texture unload. Every atlas read in Load and every player
        /// texture is tagged "level", so this single UnloadTextures call releases them together.
        /// </summary>
        public void UnLoad()
        {
            ClearAll();
            m_contentLoader.UnloadTextures("level");
        }

        /// <summary>
        /// Resets the state of the bullets, global properties, entities, sounds, effects, enemy
        /// rows, player, atlases, particles, mega bullet drop, bullet factory and stock items
        /// without releasing textures. UnLoad uses it, and it can also restart a level whose
        /// content is already loaded.
        /// </summary>
        public void ClearAll()
        {
            m_bulletManager.Clear();
            m_globalProperties.Clear();
            m_entityRepository.ClearAll();
            m_soundManager.Clear();
            m_effectManager.Clear();
            m_enemyRowManager.Clear();
            m_player.Clear();
            m_textureAtlasManager.Clear();
            m_spriteParticleManager.Clear();
            m_megaBulletDrop.Clear();
            m_bulletFactory.Clear();
            m_stockItemManager.Clear();
        }

        /// <summary>
        /// Returns as soon as the tasks are queued and does not wait for them. The queued tasks run
        /// only as the caller keeps calling Update, and levelState learns the level is ready
        /// through the OnFinish callback at the end.
        /// </summary>
        public void Load(RunnerState levelState)
        {
            // Each atlas read passes the group name "level", which is the group UnLoad later
            // unloads.
            m_asynchLoader.AddTask(()=>
                {
                    m_textureAtlasManager.ReadAtlasFile("bullet/bullet_atlas.xml", "level");
                }
            );
            m_asynchLoader.AddTask(() =>
                {
                    m_textureAtlasManager.ReadAtlasFile("particle/particle_atlas.xml", "level");
                }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("level_1/boss/laser_atlas.xml", "level");
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                // The HUD atlas is read inside the same task that then calls
                // m_hudRenderer.Initialize, so the renderer is set up only after its atlas is in
                // the manager.
                m_textureAtlasManager.ReadAtlasFile("hud/hud_atlas.xml", "level");
                m_hudRenderer.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("player/player_atlas.xml", "level");
                m_hudRenderer.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("level_r/bg/bg_atlas.xml", "level");
                m_hudRenderer.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("level_r/enemy/enemy_atlas.xml", "level");
                m_hudRenderer.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("level_r/player_bullets/player_bullets_atlas.xml", "level");
                m_hudRenderer.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                // Every collision map comes from the single binary file named here.
                m_collisionMapManager.LoadCollsionMaps("collision/collision_map.bin");
            }
            );

            m_asynchLoader.AddTask(() =>
            {
                m_bulletFormulaReleaseEvaluator.InitializeRunner();
            }
            );

			m_asynchLoader.AddTask(() => { 
				// Initialize runs first in this task so that the two RegisterEffect calls after it
				// go to a manager that has already been set up.
				m_effectManager.Initialize();
				m_effectManager.RegisterEffect("effect_camerashake", 1);
				m_effectManager.RegisterEffect("effect_enemy_destroy_medium", 32);
			}
			);
			m_asynchLoader.AddTask(() => {
				m_soundManager.RegisterEffect("sounds/enemy_destroy", 4);
				m_soundManager.RegisterEffect("sounds/user_destroy", 1);
			}
			);
			m_asynchLoader.AddTask(() => {
				m_soundManager.RegisterEffect("sounds/item_coin", 4);
				m_soundManager.RegisterEffect("sounds/warning", 1);
				m_soundManager.RegisterEffect("sounds/button", 1);
			}
			);
			m_asynchLoader.AddTask(() => {
				m_soundManager.RegisterEffect("sounds/shield_activated", 1);
				m_soundManager.RegisterEffect("sounds/bullets_canceled", 1);
				m_soundManager.RegisterEffect("sounds/time_freeze", 1);
			}
			);

			m_asynchLoader.AddTask(() => {
				m_soundManager.RegisterEffect("sounds/flight_rush", 1);
				m_soundManager.RegisterEffect("sounds/item_pickup", 3);
			}
			);

			m_asynchLoader.AddTask(() => {
				m_spriteParticleManager.Initialize();
			}
			);


			// Runs at once inside Load instead of being queued with AddTask, so the script's
			// global properties and entities are read synchronously while Load is still adding
			// tasks.
			LoadLevelFile ();
			 
			m_asynchLoader.AddTask(() =>
            {
                m_bulletManager.RegisterBullet("bullet_simple");
                m_bulletManager.RegisterBullet("bullet_pin");
                m_bulletManager.RegisterBullet("bullet_simple_inv_small");
                m_bulletManager.RegisterBullet("bullet_blitz");
            }
            );

            m_asynchLoader.AddTask(() =>
            {
                m_enemyRowManager.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_megaBulletDrop.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_bulletFactory.Initialize();
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                // The player is initialized first and then handed to the wrapper in the same task,
                // so the wrapper is never given a player that has not been set up.
                m_player.Initialize();
                m_playerWrapper.Initialize(m_player);
            }
            );
            m_asynchLoader.AddTask(() =>
            {
                m_stockItemManager.Initialize();
            }
            );

            m_asynchLoader.AddTask(() =>
            {
                // All seven drop item kinds are registered before the mover is initialized within
                // the same task.
                m_dropItemManager.RegisterItem("item_coin_lv1");
                m_dropItemManager.RegisterItem("item_coin_lv2");
                m_dropItemManager.RegisterItem("item_coin_lv3");
                m_dropItemManager.RegisterItem("item_coin_lv4");
                m_dropItemManager.RegisterItem("item_magnet");
                m_dropItemManager.RegisterItem("item_double_shot");
                m_dropItemManager.RegisterItem("item_speed_up");
                m_droppedItemMover.Initialize();
            }
           );


            m_asynchLoader.AddTask(() =>
            {
                // The level song is loaded and set to loop, so it keeps repeating until something
                // else stops it.
                m_songManager.Load ("songs/song_level_r");
                m_songManager.SetLoop(true);
            }
            );

            

            // The callback runs when AsynchLoader finishes its queue and tells levelState that
            // loading is complete.
            m_asynchLoader.OnFinish(() =>
            {
                levelState.FinishLoading();
            });
           
        }

        /// <summary>
        /// Always opens the same script whatever the level state is. The game data loader is used
        /// in a fixed order: it opens the file, then reads the global properties, then the
        /// entities.
        /// </summary>
        public void LoadLevelFile()
        {
            string scriptFileName = "scripts/voltage_runner.xml";
            m_gameDataLoader.OpenGameData(scriptFileName);
            m_gameDataLoader.LoadGlobalProperties();
            m_gameDataLoader.LoadEntities();
        }
    }
}
