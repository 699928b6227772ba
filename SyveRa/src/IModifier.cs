namespace SyveRa
{
    /// <summary>
    /// Represents a modular function that is applied to all registered properties.
    /// </summary>
    public interface IModifier : IParametrizable, INamedObject
    {
        /// <summary>
        /// GUID of this Module.
        /// </summary>
        string Guid { get; set; }


        /// <summary>
        /// Indicates whether this module is being considered while being rendered.
        /// </summary>
        bool Active { get; set; }


        /// <summary>
        /// Registers a property container that this module is applied to.
        /// </summary>
        /// <param name="entity"></param>
        void Register(IPropertyContainer entity);



        /// <summary>
        /// Initialization of modules that require other loaded components.
        /// (i. e. modules that require entities...)
        /// </summary>
        void Initialize();

        /// <summary>
        /// Called when the linked sequence gets activated.
        /// </summary>
        void OnStart();

        /// <summary>
        /// Called when the linked sequence gets deactivated.
        /// </summary>
        void OnEnd();

        /// <summary>
        /// A reset-button like behaviour.
        /// </summary>
        void Reset();

        /// <summary>
        /// Changes the value of the linked modifier instance
        /// </summary>
        void Update();

        /// <summary>
        /// Makes a deep copy of this instance.
        /// </summary>
        IModifier Clone();
    }
}
