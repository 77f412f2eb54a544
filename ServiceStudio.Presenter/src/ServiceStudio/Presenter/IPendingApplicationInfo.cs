/*
 * Holds an application key and name, a set of pending eSpaces changed through add and remove,
 * settable front office and back office eSpaces, and web and mobile theme keys.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public interface IPendingApplicationInfo
    {
        ObjectKey AppKey { get; }
        string AppName { get; }
        bool IsEmpty { get; }

        IEnumerable<ESpace> PendingESpaces { get; }
        ESpace PendingFrontOfficeEspace { get; set; }
        ESpace PendingBackOfficeEspace { get; set; }

        GlobalObjectKey PendingWebThemeGlobalKey { get; set; }
        GlobalObjectKey PendingMobileThemeGlobalKey { get; set; }

        void AddPendingESpace(ESpace eSpace);
        void RemovePendingESpace(ESpace eSpace);
    }
}
