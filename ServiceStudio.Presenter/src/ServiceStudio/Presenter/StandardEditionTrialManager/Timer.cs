/*
 * Exposes System.Timers.Timer through the ITimer interface, adding only pass-through constructors,
 * one of which takes an interval.
 */
namespace ServiceStudio.Presenter.StandardEditionTrialManager
{
    public class Timer : System.Timers.Timer, ITimer
    {
        public Timer()
        {
        }

        public Timer(double interval)
            : base(interval)
        {
        }
    }
}
