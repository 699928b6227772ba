using System.Xml.Linq;

namespace SyveRa
{
    /// <summary>
    /// Marker class for game property access.
    /// </summary>
    public interface IProperty : IWritableValue
    {
        /// <summary>
        /// Indicates that instance is not allowed to be modified.
        /// </summary>
        bool IsConst { get; set; }

        /// <summary>
        /// Makes a deep copy of this instance.
        /// </summary>
        IProperty Clone();

        /// <summary>
        /// Parses the properties xml data structure.
        /// </summary>
        /// <param name="node"></param>
        void Parse(XElement node);

        /// <summary>
        /// Sets variadic properties to 0 (zero). Properties are allowed to have an expression-value, so this value indicates the value from minValue to maxValue.
        /// </summary>
        void Reset();

        /// <summary>
        /// Sets the value of this property by its string representation.
        /// </summary>
        /// <param name="stringValue"></param>
        bool SetValueByString(string stringValue);

        /// <summary>
        /// Sets the value from an object; the runtime type must match GetValueType.
        /// </summary>
        void SetValue(object v);

    }
}
