/*
 * An action result for the main content pointer setup action, with no payload.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.Plugin.GuidedTours.Actions;

public class MainContentPointerSetup()
    : GuidedTourActionResult(GuidedTourAction.MainContentPointerSetup, null);
