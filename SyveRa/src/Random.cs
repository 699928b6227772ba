/*
 * Produces random values from a cryptographic generator kept in a static field, created by the
 * first constructor and shared by every instance. Each method draws four fresh bytes and reads
 * them as an int, a uint, or a fraction of uint.MaxValue.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class Random
    {
        static RNGCryptoServiceProvider m_rand;

        public Random()
        {
            if (m_rand == null)
            {
                m_rand = new RNGCryptoServiceProvider();
            }
        }
        
        public Vector2 Direction(float angleStart, float angleEnd)
        {
            float angle = RandBetween(angleStart, angleEnd);
            // Angles are in radians. An angle of 0 gives (0,-1), and other angles rotate that
            // vector about Z.
            Vector2 direction = -Vector2.UnitY;
            direction = Vector2.Transform(direction, Matrix.CreateRotationZ(angle));

            return direction;
        }

        public int Next()
        {
            byte[] rand = new byte[4];
            m_rand.GetBytes(rand);

            return BitConverter.ToInt32(rand, 0);
        }

        public float NextFloat()
        {
            byte[] rand = new byte[4];
            m_rand.GetBytes(rand);
            uint randValue = BitConverter.ToUInt32(rand, 0);
            // Dividing by uint.MaxValue makes both 0 and 1 reachable.
            return (float)(randValue / ((double)uint.MaxValue));
        }

        public double NextDouble()
        {
            byte[] rand = new byte[4];
            m_rand.GetBytes(rand);
            uint randValue = BitConverter.ToUInt32(rand, 0);
            return (double)randValue / ((double)uint.MaxValue);
        }

        public float RandBetween(float min, float max)
        {
            byte[] rand = new byte[4];
            m_rand.GetBytes(rand);
            uint randValue = BitConverter.ToUInt32(rand, 0);
            float floatRandValue = (float)(randValue / ((double)uint.MaxValue));
            // If min > max, the result still lies between them.
            return min + (floatRandValue * (max - min));
        }

        public int Next(int min, int max)
        {
            if (min == max)
            {
                return min;
            }

            // Reversed bounds return max without drawing.
            if (min > max)
            {
                return max;
            }

            byte[] rand = new byte[4];
            m_rand.GetBytes(rand);
            uint randValue = BitConverter.ToUInt32(rand, 0);

            // The upper bound is exclusive: min 3 and max 7 give range 4 and results 3..6.
            int range = max - min;
            return (int)((randValue % range) + min);
        }
    }
}
