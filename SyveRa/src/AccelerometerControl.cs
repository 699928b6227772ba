/*
 * Holds an accelerometer reading as a Vector3 and an on/off flag. Both are exposed as plain
 * read/write properties, with nothing done to a value between its setter and its getter.
 */
using System;
using Microsoft.Xna.Framework;
using Ninject;

namespace SyveRa
{
    public class AccelerometerControl : IAccelerometerControl
    {
        protected Vector3 m_accelReading;

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        public Vector3 AccelReading { get { return m_accelReading; } set { m_accelReading = value; } }
        public bool AccelActive { get { return m_accelActive; } set { m_accelActive = value; } }

        /// <summary>
        /// Starts true, so AccelActive reports active until a caller sets it false.
        /// </summary>
        protected bool m_accelActive = true;

        AverageFilter m_filteredAccelX = new AverageFilter(10);
        AverageFilter m_filteredAccelY = new AverageFilter(10);
        AverageFilter m_filteredAccelZ = new AverageFilter(10);

        public AccelerometerControl()
        {
        }

        public float GetTildeAngle()
        {
            throw new Exception("Not implemented");
        }
    }
}
