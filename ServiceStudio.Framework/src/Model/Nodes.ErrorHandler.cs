/*
 * Describes the error handler node kind through one collection list and one property list, each
 * yielded lazily in source order from static members. ErrorHandler derives directly from
 * AbstractNode. Every entry is therefore either one of AbstractNode's links, X, Y and IsDisabled
 * entries or one declared on ErrorHandler itself.
 */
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
		/// This is the class that represents a ErrorHandler node.
		/// It has also metadata information about each of its properties.
		/// @see NodeKind
		/// </summary>
		public sealed partial class ErrorHandler: AbstractNode {
		public sealed partial class Kind: AbstractNodeKind<Nodes.ErrorHandler.Kind> {

			/// <summary>
			/// Yields two entries: links from AbstractNode, then the metadata collection declared
			/// on ErrorHandler. The qualified name picks that static member over this Kind property
			/// of the same name.
			/// </summary>
			public IEnumerable<CollectionMetadata> MetadataCollectionMetadata {
			get {
				yield return AbstractNode.LinksCollectionMetadata;
				yield return Nodes.ErrorHandler.MetadataCollectionMetadata;
			}}
			/// <summary>
			/// Yields nine pairs: the three AbstractNode pairs, then six ErrorHandler pairs
			/// covering name, handled exception, transaction abort, error logging, custom name and
			/// its suffix flag. Each pair keeps its descriptor and metadata from the same class.
			/// </summary>
			public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> MetadataPropertyMetadata { get {
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.ErrorHandler.NamePropertyDescriptor, Nodes.ErrorHandler.NamePropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.ErrorHandler.ExceptionPropertyDescriptor, Nodes.ErrorHandler.ExceptionPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.ErrorHandler.AbortTransactionPropertyDescriptor, Nodes.ErrorHandler.AbortTransactionPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.ErrorHandler.LogErrorPropertyDescriptor, Nodes.ErrorHandler.LogErrorPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.ErrorHandler.CustomNamePropertyDescriptor, Nodes.ErrorHandler.CustomNamePropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.ErrorHandler.CustomNameIsSuffixPropertyDescriptor, Nodes.ErrorHandler.CustomNameIsSuffixPropertyMetadata);
			}}
			

		}
		}

	}
}
