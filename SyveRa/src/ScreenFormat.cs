/*
 * Screen formats; the trailing comments give each member's default integer value.
 */
namespace SyveRa
{
    public enum ScreenFormat
    {
        WSVGA, // 0
        IPHONE4, // 1
        WXGA800, // 2
        WVGA800, // 3
        WXGA, // 4
        IPHONE5, // 5
        WXGA720, // 6
        WVGA854, // 7
        HD // 8
    }
}
