/*
 * Defines the kind for the loop node that steps through items. It supplies a fixed tag, a fixed
 * display name, and a separate name for breakpoints read from the resource class. Unlike the other
 * kinds here, it declares no static field that exposes the kind object.
 */
namespace ServiceStudio.Model {
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.Xml.Linq;
	using ServiceStudio;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.DragDrop;
	using ServiceStudio.WeakReferences;
	using ServiceStudio.Scope;
	using ServiceStudio.PluginAPI.DragDrop;
	using RuntimeCommon = global::BridaNia.RuntimeCommon;
	using RuntimeInternal = global::BridaNia.Internal.Db;
	using BridaNia.RuntimeCommon;
	using Osmm = global::BridaNia.Model;
	using OsmmL = global::BridaNia.Model.Logic;
	using OsmmExtensions = global::BridaNia.Model.Extensions;

	partial class Nodes {
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Partial class with auto-generated code")]
		public sealed partial class ForEach : AbstractNode, OsmmL::Nodes.IForEachNode {

			public sealed partial class Kind: AbstractNodeKind<Kind> {
				public override string KindTag { get { return "FOREACH"; }}
				public override string FriendlyName { get { return "For Each"; }}
				/// <summary>
				/// This value is kept apart from FriendlyName, so breakpoint text comes from
				/// resources while the general name stays a fixed literal.
				/// </summary>
				public override string FriendlyNameForBreakpoints { get { return MetadataResources.BreakpointFriendlyName_ForEach; }}
			}
		}
	}
}
