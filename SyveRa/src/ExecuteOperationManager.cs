/*
 * Undo and redo history of at most 20 operations, kept as two stacks. Adding an operation drops
 * the oldest when full and clears the redo stack. Undo moves the newest item to the redo stack and
 * calls its UndoOperation, and redo moves it back and calls RedoOperation. Because items only move
 * between the stacks and adding clears redo, the two stacks together never hold more than 20.
 */
using System.Collections.Generic;

namespace SyveRa
{
    public class ExecuteOperationManager : IExecuteOperationManager
    {
        public ExecuteOperationManager()
        {
            m_undoList = new List<IExecuteOperation>(m_maxUndoSteps);
            m_redoList = new List<IExecuteOperation>(m_maxUndoSteps);
        }

        public void AddOperation(IExecuteOperation operation)
        {
            // Example: with 20 entries, entry 0 is removed before the new one is appended, so the
            // count stays 20.
            if (m_undoList.Count == m_maxUndoSteps)
                m_undoList.RemoveAt(0);
            m_undoList.Add(operation);
            m_redoList.Clear();
        }

        public void UndoOperation()
        {
            if (m_undoList.Count > 0)
            {
                int last = m_undoList.Count - 1;
                IExecuteOperation item = m_undoList[last];
                m_undoList.RemoveAt(last);
                m_redoList.Add(item);
                // The item is moved before its undo runs, so if UndoOperation throws, the item
                // already sits on the redo stack.
                item.UndoOperation();
            }
        }

        public void RedoOperation()
        {
            if (m_redoList.Count > 0)
            {
                int last = m_redoList.Count - 1;
                IExecuteOperation item = m_redoList[last];
                m_redoList.RemoveAt(last);
                m_undoList.Add(item);
                item.RedoOperation();
            }
        }

        const int                   m_maxUndoSteps = 20;
        private List<IExecuteOperation>   m_undoList;
        private List<IExecuteOperation>   m_redoList;
    }
}
