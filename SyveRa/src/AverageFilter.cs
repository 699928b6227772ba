/*
 * Smooths a stream of floats with a moving average over the last numOfValues samples. In periodic
 * mode it first unwraps the samples, such as angles, so that a jump across the range boundary does
 * not skew the mean.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyveRa
{
	public class AverageFilter
	{
		int m_numOfValues;
		Queue<float> m_valueQueue;
		float m_sum;
		bool m_isPeriodic;
		float m_periodicRange;
		int m_cycleCount;
		float m_lastValue;

		public bool IsPeriodic
		{
			get { return m_isPeriodic; }
			set { m_isPeriodic = value; }
		}

		public float PeriodicRange
		{
			get { return m_periodicRange; }
			set { m_periodicRange = value; }
		}

		public AverageFilter (int numOfValues)
		{
			m_numOfValues = numOfValues;

			m_valueQueue = new Queue<float> ();
			m_sum = 0;
		}
	
		public AverageFilter (int numOfValues, float periodicRange)
		{
			m_numOfValues = numOfValues;

			m_valueQueue = new Queue<float> ();
			m_sum = 0;

			m_isPeriodic = true;
			m_periodicRange = periodicRange;
		}

		public float Filter (float inData)
		{
			// An infinite or NaN sample returns 0 and leaves the window and cycle count unchanged.
			if (!float.IsInfinity (inData) &&
				!float.IsNaN (inData)) {
				float lastEntryValue = m_lastValue;
				inData += m_cycleCount * m_periodicRange;
		
				// A jump of more than half a period counts as a wrap. With range 360, last 350 and
				// input 10, the gap is 340, which exceeds 180, so the cycle count rises and the
				// input becomes 370.
				if (m_valueQueue.Count > 0 && m_isPeriodic && Math.Abs (lastEntryValue - inData) > m_periodicRange / 2) {
					if (inData > lastEntryValue) {
						m_cycleCount--;
						inData -= m_periodicRange;
					} else {
						m_cycleCount++;
						inData += m_periodicRange;
					}
				}
		
				m_lastValue = inData;
		
				// Once the window is full, the oldest sample leaves the running sum before the new
				// one enters.
				if (m_numOfValues == m_valueQueue.Count) {
					m_sum -= m_valueQueue.Dequeue ();
				}
		
				m_sum += inData;
				m_valueQueue.Enqueue (inData);
		
				return m_sum / m_valueQueue.Count;
			}
			return 0;
		}

		public float GetValue ()
		{
			return m_sum / m_valueQueue.Count;
		}
	}
}
