/*
 * Enumerates five modes: cycle, cycle with offset, oscillate, linear and constant.
 */
namespace SyveRa
{
    public enum Infinity
    {
        Cycle,
        CycleWithOffset,
        Oscillate,
        Linear,
        Constant
    }
}
