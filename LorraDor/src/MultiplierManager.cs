/*
 * Turns the enemy bullets on screen into multiplier items when voltage mode starts, and drives the
 * multiplier's decay while shooting. EnterVoltage snapshots up to 500 bullet positions, clears the
 * bullets and raises the Scoring multiplier and score at once. Update then walks three timed
 * phases: it creates items outward from the player, lifts them, and hands them to MultiplierMover
 * to be sucked in until none is alive. Both arrays use an ArrayEnd flag to mark where their used
 * part stops. Initialize must run after injection and before Update, since it fetches the timing
 * properties both rely on.
 */
using Microsoft.Xna.Framework;
using SyveRa;
using System;

namespace LorraDor
{
	public class MultiplierManager
	{
		#region MultiplyerStruct

		/// <summary>
		/// One on-screen item. Slots below m_activeMultiplierCount are in use, and ArrayEnd on the
		/// next slot marks the end.
		/// </summary>
		public struct MultiplierStruct
		{
		  public Vector2 Position;
		  public Vector2 StartPosition;
		  public Vector2 MoveDirection;
		  public float StartTime;
		  public bool Alive;
		  public bool ArrayEnd;
		  public int Number;
		}

		/// <summary>
		/// Snapshot of one cancelled bullet: where it was, how far it lay from the player at
		/// EnterVoltage, and whether an item has been made from it yet.
		/// </summary>
		private struct CreateListStruct
		{
		  public Vector2 Position;
		  public float PlayerDistance;
		  public bool Created;
		  public bool ArrayEnd;
		}
		#endregion MultiplyerStruct

		private enum DisplayPhase
		{
			CREATE,
		    LIGHT,
		    SUCK
		}

		//player
		[Inject]
		public Player m_player
		{
			private get;
			set;
		}

		//injection
		[Inject]
		public IGameTime m_gameTime   
		{
			private get;
			set;
		}

		[Inject]
		public VoltageItemMover m_itemMover   
		{
			private get;
			set;
		}

		[Inject]
		public AttackStateManager m_attackStateManager   
		{
			private get;
			set;
		}

		[Inject]
		public Scoring m_scoring
		{
			private get;
			set;
		}

		[Inject]
		public IGlobalProperties m_globalProperties 
		{
			private get;
			set;
		}

		[Inject]
		public BulletManager m_bulletManager 
		{
			private get;
			set;
		}
		
		[Inject]
		public MultiplierRenderer m_multiplierRenderer 
		{
			private get;
			set;
		}

		[Inject]
		public MultiplierMover m_multiplierMover 
		{
			private get;
			set;
		}

		//constants
		private const int m_maxMultiplier = 500;


		//variables

		public bool LockMultiplierDecrease
		{
			get { return m_lockMultiplierDecrease; }
			set { m_lockMultiplierDecrease = value; }
		}
		private bool m_lockMultiplierDecrease;
		private SyveRa.Random m_random = new SyveRa.Random();
		private MultiplierStruct[] m_multiplier;
		private CreateListStruct[] m_createList;
		private FloatProperty m_multiplierCreatePhaseDurationProp;
		private FloatProperty m_multiplierLightUpDurationProp;
		private FloatProperty m_multiplierDecreaseIntervalProp;
		private FloatProperty m_multiplierDecreaseIntervalRiseProp;
		private float m_enterVoltageTime;
		private bool m_active = false;
		private float m_lastDecreaseTime;
		private float m_maxPlayerDistance;
		private int m_activeMultiplierCount;
		private int m_multiplierNumber;
		private DisplayPhase m_displayPhase;

		public MultiplierManager()
		{
			// Both arrays are allocated once at full size. Fresh structs have ArrayEnd false, so
			// the end markers only become valid after EnterVoltage and UpdateCreatePhase write
			// them.
			m_multiplier = new MultiplierStruct[m_maxMultiplier];
			m_createList = new CreateListStruct[m_maxMultiplier];
			m_lockMultiplierDecrease = false;
		}

