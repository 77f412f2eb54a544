/*
 * Declares the OnSessionStart system server action with its Kind class and a private scope cache
 * and scope entry, each built on the matching AbstractSystemServerAction type. Both helpers hand
 * their OnSessionStart owner to the base constructor and read it back through a typed Owner
 * property.
 */
namespace ServiceStudio.Model
{
using ObjectKeys = BridaNia.ObjectKeys;
using System.Collections.Generic;

public static partial class SystemActions
{
	public sealed partial class OnSessionStart: Flows.AbstractSystemServerAction
	{
		/// <summary>
		///     Attributes of OnSessionStart.
		/// </summary>
		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"ea45e2d453e840f3b52e6e66fc704778")]
		public new sealed partial class Kind: Flows.AbstractSystemServerActionKind<OnSessionStart.Kind>
		{
	}

	[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"ea45e2d453e840f3b52e6e66fc704778")]
	private class OnSessionStartScopeCache : Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeCache
	{
		/// <summary>
		/// Casts the base's owner back to OnSessionStart, the type the constructor passes to the
		/// base.
		/// </summary>
		private OnSessionStart Owner => (OnSessionStart) owner;

		public OnSessionStartScopeCache(OnSessionStart owner): base(owner)
		{
		}


		[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"8a99b5a82dee4388a99ed56d3e286011")]
		protected override void AddEntries()
		{
		    base.AddEntries();
		}
	}

	[BridaNia.Model.Implementation.Attributes.OriginalNameAttribute(@"ea45e2d453e840f3b52e6e66fc704778")]
	private class OnSessionStartScopeEntry : Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeEntry
	{
		/// <summary>
		/// Casts OwnerObject, which the constructor supplies to the base as an OnSessionStart.
		/// </summary>
		private OnSessionStart Owner => (OnSessionStart) OwnerObject;

		public OnSessionStartScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnSessionStart owner): base(parent, context, owner)
		{
		}
	}

	#nullable restore
	}
}
}
