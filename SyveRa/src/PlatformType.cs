/*
 * Enumerates the platforms the code distinguishes, including mobile, web, desktop and editor.
 */
namespace SyveRa
{
    public enum PlatformType
    {
        IOS,
        ANDROID,
        WEB,
        FLASH,
        STANDALONE_WIN,
        STANDALONE_OSX,
        STANDALONE_LINUX,
        EDITOR,
        DRAVORA
    }
}
