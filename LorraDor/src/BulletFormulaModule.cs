/*
 * Fires timed waves of bullets and moves every live bullet each frame by evaluating a named
 * position formula, then hands each result to the shared BulletManager for drawing and collision.
 * OnStart resets the wave clock and registers the module with the manager, which, if the rank
 * fits, calls UpdateBullets once per frame. Each frame UpdateBullets may start a new wave, then
 * evaluates the formula for each bullet from the wave's elapsed time, the bullet's index and the
 * bullet count, and retires bullets that leave the unit square or are cancelled. OnEnd stops new
 * waves. The module reports finished once no waves remain and its sequence is inactive, and the
 * manager then drops it.
 */
namespace LorraDor {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Input;
	using SyveRa;

	public class BulletFormulaModule : SequenceModule, IBulletModule {
		protected Vector2Property m_positionProp;
		[Inject]
		public BulletManager m_bulletManager {protected get; set;}
		[Inject]
		public BulletFormulaReleaseEvaluator m_evaluator {protected get; set;}
		[Inject]
		public ISystemInfo m_systemInfo {protected get; set;}

		/// <summary>
		/// Inclusive rank window read by BulletManager.AddModule; outside it the module is not
		/// registered and its waves are cleared. The bounds are 0 to 14 unless the MinRank or
		/// MaxRank parameters set them.
		/// </summary>
		private int m_maxRank = 14;
		private int m_minRank;
		public int MinRank { get { return m_minRank; } }
		public int MaxRank { get { return m_maxRank; } }

		private string m_formulaName;
		private float m_difficultyFactor;
		private SyveRa.Random m_rand = new SyveRa.Random();

		private Vector2 m_offset;
		/// <summary>
		/// Level time at which the next wave fires; double.MaxValue means no further wave.
		/// </summary>
		private double m_timeToNextShot;
		private float m_bulletStartTime;
		private bool m_rotateToMoveDirection;
		private bool m_disappearWithEnemy;
		private float[] m_nextWaveIntervals;
		private int m_currentWave;
		private int m_numOfBullets = 20;
		private string m_bulletName;
		private bool m_hasFinished;
		private bool m_timeOver;
		private List<BulletWave> m_waves;

		public string FormulaName {
			get { return m_formulaName; }
			set { m_formulaName = value; }
		}
		public float DiffifultyFactor {
			set { m_difficultyFactor = value; }
		}
		public float[] NextWaveIntervals {
			set { m_nextWaveIntervals = value; }
		}
		public string BulletName {
			set { m_bulletName = value; }
		}
		public int NumOfBullets {
			set { m_numOfBullets = value; }
		}

		public string Tm1ExpressionString {
			get {
				return m_tm1ExpressionString;
			}
		}

		public string Tm2ExpressionString {
			get {
				return m_tm2ExpressionString;
			}
		}

		public string XPositionExpressionStringLv1 {
			get {
				return m_xPositionExpressionStringLv1;
			}
		}

		public string YPositionExpressionStringLv1 {
			get {
				return m_yPositionExpressionStringLv1;
			}
		}

		public string XPositionExpressionStringLv2 {
			get {
				return m_xPositionExpressionStringLv2;
			}
		}

		public string YPositionExpressionStringLv2 {
			get {
				return m_yPositionExpressionStringLv2;
			}
		}

		string m_tm1ExpressionString;
		string m_tm2ExpressionString;

		string m_xPositionExpressionStringLv1;
		string m_yPositionExpressionStringLv1;
		string m_xPositionExpressionStringLv2;
		string m_yPositionExpressionStringLv2;
				
		public BulletFormulaModule() {
			this.m_Name = "bulletFormulaModule";
			this.m_offset = Vector2.Zero;
			this.m_waves = new List<BulletWave>();
			this.m_repeat = true;
			this.m_timeOver = false;
			this.m_disappearWithEnemy = false;
		}

		public bool HasFinished() {
			return m_hasFinished;
		}

		public override void Initialize() {
			base.Initialize();
			this.m_positionProp = (Vector2Property)this.m_entity.GetPropertyByName("position");
			this.m_timeToNextShot = 0;
		}

