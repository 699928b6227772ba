/*
 * Draws the laser as a column of texture tiles stacked upward, scrolling with level time. Its
 * length comes from LaserWrapper through SetLaserLength as a fraction of game-screen height. The
 * ScrollSpeed parameter sets the scroll rate, and subclasses may choose each segment's texture
 * through GetDrawTexture.
 */
using SyveRa;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Graphics;

namespace LorraDor
{
	public class LaserVis : SpriteAnimationVis
	{
		private float m_scrollSpeed = 0.12f;
		/// <summary>
		/// Beam length as a fraction of screen height; 0.7 until SetLaserLength is called.
		/// </summary>
		private float m_laserLength = 0.7f;

		public void SetLaserLength(float length)
		{
			m_laserLength = length;
		}

		public override void DrawSprite()
		{
			if (!m_active)
				return;
		
			if (m_texture == null)
				return;

			BelbedorSpriteBatch sb = m_sceneManager.GetSpriteBatch();

			this.CalculatePosition();

			if (sb != null)
			{
				float angle = m_animation.GetRotation();
				Color col = Color.White * m_animation.GetAlpha();

				// calc dst rect
				Rectangle dstRect = CalculateScaledRectangle();
				Vector2 scale = m_animation.GetScale();

				// calc src rect
				int srcRectOffset = (int) ((m_scrollSpeed * m_gameTime.GetLevelTime()) % dstRect.Height);
				float srcRectOffsetPercentage = srcRectOffset / (float) dstRect.Height;
				
				int targetLength = (int)(m_laserLength * m_systemInfo.GameScreenHeight + 0.5f);
				float laserLength = targetLength / (float)dstRect.Height;
				int count = (int)Math.Ceiling(laserLength);

				Rectangle srcRect = m_texture.Texture.Bounds;
				int orgDstRectHeight = dstRect.Height;

				int drawIteration = 0;

				// The first segment is cut to the offset's height with its source scaled to match,
				// full tiles follow, and the last is trimmed; a 504-pixel target (0.7 × 720) draws
				// 60, six of 64, then 60.
				for (int i = 0; i < targetLength;)
				{	
					if (i == 0 && srcRectOffset > 0)
					{
						dstRect.Height = srcRectOffset;
						float srcScaleValue = (float)dstRect.Height / (float)orgDstRectHeight;
						srcRect.Height = (int)(srcRect.Height * srcScaleValue + 0.5f);
					}
					else
					{
						dstRect.Height = orgDstRectHeight;
						srcRect = m_texture.Texture.Bounds;
					}
					
					if (i + dstRect.Height > targetLength)
					{
						float reduce = targetLength - i + 0.5f;
						dstRect.Height = (int)(reduce);
						float srcScaleValue = (float)dstRect.Height / (float)orgDstRectHeight;
						int srcHeight = (int)(srcRect.Height * srcScaleValue + 0.5f);
						
						// The trimmed segment takes the bottom rows of the texture.
						srcRect.Y = srcRect.Height - srcHeight;
						srcRect.Height = srcHeight;
					}
					
					
					Vector2 size = new Vector2(srcRect.Width, srcRect.Height);
					m_origin = size * m_animation.OriginProp.Value;
					
					// draw: choose texture
					BelbedorTexture2D tex = GetDrawTexture(drawIteration);

					sb.Draw(tex, dstRect, srcRect, col, angle, m_origin, SpriteEffects.None, m_layerDepth); 
					// The next segment moves up by the height just drawn, and i counts pixels
					// covered.
					dstRect.Y -= dstRect.Height;
					
					i += dstRect.Height;
					
					drawIteration++;
				}
			}
		}

		protected virtual BelbedorTexture2D GetDrawTexture(int segmentId)
		{
			return m_texture;
		}

		public override void AddParameter(InstanceParameter parameter)
		{
			switch (parameter.name)
			{
				case "ScrollSpeed":
					m_scrollSpeed = (float) parameter.value;
					break;
			}
			
			base.AddParameter(parameter);
		}

	}
}
