/*
 * Exposes the guided tour controller through a lazily created singleton that forwards every
 * interface call to the first controller returned by AutoRegistryDependency. It also adds static
 * helpers that choose which tour to start. The public static helpers run against that singleton
 * and all end in StartGuidedTourCore. StartGuidedTourCore checks CanStartGuidedTour, then either
 * starts the tour directly or shows an onboarding dialog whose StartTutorial button starts it. The
 * internal helpers take the controller as a parameter, so they work with any
 * IGuidedTourController.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BridaNia.Communication.Identity;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.GuidedTour;

/// <summary>
/// Public facing implementation of the IGuidedTourController interface
/// </summary>
internal class GuidedTourControllerWrapper : IGuidedTourController
{
    /// <summary>
    /// Lazy in its default mode runs the factory once, on the first read of Instance. Every later
    /// read gets the same wrapper, so the registry lookup happens only at that moment.
    /// </summary>
    private static readonly Lazy<IGuidedTourController> PublicGuidedTour = new(() => new GuidedTourControllerWrapper(AutoRegistryDependency.Get<IGuidedTourController>()?.FirstOrDefault()));

    internal static IGuidedTourController Instance => PublicGuidedTour.Value;

    private readonly IGuidedTourController internalGuidedTour;

    private GuidedTourControllerWrapper(IGuidedTourController guidedTour)
    {
        internalGuidedTour = guidedTour;
    }

    public bool IsGuidedTourRunning() => internalGuidedTour.IsGuidedTourRunning();

    public bool IsGuidedTourRunning(ITopLevelPresenter topLevelPresenter) => internalGuidedTour.IsGuidedTourRunning(topLevelPresenter);
    
    public bool IsGuidedTourRunning(GuidedTourType guidedTourType) => internalGuidedTour.IsGuidedTourRunning(guidedTourType);

    public void StartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters tourParameters = null)
        => internalGuidedTour.StartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);

    public bool CanStartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters tourParameters = null)
        => internalGuidedTour.CanStartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);

    public IPluginGuidedTourSession GetRunningGuidedTourSession(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType)
        => internalGuidedTour.GetRunningGuidedTourSession(topLevelPresenter, guidedTourType);

    /// <summary>
    /// Tries to start the given Guided Tour for the Top Level Presenter
    /// </summary>
    public static bool TryStartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters tourParameters = null)
        => StartGuidedTourCore(Instance, topLevelPresenter, guidedTourType, tourParameters);

    /// <summary>
    /// Tries to start the first Guided Tour that can be started
    /// </summary>
    public static bool TryStartAnyGuidedTour(ITopLevelPresenter topLevelPresenter)
        => TryStartFirstAvailableTour(Instance, topLevelPresenter);

    /// <summary>
    /// Tries to start a Guided Tour on a first session
    /// </summary>
    public static bool TryStartTourForSession(ITopLevelPresenter topLevelPresenter, bool isFirstSession)
        => TryShowFirstSessionTour(Instance, topLevelPresenter, isFirstSession);

    /// <summary>
    /// Returns false only when CanStartGuidedTour refuses. It returns true once the tour has been
    /// started or its onboarding dialog shown, so true does not mean the user chose to start the
    /// tutorial.
    /// </summary>
    internal static bool StartGuidedTourCore(IGuidedTourController guidedTour, ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters tourParameters = null)
    {
        // Force mac to start the integration builder guided tour
        if(OperatingSystem.IsMacOS() && !ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_Enable_SAUCE_Tutorial_Mac)
            guidedTourType = GuidedTourType.Integration_Builder;

        // The macOS override above runs first, so the permission check and everything below use
        // the replaced type. For example, a request for App_Development on macOS with the flag off
        // checks and starts Integration_Builder.
        if (!guidedTour.CanStartGuidedTour(topLevelPresenter, guidedTourType, tourParameters))
            return false;

        var guidedTourOnboardingDialogProvider = OnboardingProvider.GetOnboardingFor(guidedTourType);

        if (guidedTourOnboardingDialogProvider != null)
        {
            var aggregatorWindowPresenter = topLevelPresenter.GetOwnerAggregatorWindow();
            
            // this is to force the start screen to show in a current tab
            aggregatorWindowPresenter.SelectedTopLevelPresenter = aggregatorWindowPresenter.ServerPagePresenter;
            
            // The dialog is owned by the server page, but the callback still starts the tour on
            // the original topLevelPresenter.
            guidedTourOnboardingDialogProvider.ShowStartDialog(aggregatorWindowPresenter.ServerPagePresenter, tourParameters,
                buttonClicked =>
                {
                    // Any other button leaves the tour unstarted, and the method has already
                    // returned true.
                    if (buttonClicked == ServiceStudio.View.OnboardingEvent.StartTutorial)
                        guidedTour.StartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);
                });
        }
        else
        {
            guidedTour.StartGuidedTour(topLevelPresenter, guidedTourType, tourParameters);
        }

        return true;
    }

    internal static bool TryStartFirstAvailableTour(IGuidedTourController guidedTour, ITopLevelPresenter topLevelPresenter)
    {
        // On macOS with the tutorial flag off, Integration_Builder is tried first.
        // StartGuidedTourCore rewrites every type to Integration_Builder in that case, so the loop
        // below only re-checks that same tour.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && !ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_Enable_SAUCE_Tutorial_Mac)
        {
            if (StartGuidedTourCore(guidedTour, topLevelPresenter, GuidedTourType.Integration_Builder))
            {
                return true;
            }
        }

        // Order sets priority: App_Development is offered before Integration_Builder, and the
        // first one StartGuidedTourCore accepts ends the search.
        var guidedTours = new[] { GuidedTourType.App_Development, GuidedTourType.Integration_Builder };

        foreach(var guidedTourType in guidedTours)
        {
            if (StartGuidedTourCore(guidedTour, topLevelPresenter, guidedTourType))
            {
                return true;
            }
        }

        return false;
    }

    internal static bool TryShowFirstSessionTour(IGuidedTourController guidedTour, ITopLevelPresenter topLevelPresenter, bool isFirstSession)
    {
        // The && chain short-circuits, so Login is attempted only when the first-session flag is
        // on and isFirstSession is true. A tour is tried only after login succeeds and the
        // licensing info reports a free edition, and missing licensing info counts as not free.
        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_ShowTutorial_FirstSession && isFirstSession &&
            ServerOperations.Login(topLevelPresenter, (HostInfo)null) &&
            topLevelPresenter.ServerCommunicationsProvider.ServerLicensingInfo?.IsFreeEdition == true)
        {
            return TryStartFirstAvailableTour(guidedTour, topLevelPresenter);
        }

        return false;
    }
}
