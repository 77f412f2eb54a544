using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		/// <summary>
		/// Represents a node capable of downloading files or documents, normally used as the last node 
		/// of a flow for returning a downloadable file.
		/// </summary>
		/// <seealso cref="AbstractTerminalNode" />
		/// <seealso cref="IBreakpointable" />
		/// <seealso cref="ITrackableObject" />
		/// <seealso cref="ISSSerializable" />
		/// <seealso cref="IObjectWithIdentifier" />
		/// <seealso cref="IXmlSerializable" />
		/// <seealso cref="ICommandTarget" />
		/// <seealso cref="IImportTarget" />
		/// <seealso cref="IPasteTarget" />
		/// <seealso cref="IDropTarget" />
		/// <seealso cref="IDraggableObject" />
		/// <seealso cref="IDraggableType" />
		/// <seealso cref="ICustomCommandTarget" />
		public sealed partial class Download : AbstractTerminalNode, IDownloadNode
		{
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// Loads Content, Filename and MimeType in that order after the base children; each is
			/// read as a child element only when the loader says that expression is stored as an
			/// element.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(ContentPropertyMetadata))
				{
					loader.LoadChildren(this, ContentPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
				{
					loader.LoadChildren(this, FilenamePropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata))
				{
					loader.LoadChildren(this, MimeTypePropertyDescriptor.CollectionIndex);
				}
			}

			/// <summary>
			/// Mirrors InnerLoadChildren: the same three expressions in the same order and at the
			/// same collection indexes, so a saved node loads back the way it was written.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				// Both the element format and ShouldSave must agree before the child is written;
				// otherwise nothing is saved for that property.
				if (saver.SaveExpressionOrSQLExpressionAsElement(ContentPropertyMetadata)
					&& saver.ShouldSave(this, ContentPropertyMetadata))
				{
					saver.SaveChild(ContentPropertyMetadata, ContentPropertyDescriptor.CollectionIndex, Content);
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata)
					&& saver.ShouldSave(this, FilenamePropertyMetadata))
				{
					saver.SaveChild(FilenamePropertyMetadata, FilenamePropertyDescriptor.CollectionIndex, Filename);
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata)
					&& saver.ShouldSave(this, MimeTypePropertyMetadata))
				{
					saver.SaveChild(MimeTypePropertyMetadata, MimeTypePropertyDescriptor.CollectionIndex, MimeType);
				}
			}

			/// <summary>
			/// Raises a property update only for the properties the merge actually set, so
			/// unchanged properties fire no events.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(ContentPropertyMetadata))
				{
					OnPropertyUpdate(ContentPropertyMetadata);
				}

				if (wasSet(FilenamePropertyMetadata))
				{
					OnPropertyUpdate(FilenamePropertyMetadata);
				}

				if (wasSet(MimeTypePropertyMetadata))
				{
					OnPropertyUpdate(MimeTypePropertyMetadata);
				}

				if (wasSet(SaveToDiskPropertyMetadata))
				{
					OnPropertyUpdate(SaveToDiskPropertyMetadata);
				}
			}

			/// <summary>
			/// SaveToDisk is a plain value and is merged here; the three expressions are merged in
			/// MergeExpressionsAndSQLExpressions.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// The cast assumes the matched foreign object is also a Download.
				Download matchDownload = (Download)Match.ForeignObject;

				// A property the match says to skip is recorded in skippedProperties rather than
				// being overwritten.
				if (Match.SkipProperty(SaveToDiskPropertyMetadata))
				{
					skippedProperties.Add(SaveToDiskPropertyMetadata);
				}
				else
				{
					SetSaveToDisk(matchDownload.SaveToDisk, SetReason.Merge);
				}
			}

			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				Download matchDownload = (Download)Match.ForeignObject;

				// The null-conditional on matchDownload applies only to the skip check; the else
				// branch dereferences matchDownload directly.
				if (Match.SkipProperty(ContentPropertyMetadata, matchDownload?.Content))
				{
					skippedProperties.Add(ContentPropertyMetadata);
				}
				else
				{
					// Foreign objects referenced by the copied expression are mapped to their
					// local counterparts through MatchTree.
					AbstractExpression.SetExpression(this, ContentPropertyDescriptor, matchDownload.Content, obj => MatchTree.ForeignToLocal(obj));
					// When the foreign Content is null the local Content is cleared and there is
					// no match to carry over.
					if (matchDownload.Content != null)
					{
						// The local expression takes over the foreign expression's match, and the
						// match is pointed back at the local copy so both sides refer to each
						// other.
						Content.Match = matchDownload.Content.Match;
						Content.Match.LocalObject = Content;
					}
				}

				if (Match.SkipProperty(FilenamePropertyMetadata, matchDownload?.Filename))
				{
					skippedProperties.Add(FilenamePropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, FilenamePropertyDescriptor, matchDownload.Filename, obj => MatchTree.ForeignToLocal(obj));
					if (matchDownload.Filename != null)
					{
						Filename.Match = matchDownload.Filename.Match;
						Filename.Match.LocalObject = Filename;
					}
				}

				if (Match.SkipProperty(MimeTypePropertyMetadata, matchDownload?.MimeType))
				{
					skippedProperties.Add(MimeTypePropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, MimeTypePropertyDescriptor, matchDownload.MimeType, obj => MatchTree.ForeignToLocal(obj));
					if (matchDownload.MimeType != null)
					{
						MimeType.Match = matchDownload.MimeType.Match;
						MimeType.Match.LocalObject = MimeType;
					}
				}
			}

			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				// Each expression is visited only when it exists and has translation resources
				// registered under its property name.
				if (Content != null &&
					AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Content", Content))
				{
					Content.ApplyToTextResources(action);
				}
				if (Filename != null &&
					AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Filename", Filename))
				{
					Filename.ApplyToTextResources(action);
				}
				if (MimeType != null &&
					AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MimeType", MimeType))
				{
					MimeType.ApplyToTextResources(action);
				}
			}

			/// <summary>
			/// Creates the scope object. This also creates the whole scope for whole subtree
			/// recursively, since ScopeEntries are normalized as a tree, and this particular
			/// class isn't trying to be guiltier than the others in this same matter.
			/// </summary>
			/// <param name="parent">ScopeEntry for the parent node in the scope, to build the tree from the bottom.</param>
			/// <param name="context">Makes variables from outermost declarations available at most nested definitions</param>
			/// <returns>A fresh node of the specialized ScopeEntry type.</returns>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new DownloadScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Creates the scope cache entry container that will fully entail all entries for this node.
			/// This will be the basis for all feedback in the pane (affinity, suggestions, autoincrement, dynamic binding)
			/// </summary>
			/// <returns>A scope entry that represents this node. It will build the scope from the bottom up</returns>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new DownloadScopeCache(this);
			}

			/// <summary>
			/// Built once, on first access, and reused after that; the order here is the order of
			/// this node's own properties.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor> {
							ContentPropertyDescriptor,
							FilenamePropertyDescriptor,
							MimeTypePropertyDescriptor,
							SaveToDiskPropertyDescriptor
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock is taken on the Download type, so every Download instance shares it
					// while the cached lists are built.
					lock (typeof(Download))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						// The combined list is built once: inherited properties, then specific
						// ones, then reordered by CustomizePropertiesOrder.
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
		}
	}
}
