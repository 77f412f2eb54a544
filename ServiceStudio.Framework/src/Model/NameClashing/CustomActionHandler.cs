using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Validates CustomAction with OtherActions names
	/// </summary>
	/// <date>2010.09.20</date>
    /// <process>ESptace Content</process>
	public sealed class CustomActionHandler : ExecuteActionTargetAbstractHandler<CustomActionHandler, CustomAction> { }
}
