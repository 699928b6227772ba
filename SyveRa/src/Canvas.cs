/*
 * Holds a 2D view transform made of an offset, a clamped scale and a rotation. It maps points
 * between screen and canvas coordinates with that transform and draws textures through it.
 * ScreenToCanvas and CanvasToScreen undo each other for offset and scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
  public class Canvas
  {
    protected Vector2 m_offset;
    protected float m_scale;
    protected float m_rotation;

    public Vector2 Offset {
      get {return m_offset; }
      set {m_offset = value; }
    }

    public float Scale {
      get { return m_scale; }
      set {
        // Values outside 0.5 to 10 are pinned, so 20 becomes 10. The constructor and
        // ResetTransform write the field directly.
        m_scale = MathHelper.Clamp(value, 0.5f, 10.0f);
      }
    }

    public float Rotation {
      get { return m_rotation; }
      set { m_rotation = value; }
    }

    public Canvas()
    {
      m_offset = Vector2.Zero;
      m_scale = 1.0f;
      m_rotation = 0.0f;
    }

    public void ResetTransform()
    {
      m_scale = 1.0f;
      m_offset = Vector2.Zero;
      m_rotation = 0.0f;
    }

    // Tranforms the position vector from screen space into normalize device space
    public Vector2 ScreenToCanvas(Vector2 position)
    {
      Vector2 transformed = position;
      transformed -= m_offset;
      // Example: with offset (100, 50) and scale 2, the screen point (300, 150) gives (100, 50),
      // and CanvasToScreen turns it back into (300, 150).
      transformed /= m_scale;

      return transformed;
    }

    // Transforms the posizion vector from normalized device space into screen space
    public Vector2 CanvasToScreen(Vector2 position)
    {
      Vector2 transformed = position;
      transformed *= m_scale;
      transformed += m_offset;

      return transformed;
    }

    public void Draw(BelbedorSpriteBatch sprite, BelbedorTexture2D texture, Rectangle rect, Color color )
    {
      // Adding 0.5 before the int cast rounds a non-negative offset to the nearest pixel, so 3.6
      // becomes 4.
      rect.Offset( (int) (m_offset.X + 0.5f), (int) (m_offset.Y + 0.5f));
      Vector2 origin = new Vector2 (0.0f, 0.0f);

      sprite.Draw(texture, rect.Location.ToVector2(), null, color, m_rotation, origin, m_scale, SpriteEffects.None, 0.5f);

    }


  }
}
