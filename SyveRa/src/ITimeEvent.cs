/*
 * A named event with an execute time and actions added through AddAction.
 */
using System;

namespace SyveRa
{
    public interface ITimeEvent
    {
        float ExecuteTime { get; set; }

        string Name { get; set; }

        void Execute();

        void AddAction(Action action);
    }
}
