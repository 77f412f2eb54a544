/*
 * Timer abstraction with the same members as System.Timers.Timer, raising Elapsed through its
 * ElapsedEventHandler, so dependents can take any implementation.
 */
using System.ComponentModel;
namespace ServiceStudio.Presenter.StandardEditionTrialManager;

public interface ITimer {
    bool AutoReset { get; set; }
    bool Enabled { get; set; }
    double Interval { get; set; }
    ISite Site { get; set; }
    ISynchronizeInvoke SynchronizingObject { get; set; }

    public event System.Timers.ElapsedEventHandler Elapsed;

    void BeginInit();

    void Close();

    void EndInit();

    void Start();

    void Stop();
}
