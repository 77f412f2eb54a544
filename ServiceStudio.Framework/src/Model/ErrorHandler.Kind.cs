/*
 * Defines the error handler node's kind: a fixed tag and display name, plus classification flags
 * marking it as a type, action, flow and exception-handler node that by default allows one
 * outgoing link. The node class also decides which labels count as its default label, matching
 * only the exception-handler default label constant. Callers reach the kind object through a
 * static field filled from the generic kind's Instance.
 */
namespace ServiceStudio.Model {
	using System;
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
		public sealed partial class ErrorHandler : AbstractNode, OsmmL::Nodes.IExceptionHandlerNode {
			public sealed partial class Kind: AbstractNodeKind<Kind> {
				
				/// <summary>
				/// Fixed literal, so every access returns the same tag text.
				/// </summary>
				public override string KindTag { get { return "ERROR_HANDLER"; }}
				
				public override string FriendlyName { get { return "Error Handler Block"; }}
				
				/// <summary>
				/// All four category flags return true, so this kind answers yes to each of these
				/// checks at once.
				/// </summary>
				public override bool IsTypeNode { get { return true; }}
				public override bool IsActionNode { get { return true; }}
				public override bool IsFlowNode { get { return true; }}
				public override bool IsExceptionHandlerNode { get { return true; }}
				/// <summary>
				/// A default of 1 limits the node to one outgoing link unless another limit is
				/// applied elsewhere.
				/// </summary>
				public override int DefaultLimitForOutgoingLinks { get { return 1; }}
			}

			[ScopeOwner(true)]
			private partial class ErrorHandlerScopeEntry : AbstractNodeScopeEntry {
			}

			public static Kind ErrorHandlerKind = AbstractNodeKind<Kind>.Instance;

			/// Return TRUE if it can be a default label (e.g. "&lt;Expression&gt;");  otherwise, returns FALSE.
			protected override bool ShouldTreatDefaultLabelAsDefault(string label) {
				// The == check is an exact ordinal string match, so a label that differs from the
				// constant only in case or spacing is not treated as the default.
				return (
					label == Osmm.Constants.MetadataDefaultLabels.ExceptionHandler);
			}
		}
	}
}
