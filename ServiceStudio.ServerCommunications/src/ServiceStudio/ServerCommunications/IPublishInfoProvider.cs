/*
 * Declares the publish settings that a top-level presenter exposes.
 * IBaseTopLevelPresenterWithPublishSupport joins the presenter, command-target and telemetry
 * contracts and returns an IPublishInfoProvider. That provider holds the selected area and branch,
 * the PTA flag, the merge override flag and the owning application's name and key.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using ServiceStudio.Presenter;

namespace ServiceStudio.ServerCommunications
{
    public interface IBaseTopLevelPresenterWithPublishSupport : IBaseTopLevelPresenter, ICommandTarget, ICustomTelemetryProvider
    {
        IPublishInfoProvider PublishInfoProvider { get; }
    }

    public interface IPublishInfoProvider
    {
        string SelectedArea { get; set; }
        string SelectedBranch { get; set; }
        bool IsUsingPTA { get; set; }
        bool AutomaticSelectOverrideInMerge { get; set; }

        void SetCurrentPublishArea(string area);

        string PersonalArea { get; }
        string SelectedPublishArea { get; }

        string OwnerApplicationName { get; set; }
        ObjectKey OwnerApplicationKey { get; set; }
    }
}
