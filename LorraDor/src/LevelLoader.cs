/*
 * Drives loading and teardown of a level's resources through the injected asynchronous task queue.
 * Load first queues atlas reads for the shared "arcade" group and the current level, then queues
 * setup of the HUD, collision maps, effects, sounds and particles. It then reads the level data
 * file, queues bullet, player, item, scoring, multiplier and song setup, and registers a finish
 * callback that tells the LevelState loading is done. While the queued work runs, callers poll
 * Update, IsLoading, GetLoadProgress or Finished. UnLoad clears the injected managers and unloads
 * both texture groups, and ReLoad resets most of the same state before calling Load again.
 */
using System.Collections.Generic;
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using System.IO;

namespace LorraDor
{
    public class LevelLoader
    {
        [Inject]
        public Player m_player { private get; set; }
        [Inject]
        public PlayerWrapper m_playerWrapper { private get; set; }
        [Inject]
        public LaserCollision m_laserCollision { private get; set; }
        [Inject]
        public IGlobalProperties m_globalProperties { private get; set; }
        [Inject]
        public IEntityFactory m_entityFactory { private get; set; }
        [Inject]
        public IEntityRepository m_entityRepository { private get; set; }
        [Inject]
        public ISequenceFactory m_sequenceFactory { private get; set; }
        [Inject]
        public ISequenceManager m_sequenceManager { protected get; set; }
        [Inject]
        public BulletManager m_bulletManager { private get; set; }
        [Inject]
        public IGraphicsDeviceWrapper m_graphicWrapper { private get; set; }
        [Inject]
        public IFramerateDisplay m_framerateDisplay { private get; set; }
        [Inject]
        public IGameTime m_gameTime { private get; set; }
        [Inject]
        public ISoundManager m_soundManager { private get; set; }
        [Inject]
        public IGameDataLoader m_gameDataLoader { private get; set; }
        [Inject]
        public BulletFormulaReleaseEvaluator m_bulletFormulaReleaseEvaluator { private get; set; }
        [Inject]
        public IEffectManager m_effectManager { private get; set; }
        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }
        [Inject]
        public ISequenceTemplateManager m_sequenceTemplateManager { private get; set; }
        [Inject]
        public VoltageItemManager m_voltageItemManager { private get; set; }
        [Inject]
        public VoltageItemMover m_droppedItemMover { private get; set; }
        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }
        [Inject]
        public Scoring m_scoring { private get; set; }
        [Inject]
        public ITouchInput m_touchInput { private get; set; }
        [Inject]
        public ISongManager m_songManager { private get; set; }
        [Inject]
        public ILogger m_logger { private get; set; }
        [Inject]
        public AsynchLoader m_asynchLoader { private get; set; }
        [Inject]
        public ITextureAtlasManager m_textureAtlasManager { private get; set; }
        [Inject]
        public ISceneManager m_sceneManager { private get; set; }
        [Inject]
        public MultiplierRenderer m_multiplierRenderer { private get; set; }
        [Inject]
        public MultiplierManager m_multiplierManager { private get; set; }
        [Inject]
        public ICollisionMapManager m_collisionMapManager { private get; set; }
        [Inject]
        public IRankManager m_rankManager { private get; set; }
        [Inject]
        public SpriteParticleManager m_spriteParticleManager { private get; set; }
        [Inject]
        public HudRenderer m_hudRenderer { private get; set; }
        
        /// <summary>
        /// This is simply the negation of Finished, so it is true whenever the loader has not
        /// reported completion.
        /// </summary>
        public bool IsLoading()
        {
            return !m_asynchLoader.Finished;
        }

        /// <summary>
        /// Advances the queued work by delegating to the loader; the returned flag is passed
        /// through unchanged.
        /// </summary>
        public bool Update()
        {
            return m_asynchLoader.Update();
        }

        public float GetLoadProgress()
        {
            return m_asynchLoader.GetLoadProgress();
        }

        public bool Finished(){
            return m_asynchLoader.Finished;
        }

        /// <summary>
        /// Only the "arcade" group is released; that group name is used by every atlas read in
        /// LoadArcadeAtlas.
        /// </summary>
        public void UnloadArcade()
        {
            m_contentLoader.UnloadTextures("arcade");
        }

        /// <summary>
        /// Pauses the song, clears every manager, and then unloads both the "level" and "arcade"
        /// texture groups. A later Load therefore has to queue all atlas reads again. Unlike
        /// ReLoad, this does not clear the player.
        /// </summary>
        public void UnLoad()
        {
            m_songManager.Pause();
            m_bulletManager.Clear();
            m_globalProperties.Clear();
            m_entityRepository.ClearAll();
            m_sequenceFactory.Clear();
            m_sequenceManager.Clear();
            m_soundManager.Clear();
            m_effectManager.Clear();
            m_voltageItemManager.Clear();
            m_scoring.Clear();
            m_attackStateManager.Clear();
            m_textureAtlasManager.Clear();
            m_contentLoader.UnloadTextures("level");
            m_spriteParticleManager.Clear();
            UnloadArcade();
        }
        /// <summary>
        /// Resets the same managers as UnLoad and also clears the player. It neither pauses the
        /// song nor unloads either texture group through the content loader. It then calls Load,
        /// which queues the arcade and level atlas reads again.
        /// </summary>
        public void ReLoad(LevelState levelState)
        {
            m_bulletManager.Clear();
            m_globalProperties.Clear();
            m_entityRepository.ClearAll();
            m_sequenceFactory.Clear();
            m_sequenceManager.Clear();
            m_soundManager.Clear();
            m_effectManager.Clear();
            m_voltageItemManager.Clear();
            m_scoring.Clear();
            m_attackStateManager.Clear();
            m_player.Clear();
            m_textureAtlasManager.Clear();
            m_spriteParticleManager.Clear();
            Load(levelState);
        }

        /// <summary>
        /// Levels other than 1, 2 and 3 fall through without queuing anything, so only the arcade
        /// atlases are read for them. Each atlas is read in its own queued task.
        /// </summary>
        private void LoadAtlasForLevel(int level)
        {
            switch (level)
            {
                case 1:
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_1/enemy/enemy_atlas.xml", "level");
                    });
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_1/bg/bg_atlas.xml", "level");
                    });
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_1/boss/laser_atlas.xml", "level");
                    });
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_1/boss/orglmaster_atlas.xml", "level");
                    });
                    break;
                case 2:
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_2/enemy/enemy_atlas.xml", "level");
                    });
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_2/boss/boss_atlas.xml", "level");
                    });
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_2/boss/boss_bg_atlas.xml", "level");
                        // The level 2 graph room texture is loaded straight into the "level" group
                        // and given layer depth 0.3. This happens in the same task as the boss
                        // background atlas.
                        BelbedorTexture2D tex = m_contentLoader.LoadBelbedorTexture2D("level_2/boss/boss_2_graphroom_1", "level");
                        tex.LayerDepth = 0.3f;
                    });
                    break;
                case 3:
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_3/enemy/enemy_atlas.xml", "level");
                    });
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_3/bg/bg_atlas.xml", "level");
                    });
                    m_asynchLoader.AddTask(() =>
                    {
                        m_textureAtlasManager.ReadAtlasFile("level_3/boss/boss_atlas.xml", "level");
                    });
                    break;
            }
        }

        /// <summary>
        /// Queues one task per shared atlas (bullets, shared level art, particles, player and HUD),
        /// all in the "arcade" group that UnloadArcade releases.
        /// </summary>
        public void LoadArcadeAtlas()
        {
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("bullet/bullet_atlas.xml", "arcade");
            });
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("level_shared/level_shared_atlas.xml", "arcade");
            });
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("particle/particle_atlas.xml", "arcade");
            });
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("player/player_atlas.xml", "arcade");
            });
            m_asynchLoader.AddTask(() =>
            {
                m_textureAtlasManager.ReadAtlasFile("hud/hud_atlas.xml", "arcade");
            });
        }

        /// <summary>
        /// Tasks are queued in the order of the AddTask calls below, and LoadLevelFile adds its own
        /// tasks in the middle of the sequence.
        /// </summary>
        public void Load(LevelState levelState)
        {
            LoadArcadeAtlas();
            // The atlas set follows m_systemInfo.CurrentLevel, while the level file and the song
            // are chosen from levelState.LevelFilename. These two sources are not cross-checked
            // here.
            LoadAtlasForLevel(m_systemInfo.CurrentLevel);

            m_asynchLoader.AddTask(() =>
            {
                m_hudRenderer.Initialize();
            });
            m_asynchLoader.AddTask(() =>
            {
                m_collisionMapManager.LoadCollsionMaps("collision/collision_map.bin");
            });
            m_asynchLoader.AddTask(() =>
            {
                m_bulletFormulaReleaseEvaluator.Initialize();
            });
            m_asynchLoader.AddTask(() =>
            {
                m_effectManager.Initialize();
                // Effects are registered only after Initialize, within the same task.
                m_effectManager.RegisterEffect("effect_camerashake", 1);
                m_effectManager.RegisterEffect("effect_enemy_destroy_small", 8);
                m_effectManager.RegisterEffect("effect_enemy_destroy_medium", 32);
            });
            m_asynchLoader.AddTask(() =>
            {
                // Register Sounds
                m_soundManager.RegisterEffect("sounds/1up_item_mono", 1);
                m_soundManager.RegisterEffect("sounds/destroy_elevator", 4);
                m_soundManager.RegisterEffect("sounds/destroy_verzerr", 4);
                m_soundManager.RegisterEffect("sounds/enemy_destroy", 4);
                m_soundManager.RegisterEffect("sounds/otto_destroy", 4);
                m_soundManager.RegisterEffect("sounds/user_destroy", 1);
                // Voltage_loop is the only sound registered as a loop; every other entry here is
                // registered as an effect.
                m_soundManager.RegisterLoop("sounds/voltage_loop");
                m_soundManager.RegisterEffect("sounds/voltage_start", 1);
                m_soundManager.RegisterEffect("sounds/voltage_burst_ready", 1);
                m_soundManager.RegisterEffect("sounds/score_bang_short", 2);
                m_soundManager.RegisterEffect("sounds/score_counting", 1);
            });
            m_asynchLoader.AddTask(() =>
            {
                m_spriteParticleManager.Initialize();
            });
            // Now its safe load the level file as there are no other prerequistes before loading
            LoadLevelFile(levelState.LevelFilename);
            // Bullet registration is queued after the tasks that LoadLevelFile adds for the
            // level's sequences.
            m_asynchLoader.AddTask(() =>
            {
                //Load all the bullets
                m_bulletManager.RegisterBullet("bullet_default");
                m_bulletManager.RegisterBullet("bullet_blitz");
                m_bulletManager.RegisterBullet("bullet_long");
                m_bulletManager.RegisterBullet("bullet_pin");
                m_bulletManager.RegisterBullet("bullet_pin_alt");
                m_bulletManager.RegisterBullet("bullet_simple");
                m_bulletManager.RegisterBullet("bullet_simple_small");
                m_bulletManager.RegisterBullet("bullet_simple_inv");
                m_bulletManager.RegisterBullet("bullet_simple_inv_small");
                m_bulletManager.RegisterBullet("bullet_spike");
                m_bulletManager.RegisterBullet("bullet_star");
            });
            m_asynchLoader.AddTask(() =>
            {
                // The player is initialized before the wrapper, which receives the player
                // instance.
                m_player.Initialize();
                m_playerWrapper.Initialize(m_player);
            });
            m_asynchLoader.AddTask(() =>
            {
                m_voltageItemManager.RegisterItem("item_voltage_small");
                m_voltageItemManager.RegisterItem("item_voltage_medium");
                m_voltageItemManager.RegisterItem("item_voltage_large");
                m_droppedItemMover.Initialize();
                m_attackStateManager.Initialize();
                m_scoring.Initialize();
            });
            m_asynchLoader.AddTask(() =>
            {
                m_multiplierRenderer.Initialize();
                m_multiplierManager.Initialize();
            });
            m_asynchLoader.AddTask(() =>
            {
                // The song is chosen from the level file's base name. A file named voltage_lv_2
                // with any extension selects song_level_2, and names not listed fall back to
                // song_level_1.
                switch (Path.GetFileNameWithoutExtension(levelState.LevelFilename))
                {
                    case "voltage":
                        m_songManager.Load("songs/song_level_1");
                        break;
                    case "voltage_lv_2":
                        m_songManager.Load("songs/song_level_2");
                        break;
                    case "voltage_lv_3":
                        m_songManager.Load("songs/song_level_3");
                        break;
                    default:
                        m_songManager.Load("songs/song_level_1");
                        break;
                }
                // Looping is turned off for every level song, whichever branch loaded it.
                m_songManager.SetLoop(false);
                
            });
            // The callback is registered after every AddTask call in this method, so FinishLoading
            // is tied to the loader's completion rather than to any single task.
            m_asynchLoader.OnFinish(() =>
            {
                levelState.FinishLoading();
            });
        }

        /// <summary>
        /// Opens the game data and reads sequences, global properties and entities immediately,
        /// outside the task queue. It then takes the sequence GUID list and queues one task per
        /// GUID that creates the sequence and adds it to the sequence manager. The game data is
        /// unloaded as soon as those tasks are queued, so the creation tasks depend on the sequence
        /// factory's state rather than on the open file.
        /// </summary>
        public void LoadLevelFile(string filename)
        {
            m_gameDataLoader.OpenGameData(filename);
            m_gameDataLoader.LoadSequences();
            m_gameDataLoader.LoadGlobalProperties();
            m_gameDataLoader.LoadEntities();
            List<string> sequences = m_sequenceFactory.GetSequencesGuid();
            for (int i = 0; i < sequences.Count; i++)
            {
                // Copying into a local inside the loop gives each lambda its own GUID. Capturing i
                // directly would make every task read the loop variable's final value, which
                // equals sequences.Count and is out of range.
                string sequenceGui = sequences[i];
                m_asynchLoader.AddTask(() =>
                {
                    ISequence sequence = m_sequenceFactory.CreateSequence(sequenceGui);
                    m_sequenceManager.AddSequence(sequence);
                });
            }
            m_gameDataLoader.Unload();
            // The factory clear is queued after every creation task, not run directly, so the
            // factory is not emptied while those tasks are still waiting in the queue.
            m_asynchLoader.AddTask(() =>
            {
                m_sequenceFactory.Clear();
            });
        }

    }
}
