/*
 * Plays short sound effects from fixed pools of instances per name, and keeps named looped sounds
 * running through a reference count. PlayEffect skips a request that comes sooner than a minimum
 * gap after the last play of that name; otherwise it reuses the oldest instance in the pool.
 * PlayLoop and EndLoop raise and lower the count, and the loop stops when the count reaches zero.
 * Stop, Pause and Continue act on every looped sound at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Audio;
using Ninject;

namespace SyveRa
{
	public class SoundManager : ISoundManager
	{
		private const int m_maxEffects = 32;

		/// <summary>
		/// Minimum gap between two plays of the same effect, in the units returned by
		/// GetTotalGameTime.
		/// </summary>
		private float m_effectMinDistance = 100.0f;
		private Dictionary<string, float> m_soundEffectsLastTime = new Dictionary<string, float>();

		private Queue<SoundEffectInstance> m_playingList = new Queue<SoundEffectInstance>(m_maxEffects);
		private Dictionary<string, Queue<SoundEffectInstance>> m_soundEffects = new Dictionary<string, Queue<SoundEffectInstance>>();
		private Dictionary<string, SoundEffectInstance> m_loopedSounds = new Dictionary<string, SoundEffectInstance>();
		private Dictionary<string, int> m_loopedSoundsRefCount = new Dictionary<string, int>();

#region DI
		[Inject]
		public IContentLoader m_contentLoader { private get; set; }

		[Inject]
		public IGameTime m_gameTime { private get; set; }
		
		[Inject]
		public ISystemInfo m_systemInfo { private get; set; }
#endregion

		public void Clear()
		{
			m_playingList.Clear();
			m_soundEffects.Clear();
			m_loopedSounds.Clear();
			m_loopedSoundsRefCount.Clear();
		}

		public void Reset()
		{
			// reset last time register effect was played
			var keyList = m_soundEffectsLastTime.Keys.ToList();
			// Keys are copied first because assigning to the dictionary while enumerating its own
			// key collection throws. Setting each time to 0 lets the next request pass the gap
			// check once total game time is at least the gap.
			foreach (var key in keyList)
			{
				m_soundEffectsLastTime[key] = 0.0f;
			}
		}

		public void Stop()
		{
			foreach (var snd in m_loopedSounds)
			{
				if (snd.Value.State != SoundState.Stopped)
				{
					snd.Value.Stop();
				}
				// Counts are zeroed so later PlayLoop calls start counting afresh.
				m_loopedSoundsRefCount[snd.Key] = 0;
			} 
		}

		public void Pause()
		{
			foreach (var snd in m_loopedSounds)
			{
				if (snd.Value.State == SoundState.Playing)
				{
					snd.Value.Pause();
				}
			}
		}

		public void Continue()
		{
			foreach (var snd in m_loopedSounds)
			{
				if (snd.Value.State == SoundState.Paused)
				{
					snd.Value.Resume();
				}
			}
		}

		public void RegisterEffect(string filename, int maxSimiltanious)
		{
			RegisterEffect(filename, filename, maxSimiltanious);
		}

		/// <summary>
		/// The sound is loaded on every call, but the pool of maxSimiltanious instances is built
		/// only the first time a name is seen. The last-played time is reset to 0 on each call.
		/// </summary>
		public void RegisterEffect(string name, string filename, int maxSimiltanious)
		{
			m_soundEffectsLastTime[name] = 0.0f;

			SoundEffect soundEffect = m_contentLoader.LoadSound(filename);

			if (!(m_soundEffects.ContainsKey(name)))
			{
				m_soundEffects[name] = new Queue<SoundEffectInstance>();
				for (int i = 0; i < maxSimiltanious; i++)
				{
					m_soundEffects[name].Enqueue(soundEffect.CreateInstance());
				}
			}
		}

		public void RegisterLoop(string filename)
		{
			RegisterLoop(filename, filename);
		}

		public void RegisterLoop(string name, string filename)
		{
			SoundEffect soundEffect = m_contentLoader.LoadSound(filename);

			if (!(m_loopedSounds.ContainsKey(name)))
			{
				m_loopedSoundsRefCount.Add(name, 0);
				m_loopedSounds[name] = soundEffect.CreateInstance();
				m_loopedSounds[name].IsLooped = true;
			}
		}

		public void PlayLoop(string name)
		{
			SoundEffectInstance instance;
			if (m_loopedSounds.TryGetValue(name, out instance))
			{
				// Each PlayLoop must be matched by an EndLoop: after two PlayLoop calls and one
				// EndLoop, the count is 1 and the loop keeps playing.
				m_loopedSoundsRefCount[name]++;
				instance.Play();
			}
		}

		public void EndLoop(string name)
		{
			SoundEffectInstance instance;
			if (m_loopedSounds.TryGetValue(name, out instance))
			{
				m_loopedSoundsRefCount[name]--;
				if (m_loopedSoundsRefCount[name] <= 0)
				{
					instance.Stop();
				}
			}
		}

		public void PlayEffect(string name)
		{
			// Any exception is caught and ignored, so the request plays nothing. One example is
			// Dequeue on a pool registered with zero instances, which happens after the
			// last-played time has already been updated.
			try
			{
				Queue<SoundEffectInstance> array;
				if (m_soundEffects.TryGetValue(name, out array))
				{
					float currentTime = m_gameTime.GetTotalGameTime();
					if (currentTime - m_soundEffectsLastTime[name] < m_effectMinDistance)
					{
						return;
					}
					m_soundEffectsLastTime[name] = currentTime;

					// The queue works round robin. With instances A, B, C, one play takes A and
					// puts it back, leaving B, C, A. The fourth play therefore reuses A, stopping
					// it first if it is still sounding.
					SoundEffectInstance smallestInArray = array.Dequeue();

					if (smallestInArray.State == SoundState.Playing)
					{
						smallestInArray.Stop();
					}

					m_soundEffects[name].Enqueue(smallestInArray);
					smallestInArray.Play();
				}
			}
			catch (Exception)
			{

			}
		}
	}
}
