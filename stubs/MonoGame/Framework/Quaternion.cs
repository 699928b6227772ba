// Stand-in for MonoGame's Microsoft.Xna.Framework.Quaternion: a rotation quaternion with real math.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public Quaternion(Vector3 vectorPart, float scalarPart)
        {
            X = vectorPart.X;
            Y = vectorPart.Y;
            Z = vectorPart.Z;
            W = scalarPart;
        }

        /// <summary>
        /// Yaw about Y, pitch about X, roll about Z, applied roll first: q = yaw * pitch * roll.
        /// </summary>
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sy = (float)Math.Sin(yaw * 0.5f);
            float cy = (float)Math.Cos(yaw * 0.5f);
            float sp = (float)Math.Sin(pitch * 0.5f);
            float cp = (float)Math.Cos(pitch * 0.5f);
            float sr = (float)Math.Sin(roll * 0.5f);
            float cr = (float)Math.Cos(roll * 0.5f);

            return new Quaternion(cy * sp * cr + sy * cp * sr,
                                  sy * cp * cr - cy * sp * sr,
                                  cy * cp * sr - sy * sp * cr,
                                  cy * cp * cr + sy * sp * sr);
        }

        public void Normalize()
        {
            float scale = 1f / (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            X *= scale;
            Y *= scale;
            Z *= scale;
            W *= scale;
        }

        public static Quaternion Normalize(Quaternion quaternion)
        {
            quaternion.Normalize();
            return quaternion;
        }

        public static Quaternion Inverse(Quaternion quaternion)
        {
            float scale = 1f / (quaternion.X * quaternion.X + quaternion.Y * quaternion.Y + quaternion.Z * quaternion.Z + quaternion.W * quaternion.W);
            return new Quaternion(-quaternion.X * scale, -quaternion.Y * scale, -quaternion.Z * scale, quaternion.W * scale);
        }

        /// <summary>
        /// The Hamilton product.
        /// </summary>
        public static Quaternion operator *(Quaternion q1, Quaternion q2)
        {
            return new Quaternion(q1.W * q2.X + q1.X * q2.W + q1.Y * q2.Z - q1.Z * q2.Y,
                                  q1.W * q2.Y - q1.X * q2.Z + q1.Y * q2.W + q1.Z * q2.X,
                                  q1.W * q2.Z + q1.X * q2.Y - q1.Y * q2.X + q1.Z * q2.W,
                                  q1.W * q2.W - q1.X * q2.X - q1.Y * q2.Y - q1.Z * q2.Z);
        }
    }
}
