/*
 * Declares what the End node kind exposes: the links collection from AbstractNode plus a metadata
 * collection from AbstractTerminalNode, and the X, Y and IsDisabled pairs from AbstractNode. Both
 * lists are lazy iterators that run again on every enumeration.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using BridaNia.Model.UI.Web;
using BridaNia.Model.UI;
using BridaNia.Model.Logic;
using BridaNia.Model;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Telemetry;
using BridaNia.Internal.Db;


namespace ServiceStudio.Model {
    public static partial class Nodes {

		/// <summary>
		/// This is the class that represents a End node.
		/// It has also metadata information about each of its properties.
		/// @see NodeKind
		/// </summary>
		public sealed partial class End: AbstractTerminalNode {
		public sealed partial class Kind: AbstractTerminalNodeKind<Nodes.End.Kind> {

			/// <summary>
			/// Yields two entries, first from AbstractNode and then from AbstractTerminalNode. End
			/// adds no collection of its own.
			/// </summary>
			public IEnumerable<CollectionMetadata> MetadataCollectionMetadata {
			get {
				yield return AbstractNode.LinksCollectionMetadata;
				yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
			}}
			/// <summary>
			/// Yields three pairs, all from AbstractNode. End lists no property declared by itself
			/// or by AbstractTerminalNode, only the X and Y coordinates and the disabled flag.
			/// </summary>
			public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> MetadataPropertyMetadata { get {
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
			}}
			

		}
		}

	}
}
