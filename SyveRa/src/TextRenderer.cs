/*
 * Draws and measures text with bitmap fonts. RegisterFont loads fonts by name and makes each newly
 * added one active, and SetFont switches between them. Every drawing or measuring call uses the
 * active font. DrawText converts a GUI canvas position to screen pixels and draws one glyph
 * rectangle per character, scaled by the font factor, into the scene manager's sprite batch. The
 * centring, truncating and wrapping helpers measure text with the same font.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class FontKerning
	{
		[XmlAttribute("first")]
		public int First { get; set; }
		
		[XmlAttribute("second")]
		public int Second { get; set; }
		
		[XmlAttribute("amount")]
		public int Amount { get; set; }
	}
	
	public class TextRenderer : ITextRenderer 
	{
		[Inject]
		public ISystemInfo m_systemInfo { private get; set; }
		
		[Inject]
		public ISceneManager m_sceneManager { protected get; set; }
		
		[Inject]
		public IContentLoader m_contentLoader { protected get; set; }
		
		private Dictionary<string, BelbedorFont> m_fonts;
		private string m_activeFont;
		
		public TextRenderer() : base() 
		{
			m_fonts = new Dictionary<string, BelbedorFont>();
		}
		
		/// <summary>
		/// A duplicate name is ignored entirely: the font isn't reloaded and the active font
		/// doesn't change.
		/// </summary>
		public void RegisterFont(string fontPath, string fontName)
		{
			if (!m_fonts.ContainsKey(fontName))
			{
				BelbedorFont belbedorFont = m_contentLoader.LoadBelbedorFont(fontPath);
				m_fonts.Add(fontName, belbedorFont);	
				m_activeFont = fontName;
			}
		}
		
		/// <summary>
		/// Needs at least one registered font, or the lookup fails.
		/// </summary>
		public BelbedorFont GetActiveFont()
		{
			return m_fonts[m_activeFont];
		}
		
		public void SetFont(string fontName)
		{
			if (!m_fonts.ContainsKey(fontName))
			{
				throw new Exception("Font name is not registered");
			}
			
			m_activeFont = fontName;
		}
		
		public void DrawText(string text, Vector2 canvasPosition, Color color)
		{	
			if (text == null) return;
			
			Vector2 virtualPosition = m_systemInfo.GuiCanvasToScreen(canvasPosition);
			
			// Adding 0.5 before the int cast rounds the start position to the nearest pixel.
			int x = (int) (virtualPosition.X + 0.5f);			
			int xStart = x;
		    int y = (int) (virtualPosition.Y + 0.5f); 
			
			Vector2 fontFactor = m_fonts[m_activeFont].GetFactor();
			
			FontChar c = null;
			
			foreach (char t in text) 
			{
				if (t == '\n') 
				{
					// A newline moves down one scaled line height and returns to the starting x.
					y += (int) (m_fonts[m_activeFont].FontFile.Common.LineHeight * fontFactor.Y);
				    x = xStart;
				}
				if (m_fonts[m_activeFont].CharacterMap.TryGetValue(t, out c)) 
				{
					Rectangle srcRect = new Rectangle(c.X, c.Y, c.Width, c.Height);
					
					// The glyph offset plus one pixel is scaled, and 0.5 is added for rounding in
					// the int cast. For example, x 100, XOffset 2 and factor 1.5 give 100 + 4.5 +
					// 0.5 = 105.
					Vector2 finalPosition = new Vector2(x + (c.XOffset + 1) * fontFactor.X, 
												  		y + (c.YOffset + 1) * fontFactor.Y) + new Vector2(0.5f, 0.5f);
					
					Rectangle destRect = new Rectangle((int) finalPosition.X, 
													   (int) finalPosition.Y,
													   (int) (srcRect.Width * fontFactor.X + 0.5f),
													   (int) (srcRect.Height * fontFactor.Y + 0.5f));
					
					m_sceneManager.GetSpriteBatch().Draw(
						m_fonts[m_activeFont].Texture,
						destRect,
						srcRect,
						color);
					// The advance is truncated to whole pixels for each character.
					x += (int) (c.XAdvance * fontFactor.X);
				}
			}
		}
		
		public void DrawTextCentered(string text, 
									float yPosition, 
									Color color)
		{
			if (text == null) return;
			
			// Subtracting half the measured size from (0.5, yPosition) places the text's centre at
			// canvas x 0.5 and at yPosition.
			Vector2 size = m_fonts[m_activeFont].MeasureString(text) / 2f;
			
			Vector2 pos = new Vector2(0.5f, yPosition) - size; 
			
			DrawText(text, pos, color);
		}
		
		public void DrawTextCentered(String[] text, 
								   	float yPosition, 
								   	Color color)
		{
			int lines = text.Length;
			float offset = 0;
			
			for (int i=0; i<lines; ++i)
			{
				Vector2 size2 = m_fonts[m_activeFont].MeasureString(text[i]);
				
				DrawTextCentered(text[i], yPosition + offset, color);
				// Each line is stacked below the previous one by that line's measured height.
				offset += size2.Y;
			}
		}	
		
		public string TruncateString(string text, float maxLineWidth)
		{
			if (text == null) return "";
			
			String[] stringParts = text.Split('\n');
			var returnValue = new System.Text.StringBuilder();
			
			int numLine = 0;
			foreach (String part in stringParts) 
			{
				if (numLine++ != 0)
					returnValue.AppendLine();
				
				String toTruncate = part;
				Vector2 size = m_fonts[m_activeFont].MeasureString(toTruncate);
				while (size.X > maxLineWidth)
				{
					// Each pass drops the last two characters and measures again until the line
					// fits.
					toTruncate = toTruncate.Remove(toTruncate.Length - 2);
					size = m_fonts[m_activeFont].MeasureString(toTruncate);
				}
						
				returnValue.Append(toTruncate);
			}
	
			return returnValue.ToString();
		}
		
		public string WrapText(string text, float maxLineWidth)
		{	
			if (text == null) return "";
			
			String[] stringParts = text.Split('\n');
			var returnValue = new System.Text.StringBuilder();
			
			int numLine = 0;
			foreach (String part in stringParts) 
			{
				if (numLine++ != 0) returnValue.AppendLine();
		
		        String[] words = part.Split(' ');
		        float lineWidth = 0;
		        float spaceWidth = m_fonts[m_activeFont].MeasureString(" ").X;
				
		        foreach (String t in words)
				{
					Vector2 dims = m_fonts[m_activeFont].MeasureString(t);
	
					// A word stays on the line only if it fits strictly below the maximum;
					// otherwise '\n' starts a new line. With a maximum of 100, a space width of 5
					// and words of 40, 50 and 10, the first two fit (45, then 95 < 100 gives 100)
					// and the third wraps. Every word gets a trailing space.
					if (lineWidth + dims.X < maxLineWidth) 
					{
		                returnValue.Append(t + " ");
		                lineWidth += dims.X + spaceWidth;
		            }
		            else 
					{
		                returnValue.Append("\n" + t + " ");
		                lineWidth = dims.X + spaceWidth;
		            }
		        }
		    }
		    return returnValue.ToString();
		}
	}
}
