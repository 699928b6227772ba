/*
 * Fills one row of an item list dialog with its text, a displayed index and a score, writing to
 * per-row text panels found by item number.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class ItemScoreDialog : ItemListDialog
    {
        public void SetItem(int itemNumber, int displayIndex, string text, long score)
        {
            SetItem(text, itemNumber);


            // Item 3 uses widgets "index_3" and "score_3", which must exist and be TextPanels.
            string textControlIndex = "index_" + itemNumber.ToString();
            ((TextPanel)m_widgets[textControlIndex]).Text = displayIndex.ToString();

            string textControlScore = "score_" + itemNumber.ToString();
            ((TextPanel)m_widgets[textControlScore]).Text = score.ToString();
        }
    }
}
