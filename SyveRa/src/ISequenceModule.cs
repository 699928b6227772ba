/*
 * A module bound to one sequence with its own start time and duration, holding parameter events
 * that can be added, iterated, or removed by time or guid.
 */
using System;

namespace SyveRa
{
    public interface ISequenceModule : IModule, IParametrizable, INamedObject
    {
        float StartTime { get; set; }
        float Duration { get; set; }
        

        void RegisterSequence(ISequence sequence);

        ISequence GetSequence();

        void AddEvent(IParameterEvent ev);

        void ForeachEvent(Action<IParameterEvent> action);

        void RemoveEventAtTime(float time);

        void RemoveEventByGuid(string guid);
    }
}
