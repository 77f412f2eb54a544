/*
 * Holds two partial class pieces from the script-flow model. In ContextualTutorial, a generic
 * iterator maps a requested element type to the child collection metadata that can hold it. It
 * yields the node collection shown in the tree, the one not shown, both, or the metadata
 * collection. TaskPreparation's Kind sets the preparation flow's tag, display name, icon, child
 * collections, property pair and the parents it may sit under, and builds instances from an object
 * key. Its scope cache sends parent scope lookups to the parent object's top-level entries without
 * preparation nodes, so the flow's scope skips other preparation content.
 */
namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class ContextualTutorial : AbstractTutorial, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
        {
            // Returns the iterator depending on the type that we want to recover.
            [System.Diagnostics.DebuggerStepThrough]
            [System.Diagnostics.DebuggerNonUserCode]
            private System.Collections.Generic.IEnumerable<CollectionMetadata> GetChildrenFromNodesAndMetadata<Type>()
            {
                // Each branch tests exact type identity, not assignability, so a type derived from
                // a listed one is not matched unless it is listed itself. For example,
                // GetChildrenFromNodesAndMetadata<Nodes.If>() yields only
                // NodesNotShownInESpaceTreeCollectionMetadata. Since the listed types are all
                // distinct, at most one branch applies and the order of the tests does not change
                // the result.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Where a type may live in both node collections, the shown collection is
                    // yielded first and the not-shown one second, so callers see them in that
                    // order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields
                    // MetadataCollectionMetadata, and it yields no node collection.
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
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
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    // The flow-control and comment nodes (Assign, Comment, End, ForEach, If,
                    // Start, Switch) all map only to the collection of nodes not shown in the
                    // tree.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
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
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock))
                {
                    // ExecuteTutorialBlock and Task map only to the shown collection, unlike
                    // ExecuteScriptAction just above.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ScriptNodes.Task))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // For an unlisted type the sequence is empty and the type is only passed to
                    // this check. Because the method is an iterator, the check runs when
                    // enumeration begins, not when the method is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
        public sealed partial class TaskPreparation : AbstractScriptActionFlow, ServiceStudio.Model.Interfaces.IPreparationFlow
        {
            // The definition of the module kind: ScriptFlows.TaskPreparation
            public sealed partial class Kind : AbstractScriptActionFlowKind<Kind>
            {
                /// <summary>
                /// Loaded once in the static constructor and shared by every TaskPreparation node,
                /// so the Icon getter returns the same object each time.
                /// </summary>
                private static readonly Icon _icon;

                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Preparation.ico");
                }
                // Tag name of this kind. A unique tag used to identify an element of this type.
                public override string TagName
                {
                    get { return "ScriptFlows.TaskPreparation"; }
                }
                public override string DisplayName
                {
                    get { return "Preparation"; }
                }
                // The default icon used for every node of this kind.
                public override Icon Icon
                {
                    get { return _icon; }
                }
                // Software Unit Class of nodes belonging to this kind.
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    // A fixed numeric value cast to the enum type. Changing it changes the
                    // software unit class reported for every node of this kind.
                    get { return (BridaNia.Model.Implementation.SoftwareUnitClass) (595); }
                }
                public override bool ExcludeFromAutoDoc
                {
                    // Always true, with no per-node condition, so nodes of this kind are excluded
                    // from auto documentation as a whole.
                    get { return true; }
                }
                // Gets an enumerable collection of the properties (of type ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)
                // for the nodes belonging to this kind.
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The kind exposes exactly one property, pairing the descriptor with its
                        // metadata.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    }
                }
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    // Returns an empty sequence rather than null, so callers can enumerate it
                    // without a null check.
                    get { return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
                }
                // Collection containing the children that may or may not be present on nodes belonging to this kind.
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The kind declares all three child collections, while the
                        // ContextualTutorial iterator above returns only the subset matching one
                        // requested type.
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
                // Checks if this object is allowed in another parent of kind parentKind.
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold: the base check, then the parent kind must be
                    // exactly the Task kind instance or the SubTask kind instance. For example, a
                    // parent kind that passes the base check but is any other kind gives false.
                    // The && short-circuits, so the kind comparison is skipped when the base check
                    // fails.
                    return BaseIsAllowedInKind(parentKind)
                           && (parentKind == ScriptNodes.Task.Kind.Instance || parentKind == TutorialWidgets.SubTask.Kind.Instance);
                }
                // Creates an instance of this class.
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Loading from storage and merging (below) both build the object the same way,
                    // from the key alone.
                    return new TaskPreparation(key);
                }
                // Creates the base class instance.
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TaskPreparation(key);
                }
            }
            /// <summary>
            /// Scope cache for a preparation flow. It keeps the base entries unchanged and only
            /// replaces how the parent scope is found.
            /// </summary>
            private class TaskPreparationScopeCache : AbstractScriptActionFlow.AbstractScriptActionFlowScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field; the constructor only accepts a
                /// TaskPreparation, which makes the cast hold.
                /// </summary>
                private TaskPreparation Owner
                {
                    get { return (TaskPreparation) owner; }
                }
                public TaskPreparationScopeCache(TaskPreparation owner) : base(owner)
                {
                }
                /// <summary>
                /// Adds no entries beyond those of the base cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
                public override ServiceStudio.Scope.ScopeCache GetParent(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor property)
                {
                    // The parent scope is the parent object's top-level cache without preparation
                    // nodes, so lookups from inside the preparation do not see preparation content
                    // again. The explicit cast requires the parent to implement
                    // IObjectWithPreparation; otherwise it throws InvalidCastException, and a null
                    // parent leads to a NullReferenceException on the call.
                    return ((ServiceStudio.Model.Interfaces.IObjectWithPreparation) Owner.GetParent()).GetTopLevelScopeEntriesCacheWithoutPreparationNodes(context);
                }
            }
            /// <summary>
            /// Scope entry for a preparation flow. Beyond its base, it only adds a typed accessor
            /// to the owning TaskPreparation.
            /// </summary>
            private class TaskPreparationScopeEntry : AbstractScriptActionFlow.AbstractScriptActionFlowScopeEntry
            {
                private TaskPreparation Owner
                {
                    get { return (TaskPreparation) OwnerObject; }
                }
                /// <summary>
                /// Passes parent, context and owner straight to the base entry, and the Owner cast
                /// relies on this owner being a TaskPreparation.
                /// </summary>
                public TaskPreparationScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, TaskPreparation owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
