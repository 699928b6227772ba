namespace SyveRa
{
    /// <summary>
    /// Source of named properties that modifiers and sequences write to.
    /// </summary>
    public interface IPropertyContainer
    {
        /// <summary>
        /// Gets a certain IProperty instance by its name.
        /// </summary>
        /// <param name="name"></param>
        IProperty GetPropertyByName(string name);
        /// <summary>
        /// Looks up a sub-object that accepts parameters, by type string and id name.
        /// </summary>
        IParametrizable GetParameterContainer(string typeClassString, string idName);
    }
}
