/*
 * Three speed states, slow, normal and fast, valued zero to two.
 */
namespace SyveRa
{
    public enum SpeedState
    {
        slow,
        normal,
        fast
    }
}
