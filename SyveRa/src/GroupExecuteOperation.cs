/*
 * Bundles several operations into one, so they execute, undo and redo as a unit. Each call
 * forwards to the members in the order they were added.
 */
using System.Collections.Generic;

namespace SyveRa
{
    public class GroupExecuteOperation : IExecuteOperation
    {
        /// <summary>
        /// Undo runs the members in the same insertion order as execute, not in reverse.
        /// </summary>
        List<IExecuteOperation> m_operationList = new List<IExecuteOperation>();

        /// <summary>
        /// Operations added after ExecuteOperation also take part in later undo and redo calls.
        /// </summary>
        public void AddOperation(IExecuteOperation operation)
        {
            m_operationList.Add(operation);
        }

        public void ExecuteOperation()
        {
            m_operationList.ForEach(op =>
                                      {
                                          op.ExecuteOperation();
                                          return;
                                      });
        }

        public void UndoOperation()
        {
            m_operationList.ForEach(op =>
                                      {
                                          op.UndoOperation();
                                          return;
                                      });
        }

        public void RedoOperation()
        {
            m_operationList.ForEach(op =>
                                        {
                                            op.RedoOperation();
                                            return;
                                        });
        }
    }
}
