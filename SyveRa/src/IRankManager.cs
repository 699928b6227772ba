/*
 * Holds a current rank, a FixedRank flag, and an Update method.
 */
namespace SyveRa
{
    public interface IRankManager
    {
        int CurrentRank { get; set; }
        bool FixedRank { get; set; }

        void Update();
    }
}
