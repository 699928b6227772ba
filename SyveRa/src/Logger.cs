/*
 * Times named code sections with one shared stopwatch. Each ProfilingBegin must be paired with a
 * ProfilingEnd before the next Begin, and End adds the elapsed milliseconds and one call to the
 * count under the given name. GetProfilingResult formats the accumulated totals. The report and GC
 * methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Linq;

namespace SyveRa
{
    public class Logger : ILogger
    {
        Dictionary<string, double> m_memoryLog = new Dictionary<string, double>();
        Dictionary<string, ProfilingItem> m_timeLog = new Dictionary<string, ProfilingItem>(20);

        Stopwatch m_stopwatch = new Stopwatch();
        StringBuilder m_resultBuilder = new StringBuilder(256);

        private class ProfilingItem
        {
            public double time;
            public int count;
        }

        public void Report(string txt)
        {

        }

        public void GCLogBegin(string name)
        {
         
        }

        public void GCLogEnd(string name)
        {
        }

        public void ProfilingBegin()
        {
            // End resets the stopwatch, so a nonzero reading here means Begin ran twice without an
            // End in between.
            if (m_stopwatch.Elapsed.TotalMilliseconds != 0)
            {
                throw new Exception("profiling error");
            }

            m_stopwatch.Reset();
            m_stopwatch.Start();
        }

        public void ProfilingEnd(string name)
        {
            m_stopwatch.Stop();
            if (!m_timeLog.ContainsKey(name))
            {
                ProfilingItem item = new ProfilingItem();
                item.count = 0;
                item.time = 0;
                m_timeLog[name] = item;
            }
            
            // Times add up across calls: three sections of 2 ms each under one name give 6 ms and
            // a count of 3.
            m_timeLog[name].time += m_stopwatch.Elapsed.TotalMilliseconds;
            ++m_timeLog[name].count;

            m_stopwatch.Reset();
        }

        public string GetProfilingResult()
        {
            m_resultBuilder.Clear();
 
            // Writes one line per name, "name: total" with three decimals; the count is not
            // printed.
            for (int i = 0, l = m_timeLog.Count; i < l; ++i)
            {
                m_resultBuilder.AppendFormat("{0}: {1:0.000}", m_timeLog.ElementAt(i).Key, m_timeLog.ElementAt(i).Value.time);
                m_resultBuilder.AppendLine();
            }

            return m_resultBuilder.ToString();
        }
    }
}
