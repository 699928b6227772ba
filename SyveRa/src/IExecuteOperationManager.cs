/*
 * Undo and redo contract, implemented by ExecuteOperationManager with a 20-step history.
 */
namespace SyveRa
{
    public interface IExecuteOperationManager
    {
        void AddOperation(IExecuteOperation operation);
        void UndoOperation();
        void RedoOperation();
    }
}
