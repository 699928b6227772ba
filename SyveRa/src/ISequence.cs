using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Provides methods to execute a specific behaviour at a specified time.
    /// </summary>
    public interface ISequence : IParametrizable, INamedObject
    {
        /// <summary>
        /// Gets the Parameter XML description of InstanceParameters (EntityParameters).
        /// </summary>
        /// <param name="parameterName"></param>
        InstanceParameter GetInstanceParameter(string parameterName);

        /// <summary>
        /// Gets the Parameter XML description of fixed sequence parameters.
        /// </summary>
        /// <param name="parameterName"></param>
        XElement GetParameterXml(string parameterName);

        /// <summary>
        /// GUID of this sequence.
        /// </summary>
        string Guid { get; set; }

        /// <summary>
        /// GUID of another sequence that gets exchanged on the template instanciation...
        /// </summary>
        string LinkedSequenceGuid { get; }
        

        /// <summary>
        /// Reference to this sequence's track.
        /// </summary>
        int TrackId { get; set; }

        /// <summary>
        /// Indicates whether this sequence won't be executed anymore. (only for SequenceEditor use).
        /// </summary>
        bool Dead { get; set; }

        /// <summary>
        /// Indicates whether this sequence is being updated and drawn....
        /// </summary>
        bool Active { get; set; }

        /// <summary>
        /// First occurance of the sequence.
        /// </summary>
        float StartTime { get; set; }

        /// <summary>
        /// Duration of single execution.
        /// </summary>
        float Duration { get; set; }

        /// <summary>
        /// Indicates the repetition.
        /// </summary>
        bool Repeat { get; set; }

        /// <summary>
        /// Second initialization phase to link all required entities.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets the sequence manager than this sequence is linked to.
        /// Needed for EventSequences...
        /// </summary>
        ISequenceManager SequenceManager { get; set; }

        /// <summary>
        /// Executes sequence behaviour.
        /// </summary>
        void Update();

        /// <summary>
        /// Draws a sequence. This method gets called from outside the sequence manager after iteration of hole sequence...
        ///  Needed i.e. for SpriteSequences.
        /// </summary>
        void Draw();

        /// <summary>
        /// Enables the current sequence.
        /// </summary>
        void OnStart();

        /// <summary>
        /// Disables the current sequence.
        /// </summary>
        void OnEnd();

        /// <summary>
        /// Resets the current sequence. 
        /// </summary>
        void Reset();
    }
}
