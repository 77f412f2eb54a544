/*
 * Describes the Download node type. Its Kind object supplies the tag, display name, icon, runtime
 * kind, feature and software-unit class. It also builds instances for loading, merging and
 * placement in a parent, and limits placement to client screen action flows. The Kind lists the
 * five editable properties and the two child collections the node carries. Scope lookups for a
 * Download go through a cache and an entry that add nothing beyond the terminal-node base
 * behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model {
	public static partial class NRNodes {
		public sealed partial class Download : Nodes.AbstractTerminalNode, IDownloadNode {
			/// <summary>
			/// Metadata shared by every Download node; its members return fixed values and keep no
			/// per-node state.
			/// </summary>
			public sealed class Kind : Nodes.AbstractTerminalNodeKind<Download.Kind> {
				private static readonly Icon _icon;
				/// <summary>
				/// Loads the icon once, when the class is first used, so every read of Icon returns
				/// the same object.
				/// </summary>
				static Kind() {
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/DownloadWidgetNR.ico");
				}
				public override string TagName {
					get {
						return "NRNodes.Download";
					}
				}
				public override string DisplayName {
					get {
						return "Download";
					}
				}
				public override Icon Icon {
					get {
						return _icon;
					}
				}
				public override bool IsAdvanced {
					get {
						return true;
					}
				}
				/// <summary>
				/// Loading and merging both build the node from an existing key, while
				/// CreateInstanceInParent builds a new node attached to the given parent.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new Download(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new Download(key);
				}
				public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
					return new Download(parent);
				}
				/// <summary>
				/// Both checks must pass: the base rules, then an exact match with the client
				/// screen action flow kind. A Download is therefore rejected in any other flow
				/// kind, even one the base accepts.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return BaseIsAllowedInKind(parentKind)
					    && (parentKind == NRFlows.ClientScreenActionFlow.Kind.Instance);
				}
				public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
					get {
						return BridaNia.MetaModel.Enumerations.RuntimeKind.DownloadNode;
					}
				}
				public override int HelpId {
					get {
						return 30214;
					}
				}
				public override bool IsSoftwareUnit {
					get {
						return true;
					}
				}
				public override string DocName {
					get {
						return "Download";
					}
				}
				public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature {
					get {
						return ModelFeatures.ModelFeatures.ReactiveDownloadNode;
					}
				}
				public override SoftwareUnitClass SoftwareUnitClass {
					get {
						return SoftwareUnitClass.ReactiveDownload;
					}
				}
				/// <summary>
				/// Yields in this order: X and Y position, the disabled flag, then Content and
				/// Filename. Being an iterator, it produces the pairs afresh on each enumeration.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ContentPropertyDescriptor, ContentPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FilenamePropertyDescriptor, FilenamePropertyMetadata);
					}
				}
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get {
						// No runtime properties are exposed; callers get an empty sequence rather
						// than null.
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}
				/// <summary>
				/// Each Download holds its links and its metadata as its two child collections.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
						yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
					}
				}
			}
			/// <summary>
			/// Scope cache for a Download. Owner casts the base owner to Download, so the cache
			/// must be built with a Download.
			/// </summary>
			private class DownloadScopeCache : Nodes.AbstractTerminalNode.AbstractTerminalNodeScopeCache {
				private Download Owner { get { return (Download)this.owner; } }
				public DownloadScopeCache(Download owner) : base(owner) {
				}
				// Implement parent method
				protected override void AddEntries() {
					// Adds only the entries from the terminal-node base; a Download contributes
					// none of its own.
					base.AddEntries();
				}
			}

			/// <summary>
			/// Scope entry whose Owner casts the base owner object to Download. The constructor
			/// passes parent, context and owner straight to the base.
			/// </summary>
			private class DownloadScopeEntry : Nodes.AbstractTerminalNode.AbstractTerminalNodeScopeEntry {
				private Download Owner { get { return (Download)this.OwnerObject; } }
				public DownloadScopeEntry(ScopeEntry parent, AbstractObject context, Download owner) 
					: base(parent, context, owner) {
				}
			}
		}
	}
}
