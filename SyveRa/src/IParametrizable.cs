namespace SyveRa
{
    /// <summary>
    /// Receives parameters read from data files.
    /// </summary>
    public interface IParametrizable
    {
        /// <summary>
        /// Adds an InstanceParamater to this instance.
        /// </summary>
        /// <param name="parameter"></param>
        void AddParameter(InstanceParameter parameter);
    }
}
