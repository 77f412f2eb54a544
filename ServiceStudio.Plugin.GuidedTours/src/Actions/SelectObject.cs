/*
 * An action result for the select-object action, with the given object key as its payload.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.Plugin.GuidedTours.Actions;

public class SelectObject(string objectKey)
    : GuidedTourActionResult(GuidedTourAction.SelectObject, objectKey);
