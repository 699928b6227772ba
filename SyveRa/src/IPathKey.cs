using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// This interface is provided to generalize the access of key instances of different representations.
    /// </summary>
    public interface IPathKey
    {
        /// <summary>
        /// Number of different curves for this instance.
        /// </summary>
        int NumOfCurve { get; set; }

        /// <summary>
        /// Index of this key instances into the hole AnimationCurve array.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Time of this key instance.
        /// </summary>
        float Time { get; set; }

        /// <summary>
        /// Gets the value of a specific curve.
        /// </summary>
        /// <param name="curveNumber"></param>
        float GetValue(int curveNumber);

        /// <summary>
        /// Sets the value of a specific curve.
        /// </summary>
        /// <param name="curveNumber"></param>
        /// <param name="value"></param>
        void SetValue(int curveNumber, float value);
    }
}
