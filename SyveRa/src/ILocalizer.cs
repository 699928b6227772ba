namespace SyveRa
{
    /// <summary>
    /// Looks up localized strings by key.
    /// </summary>
    public interface ILocalizer
    {
        /// <summary>
        /// Returns a BELBEDOR Localization text.
        /// </summary>
        /// <param name="name"></param>
        string GetText(string name);

        /// <summary>
        /// Returns a BELBEDOR Localization ressource.
        /// </summary>
        /// <param name="name"></param>
        string GetResource(string name);
    }
}
