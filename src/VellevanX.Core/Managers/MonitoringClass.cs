using System.Diagnostics;

namespace VellevanX.Core.Managers
{
    /// <summary>
    /// Counts the views of the site as metric lines, one a call, through System.Diagnostics.Trace:
    /// the listeners of the application's configuration decide where they are written.
    /// </summary>
    public class MonitoringClass
    {
        public void ProjectViewCall()
        {
            Trace.WriteLine("ProjectViewCall 1");
        }

        public void ProjectViewSuccessCall()
        {
            Trace.WriteLine("ProjectViewSuccessCall 1");
        }

        public void ProjectViewResponseTime(long ticks)
        {
            Trace.WriteLine("ProjectViewResponseTime " + ticks);
        }
    }
}
