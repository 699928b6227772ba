namespace SyveRa
{
    /// <summary>
    /// General repository to store game properties for global access.
    /// </summary>
    public interface IGlobalProperties
    {
        /// <summary>
        /// Adds a property to this repository.
        /// </summary>
        /// <param name="property"></param>
        void AddProperty(IProperty property);

        /// <summary>
        /// Gets a single property by name.
        /// </summary>
        /// <param name="name"></param>
        IProperty GetPropertyByName(string name);

        /// <summary>
        /// Sets all properties to their initial value.
        /// </summary>
        void Reset();

        /// <summary>
        /// Removes all properties.
        /// </summary>
        void Clear();
    }
}