		public override void OnStart() {
			base.OnStart();
			this.m_timeOver = false;
			this.m_waves.Clear();
			// Setting the next shot to now makes the first wave fire on the first UpdateBullets
			// call where level time has passed the start time.
			this.m_timeToNextShot = m_gameTime.GetLevelTime();
			this.m_bulletStartTime = m_gameTime.GetLevelTime();
			this.m_currentWave = 0;
			this.m_hasFinished = false;
			// Registration can be refused by rank; in that case UpdateBullets is never called and
			// nothing fires.
			this.m_bulletManager.AddModule(this);
		}

		public override void OnEnd() {
			m_timeOver = true;
			// Without DisappearWithEnemy, waves already in flight keep moving until their bullets
			// die, and the module finishes through UpdateBullets instead.
			if (m_disappearWithEnemy) {
				m_hasFinished = true;
				Clear();
			}
		}

		public void ClearBullets() {
			this.Clear();
		}

		private void Clear() {
			this.m_waves.Clear();
		}
		
		public void CreateWave() {
			// Only an active sequence spawns a wave, but UpdateBullets still advances the interval
			// index, so a skipped wave is not made up later.
			if (this.m_sequence.Active) {
                var wave = new BulletWave(m_gameTime.GetLevelTime(), m_numOfBullets);
                // The cast with as gives null when the entity lacks IDynamicEntity2D, so the
                // owning entity must implement it.
                wave.OnStart(this.m_bulletManager, (this.m_entity as IDynamicEntity2D).GetPosition());
                this.m_waves.Add(wave);
			}
		}

        public override void Update() {
            base.Update();
        }

		public void UpdateBullets() {
			if (!this.m_timeOver) {
				// After the last interval, with Repeat off, m_currentWave stays at the count and
				// m_timeToNextShot is moved out of reach, so no further wave fires.
				if (this.m_gameTime.GetLevelTime() > this.m_timeToNextShot) {
                    this.CreateWave();
                    int wavesCount = this.m_nextWaveIntervals.Count();
                    // Trace with intervals {0.5, 1.0} and Repeat on: the first shot schedules the
                    // next one 0.5 later and sets the index to 1. The second waits 1.0 and sets
                    // the index to 2, and the third wraps 2 to 0 and waits 0.5 again. With Repeat
                    // on, WaveIntervals needs at least one entry, as the modulo divides by its
                    // length.
                    if (this.m_currentWave >= wavesCount && this.m_repeat) {
                        this.m_currentWave = this.m_currentWave % wavesCount;
					}
                    if (this.m_currentWave >= wavesCount) {
                        this.m_timeToNextShot = double.MaxValue;
                    }
                    if (this.m_currentWave < wavesCount) {
                        this.m_timeToNextShot = this.m_gameTime.GetLevelTime() + this.m_nextWaveIntervals[this.m_currentWave];
                        this.m_currentWave++;
                    }				
				}
			}

			foreach (BulletWave wave in this.m_waves) {
                // Formula time is measured from each wave's own start, so waves fired later follow
                // the same path shifted in time.
                this.m_evaluator.t = this.m_gameTime.GetLevelTime() - wave.StartTime;
                this.m_evaluator.DiffifultyFactor = this.m_difficultyFactor;
                int totalCount = 0;
                int activeCount = 0;
                Vector2 position = new Vector2();
                totalCount = 0;
                // Bullets are indexed from 0 up to BulletsPerWave minus 1; the index goes to the
                // evaluator as id and the total as count, so one formula can spread the bullets of
                // a wave.
                for (; totalCount < this.m_numOfBullets; totalCount++) {
                    if (!wave.Bullets[totalCount].Dead) {
                        BulletWave.Bullet bullet = wave.Bullets[totalCount];
                        activeCount++;
                        this.m_evaluator.count = this.m_numOfBullets;
                        this.m_evaluator.id = totalCount;
                        string formulaName;
                        // Without an explicit FormulaName, the formula is looked up by the
                        // sequence Guid joined with this module's guid.
                        if (this.m_formulaName == null) {
                            formulaName = m_sequence.Guid + m_guid;
                        } else {
                            formulaName = m_formulaName;
                        }
                        position = this.m_evaluator.Evaluate(formulaName);                        
                        position += wave.StartPosition;
                        position += this.m_offset;

                        // Positions must stay in the unit square on both axes. For example, a wave
                        // origin at X 0.5 plus a formula X of 0.6 gives 1.1, and that bullet dies
                        // without being drawn.
                        if (position.X >= 0 && position.X <= 1 &&
                            position.Y >= 0 && position.Y <= 1) {
                                float rotation = 0;
                                // bullet.Position still holds last frame's position here, so the
                                // difference is this frame's movement.
                                if (this.m_rotateToMoveDirection) {
                                    Vector2 direction = position - bullet.Position;
                                    if (direction != Vector2.Zero) {
                                        direction.Normalize();
                                        rotation = (float)Math.Atan2(direction.Y, direction.X);
                                        // Subtracting a quarter turn aligns a sprite drawn
                                        // pointing along +Y with the movement; moving along +X
                                        // gives atan2 of 0 and a rotation of -π/2. With no
                                        // movement the rotation stays 0.
                                        rotation -= (float)Math.PI / 2f;
                                    }
                                }
                                // The manager returns true only when the bullet must be removed,
                                // in the bullet cancel state or on a bulletCollide sprite. A hit
                                // on the player is recorded inside the manager and does not kill
                                // the bullet.
                                bool collide = this.m_bulletManager.DrawBulletAndCheckVoltageLaserCollision(m_bulletName, position, bullet.Position, rotation);
                                // Stored after the call because the manager uses the old position
                                // as the start of its swept collision test.
                                bullet.Position = position;

                                if (collide) {
                                    bullet.Dead = true;
                                }
                        } else {
                            bullet.Dead = true;
                        }

                        // Writes the updated position and Dead flag back to the wave's slot for
                        // the next frame.
                        wave.Bullets[totalCount] = bullet;
					}
				}
                // activeCount counts bullets alive at the start of the frame, so a wave whose last
                // bullet died this frame is marked finished on the next call.
                if (activeCount == 0) {
                    wave.Finished = true;
				}
			}

			this.m_waves.RemoveAll(wave => wave.Finished);
			// BulletManager.Update sees this through HasFinished and removes the module.
			if (this.m_waves.Count == 0 && !this.m_sequence.Active) {
				this.m_hasFinished = true;
				this.Clear();
			}
		}

