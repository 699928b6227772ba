/*
 * Runs the falling enemy formation in runner mode. Up to three rows of five enemies drop down the
 * screen, take hits from player bullets or the player, and leave drops when destroyed. The
 * constructor fixes the column positions and precomputes a 25-wave table of per-column enemy
 * levels. Initialize must then load the textures and derive the enemy height before any Draw or
 * collision call. Each Update sets the fall speed from level and difficulty, advances the wave on
 * a timer and moves the active rows, while CreateRow fills the first free row from the current
 * wave and every kill goes through EnemyDestroy.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorraDor
{    
    public class EnemyRowManager
    {        
        [Inject]
        public IContentLoader m_contentLoader { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public RunnerPlayer m_player { private get; set; }

        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        [Inject]
        public IEffectManager m_effectManager { private get; set; }

        [Inject]
        public ISoundManager m_soundManager { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public RunnerParameterProxy m_parameter { private get; set; }

        [Inject]
        public DropItemManager m_dropItemManager { private get; set; }

        [Inject]
        public RunnerModeManager m_runnerModerManager { private get; set; }

        
        /// <summary>
        /// Column count. ShuffleRowOrder and the blast and speed-up clamps hardcode 5 and 4 to
        /// match this value.
        /// </summary>
        private const int m_enemiesInRow = 5;
        private const int m_numOfRows = 3;
        /// <summary>
        /// Regular enemy levels use texture slots 0 to 6, so the bomb and chest take slots 7 and 8
        /// of the nine-entry texture array.
        /// </summary>
        private const int m_enemyMaxLevel = 7;
        private const int m_bombEnemy = 7;
        private const int m_chestEnemy = 8;

        /// <summary>
        /// Update overwrites this from the level's speed parameters. The initial value holds until
        /// the first Update and stays in place for levels other than 0, 1 and 2.
        /// </summary>
        private float m_speed = 0.8f;

        /// <summary>
        /// Enemy width as a fraction of the canvas width; it sizes both the sprites and the
        /// collision boxes.
        /// </summary>
        private const float m_enemyWidth = 0.17f;

        /// <summary>
        /// Length of the wave table; Update clamps m_waveIndex to its last entry.
        /// </summary>
        private const int m_maxNumWaves = 25;

        /// <summary>
        /// Per-enemy slot. Level is a regular level 0 to 6 or the bomb or chest index, and it also
        /// serves as the texture index. Energy counts down on hits, and the enemy dies at zero or
        /// below.
        /// </summary>
        struct EnemyStruct
        {
            public float XPosition;
            public int Level;
            public float Energy;
            public bool Alive;
        }

        /// <summary>
        /// One formation row. Update recomputes YPosition from StartTime each call rather than
        /// accumulating it, and CreateRow may reuse any inactive row.
        /// </summary>
        struct RowStruct
        {
            public EnemyStruct[] Enemies;
            public bool Active;
            public float YPosition;
            public float StartTime;
        }


        private RowStruct[] m_rows;

        private BelbedorTexture2D[] m_enemyTextures;
        /// <summary>
        /// Derived in Initialize from the first texture's aspect ratio. It centres the collision
        /// boxes and places drops and health bars.
        /// </summary>
        private float m_enemyHeight;
        /// <summary>
        /// Rows start just above the canvas top, because Y grows downward as rows fall.
        /// </summary>
        private const float m_rowStartPosition = -0.05f;
        private BelbedorTexture2D m_barTexture;
        private BelbedorTexture2D m_barBackTexture;
        private BelbedorTexture2D m_barTopTexture;
        /// <summary>
        /// Reused boxes so that collision checks allocate nothing; CheckPlayerCollide also reuses
        /// m_bulletBox for the player.
        /// </summary>
        private AABBox2D m_bulletBox = new AABBox2D();
        private AABBox2D m_enemyBox = new AABBox2D();
        private SyveRa.Random m_random;

        /// <summary>
        /// m_waves[w][c] is the level of column c in wave w, before the row is shuffled.
        /// </summary>
        private int[][] m_waves ;
        private int m_waveIndex;
        private float m_nextWaveTime;
        /// <summary>
        /// Scratch buffer for the row being assembled in CreateRow.
        /// </summary>
        private int[] m_shuffleRow;
        /// <summary>
        /// Y of the lowest active row, or -1 when none is active. Update rewrites this and
        /// RowCount, so setting either through its property only lasts until the next Update.
        /// </summary>
        private float m_lowerRowPosition;

        private int m_rowCount;

        public float LowerRowPosition
        {
           get { return m_lowerRowPosition; }
           set { m_lowerRowPosition = value; }
        }

        public int RowCount
        {
           get { return m_rowCount; }
           set { m_rowCount = value; }
        }


        public EnemyRowManager()
        {
            m_rows = new RowStruct[m_numOfRows];
            for (int i = 0; i < m_numOfRows; ++i)
            {
                m_rows[i].Enemies = new EnemyStruct[m_enemiesInRow];
                for (int j = 0; j < m_enemiesInRow; ++j)
                {
                     // Columns sit at 0.1, 0.3, 0.5, 0.7 and 0.9, which centres five enemies
                     // across the unit-wide canvas.
                     m_rows[i].Enemies[j].XPosition = 0.1f + 0.2f * j;
                }
                m_rows[i].Active = false;
            }

            // The two slots past the regular levels hold the bomb and chest textures.
            m_enemyTextures = new BelbedorTexture2D[m_enemyMaxLevel+2];

            m_random = new SyveRa.Random();
            m_shuffleRow = new int[m_enemiesInRow];

            // Create Waves per level
            m_waves = new int[m_maxNumWaves][];
          
            // Each column c has its own counter (indexN), current level (maxLevelChangeN) and
            // first active wave (levelChangeOffsetN). Columns further left enter later, and a
            // column stays at level 0 until its offset.
            int index0 = 0;
            int index1 = 0;
            int index2 = 0;
            int index3 = 0;
            int index4 = 0;

            int maxLevelChange0 = 1;
            int maxLevelChange1 = 1;
            int maxLevelChange2 = 1;
            int maxLevelChange3 = 1;
            int maxLevelChange4 = 1;

            // Column 0's offset equals the table length, so it never enters and stays at level 0
            // in every wave.
            int levelChangeOffset0 = m_maxNumWaves;
            int levelChangeOffset1 = 4;
            int levelChangeOffset2 = 3;
            int levelChangeOffset3 = 2;
            int levelChangeOffset4 = 1;
            for (int w = 0; w < m_maxNumWaves; w++)
            {
                m_waves[w] = new int[m_enemiesInRow];

                // A column holds each level for four waves, then steps up: index counts 1 to 4,
                // and on the next wave it resets and the level rises. Column 4 (offset 1) gets
                // level 1 in waves 1–4, level 2 in 5–8, and so on up to level 6 in 21–24. Column 1
                // (offset 4) reaches level 6 only at wave 24, and wave 0 is all zeros.
                if ( w >= levelChangeOffset0)
                {
                    if ( index0 >= m_enemiesInRow-1)
                    {
                        index0 = 0;
                        maxLevelChange0++;
                    }
      
                    index0++;
                    m_waves[w][0] = maxLevelChange0;                  
                }
                if ( w >= levelChangeOffset1)
                {
                    if ( index1 >= m_enemiesInRow-1)
                    {
                        index1 = 0;
                        maxLevelChange1++;
                    }
      
                    index1++;
                    m_waves[w][1] = maxLevelChange1;                  
                }
                if ( w >= levelChangeOffset2)
                {
                    if ( index2 >= m_enemiesInRow-1)
                    {
                        index2 = 0;
                        maxLevelChange2++;
                    }
      
                    index2++;
                    m_waves[w][2] = maxLevelChange2;                  
                }
                if ( w >= levelChangeOffset3)
                {
                    if ( index3 >= m_enemiesInRow-1)
                    {
                        index3 = 0;
                        maxLevelChange3++;
                    }
      
                    index3++;
                    m_waves[w][3] = maxLevelChange3;                  
                }
                if ( w >= levelChangeOffset4)
                {
                    if ( index4 >= m_enemiesInRow-1)
                    {
                        index4 = 0;
                        maxLevelChange4++;
                    }
      
                    index4++;
                    m_waves[w][4] = maxLevelChange4;                  
                }
            }
       }

        public void Initialize()
        {
            String contentFile;
            // Loads one texture per regular level, lv1 for level 0 through lv7 for level 6.
            // Injection must be complete before this runs.
            for (int l = 0; l < m_enemyMaxLevel; ++l)
            {
                contentFile = "level_r/enemy/enemy_lv" + (l+1).ToString() + "_1";
                m_enemyTextures[l] = m_contentLoader.LoadBelbedorTexture2D(contentFile, "level"); 
            }

            // create bomb enemy texture
            contentFile = "level_r/enemy/enemy_bomb_1";
            m_enemyTextures[m_bombEnemy] = m_contentLoader.LoadBelbedorTexture2D(contentFile, "level");
            // The bomb texture is animated against game time, and the loop below appends frames 2
            // to 4.
            m_enemyTextures[m_bombEnemy].SetAnimated(m_gameTime, 10.0f);

            for (int i = 2; i <= 4; ++i)
            {
                contentFile = "level_r/enemy/enemy_bomb_"+i;
                m_enemyTextures[m_bombEnemy].AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D(contentFile, "level"));
            }
            
            // create chest enemy texture
            contentFile = "level_r/enemy/enemy_chest_1";
            m_enemyTextures[m_chestEnemy] = m_contentLoader.LoadBelbedorTexture2D(contentFile, "level");

            // Height follows the level-1 texture's aspect at m_enemyWidth, scaled by the screen
            // ratio into canvas units. For example, a 100×80 texture with a ratio of 1.5 gives
            // 0.17 × 0.8 × 1.5 = 0.204.
            m_enemyHeight = m_enemyWidth * (float)((float)m_enemyTextures[0].Height / (float)m_enemyTextures[0].Width) * m_systemInfo.GameScreenRatio();

           	// Back, fill and top layers of the health bar drawn by DrawEnergyBar.
           	m_barTexture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/lifebar_runner_bar", "level");
			m_barBackTexture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/lifebar_runner_back", "level");
			m_barTopTexture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/lifebar_runner_top", "level");
        }


        /// <summary>
        /// Frees every row and resets the waves. A zero m_nextWaveTime makes the next Update
        /// schedule the first wave change at NextWaveTime.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_numOfRows; ++i)
            {
                m_rows[i].Active = false;
            }

            m_nextWaveTime = 0; 
            m_waveIndex = 0;
 
        }       

        /// <summary>
        /// Fills only the first inactive row, from the current wave; when all three rows are active
        /// the call does nothing.
        /// </summary>
        public void CreateRow()
        {

            for (int i = 0; i < m_numOfRows; ++i)
            {
                if (!m_rows[i].Active)
                {
                    m_rows[i].Active = true;
                    for (int j = 0; j < m_enemiesInRow; ++j)
                    {
                        m_shuffleRow[j] = m_waves[m_waveIndex][j];
                    }

                    // Each row gets at most one special enemy. Slot 1 becomes a bomb with
                    // EnemyBombProbability, otherwise a chest with EnemyChestProbability, and it
                    // replaces that column's regular level.
                    float rnd = m_random.NextFloat();
                    if ( rnd < m_parameter.Data.EnemyBombProbability)
                    {
                        m_shuffleRow[1] = m_bombEnemy;
                    } else
                    {
                        rnd = m_random.NextFloat();
                        if (rnd < m_parameter.Data.EnemyChestProbability)
                        {
                            m_shuffleRow[1] = m_chestEnemy;   
                        }
                    }

                    // Shuffling after the special is placed moves both it and the level pattern to
                    // random columns.
                    ShuffleRowOrder();
                   
                    for (int j = 0; j < m_enemiesInRow; ++j)
                    {
                       CreateEnemy(i, j, m_shuffleRow[j]);
                    }

                    // Resets the row to its start position and records the spawn time, from which
                    // Update derives YPosition.
                    m_rows[i].YPosition = m_rowStartPosition; 
                    m_rows[i].StartTime = m_gameTime.GetLevelTime();

                    break;
                }
            }
        }

        /// <summary>
        /// Performs ten random swaps of m_shuffleRow slots; a pair with the same index leaves the
        /// row unchanged for that step.
        /// </summary>
        private void ShuffleRowOrder()
        {
            for (int i = 0; i < 10; ++i)
            {
                int first = m_random.Next(0, 5);
                int second = m_random.Next(0, 5);

                int temp = m_shuffleRow[first];
                m_shuffleRow[first] = m_shuffleRow[second];
                m_shuffleRow[second] = temp;

            }
        }

        /// <summary>
        /// Bombs and chests take their own health parameters, while regular levels take
        /// GetEnemyHealth(level).
        /// </summary>
        private void CreateEnemy(int i, int enemyIndex, int level)
        {
            m_rows[i].Enemies[enemyIndex].Alive = true;
                    
            if (level == m_bombEnemy)
            {
                m_rows[i].Enemies[enemyIndex].Level = m_bombEnemy;
                m_rows[i].Enemies[enemyIndex].Energy = m_parameter.Data.EnemyBombHealth;
            }
            else
            if (level == m_chestEnemy)
            {
                m_rows[i].Enemies[enemyIndex].Level = m_chestEnemy;
                m_rows[i].Enemies[enemyIndex].Energy = m_parameter.Data.EnemyChestHealth;
            }
            else
            {
                 
                m_rows[i].Enemies[enemyIndex].Level = level;
                m_rows[i].Enemies[enemyIndex].Energy = m_parameter.GetEnemyHealth(level);
            }
        }

        /// <summary>
        /// Plays the destroy effect and sound at the position, then spawns drops. A chest yields
        /// five coin drops, item_coin_lv3 when the current level is 2 and item_coin_lv2 otherwise;
        /// any other enemy yields one DropItem.
        /// </summary>
        private void EnemyDestroy(Vector2 position, int level)
        {
            m_effectManager.CreateEffect("effect_enemy_destroy_medium", position, 500);

            String file = "sounds/enemy_destroy";
            m_soundManager.PlayEffect(file);

            if (level == m_chestEnemy)
            {
                for (int i = 0; i < 5;++i)
                {
                    if (m_parameter.GetLevel() == 2)
                        m_dropItemManager.DropChestItem(position, "item_coin_lv3");
                    else
                        m_dropItemManager.DropChestItem(position, "item_coin_lv2");

                }

            } else
                m_dropItemManager.DropItem(position);
        }

        // Check collision with enemy rows
        // Return true if bullet is shot
        public bool CheckCollide(Vector2 bulletPosition, float shootWidth, float shootStrength)
        {
            float ratio = m_systemInfo.GameScreenRatio();

            // The bullet box is a shootWidth square centred on the bullet.
            m_bulletBox.SetMinHeight(bulletPosition.X - shootWidth/2, bulletPosition.Y - shootWidth/2, shootWidth, shootWidth);

            for (int i = 0; i < m_numOfRows; ++i)
            {
                if (!m_rows[i].Active)
                    continue;

                for (int j = 0; j < m_enemiesInRow; ++j)
                {
                    if (!m_rows[i].Enemies[j].Alive)
                        continue;
                    // Enemy boxes are m_enemyWidth wide and m_enemyWidth times the screen ratio
                    // tall. Their top edge sits half of m_enemyHeight above the row Y.
                    m_enemyBox.SetMinHeight(m_rows[i].Enemies[j].XPosition - m_enemyWidth * 0.5f , m_rows[i].YPosition - m_enemyHeight / 2, m_enemyWidth, m_enemyWidth * ratio);

                    // The first live enemy touched takes the hit, and the method returns true
                    // immediately. A bullet therefore hits one enemy directly, even when that
                    // enemy survives.
                    if (Collision.IntersectAABBox(m_bulletBox, m_enemyBox))
                    {
                        float energyDec = shootStrength;
                        m_rows[i].Enemies[j].Energy -= energyDec;

                        if (m_rows[i].Enemies[j].Energy <= 0)
                        {
                            // Kill all Enemies around the bomb
                            if (m_rows[i].Enemies[j].Level == m_bombEnemy)
                            {
                                m_effectManager.CreateEffect("effect_camerashake", new Vector2(0,0), 300);

                                // A destroyed bomb clears its own column and up to two columns on
                                // each side in the same row, clamped to 0–4; for j = 0 that is
                                // columns 0, 1 and 2. Other bombs in range are destroyed without a
                                // blast of their own.
                                int startCol = Math.Max(0, j-2);
                                int endCol = Math.Min(4, j+2);
                                for (int col = startCol; col <= endCol; col++)
                                {
                                    if ( m_rows[i].Enemies[col].Alive) 
                                    {
                                        // Effects and drops spawn at the enemy's X, half an enemy
                                        // height below the row Y.
                                        EnemyDestroy(new Vector2(m_rows[i].Enemies[col].XPosition, m_rows[i].YPosition + m_enemyHeight / 2), m_rows[i].Enemies[col].Level);
                                        m_rows[i].Enemies[col].Alive = false;
                                    }
                                }
                            } else
                            {
                                EnemyDestroy(new Vector2(m_rows[i].Enemies[j].XPosition, m_rows[i].YPosition + m_enemyHeight / 2), m_rows[i].Enemies[j].Level);
                                m_rows[i].Enemies[j].Alive = false;
                            }
                            
                        }

                        return true;   
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests a 0.04 square around the player against the active rows and stops at the first
        /// live hit. Normally it returns true for that hit. In speed-up mode it instead destroys
        /// the hit enemy plus its live neighbours one column either side, and returns false.
        /// </summary>
        public bool CheckPlayerCollide(Vector2 playerPosition)
        {
            float ratio = m_systemInfo.GameScreenRatio();

            float enemyWidth = 0.04f;

            m_bulletBox.SetMinHeight(playerPosition.X - enemyWidth * 0.5f , playerPosition.Y - enemyWidth / 2, enemyWidth, enemyWidth);


            for (int i = 0; i < m_numOfRows; ++i)
            {
                if (!m_rows[i].Active)
                    continue;

                for (int j = 0; j < m_enemiesInRow; ++j)
                {
                    m_enemyBox.SetMinHeight(m_rows[i].Enemies[j].XPosition - m_enemyWidth * 0.5f , m_rows[i].YPosition - m_enemyHeight / 2, m_enemyWidth, m_enemyWidth * ratio);
                    // Alive is checked after the intersection, so dead slots are still boxed but
                    // never count as a hit.
                    if (Collision.IntersectAABBox(m_bulletBox, m_enemyBox) && m_rows[i].Enemies[j].Alive)
                    {
                        if (m_runnerModerManager.SpeedUp)
                        {
                            int startCol = Math.Max(0, j - 1);
                            int endCol = Math.Min(4, j + 1);
                            for (int k = startCol; k <= endCol; k++)
                            {
                                if (!m_rows[i].Enemies[k].Alive)
                                    continue;
                                EnemyDestroy(new Vector2(m_rows[i].Enemies[k].XPosition, m_rows[i].YPosition + m_enemyHeight / 2), m_rows[i].Enemies[k].Level);
                                m_rows[i].Enemies[k].Alive = false;
                            }
                            // Returning false tells the caller the player took no hit.
                            return false;
                            
                        }else
                        {
                            return true;   
                        }
                    }
                }
            }
            return false;
        }

        public void Update()
        {
            float diffactor = m_parameter.GetDifficultyFactor();

            int level = m_parameter.GetLevel();

            // Speed interpolates by difficulty factor between the current level's start and end
            // speeds. For example, speeds 0.8 and 1.2 with factor 0.5 give 1.0; levels outside 0–2
            // keep the previous speed.
            switch (level)
            {
                case 0:
                       m_speed = MathHelper.Lerp(m_parameter.Data.StartSpeed, m_parameter.Data. Level1EndSpeed, diffactor);
                break;
                case 1:
                       m_speed = MathHelper.Lerp(m_parameter.Data.Level1EndSpeed, m_parameter.Data.Level2EndSpeed, diffactor);
                break;
                case 2:
                       m_speed = MathHelper.Lerp(m_parameter.Data.Level2EndSpeed, m_parameter.Data.Level3EndSpeed, diffactor);
                break;     
            }

            

            float time = m_gameTime.GetLevelTime();

            // Zero marks an unscheduled timer after construction or Clear, so the first wave
            // change is set at NextWaveTime.
            if (m_nextWaveTime == 0)
            {
                m_nextWaveTime = m_parameter.Data.NextWaveTime;
            } 
            // The wave index advances at most one step per Update and stops at the last wave, so
            // later rows keep reusing wave 24.
            if (m_gameTime.GetLevelTime() >= m_nextWaveTime)
            {
                m_nextWaveTime += m_parameter.Data.NextWaveTime;
                m_waveIndex ++;
                m_waveIndex = Math.Min(m_waveIndex, m_maxNumWaves-1);
            }

            m_lowerRowPosition = -1;
            m_rowCount = 0;

            // Cycle Active Rows
            for (int i = 0; i < m_numOfRows; ++i)
            {
                if (m_rows[i].Active)
                {
                    m_rowCount++;
                    // The lowest position is taken before this call's move, so LowerRowPosition
                    // reflects the previous Update's positions.
                    m_lowerRowPosition = Math.Max(m_lowerRowPosition, m_rows[i].YPosition);
                    // Position is linear in time since the row spawned. For example, speed 0.8
                    // after 1000 units of level time gives 1000 × 0.0005 × 0.8 − 0.05 = 0.35.
                    m_rows[i].YPosition  = (m_gameTime.GetLevelTime() - m_rows[i].StartTime) * 0.0005f * m_speed + m_rowStartPosition;
                }
                    
                // Rows past 1.15, below the canvas bottom, become free for CreateRow.
                if (m_rows[i].YPosition > 1.15f)
                {
                    m_rows[i].Active = false;
                }
            }

        }

        /// <summary>
        /// Draws every live enemy of each active row at its column and row Y, plus a health bar
        /// once it has lost energy.
        /// </summary>
        public void Draw()
        {
            for (int i = 0; i < m_numOfRows; ++i)
            {
                if (m_rows[i].Active)
                {
                    for (int j = 0; j < m_enemiesInRow; ++j)
                    {
                        if (!m_rows[i].Enemies[j].Alive)
                            continue;

                        Vector2 position = new Vector2(m_rows[i].Enemies[j].XPosition, m_rows[i].YPosition);

                        float screenHeight = m_systemInfo.GameScreenHeight;

                        // The level serves as the texture index and covers slots 0 to 8.
                        int tid = m_rows[i].Enemies[j].Level;
                        Color color = Color.White;
                    
                        m_sceneManager.DrawGameSpriteByWidthCentered(m_enemyTextures[tid], position, m_enemyWidth);

                        // Draw energy bar
                        float fullHealth = m_parameter.GetEnemyHealth(m_rows[i].Enemies[j].Level);
                        // Damage is measured against GetEnemyHealth for the slot's level, bomb and
                        // chest indexes included, and the fill fraction is energy over that value.
                        if ( m_rows[i].Enemies[j].Energy < fullHealth)
                            DrawEnergyBar(m_rows[i].Enemies[j].Energy / fullHealth, new Vector2(position.X - m_enemyWidth * 0.5f, position.Y + m_enemyHeight / 2 + 0.005f));
                        
                    }
                }
            }
        }

        /// <summary>
        /// Draws three layers at rising depth: a back frame, a fill scaled by health, and a wider,
        /// taller top frame. Each is placed in canvas units and converted to screen pixels.
        /// </summary>
        private void DrawEnergyBar(float health, Vector2 position)
        {
            Vector2 backPosition = position;
            float enemyEnergyWidth = 0.136f;
            float offsetX = 0.0169999995f;
            float height = 0.017f;

            position.X += offsetX;
	
	        float ratio = (float)m_barTexture.Width / (float)m_barTexture.Height;
	
	        Rectangle rect = new Rectangle();
	
	        rect.Height = (int)(m_systemInfo.GameScreenHeight * height) ;
	
	        position = m_systemInfo.GameCanvasToScreen(position);
	
	        // Adding 0.5 before the int cast rounds to the nearest pixel for non-negative
	        // coordinates.
	        rect.X = (int)(position.X +0.5f);
	        rect.Y = (int)(position.Y +0.5f);
	
	        rect.Width = (int)(m_systemInfo.GameScreenWidth  * enemyEnergyWidth) ;
	
            m_sceneManager.GetSpriteBatch().Draw(m_barBackTexture, rect, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.45F);

            // Only the fill width scales. On a 480-pixel-wide screen the back is (int)(480 ×
            // 0.136) = 65 pixels, and a health of 0.5 gives a 32-pixel fill.
            rect.Width = (int) (m_systemInfo.GameScreenWidth  * enemyEnergyWidth * health) ;

            m_sceneManager.GetSpriteBatch().Draw(m_barTexture, rect, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.5F);

            // The top frame restarts from the saved origin with its own offset and size, shifted
            // slightly upward so that it frames the back and fill.
            enemyEnergyWidth = 0.153f;  
            offsetX = 0.0085000023f; 
            height = 0.022f;    

            position = backPosition;
            position.Y -= 0.002f;
            position.X = backPosition.X + offsetX;
            rect.Width = (int) (m_systemInfo.GameScreenWidth  * enemyEnergyWidth) ;
            rect.Height = (int)(m_systemInfo.GameScreenHeight * height) ;
            position = m_systemInfo.GameCanvasToScreen(position);
            rect.X = (int)(position.X +0.5f);
            rect.Y = (int)(position.Y +0.5f);
            m_sceneManager.GetSpriteBatch().Draw(m_barTopTexture, rect, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.55F);

        }

    }
}
