using System;

namespace SyveRa
{
    /// <summary>
    /// Wrapper interface for generic classes that represent a value. 
    /// This interface is needed to provide a working method of them.
    /// </summary>
    public interface IWritableValue
    {
        /// <summary>
        /// Name under which the value is looked up.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Writes a boxed value of the wrapped type.
        /// </summary>
        void Write(object value);

        /// <summary>
        /// Gets the wrapped value as object.
        /// </summary>
        object GetValue();

        /// <summary>
        /// Type
        /// </summary>
        Type GetValueType();

        /// <summary>
        /// If this is a VariadicFloatParameter or a VariablePropertyEntity,
        /// the value gets updated from the xml definition.
        /// </summary>
        void UpdateFromXml();
    }
}
