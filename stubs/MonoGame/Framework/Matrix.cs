// Stand-in for MonoGame's Microsoft.Xna.Framework.Matrix: a 4x4 matrix for row vectors
// (v * M), translation in M41..M43.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity
        {
            get
            {
                Matrix result = new Matrix();
                result.M11 = 1f;
                result.M22 = 1f;
                result.M33 = 1f;
                result.M44 = 1f;
                return result;
            }
        }

        /// <summary>
        /// Rotation by angle (radians) about the given unit axis.
        /// </summary>
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float x = axis.X;
            float y = axis.Y;
            float z = axis.Z;
            float sin = (float)Math.Sin(angle);
            float cos = (float)Math.Cos(angle);
            float t = 1f - cos;

            Matrix result = Identity;
            result.M11 = x * x * t + cos;
            result.M12 = x * y * t + z * sin;
            result.M13 = x * z * t - y * sin;
            result.M21 = x * y * t - z * sin;
            result.M22 = y * y * t + cos;
            result.M23 = y * z * t + x * sin;
            result.M31 = x * z * t + y * sin;
            result.M32 = y * z * t - x * sin;
            result.M33 = z * z * t + cos;
            return result;
        }

        public static Matrix CreateRotationZ(float radians)
        {
            return CreateFromAxisAngle(Vector3.UnitZ, radians);
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            Matrix result = Identity;
            result.M41 = position.X;
            result.M42 = position.Y;
            result.M43 = position.Z;
            return result;
        }
    }
}
