/*
 * Works out which of a custom action flow's child collections can hold objects of a requested
 * type, and lists every collection the flow owns, so that generic model code can search or walk
 * the flow without knowing its layout. The type query is a chain of exact type comparisons that
 * yields collection descriptors lazily. The constructors that take a parent check the flow's
 * custom object descriptor while holding the write lock, and only then run OnAfterInit. The
 * key-only and deserializing constructors do none of this and leave the work to the base class.
 * The scope members bind the flow to its own scope entry and scope cache types.
 */
#pragma warning disable RS0030
#pragma warning disable RS0041

using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using BridaNia.ObjectKeys;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    using static Variables;

    public static partial class Flows
    {
        /// <summary>
        /// Flow for custom actions
        /// </summary>
        [SimpleCommandTarget]
        [DebuggerDisplay("{RepresentationForDebugging}")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public partial class CustomActionFlow : AbstractCustomActionFlow
        {
            #region implements

            /// <summary>
            /// Compares the generic argument by type identity, not by assignability, so only the
            /// exact types listed get a branch. Asking for Nodes.If yields just
            /// NodesNotShownInESpaceTreeCollectionMetadata, even though If is also a node; a node
            /// type with no branch of its own gets no collection here, not the AbstractNode answer.
            /// Because this is an iterator, no comparison runs, and neither does the fallback call,
            /// until the caller starts enumerating. The order of yields is the order in which
            /// callers see the collections.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Matches only when AbstractNode itself is requested; each node type listed
                // further down has its own, narrower branch.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return CustomPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    // This is the only branch that names its collections through
                    // AbstractCustomActionFlow explicitly; every other branch uses the unqualified
                    // names.
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // URLFile of Script / Server Action is not shown in that tree but needs to be selected by this dialog
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // MetadataCollectionMetadata is yielded only in this branch, together with the
                    // custom and extended property collections.
                    yield return MetadataCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // Only nodes in the shown collection are searched for this type; the nodes
                    // that are not shown are skipped.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // This is the widest answer of the query, with seven collections: both node
                    // collections, local variables, custom properties, both parameter collections
                    // and extended properties.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // The same set as IObjectWithMetadata except for extended properties, which
                    // are not searched for this type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // The shown nodes are left out here; only the hidden nodes, local variables
                    // and both parameter collections are searched.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // Only the two property collections are searched for this type; no node,
                    // variable or parameter collection is.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata; // those that are
                    yield return NodesNotShownInESpaceTreeCollectionMetadata; // and those that aren't
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Content node types, down to AbstractWebInteractiveContentNode, are looked
                    // for only among the nodes shown in the tree.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // From here on, most concrete node types are looked for only in the collection
                    // of nodes that are not shown. The exceptions are QueueBulkSMS, which is
                    // looked for only among the shown nodes, and the abstract data set and query
                    // types, which search both collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // Unlike QueueInteractiveSMS below, this type is looked for only in the
                    // collection of nodes shown in the tree.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    // Narrower than IInputOrOutputParameter and IParameter: only input parameters
                    // are yielded, and the mirror branch below yields only output parameters.
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                }
                else
                {
                    // A type with no branch above yields an empty sequence. The type is first
                    // handed to CheckIfTypeIsInTypesForESpaceElementSelector, and that call
                    // happens only once enumeration starts.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Property that returns all collection definitions for this type.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Yields nine collections in a fixed order on every access. It includes every
                // collection that the query above names without qualification, plus
                // TextResourcesCollectionMetadata, which that query never returns for any type.
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region constructors

            /// <summary>
            /// The base constructor has already run before this body starts, so the descriptor is
            /// read from state the base has set up. If GetCustomObjectDescriptor returns null, both
            /// kind checks are skipped and OnAfterInit still runs.
            /// </summary>
            protected CustomActionFlow(IParent<CustomActionFlow> parent, string name, System.Guid customObjectImplKey) : base(parent.AsAbstractObject, name, customObjectImplKey)
            {
                // The write lock spans both validation and OnAfterInit. The finally block releases
                // it even when a check throws, so a failed construction does not leave the object
                // locked.
                EnterWriteLock();
                try
                {
                    var descriptor = GetCustomObjectDescriptor();

                    if (descriptor is not null)
                    {
                        var objectKind = descriptor.ToObjectKind();

                        if (objectKind != Kind.Instance)
                        {
                            // GetType() returns the runtime type. A subclass passes this check,
                            // and only a direct CustomActionFlow whose descriptor kind is not
                            // Kind.Instance fails it. For example, a descriptor of kind Instance
                            // skips this check entirely.
                            GetType().MustNotBe(typeof(CustomActionFlow), $"A concrete custom object of kind {objectKind} must be created instead of {nameof(Flows)}.{nameof(CustomActionFlow)}");
                        }

                        // This runs for every non-null descriptor, Instance included, after the
                        // subclass check. Its message reports the kind as not belonging to
                        // CustomActionFlow.
                        objectKind.MustBe<Kind>($"Kind {objectKind} is not a {nameof(Flows)}.{nameof(CustomActionFlow)} kind");
                    }

                    // OnAfterInit is reached only when both checks pass, and it runs while the
                    // write lock is still held.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The descriptor goes straight to the base class. No lock is taken, no kind check is
            /// made and OnAfterInit is not called here.
            /// </summary>
            protected CustomActionFlow(ObjectKey key, CustomObjectDescriptor? customObjectDescriptor = default) : base(key, customObjectDescriptor)
            {
            }

            [ModelAPIConstructor] // for use only by the Model API and other infra-structural purposes
            internal CustomActionFlow(IParent<CustomActionFlow> parent, ObjectKey key, string name, System.Guid customObjectImplKey) : base(parent.AsAbstractObject, key, name, customObjectImplKey)
            {
                // Same lock, checks and OnAfterInit order as the protected parent constructor; the
                // only difference is the explicit key passed to the base. Any change to the
                // validation must be made in both constructors.
                EnterWriteLock();
                try
                {
                    var descriptor = GetCustomObjectDescriptor();

                    if (descriptor is not null)
                    {
                        var objectKind = descriptor.ToObjectKind();

                        if (objectKind != Kind.Instance)
                        {
                            GetType().MustNotBe(typeof(CustomActionFlow), $"A concrete custom object of kind {objectKind} must be created instead of {nameof(Flows)}.{nameof(CustomActionFlow)}");
                        }

                        objectKind.MustBe<Kind>($"Kind {objectKind} is not a {nameof(Flows)}.{nameof(CustomActionFlow)} kind");
                    }

                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the flow from an undo deserializer through the base constructor only; the
            /// descriptor kind checks and OnAfterInit of the parent constructors do not run here.
            /// </summary>
            public CustomActionFlow(IUndoDeserializer reader) : base(reader)
            {
            }
            #endregion

            #region implements_INamedScopeEntryProvider


            /// <summary>
            /// Creates scope entry for this object and scope cache, see <see cref="CreateTopLevelScopeEntriesCache"/>, for all the child objects, if any.
            /// </summary>
            /// <returns>scope entry for this object</returns>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new CustomActionFlowScopeEntry(parent, context, this);

            /// <summary>
            /// Each call builds a new CustomActionFlowScopeCache over this flow. This is the cache
            /// that the AsScopeEntry summary above refers to.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new CustomActionFlowScopeCache(this);
            #endregion

        }
    }
}
