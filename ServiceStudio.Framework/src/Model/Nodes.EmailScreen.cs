/*
 * Lists, for the email screen node kind, which child collections and which descriptor and metadata
 * pairs it carries. It chains entries declared on AbstractNode, AbstractContentNode and
 * AbstractWebContentNode ahead of those declared on EmailScreen itself. Both lists are C#
 * iterators, so reading the property builds nothing. Each enumeration walks the yield statements
 * again in source order and reads the static members at that moment.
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
using System.Linq;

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
		/// This is the class that represents an EmailScreen node.
		/// It has also metadata information about each of its properties.
		/// @see NodeKind
		/// </summary>
		public sealed partial class EmailScreen: AbstractWebContentNode {
		public sealed partial class Kind: AbstractWebContentNodeKind<Nodes.EmailScreen.Kind> {

			/// <summary>
			/// Yields eight collection entries, most general first: one from AbstractNode, two from
			/// AbstractContentNode, two from AbstractWebContentNode, then three declared on
			/// EmailScreen. The yield statements fix the order, so inserting an entry anywhere but
			/// the end shifts the position of every later one.
			/// </summary>
			public IEnumerable<CollectionMetadata> InputParametersCollectionMetadata {
			get {
				yield return AbstractNode.LinksCollectionMetadata;
				yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
				yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
				yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
				yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
				// The qualified name selects the static member on the enclosing EmailScreen class,
				// not this Kind property of the same name, so the iterator does not recurse into
				// itself.
				yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
				yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
				yield return Nodes.EmailScreen.PreparationCollectionMetadata;
			}}
			/// <summary>
			/// Yields eleven pairs, each taking its descriptor and metadata from the same declaring
			/// class: three from AbstractNode, Name from AbstractContentNode, the five created,
			/// modified and merged pairs from AbstractWebContentNode, then two from EmailScreen.
			/// </summary>
			public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> InputParametersPropertyMetadata { get {
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractContentNode.NamePropertyDescriptor, Nodes.AbstractContentNode.NamePropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.CreatedByPropertyDescriptor, Nodes.AbstractWebContentNode.CreatedByPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastModifiedByPropertyDescriptor, Nodes.AbstractWebContentNode.LastModifiedByPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastModifiedDatePropertyDescriptor, Nodes.AbstractWebContentNode.LastModifiedDatePropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastMergedByPropertyDescriptor, Nodes.AbstractWebContentNode.LastMergedByPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractWebContentNode.LastMergedDatePropertyDescriptor, Nodes.AbstractWebContentNode.LastMergedDatePropertyMetadata);
				// Only this pair and the next are declared on EmailScreen itself; every earlier
				// pair comes from one of its base classes.
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.EmailScreen.DescriptionPropertyDescriptor, Nodes.EmailScreen.DescriptionPropertyMetadata);
				yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.EmailScreen.SubjectPropertyDescriptor, Nodes.EmailScreen.SubjectPropertyMetadata);
			}}
			

		}
		}

	}
}
