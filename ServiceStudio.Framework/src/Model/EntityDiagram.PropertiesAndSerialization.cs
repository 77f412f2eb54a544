/*
 * Maps element types to the child collections of an entity diagram, and gives that diagram its
 * property metadata, property-grid descriptors, constructors, binary undo serialization and
 * attribute loading. The two type lookups compare the generic argument against a fixed list by
 * exact identity. A matching branch yields one or two collection metadata values and stops. When
 * no branch matches, enumeration ends after a selector check. Each of the eight stored fields
 * (name, description, creator, last modifier and date, last merger and date, folder) appears in
 * several parallel lists: the static accessor delegates, the metadata, the descriptors, the undo
 * reader, Serialize and LoadPropertyAttributes. Adding or removing a field therefore means editing
 * every list in the same relative order. The parent-taking constructors set the name and run
 * OnAfterInit under the write lock, while the bodies of the key-only and reader-based constructors
 * only fill or leave fields and call neither.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class EntityDiagram : AbstractFlow, IObjectWithChangeTracking
        {
            /// <summary>
            /// These sixteen static readonly delegates, one getter and one setter per stored field,
            /// get values only in the static constructor below. They are null until it has run, and
            /// each delegate takes the instance as an argument, so one delegate serves every
            /// EntityDiagram.
            /// </summary>
            private static readonly Func<EntityDiagram, string> _nameGetter;
            private static readonly Func<EntityDiagram, string> _descriptionGetter;
            /// <summary>
            /// Three of the string pairs hold authoring data (creator, last modifier, last merger).
            /// They are kept alongside the two DateTime pairs with the same naming pattern so the
            /// lists stay easy to line up.
            /// </summary>
            private static readonly Func<EntityDiagram, string> _createdByGetter;
            private static readonly Func<EntityDiagram, string> _lastModifiedByGetter;
            /// <summary>
            /// Typed as DateTime, the same type the DateTime descriptors and the GetDateTime loader
            /// calls further down work with for this field.
            /// </summary>
            private static readonly Func<EntityDiagram, DateTime> _lastModifiedDateGetter;
            private static readonly Func<EntityDiagram, string> _lastMergedByGetter;
            private static readonly Func<EntityDiagram, DateTime> _lastMergedDateGetter;
            /// <summary>
            /// The folder accessors use AbstractModelFolder, the same type argument given to
            /// FolderPropertyDescriptor and to LoadReference in LoadPropertyAttributes, so all
            /// three must change together.
            /// </summary>
            private static readonly Func<EntityDiagram, AbstractModelFolder> _folderGetter;
            /// <summary>
            /// Setters take the instance first and the value second, the same argument order the
            /// descriptor setter lambdas further down use.
            /// </summary>
            private static readonly Action<EntityDiagram, string> _nameSetter;
            private static readonly Action<EntityDiagram, string> _descriptionSetter;
            private static readonly Action<EntityDiagram, string> _createdBySetter;
            private static readonly Action<EntityDiagram, string> _lastModifiedBySetter;
            private static readonly Action<EntityDiagram, DateTime> _lastModifiedDateSetter;
            private static readonly Action<EntityDiagram, string> _lastMergedBySetter;
            private static readonly Action<EntityDiagram, DateTime> _lastMergedDateSetter;
            /// <summary>
            /// Last of the sixteen delegates; the static constructor assigns them in pairs in the
            /// same order as these declarations.
            /// </summary>
            private static readonly Action<EntityDiagram, AbstractModelFolder> _folderSetter;

            #region Public Instance Methods

            #region GetCollectionsThatMayHaveChildrenOfType

            /// <summary>
            /// Lists every child collection of this diagram that may hold an element of the given
            /// type, nested or not. The type tests use exact type identity, not assignability, so a
            /// subtype not named here falls through to the selector check at the end and yields
            /// nothing.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Abstract nodes can sit in either node collection, so both are yielded. The order
                // here is the order callers enumerate them in.
                if (typeof(Type) == typeof(AbstractNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // For IDestination only the collection of nodes not shown in the tree is yielded,
                // so enumerating the result gives exactly one element, and the direct lookup
                // returns the same one.
                if (typeof(Type) == typeof(IDestination))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                // Input parameter providers may be in either node collection. The shown collection
                // is yielded first, so a caller that stops at its first hit searches nodes shown
                // in the tree before the others.
                if (typeof(Type) == typeof(IInputParametersProvider))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Intermediate objects can live in the metadata collection, or deeper under nodes
                // that are not shown in the tree. The direct variant below yields only the
                // metadata collection for this type, so the two methods differ here on purpose.
                if (typeof(Type) == typeof(IIntermediateObject))
                { yield return MetadataCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Nodes whose flow name is used in a reference are looked for only among nodes
                // shown in the tree, like writable-name objects and the content node types further
                // down.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                // Change-tracked objects, metadata holders and name-referenced objects all get
                // both node collections, in the same order as AbstractNode, and the direct lookup
                // gives them the same pair.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Metadata holders are looked for in the two node collections only. The diagram's
                // own metadata collection is not yielded for this type, though it is for
                // IIntermediateObject above.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Same single unshown-node result as IDestination and
                // IObjectWithDestinationProperty; a property referred to by name is searched among
                // nodes not shown in the tree.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Writable labels are only reachable through nodes not shown in the tree. The
                // direct variant has no branch for this type, so a direct lookup for it reaches
                // the selector check and yields nothing.
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Writable names map to the shown-node collection, while writable labels just
                // above map to the unshown one, so the two interfaces never share a collection in
                // this lookup.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                // IReferedByName yields both node collections, shown first, so a name search
                // through this lookup covers every node this diagram holds in those two
                // collections.
                if (typeof(Type) == typeof(IReferedByName))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Relationships appear only in the indirect lookup. No collection holds them
                // directly, so the direct variant has no matching branch.
                if (typeof(Type) == typeof(Links.Relationship))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // The four content node types from here down to AbstractWebInteractiveContentNode
                // all map to the shown-node collection. Only these exact abstract types match; a
                // concrete content node type asked for by its own type falls through.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                // Go-to-destination nodes are searched among unshown nodes, consistent with
                // IDestination and IObjectWithDestinationProperty, which also map only there.
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                // Comments and diagram entities both map to the collection of nodes not shown in
                // the tree, so an entity placed on this diagram is looked for there and never
                // among the shown nodes.
                if (typeof(Type) == typeof(Nodes.Comment))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Last branch. A type that passes none of these comparisons, for example any
                // subclass of Nodes.DiagramEntity asked for by its own type, goes on to the
                // selector check and yields nothing.
                if (typeof(Type) == typeof(Nodes.DiagramEntity))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Reached only when no branch matched, and then the sequence is empty. Because
                // this is an iterator, the check runs only when a caller enumerates the result,
                // not when the method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Like the method above, but limited to collections that hold the type as an immediate
            /// child. Keep its branches consistent with the indirect lookup, which must be a
            /// superset of what is returned here.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override
            IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // For every type both lookups list, they yield the same collections except
                // IIntermediateObject. Compare branch by branch with the indirect lookup when
                // editing either method.
                if (typeof(Type) == typeof(AbstractNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Same single unshown-node result as the indirect lookup gives for IDestination.
                if (typeof(Type) == typeof(IDestination))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IInputParametersProvider))
                { yield return NodesShownInESpaceTreeCollectionMetadata;yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // Only the metadata collection holds intermediate objects directly. The
                // unshown-node collection yields them only through nesting.
                if (typeof(Type) == typeof(IIntermediateObject))
                { yield return MetadataCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                // Both node collections are direct parents of change-tracked objects, the same
                // pair the indirect lookup gives.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                { yield return NodesShownInESpaceTreeCollectionMetadata;yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                { yield return NodesShownInESpaceTreeCollectionMetadata;yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(IReferedByName))
                { yield return NodesShownInESpaceTreeCollectionMetadata;yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                // Go-to-destination nodes are direct children of the unshown-node collection here
                // as well, so both lookups return one identical element.
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata;  yield break; }
                if (typeof(Type) == typeof(Nodes.Comment))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // As in the indirect lookup, diagram entities are direct children of the
                // unshown-node collection, so both methods give the same one-element result for
                // this type.
                if (typeof(Type) == typeof(Nodes.DiagramEntity))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata;  yield break; }
                // This runs lazily, like the indirect variant. An unmatched type yields an empty
                // sequence after this check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            #endregion

            #region Public Static Variables

            /// <summary>
            /// Binds the static accessor delegates to the backing fields, so shared property
            /// machinery can read and write the raw values without going through the public
            /// setters. This must run before any code uses those delegates.
            /// </summary>
            static EntityDiagram()
            {
                // Each lambda captures nothing and reads the backing field straight off the
                // instance it is given. The field names here must match the fields read and
                // written in the serialization code below.
                _nameGetter = obj => obj._name;
                // Assigns the field directly; SetName is not called, unlike the setter the Name
                // descriptor uses, so values written through this delegate skip any renaming
                // logic.
                _nameSetter = (obj, val) => obj._name = val;

                _descriptionGetter = obj => obj._description;
                _descriptionSetter = (obj, val) => obj._description = val;

                // The creator pair is bound like every other string pair, with no extra logic in
                // either direction.
                _createdByGetter = obj => obj._createdBy;
                _createdBySetter = (obj, val) => obj._createdBy = val;

                _lastModifiedByGetter = obj => obj._lastModifiedBy;
                _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

                // The two date pairs move the value as DateTime throughout, matching the DateTime
                // descriptors and the undo reader.
                _lastModifiedDateGetter = obj => obj._lastModifiedDate;
                _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

                _lastMergedByGetter = obj => obj._lastMergedBy;
                _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

                _lastMergedDateGetter = obj => obj._lastMergedDate;
                _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

                // The folder pair is bound last, mirroring its place at the end of the field list,
                // of Serialize and of the undo reader.
                _folderGetter = obj => obj._folder;
                _folderSetter = (obj, val) => obj._folder = val;

            }

            /// <summary>
            /// Name is required and affects sorting, so a rename can reorder the siblings. It has
            /// an empty default and no auxiliary data.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata
                                        = new PropertyMetadata(
                                                "Name",
                                                "Name",
                                                true,
                                                string.Empty,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                false,
                                                null);

            /// <summary>
            /// Description carries auxiliary data and is flagged as not affecting the child/parent
            /// relation. It is optional with an empty default.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata
                                        = new PropertyMetadata(
                                                "Description",
                                                "Description",
                                                true,
                                                string.Empty,
                                                true,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                null);

            /// <summary>
            /// CreatedBy is the only read-only property in this set. It shares with the other
            /// tracking fields the flags for reset-to-default, affecting other objects and
            /// supporting translation.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata
                                        = new PropertyMetadata(
                                                "CreatedBy",
                                                "CreatedBy",
                                                false,
                                                string.Empty,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                null);

            /// <summary>
            /// The four modified and merged tracking properties share identical flags: writable,
            /// optional, reset to default, affecting other objects, and supporting translation.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata
                                        = new PropertyMetadata(
                                                "LastModifiedBy",
                                                "LastModifiedBy",
                                                true,
                                                string.Empty,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                null);

            /// <summary>
            /// Although this holds a DateTime, its default is given as an empty string. The loader
            /// below reads it with the DateTime getter.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata
                                        = new PropertyMetadata(
                                                "LastModifiedDate",
                                                "LastModifiedDate",
                                                true,
                                                string.Empty,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                null);

            /// <summary>
            /// Same arguments as LastModifiedByPropertyMetadata; only the two name strings differ,
            /// so a change to one tracking property's flags usually belongs in all four.
            /// </summary>
            public static readonly PropertyMetadata LastMergedByPropertyMetadata
                                        = new PropertyMetadata(
                                                "LastMergedBy",
                                                "LastMergedBy",
                                                true,
                                                string.Empty,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                null);

            /// <summary>
            /// Identical argument list to LastModifiedDatePropertyMetadata apart from the names,
            /// including the empty-string default for a DateTime value.
            /// </summary>
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata
                                        = new PropertyMetadata(
                                                "LastMergedDate",
                                                "LastMergedDate",
                                                true,
                                                string.Empty,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                null);

            /// <summary>
            /// Folder is a reference to another model object and carries auxiliary data. Unlike the
            /// tracking fields, it is not reset to default and does not affect other objects.
            /// </summary>
            public static readonly PropertyMetadata FolderPropertyMetadata
                                        = new PropertyMetadata(
                                                "Folder",
                                                "Folder",
                                                true,
                                                string.Empty,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                true,
                                                null);

            #region Special Properties

            /// <summary>
            /// Writes go through SetName rather than a plain assignment, unlike the other
            /// descriptors, so any renaming rules in SetName also apply to edits made from the
            /// property grid.
            /// </summary>
            public static readonly NamePropertyDescriptor<EntityDiagram> NamePropertyDescriptor
                                        = new NamePropertyDescriptor<EntityDiagram>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.Name,
                                                    "Name",
                                                    "Name",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    true,
                                                    false,
                                                    false,
                                                    obj =>
                                                                    null,
                                                    null
                                                ), (o) => NamePropertyMetadata,
                                                obj => obj.Name,
                                                (obj, val) => obj.SetName(val)
                                            );

            /// <summary>
            /// Unlike Name, the setter assigns the Description property rather than calling a
            /// method. Its info arguments differ from Name's only in property type, names and the
            /// sixth boolean, which is true here.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<EntityDiagram> DescriptionPropertyDescriptor
                                        = new DescriptionPropertyDescriptor<EntityDiagram>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.Description,
                                                    "Description",
                                                    "Description",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    true,
                                                    true,
                                                    false,
                                                    obj =>
                                                                    null,
                                                    null
                                                ), (o) => DescriptionPropertyMetadata,
                                                obj => obj.Description,
                                                (obj, val) => obj.Description = val
                                            );

            /// <summary>
            /// The trailing false passed to each string descriptor is shared by all three author
            /// and merger fields. The DateTime and folder descriptors take no such argument.
            /// </summary>
            public static readonly    StringPropertyDescriptor<EntityDiagram>  CreatedByPropertyDescriptor
                                        =    new    StringPropertyDescriptor<EntityDiagram>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy,
                                                    "CreatedBy",
                                                    "Created By",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    false,
                                                    obj =>
                                                                    null,
                                                    null
                                                ), (o) => CreatedByPropertyMetadata,
                                                obj => obj.CreatedBy,
                                                (obj, val) => obj.CreatedBy = val
                                                , false
                                            );

            /// <summary>
            /// Built like CreatedByPropertyDescriptor: the same boolean flags, a per-object
            /// function returning null and the trailing false. Only the property type, names,
            /// metadata and accessors change.
            /// </summary>
            public static readonly    StringPropertyDescriptor<EntityDiagram>  LastModifiedByPropertyDescriptor
                                        =    new    StringPropertyDescriptor<EntityDiagram>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,
                                                    "LastModifiedBy",
                                                    "Last Modified By",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    false,
                                                    obj =>
                                                                    null,
                                                    null
                                                ), (o) => LastModifiedByPropertyMetadata,
                                                obj => obj.LastModifiedBy,
                                                (obj, val) => obj.LastModifiedBy = val
                                                , false
                                            );

            /// <summary>
            /// The fallback value here is default(DateTime), DateTime.MinValue, where the string
            /// descriptors use null.
            /// </summary>
            public static readonly    DateTimePropertyDescriptor<EntityDiagram>  LastModifiedDatePropertyDescriptor
                                        =    new    DateTimePropertyDescriptor<EntityDiagram>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,
                                                    "LastModifiedDate",
                                                    "Last Modified Date",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    false,
                                                    obj =>
                                                                    default(System.DateTime),
                                                    null
                                                ), (o) => LastModifiedDatePropertyMetadata,
                                                obj => obj.LastModifiedDate,
                                                (obj, val) => obj.LastModifiedDate = val
                                            );

            /// <summary>
            /// Third string descriptor of the same shape; apart from the property type and
            /// metadata, the display name Last Merged By and its accessors are what set it apart.
            /// </summary>
            public static readonly    StringPropertyDescriptor<EntityDiagram>  LastMergedByPropertyDescriptor
                                        =    new    StringPropertyDescriptor<EntityDiagram>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,
                                                    "LastMergedBy",
                                                    "Last Merged By",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    false,
                                                    obj =>
                                                                    null,
                                                    null
                                                ), (o) => LastMergedByPropertyMetadata,
                                                obj => obj.LastMergedBy,
                                                (obj, val) => obj.LastMergedBy = val
                                                , false
                                            );

            /// <summary>
            /// Mirrors LastModifiedDatePropertyDescriptor, with the same default(DateTime)
            /// per-object function and no trailing argument, which the string descriptors take.
            /// </summary>
            public static readonly    DateTimePropertyDescriptor<EntityDiagram>  LastMergedDatePropertyDescriptor
                                        =    new    DateTimePropertyDescriptor<EntityDiagram>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,
                                                    "LastMergedDate",
                                                    "Last Merged Date",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    false,
                                                    obj =>
                                                                    default(System.DateTime),
                                                    null
                                                ), (o) => LastMergedDatePropertyMetadata,
                                                obj => obj.LastMergedDate,
                                                (obj, val) => obj.LastMergedDate = val
                                            );

            /// <summary>
            /// Typed to the abstract folder, so any concrete folder kind can be assigned through
            /// the property grid.
            /// </summary>
            public static readonly    ModelObjectPropertyDescriptor<EntityDiagram, AbstractModelFolder>  FolderPropertyDescriptor
                                        =    new    ModelObjectPropertyDescriptor<EntityDiagram, AbstractModelFolder>(
                                                new PropertyDescriptorInfo(
                                                    BridaNia.MetaModel.Enumerations.PropertyType.Folder,
                                                    "Folder",
                                                    "Folder",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    false,
                                                    obj =>
                                                                    null,
                                                    null
                                                ), (o) => FolderPropertyMetadata,
                                                obj => obj.Folder,
                                                (obj, val) => obj.Folder = val
                                            );


            #endregion

            #endregion

            #region Constructors

            /// <summary>
            /// Forwards an ESpace through the parent interface, so both public paths share one
            /// initialization.
            /// </summary>
            public EntityDiagram(ESpace parent, string name) : this((IParent<EntityDiagram>)parent, name)
            { }

            /// <summary>
            /// The name is set and OnAfterInit runs under the write lock. This means no reader sees
            /// the diagram half-initialised, and the finally block releases the lock even if either
            /// step throws.
            /// </summary>
            public EntityDiagram(IParent<EntityDiagram> parent, string name)
                : base(parent.AsAbstractObject)
            {
                // The lock is taken before the try block, so if acquiring it throws, the finally
                // block does not run and no lock that was never held gets released. A null parent
                // fails earlier, while evaluating the base argument.
                EnterWriteLock();
                try
                {
                    // SetName runs before OnAfterInit, so OnAfterInit already sees the name passed
                    // in here.
                    SetName(name);
                    // Among the constructors shown, only the two parent-taking ones call this; the
                    // key-only and undo constructors leave it out.
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Creates a bare instance with only a key. No name is set and OnAfterInit is not
            /// called, so the fields stay at their defaults until they are loaded.
            /// </summary>
            private EntityDiagram(ObjectKey key) : base(key)
            { }

            /// <summary>
            /// Same as the public constructor, but it keeps a caller-supplied key instead of taking
            /// one from the base class.
            /// </summary>
            [ModelAPIConstructor]
            internal EntityDiagram(IParent<EntityDiagram> parent, ObjectKey key, string name)
                : base(parent.AsAbstractObject, key)
            {
                // Same null-parent behaviour as the public constructor: parent.AsAbstractObject is
                // evaluated for the base call, so a null parent throws before the lock is reached.
                EnterWriteLock();
                try
                {
                    // The name is passed through as given; any check or normalisation belongs to
                    // SetName, which both parent-taking constructors share.
                    SetName(name);
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Override methods

            #region Serialization/deserialization

            /// <summary>
            /// Fields must be read in exactly the order Serialize writes them. Adding, removing or
            /// reordering a field means changing both places together.
            /// </summary>
            public EntityDiagram(IUndoDeserializer reader) : base(reader)
            {
                // The base constructor has already run with the same reader by the time these
                // reads start, so the stream position is just past the base class's data and at
                // this class's first field.
                reader.Read(out _name);
                reader.Read(out _description);
                // No write lock is taken in this constructor and the name is assigned by out
                // rather than through SetName, unlike the parent-taking constructors.
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                // The folder is read last, matching its position at the end of Serialize. A new
                // field belongs after this read and after the folder write, so positions stay
                // aligned.
                reader.Read(out _folder);
            }

            /// <summary>
            /// Each field is written only when the writer asks for its metadata. The undo reader
            /// above reads all eight fields unconditionally, so it relies on the writer it is
            /// paired with serialising every one.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                // The base class state is written first so that its reader, which runs in the base
                // constructor, consumes its own part before the fields of this class.
                base.Serialize(writer);
                // Each metadata field is passed as the key to ShouldSerialize, so the writer
                // decides per property. The order of these checks is the order the undo reader
                // expects.
                if (writer.ShouldSerialize(NamePropertyMetadata))
                { writer.Write(_name); }
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                { writer.Write(_description); }
                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                { writer.Write(_createdBy); }
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                { writer.Write(_lastModifiedBy); }
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                { writer.Write(_lastModifiedDate); }
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                { writer.Write(_lastMergedBy); }
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                { writer.Write(_lastMergedDate); }
                // Last write; any field added to this class needs a matching check here and a read
                // at the same position in the undo constructor.
                if (writer.ShouldSerialize(FolderPropertyMetadata))
                { writer.Write(_folder); }
            }

            /// <summary>
            /// Restores property values by metadata key, so unlike the binary reader above, the
            /// order here does not matter.
            /// </summary>
            public override void  LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Base attributes load first, then every field of this class is assigned from the
                // loader in turn, so values held on the instance before the call are replaced.
                base.LoadPropertyAttributes(loader); 
                // The name goes straight into the field, so SetName and its rules do not run while
                // attributes are loaded.
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                // Both date fields are read with GetDateTime and both author fields with
                // GetString, keyed by the same metadata objects Serialize uses.
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                // The folder is stored as a reference and resolved against this object, not read
                // as a plain value.
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }

            #endregion

            #region Interface: ISortable

            /// <summary>
            /// Enumeration order defines the order of child collections. Text resources come first
            /// and metadata last.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Text resources are listed here, though neither type lookup above ever yields
                // that collection for any type.
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // The metadata collection, the only one the direct lookup yields for
                    // IIntermediateObject, comes last after both node collections.
                    yield return MetadataCollectionMetadata;
                }
            }

            #endregion

            #endregion
        }
    }
}
