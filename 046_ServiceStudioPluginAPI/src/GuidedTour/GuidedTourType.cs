namespace ServiceStudio.PluginAPI.GuidedTour;

/// <summary>Represents the Type of a Guided Tour</summary>
public enum GuidedTourType
{
	/// <summary>
	/// Kinds of guided tour a session can belong to.
	/// </summary>
	SampleAppsWalkthrough,
	MockedGuidedTour,
	BuildAnAppIn5MinsWalktorial,
	StartFromAppUseCaseTutorial,
	HelpBox
}