		public void Initialize()
		{
			m_lockMultiplierDecrease = false;

			m_multiplierMover.Initialize();

			// These lookups need m_globalProperties injected first. Update and UpdateCreatePhase
			// read .Value from these fields, so Initialize must run before them.
			m_multiplierDecreaseIntervalProp = (FloatProperty)m_globalProperties.GetPropertyByName("multiplierDecreaseInterval");

			m_multiplierDecreaseIntervalRiseProp = (FloatProperty)m_globalProperties.GetPropertyByName("MultiplierDecreaseIntervalRise");

			m_multiplierCreatePhaseDurationProp = (FloatProperty)m_globalProperties.GetPropertyByName("multiplierCreatePhaseDuration");

			m_multiplierLightUpDurationProp = (FloatProperty)m_globalProperties.GetPropertyByName("multiplierItemUpDuration");

			m_lastDecreaseTime = 0;
		}

		public bool Active()
		{
			// Counts created items, not the burst itself: right after EnterVoltage and before the
			// first item appears, this is still false.
			return m_activeMultiplierCount > 0;
		}

		public void EnterVoltage()
		{
			m_active = true;
			m_displayPhase = DisplayPhase.CREATE;
			m_activeMultiplierCount = 0;

			m_enterVoltageTime = m_gameTime.GetLevelTime();

			int count = 0;
			Vector2 playerPos = m_player.GetPosition();
			// The full bullet count is added to the statistic, even when more than 500 bullets
			// exist and only the first 500 become items.
			m_scoring.TotalBulletsCanceled += m_bulletManager.BulletCount;
			for (int i = 0; i < m_bulletManager.BulletCount; i++)
			{
				if (i >= m_maxMultiplier)
				{
					break;
				}
			  	m_createList[count].Position = m_bulletManager.Bullets[i].Position;
			  	m_createList[count].Created = false;
			  	m_createList[count].ArrayEnd = false;
			  	m_createList[count].PlayerDistance = (m_bulletManager.Bullets[i].Position - playerPos).Length();

				m_maxPlayerDistance = Math.Max(m_maxPlayerDistance, m_createList[count].PlayerDistance);
			  	count++;
			}
			// With exactly 500 entries there is no slot left for the marker, and the loop bound of
			// 500 in UpdateCreatePhase ends the walk instead.
			if (count < m_maxMultiplier)
			{
				m_createList[count].ArrayEnd = true;
			}

			m_bulletManager.ClearBullets();
			// Draw shows this bullet count on every item.
			m_multiplierNumber = count;
	
			//increase multiplier
			m_scoring.SetMultiplier(m_scoring.MultiplierCount + count);
			// The bonus uses the multiplier after the raise above. Starting at 5 with 20 bullets,
			// SetMultiplier(25) runs and 10 × 25 × 20 = 5000 points are added.
			m_scoring.TotalScore += 10 * m_scoring.MultiplierCount * m_multiplierNumber;
		}

		public void FinishVoltage()
		{
			// Restarts the decay clock when voltage ends, so the first decrease afterwards comes a
			// full interval later.
			m_lastDecreaseTime = m_gameTime.GetLevelTime();
		}

		public void UpdateCreatePhase(float elapsedTime)
		{
			// The creation radius grows linearly with time. With duration 1.0, largest distance
			// 400 and elapsed 0.25, the radius is 100, so every bullet that lay within 100 units
			// of the player gets its item now. Past the duration the ratio exceeds 1, the radius
			// covers every distance, and all remaining entries are created in that call.
			float elapsedTimeRatio = elapsedTime / m_multiplierCreatePhaseDurationProp.Value;
			float maxDistToConsider = m_maxPlayerDistance * elapsedTimeRatio;
			float time = m_gameTime.GetLevelTime();
			//Items are created after walking the bullet list
			// this should prevent big gaps before first item created
			for (int i = 0; i < m_maxMultiplier; i++)
			{
				if (m_createList[i].ArrayEnd)
				{
					break;
				}
				if (m_createList[i].Created == false)
				{
					int index = m_activeMultiplierCount;

					if (m_createList[i].PlayerDistance <= maxDistToConsider)
					{
						m_createList[i].Created = true;
						m_multiplier[index].Alive = true;
					  	m_multiplier[index].ArrayEnd = false;
					  	m_multiplier[index].Position = m_createList[i].Position;
					  	m_multiplier[index].StartPosition = m_createList[i].Position;
					  	m_multiplier[index].MoveDirection = m_random.Direction( -1.0f, 1.0f);
					  	m_multiplier[index].StartTime = time;
					  	m_multiplier[index].Number = m_scoring.MultiplierCount;

						m_activeMultiplierCount++;
						if (m_activeMultiplierCount > m_maxMultiplier)
						{
							m_activeMultiplierCount = m_maxMultiplier;
						}
					}
				}
			}

			// Rewritten on every call so that Draw stops right after the last created item.
			if (m_activeMultiplierCount < m_maxMultiplier)
			{
				m_multiplier[m_activeMultiplierCount].ArrayEnd = true;
			}
		}

