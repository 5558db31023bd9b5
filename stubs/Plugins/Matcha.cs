// Stand-in of the Matcha.BackgroundService plug-in (not served): periodic tasks and their aggregator.
using System;
using System.Threading.Tasks;

namespace Matcha.BackgroundService
{
    public interface IPeriodicTask
    {
        TimeSpan Interval { get; set; }
        Task<bool> StartJob();
    }
}
