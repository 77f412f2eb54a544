using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using BridaNia.ServiceStudio.ShortcutKeys;
using System.Reactive.Linq;
using System.Reactive;
using ServiceStudio;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		#region Nested Classes
		// -----------------------------------------------
		// OnActivityStart
		// -----------------------------------------------
		/// <summary>
		/// Callback executed on Activity Start.
		/// </summary>
		public sealed partial class OnActivityStart : AbstractProcessCallback
		{
			#region Nested Classes
			// Nested class for representing Callback Scope Entry
			private partial class OnActivityStartScopeEntry : AbstractProcessCallbackScopeEntry
			{
				//-------------------
				// constructors
				//-------------------
				public OnActivityStartScopeEntry(Scope.ScopeEntry parent, AbstractObject context, OnActivityStart owner)
					: base(parent, context, owner)
				{ }
			}
			#endregion Nested Classes
		}
		#endregion Nested Classes
	}
}
