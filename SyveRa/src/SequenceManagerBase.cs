/*
 * Advances a set of sequences to a running time, starting, updating or ending each one, and
 * rebuilds the list of active sequences. Update walks the dictionary on the calling thread.
 * UpdateThreaded splits it into contiguous index ranges, one thread-pool item per range, and
 * blocks until every range signals its event. Workers add to the shared active list under a static
 * lock, so its order can differ between frames. HandleOneSequence applies the time window and the
 * linked-sequence rule.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SyveRa
{
    public class SequenceManagerBase
    {
        /// <summary>
        /// One single-element event array per worker slot, created lazily and reused across calls,
        /// so WaitAny can wait on that one event.
        /// </summary>
        static ManualResetEvent[][] m_doneEvents = new ManualResetEvent[SystemInfo.NumOfThreads][];
        private static object m_sequenceLock = new object();

        public static void Update(float runningTime, Dictionary<string, ISequence> m_sequences, List<ISequence> activeSequences, bool ignoreDeadLink)
        {
            activeSequences.Clear();
            foreach (var item in m_sequences)
            {
                HandleOneSequence(runningTime, m_sequences, activeSequences, ignoreDeadLink, item);
                if (item.Value.Active)
                {
                    activeSequences.Add(item.Value);
                }
            }
        }

        static WaitCallback m_workerCallback = null;
        public static void UpdateThreaded(float runningTime, Dictionary<string, ISequence> m_sequences, List<ISequence> activeSequences, bool ignoreDeadLink)
        {
            if (m_workerCallback == null)
            {
                m_workerCallback = WorkerThreadUpdate;
            }

            int numOfThread = SystemInfo.NumOfThreads;

            activeSequences.Clear();
            
            int length = m_sequences.Count;

            // With no more sequences than threads, the work runs inline instead.
            if (length > numOfThread)
            {
                // For 10 sequences and 4 threads, increment is 2 and the ranges are 0-2, 2-4, 4-6
                // and 6-10; the last slot takes the remainder.
                int increment = length / numOfThread;

                for (int i = 0; i < numOfThread; i++)
                {
                    if (m_doneEvents[i] == null)
                    {
                        m_doneEvents[i] = new ManualResetEvent[1];
                    }

                    if (m_doneEvents[i][0] == null)
                    {
                        m_doneEvents[i][0] = new ManualResetEvent(false);
                    }

                    // Resetting before queueing makes the wait below block until this call's
                    // worker finishes.
                    m_doneEvents[i][0].Reset();

                    int startIndex = i * increment;
                    int endIndex = startIndex + increment;

                    if (i == numOfThread - 1)
                    {
                        endIndex = length;
                    }

                    int doneIndex = i;
                    WorkThreadArgs args = new WorkThreadArgs(runningTime, m_sequences, activeSequences, ignoreDeadLink, startIndex, endIndex, doneIndex);

                    ThreadPool.QueueUserWorkItem(m_workerCallback, args);
                }

                for (int i = 0; i < numOfThread; i++)
                {
                    WaitHandle.WaitAny(m_doneEvents[i]);
                }
            }
            else
            {
                Update(runningTime, m_sequences, activeSequences, ignoreDeadLink);
            }
        }

        private static void WorkerThreadUpdate(object argObj)
        {
            WorkThreadArgs args = (WorkThreadArgs)argObj;
            
            for (int i = args.startIndex; i < args.endIndex; i++)
            {
                // ElementAt enumerates the dictionary from the start, so every worker relies on
                // the dictionary staying unchanged during the update.
                var item = args.m_sequences.ElementAt(i);             
                HandleOneSequence(args.runningTime, args.m_sequences, args.activeSequences, args.ignoreDeadLink, item);

                if (item.Value.Active)
                {
                    lock (m_sequenceLock)
                    {
                        args.activeSequences.Add(item.Value);
                    }
                }
            }

            m_doneEvents[args.doneIndex][0].Set();
        }

        struct WorkThreadArgs
        {
            public float runningTime;
            public Dictionary<string, ISequence> m_sequences;
            public List<ISequence> activeSequences;
            public bool ignoreDeadLink;
            public int startIndex;
            public int endIndex;
            public int doneIndex;

            public WorkThreadArgs(float runningTime, Dictionary<string, ISequence> m_sequences, List<ISequence> activeSequences,
                bool ignoreDeadLink, int startIndex, int endIndex, int doneIndex)
            {
                this.runningTime = runningTime;
                this.m_sequences = m_sequences;
                this.activeSequences = activeSequences;
                this.ignoreDeadLink = ignoreDeadLink;
                this.startIndex = startIndex;
                this.endIndex = endIndex;
                this.doneIndex = doneIndex;
            }
        }

        private static void HandleOneSequence(float runningTime, Dictionary<string, ISequence> m_sequences, List<ISequence> activeSequences, bool ignoreDeadLink, KeyValuePair<string, ISequence> item)
        {
            ISequence sequence = item.Value;

            if (!sequence.Dead && IsSequenceAtTime(runningTime, sequence))
            {
                if (!sequence.Active)
                {
                    // If the linked sequence's entity is still alive, this sequence and its entity
                    // are killed before starting. It can only start once the linked entity has
                    // died. A linked Guid that resolves to a non-entity sequence throws on the
                    // cast.
                    if (!ignoreDeadLink && sequence.LinkedSequenceGuid != null)
                    {
                        ISequence linkedValue;
                        m_sequences.TryGetValue(sequence.LinkedSequenceGuid, out linkedValue);
                        IEntitySequence linkedSequence = (IEntitySequence)linkedValue;
                        
                        if (linkedSequence != null)
                        {
                            if (!linkedSequence.GetEntity().Dead)
                            {
                                sequence.Dead = true;
                                if (sequence is IEntitySequence)
                                {
                                    (sequence as IEntitySequence).GetEntity().Dead = true;
                                }
                            }
                        }
                    }

                    if (!sequence.Dead)
                    {
                        sequence.Active = true;
                        sequence.OnStart();
                    }
                }

                // Update runs on every frame inside the window, including the frame that started
                // it.
                sequence.Update();
            }
            else
            {
                if (sequence.Active)
                {
                    sequence.Active = false;
                    sequence.OnEnd();
                }
            }
        }

        public static bool IsSequenceAtTime(float runningTime, ISequence sequence)
        {
            // Time 0 is nudged below zero, so even a sequence with start 0 is not active at
            // exactly 0.
            if (runningTime == 0)
            {
                runningTime = -0.001f;
            }

            if (sequence.StartTime * 1000 <= runningTime)
            {
                // A duration of -1 means there is no end. Start 1.5 with duration 2 is active for
                // 1500 ≤ t < 3500.
                if ((sequence.Duration + sequence.StartTime) * 1000 > runningTime || sequence.Duration == -1)
                {
                    return !sequence.Dead;
                }
            }

            return false;
        }
    }
}
