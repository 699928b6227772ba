/*
 * Declares an internal widget whose Update call returns an integer result.
 */
namespace SyveRa
{
    interface IInteractionWidget
    {
        int Update();
    }
}
