namespace SyveRa
{
    /// <summary>
    /// Provides a name identification for objects in TeG2.
    /// </summary>
    public interface INamedObject
    {
        /// <summary>
        /// Name used to look objects up, so it should be unique within its scope.
        /// </summary>
        string Name { get; set; }
    }
}
