/*
 * Operation with separate Start, Run and Finish steps.
 */
namespace SyveRa
{
    public interface IPersistentOperation
    {
        void Start();
        void Run();
        void Finish();
    }
}
