/*
 * Converts objects to and from JSON-ready values; serialization reports success through its
 * boolean return.
 */
using System;
namespace SyveRa
{
    public interface IJsonSerializerStrategy
    {
        bool SerializeNonPrimitiveObject(object input, out object output);

        object DeserializeObject(object value, Type type);
    }
}
