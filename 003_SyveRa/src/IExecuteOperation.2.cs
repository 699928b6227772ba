namespace SyveRa
{
    /// <summary>
    /// A reversible editor action.
    /// </summary>
    public interface IExecuteOperation
    {
        void ExecuteOperation();
        void UndoOperation();
        void RedoOperation();
    }
}
