namespace SyveRa
{
    /// <summary>
    /// Specific behaviour of a modifier that modifies the property by an animation curve.
    /// Provides access to all entities within the animation path data structure.
    /// </summary>
    public interface IPathModifier : IModifier, IParametrizable, INamedObject
    {
        /// <summary>
        /// Animation property name to be modified when ModifierSequence is being executed:
        /// Method will only run on a registered IPropertyContainer...
        /// </summary>
        string PropertyName { get; }



        /// <summary>
        /// Inserts IPathKey instance into the animation curve.
        /// </summary>
        /// <param name="pathKey"></param>
        void InsertKey(IPathKey pathKey);

        /// <summary>
        /// Deletes a specific IPathKey instance from animation curve.
        /// </summary>
        /// <param name="pathKey"></param>
        void DeleteKey(IPathKey pathKey);

        /// <summary>
        /// Finds a specific IPathKey instance into the animation curve and
        /// updates it with the new value:
        /// Needed when the time-value of the key was changed.
        /// </summary>
        /// <param name="pathKey"></param>
        void UpdateKey(IPathKey pathKey);

        /// <summary>
        /// Implements the executing of the IPathModifier.
        /// </summary>
        /// <param name="time"></param>
        void Update(float time);


        /// <summary>
        /// Retrieves the value value of a specific key and curve.
        /// </summary>
        /// <param name="curveNumber"></param>
        /// <param name="keyIndex"></param>
        float GetValue(int curveNumber, int keyIndex);

        /// <summary>
        /// Retrieves the time value of a specific key.
        /// </summary>
        /// <param name="curveNumber"></param>
        /// <param name="keyIndex"></param>
        float GetTime(int curveNumber, int keyIndex);

        /// <summary>
        /// Gets the number of different curves.
        /// </summary>
        int GetNumOfCurves();

        /// <summary>
        /// Gets the number of key instances.
        /// </summary>
        int GetNumOfKeys();
    }
}
