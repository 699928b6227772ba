/*
 * Text alignment options, left or center, with Left as the default value.
 */
namespace SyveRa
{
	public enum TextOrientation
	{
		Left,
		Center
	}
}
