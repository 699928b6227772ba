/*
 * Runs pooled visual effects on a background worker thread, while drawing happens on the caller's
 * thread. Effects are registered as fixed pools of pre-created entities, and a Dead entity counts
 * as free. CreateEffect and CreateTimedEffect only queue tasks under a lock. The worker runs those
 * tasks, expires and updates live entities, and sorts them into particle lists by blend mode or
 * into an animation list. Update must be called each frame to start the worker if needed and
 * signal it to run one pass; Draw then draws the particle manager and the animation list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Ninject;

namespace SyveRa
{
	public class EffectManager : IEffectManager
	{
		/// <summary>
		/// Maps each effect name to its pool, whose size is fixed by RegisterEffect; once every
		/// entity in a pool is alive, further requests for that name are dropped.
		/// </summary>
		private Dictionary<string, List<IDynamicEntity2D>> m_effects =
			new Dictionary<string, List<IDynamicEntity2D>>();

		private List<SpriteParticleModule> m_alphaParticleModules =
			new List<SpriteParticleModule>(32);
		private List<SpriteParticleModule> m_additiveParticleModules =
			new List<SpriteParticleModule>(32);
		private List<IDynamicEntity2D> m_animationEffects =
			new List<IDynamicEntity2D>(32);
		private List<IDynamicEntity2D> m_animationEffectsPending =
			new List<IDynamicEntity2D>(32);

		private Vector2Property m_offsetProp;
		/// <summary>
		/// Level time at which each handed-out entity starts; only entities taken from a pool get
		/// an entry.
		/// </summary>
		private Dictionary<IDynamicEntity2D, float> m_effectStartTime =
			new Dictionary<IDynamicEntity2D, float>(128);
		/// <summary>
		/// True while a timed effect still waits for its start time, so the worker calls OnStart
		/// once when that time arrives.
		/// </summary>
		Dictionary<IDynamicEntity2D, bool> m_effectWaitStart =
			new Dictionary<IDynamicEntity2D, bool>(128);

		private List<Action> m_tasks = new List<Action>();
		private object m_taskLock = new object();
		private bool m_threadEnd = true;

		static AutoResetEvent m_updateEvent = new AutoResetEvent(false);
		private Thread m_updateThread;
		private IGameState m_parentState;

#region DI
		[Inject]
		public IEntityFactory m_entityFactory { private get; set; }

		[Inject]
		public IGlobalProperties m_globalProperties { private get; set; }

		[Inject]
		public IGraphicsDeviceWrapper m_graphicWrapper { private get; set; }

		[Inject]
		public ISpriteBatchServer m_spriteBatchServer { private get; set; }

		[Inject]
		public SpriteParticleManager m_spriteParticleManager { private get; set; }

		[Inject]
		public IGameTime m_gameTime { private get; set; }
#endregion

		/// <summary>
		/// Sets the flag and wakes the worker, so it can leave its loop instead of staying blocked
		/// on the event.
		/// </summary>
		public void EndThread()
		{
			m_threadEnd = true;
			m_updateEvent.Set();
		}

		public void Clear()
		{
			m_effects.Clear();

			m_alphaParticleModules.Clear();
			m_additiveParticleModules.Clear();
			m_animationEffects.Clear();

			m_effectStartTime.Clear();
		}

		public void Initialize()
		{
			m_offsetProp = (Vector2Property)m_globalProperties.GetPropertyByName("worldOffset");
		}

		public void RegisterEffect(string effectName, int count)
		{
			List<IDynamicEntity2D> array = new List<IDynamicEntity2D>(count);
			// Dictionary.Add throws for a name that is already registered.
			m_effects.Add(effectName, array);

			for (int i = 0; i < count; i++)
			{
				IDynamicEntity2D de = (IDynamicEntity2D)m_entityFactory.Create(effectName);
				de.Dead = true;
				array.Add(de);
			}
		}

		public void CreateEffect(string name, IDynamicEntity2D dynob)
		{
            CreateEffect(name, dynob, -1.0f);
		}

        public void CreateEffect(string name, IDynamicEntity2D dynob, float duration)
		{
            Vector2 position = (Vector2)dynob.GetPropertyByName("position").GetValue();
            CreateEffect(name, position, duration);
		}

		/// <summary>
		/// Every CreateEffect overload ends here. The effect is only set up on the worker's next
		/// pass, and a duration of -1 keeps the entity's own duration property.
		/// </summary>
		public void CreateEffect(string name, Vector2 position, float duration)
		{
            lock (m_taskLock)
            {
                m_tasks.Add(() => { CreateEffectTask(name, position, duration); });
            }
		}

		public void CreateEffectTask(string name, Vector2 position, float duration)
		{
			List<IDynamicEntity2D> array;
			if (m_effects.TryGetValue(name, out array))
			{
				// Takes the first free entity; if all are alive, the request is dropped without
				// error.
				IDynamicEntity2D de = array.FirstOrDefault(el => el.Dead);

				if (de != null)
				{
					de.Dead = false;
					de.Reset();
					de.GetPropertyByName("position").SetValue(position);
					
                    if (duration != -1.0f)	{
						de.GetPropertyByName("duration").SetValue(duration);
					}

					// Non-timed effects start at the current level time and get OnStart right
					// away.
					m_effectStartTime[de] = m_gameTime.GetLevelTime();
					m_effectWaitStart[de] = false;
					de.OnStart();
				}
			}
		}

        public void CreateTimedEffect(string name, Vector2 position, float duration, float startTime)
        {
            // use locking to add tasks sinse, CreateEffect can be called from any thread (including this one)
            lock (m_taskLock)
            {
                m_tasks.Add(() => { CreateTimedEffectTask(name, position, duration, startTime); });
            }
        }

        public void CreateTimedEffectTask(string name, Vector2 position, float duration, float startTime)
        {
            List<IDynamicEntity2D> array;
            if (m_effects.TryGetValue(name, out array))
            {
                IDynamicEntity2D de = array.FirstOrDefault(el => el.Dead);

                if (de != null)
                {
                    de.Dead = false;
                    de.Reset();
                    de.GetPropertyByName("position").SetValue(position);

                    if (duration != -1.0f)
                    {
                        de.GetPropertyByName("duration").SetValue(duration);
                    }

                    // Timed effects leave OnStart to the worker, which calls it once level time
                    // reaches startTime. Until then the entity is alive but is neither expired nor
                    // updated.
                    m_effectStartTime[de] = startTime;
                    m_effectWaitStart[de] = true;
                }
            }
        }

		public void Reset()
		{
			m_alphaParticleModules.Clear();
			m_additiveParticleModules.Clear();
			
			// Queued tasks are discarded, so effects requested before a reset never start.
			m_tasks.Clear();

			foreach (var array in m_effects)
			{
				foreach (var de in array.Value)
				{
					de.Dead = true;
				}
			}
		}

		public void Update(IGameState parentState)
		{
			m_threadEnd = false;
			m_parentState = parentState;
			// The worker is created lazily and recreated if it has exited, for example after
			// EndThread or after the parent state went inactive.
			if (m_updateThread == null || !m_updateThread.IsAlive)
			{
				m_updateThread = new Thread(new ThreadStart(() => { UpdateThread(); }));
				m_updateThread.IsBackground = true;
				m_updateThread.Start();
			}

			m_updateEvent.Set();
		}

		/// <summary>
		/// Each pass waits for a signal, runs the queued tasks, then processes every pooled entity.
		/// The exit condition is checked only between passes, so after EndThread the worker
		/// finishes the pass it was woken for.
		/// </summary>
		public void UpdateThread()
		{
			while (!m_threadEnd && m_parentState.Active)
			{
				m_updateEvent.WaitOne();
				m_updateEvent.Reset();

				m_alphaParticleModules.Clear();
				m_additiveParticleModules.Clear();
				m_animationEffectsPending.Clear();

                // use locking to add tasks to m_tasks since they can be added from any other thread
                lock (m_taskLock)
                {
                    // effect tasks can be done here in worker thread, since we're not using anything from IDrawableBatch or ISpriteBatchServer
                    foreach (var task in m_tasks)
                    {
                        task();
                    }
                    m_tasks.Clear();
                }

				//calc particle effects
				foreach (var array in m_effects)
				{
					foreach (var entity in array.Value)
					{
						IDynamicEntity2D de = entity;
						// The Dead check comes first, so start-time lookups happen only for
						// entities taken from a pool. An entity dies when its particle module has
						// gone inactive or when more level time than its duration has passed. For
						// example, with start 10 and duration 2, at level time 12.5 the gap of 2.5
						// exceeds 2, so OnEnd runs and the entity is freed.
						if (!(de.Dead) && m_gameTime.GetLevelTime() >= m_effectStartTime[de])
						{
							SpriteParticleModule module = (SpriteParticleModule)de.GetModuleByType(typeof(SpriteParticleModule));
							if (module != null)
							{
								if (!(module.Active))
								{
									de.Dead = true;
								}
							}
                            float duration = ((FloatProperty)de.GetPropertyByName("duration")).Value;
                            if (m_gameTime.GetLevelTime() - m_effectStartTime[de] > duration)
							{
								de.OnEnd();
								de.Dead = true;
							}
						}

						// Rechecked because the block above may have just freed the entity.
						if (!(de.Dead) && m_gameTime.GetLevelTime() >= m_effectStartTime[de])
						{	
							if (m_effectWaitStart[de])
							{
								m_effectWaitStart[de] = false;
								de.OnStart();
							}
							de.Update();
							bool hasRenderer = false;

							SpriteParticleModule module = (SpriteParticleModule)entity.GetModuleByType(typeof(SpriteParticleModule));
							if (module != null)
							{
								hasRenderer = true;
								SpriteParticleModule spriteParticleModule = module;
								spriteParticleModule.IsEffect = true;
								// Only AlphaBlend goes to the alpha list; any other blend state is
								// treated as additive.
								if (spriteParticleModule.BlendMode == BlendState.AlphaBlend)
								{
									m_alphaParticleModules.Add(spriteParticleModule);
								}
								else
								{
									m_additiveParticleModules.Add(spriteParticleModule);
								}
							}

							// Entities without a particle module are drawn through their own Draw
							// call in the animation pass.
							if (!hasRenderer)
							{
								m_animationEffectsPending.Add(de);
							}

						}
					}
				}

				// The pending list is filled first and copied under the lock, so Draw sees either
				// the previous pass's list or the new one, never a half-built one.
				lock (m_animationEffects)
				{
					m_animationEffects.Clear();
					m_animationEffects.AddRange(m_animationEffectsPending);
				}

				m_spriteParticleManager.Update();
			}
		}

		/// <summary>
		/// Reads the lists the worker rebuilds; the animation list is read under its lock.
		/// </summary>
		public void Draw()
		{
			m_spriteParticleManager.Draw();

			lock (m_animationEffects)
			{
				m_animationEffects.ForEach(delegate(IDynamicEntity2D entity)
				{
					entity.Draw();
				});
			}
		}
	}
}
