/*
 * Describes the Download flow node to the model. The Kind class loads a shared icon once and lists
 * the node's editable properties, its runtime properties and its child collections.
 * DownloadScopeCache and DownloadScopeEntry are the node's scope types; each one casts the owner
 * stored by its base class back to Download. Neither adds scope entries beyond what the
 * terminal-node base classes supply.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using global::ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using global::ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel;
using ServiceStudio.Model;
using GoldParser;
using global::BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
namespace ServiceStudio.Model {

	public static partial class Nodes {

		public sealed partial class Download : Nodes.AbstractTerminalNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IDownloadNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {

			public sealed partial class Kind : Nodes.AbstractTerminalNodeKind<Nodes.Download.Kind> {

				/// <summary>
				/// A static constructor runs once, before the first use of Kind, so every Kind
				/// instance and every caller of the icon share the single Icon loaded from this
				/// resource path.
				/// </summary>
				static Kind() {
					_icon = ModelExtensions.ToIcon(
						"ServiceStudio.Framework/Images/DownloadWidget.ico"
					);
				}

				/// <summary>
				/// Each enumeration yields the pairs again, lazily and in a fixed order. The
				/// position and disabled flag inherited from AbstractNode come first, then the four
				/// Download-specific properties: content, filename, MIME type and save-to-disk.
				/// Consumers see properties in exactly this sequence.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ContentPropertyDescriptor, ContentPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FilenamePropertyDescriptor, FilenamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MimeTypePropertyDescriptor, MimeTypePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SaveToDiskPropertyDescriptor, SaveToDiskPropertyMetadata);
					}
				}

				/// <summary>
				/// Download declares no runtime properties, so callers get an empty sequence rather
				/// than null and can enumerate it without checks.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
					get {
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Only two child collections exist: the links from AbstractNode and the metadata
				/// collection from AbstractTerminalNode. Download adds no child collection of its
				/// own.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
						yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
					}
				}

				public Kind() {
				}

			}

			private partial class DownloadScopeCache : Nodes.AbstractTerminalNode.AbstractTerminalNodeScopeCache {

				/// <summary>
				/// This is a typed view of the base's owner field. The cast throws
				/// InvalidCastException if that field holds anything other than a Download.
				/// </summary>
				private Nodes.Download Owner {
					get {
						return (Nodes.Download)owner;
					}
				}

				public DownloadScopeCache(Nodes.Download owner) : base(owner) {
				}

				/// <summary>
				/// This only delegates to the base, so a Download contributes no scope entries
				/// beyond those of a terminal node.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			private partial class DownloadScopeEntry : Nodes.AbstractTerminalNode.AbstractTerminalNodeScopeEntry {

				/// <summary>
				/// This is a typed view of OwnerObject. The cast throws InvalidCastException if the
				/// entry was built for something other than a Download.
				/// </summary>
				private Nodes.Download Owner {
					get {
						return (Nodes.Download)OwnerObject;
					}
				}

				/// <summary>
				/// Parent, context and owner are passed through unchanged; this entry type keeps no
				/// state of its own.
				/// </summary>
				public DownloadScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Nodes.Download owner) : base(parent, context, owner) {
				}
			}
		}
	}
}
