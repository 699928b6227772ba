/*
 * Measures the time between successive Draw calls with a stopwatch and draws a dropped-frame count
 * and a smoothed framerate in red. Update only counts calls, and each Draw resets that count and
 * restarts the stopwatch, so the first Draw draws nothing.
 */
using System.Text;
using System.Diagnostics;
using System.Globalization; 
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class FramerateDisplay : IFramerateDisplay {
		private Stopwatch m_stopwatch;
		private AverageFilter m_averageFilter;
		private int m_updateCount;
		private int m_tooManyUpdateCount;
		private int m_frameDropCount;
		private StringBuilder m_stringBuilder;
		private float m_targetFramerate;

		[Inject]	public ITextRenderer m_textRenderer { private get; set; }
		[Inject]	public IContentLoader m_contentLoader { private get; set; }
		[Inject]	public IGraphicsDeviceWrapper m_graphicsWrapper { private get; set; }

		public float TargetFramerate {
			get { return m_targetFramerate; }
			set { m_targetFramerate = value; }
		}

		public FramerateDisplay() {
			m_stringBuilder = new StringBuilder(256);
			m_targetFramerate = 60.0f;

			m_stopwatch = new Stopwatch ();
			m_averageFilter = new AverageFilter (10);
			m_updateCount = 0;
			m_tooManyUpdateCount = 0;
			m_frameDropCount = 0;
		}

		public void Update () {
			m_updateCount++;
		}

		public void Draw() {
			// The stopwatch is first started at the end of Draw, so the first call only arms it.
			if(m_stopwatch.IsRunning) {
				if (m_updateCount > 1) {
					m_tooManyUpdateCount++;
				}

				// Calculate the current framerate
				float elapsed = (float) m_stopwatch.Elapsed.TotalMilliseconds;
				float currentFramerate = 1000f / elapsed;

				// Add to drop count
				if (currentFramerate * 1.2f <= m_targetFramerate) {
					m_frameDropCount++;
				}

				// Calculate running average
				float avgElapsed = m_averageFilter.Filter (elapsed);
				float avgFramerate = 1000 / avgElapsed;


				// Print to screen
				m_stringBuilder.Clear ();
				m_stringBuilder.Append("Drop: ");
				m_stringBuilder.Append(m_frameDropCount.ToString());
				m_stringBuilder.Append (" FR: ");
				// InvariantInfo keeps a period as the decimal separator whatever the current
				// culture.
				m_stringBuilder.Append(avgFramerate.ToString(NumberFormatInfo.InvariantInfo));
				m_textRenderer.DrawText (m_stringBuilder.ToString (), new Vector2(0.05f, 0.95f), Color.Red);
			}
			m_updateCount = 0;
			m_stopwatch.Reset ();
			m_stopwatch.Start ();
		}
	}
}
