/*
 * Supplies the server action node's typed kind accessor, its cut-command objects, and the kind's
 * display name and resource-based description. The kind derives from the execute-action kind base
 * rather than the plain node kind base.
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
		public sealed partial class ExecuteAction : AbstractExecuteAction, global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, OsmmL::Nodes.IExecuteServerActionNode {
            /// <summary>
            /// The new keyword hides the base member with a version typed as this node's Kind; the
            /// cast throws InvalidCastException if _kind holds another kind type, and yields null
            /// if _kind is null.
            /// </summary>
            public new Kind KindInstance {
                get {
                    return (Kind)(this._kind);
                }
            }

            /// <summary>
            /// This explicit interface member is reachable only through an ICustomCommandTarget
            /// reference, and it returns the node's Metadata sequence as the objects a cut command
            /// works on.
            /// </summary>
            IEnumerable<AbstractMetadata> PluginAPI.Commands.ICustomCommandTarget.GetCutableMetadataObjects()
            {
                return Metadata;
            }


			public sealed partial class Kind: AbstractExecuteActionKind<Kind> {
				public override string FriendlyName { get { return "Server Action"; }}
				/// <summary>
				/// Resolved through the resource manager on every read, so it follows the current
				/// UI culture.
				/// </summary>
				public override string Description { get { return MetadataResources.ResourceManager.GetString("NodeDescription_ActionExecute"); }}
			}
		}
	}
}
