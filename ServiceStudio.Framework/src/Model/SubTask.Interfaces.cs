using C5;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Exceptions;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
	public static partial class TutorialWidgets
	{
		#region class SubTask

		/// <summary>
		/// Tutorial step that can be referenced by name within its scope; sealed, so no other
		/// tutorial widget derives from it.
		/// </summary>
		public sealed partial class SubTask : AbstractTutorialWidget, IReferedInScope, IReferedByName
		{
		}
		#endregion class SubTask
	}
} // namespace ServiceStudio.Model
