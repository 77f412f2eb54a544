/*
 * Tells which model collections of a tutorial can hold children of a requested type, lists its
 * implementation objects, and rebuilds a tutorial from a serialized XML node.
 * GetChildrenCollectionsOfType maps the requested type to collection metadata taken from
 * AbstractFlow, or to the tutorial's own AppliesToCollectionMetadata. ImplementationObjects
 * extends the base enumeration with the tutorial's model folder. The private constructor reads
 * each property back from the attributes that SerializeOpenTag writes, with fallbacks equal to the
 * field defaults declared here. Because reader and writer share the same FileSerializer constants,
 * the two must change together.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using Enumerations = BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
	{
		public sealed partial class Tutorial : AbstractTutorial, IObjectWithModelFolder
		{
            /// <summary>
            /// Returns the collections that may hold children of the given type.
            /// </summary>
            public override IEnumerable<CollectionMetadata> GetChildrenCollectionsOfType<T>()
            {
                // Types are compared with ==, so only an exact match selects a branch. A subclass
                // of a listed type, or an unlisted interface it implements, falls through to the
                // final else. Being an iterator, none of this runs until the result is enumerated.
                if (typeof(T) == typeof(AbstractNode))
                {
                    // Abstract nodes may sit in either node collection, so both are yielded, the
                    // shown-in-tree one first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IAction))
                {
                    // Actions are the only type whose sole collection is AppliesTo rather than a
                    // node collection.
                    yield return AppliesToCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IIntermediateObject))
                {
                    // Intermediate objects are looked for only in the flow's metadata collection,
                    // not among the nodes.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // IObjectWithMetadata is the one case that yields three collections: both node
                    // collections, then AppliesTo.
                    yield return AppliesToCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.AbstractContentNode))
                {
                    // Content node types, including the SMS, web and interactive web variants
                    // below, are looked for only in the shown-in-tree collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.Assign))
                {
                    // Flow-control nodes (Assign, Comment, End, ForEach, If, Start, Switch) each
                    // yield only the not-shown collection. For example,
                    // GetChildrenCollectionsOfType<Nodes.If>() enumerates exactly one item,
                    // NodesNotShownInESpaceTreeCollectionMetadata.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    // Script actions join the flow-control nodes in the not-shown collection.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(ScriptNodes.ExecuteTutorialBlock))
                {
                    // Tutorial blocks and tasks, by contrast, are found only in the shown-in-tree
                    // collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(T) == typeof(ScriptNodes.Task))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Any other type yields nothing from this method; what happens to an unlisted
                    // type is left to this call. It runs only when the returned sequence is
                    // enumerated.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
                }
            }
            /// <summary>
            /// Enumerates the base implementation objects first and then, when one is set, the
            /// model folder. Callers walking implementation objects therefore also reach the folder
            /// assigned to this tutorial.
            /// </summary>
            public override IEnumerable<AbstractObject> ImplementationObjects
            {
                get
                {
                    foreach (AbstractObject element in base.ImplementationObjects)
                    {
                        yield return element;
                    }

                    // A tutorial without a folder adds nothing here, so the sequence is the same
                    // as the base one.
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }
			#region Schema Declarations
			
			public new sealed partial class Kind : AbstractTutorialKind<Tutorial.Kind>
			{
                private Icon _icon;
                /// <summary>
                /// The icon associated with the data model object kind
                /// </summary>
                public override Icon Icon { get { return _icon; } }
			}

			#endregion

			#region Class Fields

			/// <summary>
			/// Field defaults equal the fallbacks the constructor passes for each attribute, so a
			/// new tutorial and one loaded without these attributes start with the same values.
			/// </summary>
			private Enumerations.TutorialType _tutorialType = Enumerations.TutorialType.Generic;

			/// <summary>
			/// Matches OpenInBrowserDefaultValue, declared with the tutorial's properties.
			/// </summary>
			private bool _openInBrowser = false;

			private Enumerations.TutorialColumn _tutorialColumn = Enumerations.TutorialColumn.Column_A;


			private Enumerations.BaselineType _baselineType = Enumerations.BaselineType.FullTextAndVideo;


			#region Private Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="Tutorial"/> class.
			/// </summary>
			/// <param name="application">The owner application.</param>
			/// <param name="parent">The parent node.</param>
			/// <param name="fileName">The file name.</param>
			/// <param name="fileAttributes">The file attributes flags.</param>
			/// <param name="element">The serialization node.</param>
			private Tutorial(Application application, ConcreteNode parent, string fileName, FileNode.FileAttributes fileAttributes, XmlReadNode element)
				: base(application, parent, fileName, fileAttributes, element)
			{
				// Runs after the base constructor has been given the same element. Each property
				// is read from its own attribute, with the second argument as the fallback value,
				// and is assigned through its property rather than the field.
				this.TutorialType = ModelUtils.GetEnumValue(element.Attributes[Serialization.FileSerializer.TutorialTypeAttribute], Enumerations.TutorialType.Generic);
				this.OpenInBrowser = SerializationUtilities.GetXmlBooleanValue(element.Attributes[Serialization.FileSerializer.OpenInBrowserAttribute], false);
				this.TutorialColumn = ModelUtils.GetEnumValue(element.Attributes[Serialization.FileSerializer.TutorialColumnAttribute], Enumerations.TutorialColumn.Column_A);
				this.Category = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.CategoryAttribute], null);
				this.Keywords = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.KeywordsAttribute], null);
				this.IsReadOnlyTutorial = SerializationUtilities.GetXmlBooleanValue(element.Attributes[Serialization.FileSerializer.IsReadOnlyTutorialAttribute], false);
				this.PDFResourceName = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.PDFResourceNameAttribute], null);
				this.ForumTopic = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.ForumTopicAttribute], null);
				// The numeric ids fall back to null, so a tutorial without these attributes has no
				// component or help topic id rather than zero.
				this.ComponentId = SerializationUtilities.GetIntegerValue(element.Attributes[Serialization.FileSerializer.ComponentIdAttribute], null);
				this.HelpTopicId = SerializationUtilities.GetIntegerValue(element.Attributes[Serialization.FileSerializer.HelpTopicIdAttribute], null);
				// Falls back to FullTextAndVideo, the same default as the _baselineType field.
				this.BaselineType = ModelUtils.GetEnumValue(element.Attributes[Serialization.FileSerializer.BaselineTypeAttribute], Enumerations.BaselineType.FullTextAndVideo);
				this.BaselineResourceName = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.BaselineResourceNameAttribute], null);
				this.BaselineESpaceName = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.BaselineESpaceNameAttribute], null);
				this.BaselineESpaceInitialObject = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.BaselineESpaceInitialObjectAttribute], null);
				this.BaselineSolutionName = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.BaselineSolutionNameAttribute], null);
				// The solution resource name comes from BaselineSolutionResgistryAttribute, the
				// same constant SerializeOpenTag writes it under.
				this.BaselineSolutionResourceName = SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[Serialization.FileSerializer.BaselineSolutionResgistryAttribute], null);
				// The folder attribute is resolved to a folder object within this tutorial's
				// Application, for the ESpaceTutorial object type. A missing attribute passes null
				// as the key name.
				this.Folder = AbstractModelFolder.GetFolderFromKeyName(this.Application, SerializationUtilities.GetStringFromXmlAttribute(element.Attributes[BridaNia.Model.Implementation.ModelSerializeHelper.Constants.XML_ATTRIBUTE_FOLDER], null), BridaNia.ObjectKeys.EspaceObjectType.ESpaceTutorial);
			}

			#endregion
		}
    }
}
