/*
 * Turns a string into a boxed value of the requested type by dispatching on the type. Vector,
 * quaternion, float and float array parsing go to helper methods, and a type with no branch yields
 * null.
 */
using System;
using Microsoft.Xna.Framework;
using System.Linq;

namespace SyveRa
{
    public class StringConverter 
    {
        public static object FromType(Type type, string valueAsString)
        {
            if (type == typeof(Vector3))
            {
                var v = valueAsString.ParseVector3();
                return v;
            }
            else if (type == typeof(Vector4))
            {
                var v = Extensions.ParseVector4(valueAsString);
                return v;
            }
            else if (type == typeof(Vector2))
            {
                var v = valueAsString.ParseVector2();
                return v;
            }
            else if (type == typeof(int))
            {
                // int.Parse and bool.Parse throw FormatException on bad text; bool.Parse accepts
                // True or false in any letter case.
                var v = int.Parse(valueAsString);
                return v;
            }
            else if (type == typeof(Quaternion))
            {
                var v = valueAsString.ParseQuaternion();
                return v;
            }
            else if (type == typeof(string))
            {
                var v = valueAsString;
                return v;
            }
            else if (type == typeof(float))
            {
                var v = valueAsString.ParseFloat();
                return v;
            }
            else if (type == typeof(float[]))
            {
                var v = InstanceParameter.ParseFloatArray(valueAsString);
                return v;
            }
            else if (type == typeof(bool))
            {
                var v = bool.Parse(valueAsString);
                return v;
            }
            else if (type == typeof(ParameterArray))
            {
                // The result is a List of strings, not a ParameterArray. Outer whitespace is
                // trimmed, lines are split on Environment.NewLine and blank lines are dropped, but
                // each line keeps its own spaces.
                var splits = valueAsString.Trim().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                var v = splits.ToList<string>();
                return v;
            }
            else
            {
                return null;
            }
        }
    }
}
