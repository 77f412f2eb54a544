using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.PluginAPI.GuidedTour;

/// <summary>Respresents a Guided Tour Session object! Encapsulates data about the session and the guided tour it is associated with</summary>
public interface IPluginGuidedTourSession
{
	/// <summary>Guided Tour to which this session was launched from</summary>
	IGuidedTour GuidedTour { get; }

	/// <summary>Type of the Guided Tour to which this session is referring</summary>
	GuidedTourType GuidedTourType { get; }

	/// <summary>
	/// Paramerters used to instantiate a Guided Tour Session.
	/// Used to distinguish instances between Launch and LaunchAll
	/// </summary>
	GuidedTourParameters Parameters { get; }

	/// <summary>Indicates in which part of the Learning journey the tutorial session instance belongs to</summary>
	Guid TutorialJourneyId { get; }
}