		public void Update()
		{
			if (m_active)
			{
				// CREATE lasts up to createDuration and LIGHT up to createDuration +
				// lightDuration; SUCK follows. All three are measured from the level time saved in
				// EnterVoltage.
				float elapsedTime = m_gameTime.GetLevelTime() - m_enterVoltageTime;
				
				if (elapsedTime <= m_multiplierCreatePhaseDurationProp.Value)
				{
					m_displayPhase = DisplayPhase.CREATE;
					UpdateCreatePhase(elapsedTime);
				}
				else
				{
					if (m_displayPhase == DisplayPhase.CREATE)
					{
						// Phase still being CREATE here means this is the first frame past the
						// create window. One more pass with a ratio above 1 creates any items the
						// last in-window frame missed.
						UpdateCreatePhase(elapsedTime);
					}
					if (elapsedTime <= m_multiplierCreatePhaseDurationProp.Value + m_multiplierLightUpDurationProp.Value)
					{
						m_displayPhase = DisplayPhase.LIGHT;
						//lift items in light phase
						for (int i = 0; i < m_activeMultiplierCount; i++)
						{
							m_multiplierMover.MoveItemUp( ref m_multiplier[i]);
						}
					} 
					else
					{
						m_displayPhase = DisplayPhase.SUCK;
						//SuckItemms in suck phase
						int aliveCount = 0;
						for (int i = 0; i < m_activeMultiplierCount; i++)
						{
							if (m_multiplier[i].Alive == false)
							{
								continue;
							}
							// Alive is counted before SuckItem runs, so the burst ends on the
							// first frame that finds no live item.
							aliveCount++;
							m_multiplierMover.SuckItem( ref m_multiplier[i]);
						}


						if (aliveCount == 0)
						{
            			    //finish multiplier effect on screen
							m_active = false;
							// Clearing slot 0's marker and the count makes Active() false and
							// leaves Draw nothing to draw.
							m_multiplier[0].ArrayEnd = true;
							m_activeMultiplierCount = 0;
						}
					}
				}

			}

			if (m_attackStateManager.AttackState == AttackState.Shoot)
			{
				float elapsedDecreaseTime = m_gameTime.GetLevelTime() - m_lastDecreaseTime;

				//decrease multiplier
				if (elapsedDecreaseTime > m_multiplierDecreaseIntervalProp.Value)
				{
					// Integer division: each full 100 of multiplier shortens the interval by one
					// rise step, and a multiplier of 0–99 leaves it unchanged.
					int tmp= m_scoring.MultiplierCount / 100;
					
					// Moves the timer back so that decreases come one shortened interval apart.
					// With base 1.0, rise 0.1 and multiplier 250, tmp is 2 and the interval 0.8;
					// the timer lands about 0.2 s in the past, so the > 1.0 check fires again
					// after 0.8 s. The timer advances even when the decrease below is skipped.
					m_lastDecreaseTime = m_gameTime.GetLevelTime() - (elapsedDecreaseTime - (m_multiplierDecreaseIntervalProp.Value-tmp*m_multiplierDecreaseIntervalRiseProp.Value));
					
					// don't dekrease if Level complete, pause
					if (!m_lockMultiplierDecrease && !m_gameTime.IsPaused())
					{
						m_scoring.MultiplierCount--;
					}
				}

				//set minimum multiplier
				m_scoring.MultiplierCount = Math.Max(m_scoring.MultiplierCount, 1);
			}
		}


		public void Draw() 
		{
			if (m_active == false)
			{
				return;
			}
			
			int i;
			for (i = 0; i < m_activeMultiplierCount; i++)
			{
				if (m_multiplier[i].ArrayEnd)
				{
					break;
				}
				if (m_multiplier[i].Alive == false)
				{
					continue;
				}

				// Every item is drawn with the same value, the bullet count from EnterVoltage, not
				// the per-item Number field.
				m_multiplierRenderer.Draw(m_multiplierNumber, m_multiplier[i].Position );
			}
		}
	}
}
