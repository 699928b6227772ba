/*
 * Keeps a level's sequences by guid and drives them from the level clock. Adding a sequence
 * switches it off, links it back to this manager and widens the recorded track count and playing
 * time. Each frame, Update hands the whole set, the active list and the collision flag to
 * SequenceManagerBase. Drawing and the active-sequence loop work on that active list, split by
 * track: track 0 goes through DrawFirstTrack, all other tracks through Draw and
 * ForeachActiveSequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyveRa
{
    public class SequenceManager : ISequenceManager
    {
        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        private Dictionary<string, ISequence> m_sequences = new Dictionary<string, ISequence>(1024);

        /// <summary>
        /// Nothing in this class adds to this list; it is passed to
        /// SequenceManagerBase.UpdateThreaded on every Update and emptied by Clear.
        /// </summary>
        private List<ISequence> m_activeSequences = new List<ISequence>(128);

        /// <summary>
        /// Highest TrackId seen, not a count: sequences on tracks 0 and 2 leave it at 2.
        /// </summary>
        private int m_numOfTracks;

        private float m_playingTime;

        public List<ISequence> ActiveSequences { get { return m_activeSequences; } }

        public int NumOfTracks { get { return m_numOfTracks; } set { m_numOfTracks = value; } }

        public float PlayingTime { get { return m_playingTime; } }

        public SequenceManager()
        {
            m_sequences = new Dictionary<string, ISequence>();
            m_playingTime = 0;
        }

        public void AddSequence(ISequence sequence)
        {
            sequence.Active = false;
            sequence.SequenceManager = this;
            if (sequence is IEntitySequence)
            {
                IDynamicEntity dynob = (sequence as IEntitySequence).GetEntity();
                if (dynob is ChildEntity2D)
                {
                    (dynob as ChildEntity2D).InitializeChild(this);
                }
            }
            // Indexer assignment, so a sequence with an existing guid replaces the stored one
            // instead of throwing.
            m_sequences[sequence.Guid] = sequence;
            m_numOfTracks = Math.Max(m_numOfTracks, sequence.TrackId);
            // End of the latest sequence: a start of 5 and a duration of 3 raise it to 8 if it was
            // lower; DeleteSequenceByGuid lowers neither this nor the track count.
            m_playingTime = Math.Max(m_playingTime, sequence.StartTime + sequence.Duration);
        }

        public ISequence GetSequenceByGuid(string guid)
        {
            // Throws KeyNotFoundException for an unknown guid.
            return m_sequences[guid];
        }

        public void DeleteSequenceByGuid(string guid)
        {
            m_sequences.Remove(guid);
        }

        public List<ISequence> GetSequencesAtTime(float time)
        {
            return m_sequences.Values.Where(sequence => SequenceManagerBase.IsSequenceAtTime(time, sequence)).ToList();
        }

        public List<ISequence> GetSequencesAtCurrentTime()
        {
            return GetSequencesAtTime(m_gameTime.GetLevelTime());
        }

        public void ForeachSequence(Action<ISequence> action)
        {
            m_sequences.Values.ForEach(action);
        }

        public void ForeachActiveSequence(Action<ISequence> action)
        {
            foreach (ISequence sequence in m_activeSequences)
            {
                // Track 0 is skipped, as in Draw; those sequences are only reached through
                // DrawFirstTrack.
                if (sequence.TrackId != 0)
                {
                    action(sequence);
                }
            }
        }

        public void ForeachSequenceWhere(Func<ISequence, bool> predicate, Action<ISequence> action)
        {
            m_sequences.Values.Where(predicate).ForEach(action);
        }

        public void OnStart()
        {
        }

        public void OnEnd()
        {
        }

        public void Reset()
        {
            // Resets every stored sequence, active or not; the active list, playing time and track
            // count are kept.
            m_sequences.Values.ForEach(sequence => sequence.Reset());
        }

        public void Clear()
        {
            // Entities of entity sequences are disposed before the store is emptied; NumOfTracks
            // keeps its value.
            m_playingTime = 0;
            m_activeSequences.Clear();
            m_sequences.Values.ForEach(sequence =>
            {
                if (sequence is EntitySequence)
                {
                    (sequence as EntitySequence).GetEntity().Dispose();
                }
            }
            );
            m_sequences.Clear();
        }

        public void Update()
        {
            float levelTime = m_gameTime.GetLevelTime();
            SequenceManagerBase.UpdateThreaded(levelTime, m_sequences, m_activeSequences, m_systemInfo.CollisionOff);
        }

        public void DrawFirstTrack()
        {
            // Calling this and then Draw draws each active sequence once, with track 0 first.
            foreach (ISequence sequence in m_activeSequences)
            {
                if (sequence.TrackId == 0)
                {
                    sequence.Draw();
                }
            }
        }

        public void Draw()
        {
            foreach (ISequence sequence in m_activeSequences)
            {
                if (sequence.TrackId != 0)
                {
                    sequence.Draw();
                }
            }
        }
    }
}
