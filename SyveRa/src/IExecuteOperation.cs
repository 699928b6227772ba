/*
 * Contract for a reversible action that can be executed, undone and redone.
 */
namespace SyveRa
{
    public interface IExecuteOperation
    {
        void ExecuteOperation();
        void UndoOperation();
        void RedoOperation();
    }
}
