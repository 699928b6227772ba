/*
 * Manages ISequence objects keyed by guid: it adds, finds and deletes them, returns those at a
 * given or the current time, exposes the active list and a playing time, and drives start, end,
 * reset, clear, update and draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    public interface ISequenceManager
    {
        void AddSequence(ISequence sequence);
        ISequence GetSequenceByGuid(string guid);
        void DeleteSequenceByGuid(string guid);
        List<ISequence> GetSequencesAtTime(float time);
        List<ISequence> GetSequencesAtCurrentTime();

        List<ISequence> ActiveSequences { get; }
       
        /// <summary>
        /// Lets callers run an action over the held sequences without getting the collection
        /// itself.
        /// </summary>
        void ForeachSequence(Action<ISequence> action);


        float PlayingTime { get; }


        void OnStart();
        void OnEnd();


        void Reset();
        void Clear();


        void Update();


        void Draw();       
        void DrawFirstTrack();

    }
}
