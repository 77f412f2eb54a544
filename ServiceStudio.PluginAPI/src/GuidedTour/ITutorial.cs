namespace ServiceStudio.PluginAPI.GuidedTour;

/// <summary>Represents a Help or Walkthrough Tutorial to run in the Service Studio IDE</summary>
public interface ITutorial
{
	/// <summary>Indicates in which part of the Learning journey the tutorial instance belongs to</summary>
	Guid TutorialJourneyId { get; }
}
