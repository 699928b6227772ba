namespace SyveRa
{
    /// <summary>
    /// Represents an event. 
    /// An event is fired exactly once at a specified time.
    /// </summary>
    public interface IParameterEvent : IParametrizable
    {
        /// <summary>
        /// Fire-time of this event.
        /// </summary>
        float Time { get; set; }

        /// <summary>
        /// GUID of this event.
        /// </summary>
        string Guid { get; set; }

        /// <summary>
        /// This event is fired by the sequence that it is attached to at the specified time.
        /// </summary>
        void OnEnd();
    }
}
