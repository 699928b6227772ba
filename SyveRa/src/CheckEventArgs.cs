/*
 * Carries an item id and its checked state as event data; both are set by the constructor and can
 * be changed afterwards.
 */
using System;

namespace SyveRa
{

    public class CheckEventArgs : EventArgs
    {
        public int ItemId { get; set; }

        public bool IsChecked { get; set; }

        public CheckEventArgs(int itemId, bool isChecked)
        {
            this.ItemId = itemId;
            this.IsChecked = isChecked;
        }
    }
}