		/// <summary>
		/// Each name is checked on its own and the value is cast to the expected type, so a
		/// parameter with a mismatched value type throws InvalidCastException.
		/// </summary>
		public override void AddParameter(InstanceParameter parameter) {
			base.AddParameter(parameter);
            if (parameter.name == "Repeat") {
                this.m_repeat = (bool)parameter.value;
            }
            if (parameter.name == "Active") {
                this.Active = (bool)parameter.value;
				this.AddInitialParameter(parameter);
			}
			if (parameter.name == "DisappearWithEnemy") {
				this.m_disappearWithEnemy = (bool)parameter.value;
			}
			if (parameter.name == "RotateToMoveDirection") {
				this.m_rotateToMoveDirection = (bool)parameter.value;
			}
			if (parameter.name == "Offset") {
				this.m_offset = (Vector2)parameter.value;
				// Only the Y component is scaled by YRatioFixFactor; X is used as given.
				this.m_offset.Y *= this.m_systemInfo.YRatioFixFactor;
			}
			if (parameter.name == "BulletName") {
				this.m_bulletName = (string)parameter.value;
			}
			if (parameter.name == "BulletsPerWave") {
				this.m_numOfBullets = (int)parameter.value;
			}
			if (parameter.name == "TimeModifier1") {
				this.m_tm1ExpressionString = (string)parameter.value;
			}
			if (parameter.name == "TimeModifier2") {
				this.m_tm2ExpressionString = (string)parameter.value;
			}
			if (parameter.name == "X-Formula-Lv1") {
				this.m_xPositionExpressionStringLv1 = (string)parameter.value;
			}
			if (parameter.name == "Y-Formula-Lv1") {
				this.m_yPositionExpressionStringLv1 = (string)parameter.value;
			}
			if (parameter.name == "X-Formula-Lv2") {
				this.m_xPositionExpressionStringLv2 = (string)parameter.value;
			}
			if (parameter.name == "Y-Formula-Lv2") {
				this.m_yPositionExpressionStringLv2 = (string)parameter.value;
			}
			if (parameter.name == "WaveIntervals") {
				this.m_nextWaveIntervals = (float[])parameter.value;
			}
			if (parameter.name == "MinRank") {
				this.m_minRank = (int)parameter.value;
			}
			if (parameter.name == "MaxRank") {
				this.m_maxRank = (int)parameter.value;
			}
		}		
	}
}
