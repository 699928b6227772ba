/*
 * Logging contract with paired begin and end calls for GC logging and profiling, a profiling
 * result string, and free-text reporting.
 */
namespace SyveRa
{
    public interface ILogger
    {
        void GCLogBegin(string name);

        void GCLogEnd(string name);

        string GetProfilingResult();

        void ProfilingBegin();

        void ProfilingEnd(string name);

        void Report(string txt);
    }
}
