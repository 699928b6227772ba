/*
 * Three quality levels, LOW, NORMAL and HIGH, valued zero to two by default.
 */
namespace SyveRa
{
    public enum QualityType
    {
        LOW,
        NORMAL,
        HIGH
    }
}
