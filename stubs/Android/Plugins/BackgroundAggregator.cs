// Stand-in of Matcha.BackgroundService's Android aggregator: the periodic tasks stop when the
// phone's process ends.
namespace Matcha.BackgroundService.Droid
{
    public static partial class BackgroundAggregator
    {
        static BackgroundAggregator() => StandIn.Activities.Ended += _ => BackgroundAggregatorService.StopBackgroundService();
    }
}
