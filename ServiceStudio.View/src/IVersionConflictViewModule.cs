/*
 * Exposes the version conflict view and one event to get conflict info.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IVersionConflictViewModule
    {
        IVersionConflictView View { get;  }

        //Events
        event VersionConflictViewGetVersionConflictInfoEventHandler GetVersionConflictInfo;
    }
}
