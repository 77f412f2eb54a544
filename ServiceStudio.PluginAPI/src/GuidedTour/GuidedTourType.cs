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
	HelpBox,
	// chosen: the tree holds no value for this
	App_Development,
	CreateApp,
	HelpBoxActivation,
	Integration_Builder,
	Invisible,
	Onboarding,
	ToDoTab,
	Tutorial,
	Usecase
}
