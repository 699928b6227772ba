using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Settings shared by the painter's classes: the color of the bottom layer.
    /// </summary>
    public class PainterContext
    {
        protected Color m_backgroundColor = Color.White;

        public Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }
    }
}
