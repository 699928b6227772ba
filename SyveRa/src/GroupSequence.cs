using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// A sequence holding child sequences. The children run on the group's own timeline: their
    /// start times count from the group's start. Entity children take the group's Offset and
    /// Mirror parameters.
    /// </summary>
    public class GroupSequence : Sequence
    {
        protected Dictionary<string, ISequence> m_sequences = new Dictionary<string, ISequence>();
        protected List<ISequence> m_activeSequences = new List<ISequence>();

        protected Vector2 m_offset;
        protected bool m_mirror;

        /// <summary>
        /// Children started and not yet ended.
        /// </summary>
        public List<ISequence> ActiveSequences { get { return m_activeSequences; } }

        /// <summary>
        /// A child with a guid already present replaces the earlier one.
        /// </summary>
        public void AddSequence(ISequence sequence)
        {
            sequence.Active = false;
            if (sequence is IEntitySequence)
            {
                (sequence as IEntitySequence).SetOffset(m_offset);
                (sequence as IEntitySequence).SetMirror(m_mirror);
            }
            m_sequences[sequence.Guid] = sequence;
        }

        public void Clear()
        {
            m_activeSequences.Clear();
            m_sequences.Clear();
        }

        public void ForeachSequence(Action<ISequence> action)
        {
            m_sequences.Values.ForEach(action);
        }

        public override void AddParameter(InstanceParameter parameter)
        {
            base.AddParameter(parameter);

            if (parameter.name == "Offset")
            {
                m_offset = (Vector2)parameter.value;
            }

            if (parameter.name == "Mirror")
            {
                m_mirror = (bool)parameter.value;
            }
        }

        /// <summary>
        /// Children are started, updated and ended by the group's running time, on the calling
        /// thread.
        /// </summary>
        public override void Update()
        {
            base.Update();
            SequenceManagerBase.Update(m_runningTime, m_sequences, m_activeSequences, true);
        }

        public override void Draw()
        {
            base.Draw();
            m_activeSequences.ForEach(sequence => sequence.Draw());
        }

        /// <summary>
        /// Ending the group ends its running children.
        /// </summary>
        public override void OnEnd()
        {
            base.OnEnd();
            foreach (ISequence sequence in m_activeSequences)
            {
                sequence.Active = false;
                sequence.OnEnd();
            }
            m_activeSequences.Clear();
        }

        public override void Reset()
        {
            base.Reset();
            m_sequences.Values.ForEach(sequence => sequence.Reset());
        }
    }
}
