/*
 * Contract for accelerometer input: the latest reading, an active flag, and an angle derived from
 * it.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public interface IAccelerometerControl
    {
        Vector3 AccelReading { get; set; }
        bool AccelActive { get; set; }

        float GetTildeAngle();
    }
}
