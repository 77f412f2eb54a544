/*
 * Defines two system client actions, OnApplicationReady and OnApplicationResume, as nested model
 * flow classes. OnApplicationReady answers, for a requested model type, which of its child
 * collections can directly hold objects of exactly that type, by walking a chain of exact typeof
 * comparisons; it also lists all eight of its child collections in a fixed order. Its constructors
 * either run initialisation under the object's write lock or rebuild the object from a key or an
 * undo reader, and it hands out new scope entries and scope caches bound to itself.
 * OnApplicationResume exposes its own collections and factories through explicit BridaNia
 * interface members, wrapping parameters, variables and metadata in sequence adapters and turning
 * API keys into object keys before it delegates to constructors or the model factory. It also
 * reports a constant name and a shared kind instance, and it routes visitors back to their
 * overloads for this exact class.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using ServiceStudio.Model.API;
using System.Runtime.CompilerServices;
using ServiceStudio.Model.API.V1;
using Nodes = ServiceStudio.Model.Nodes;
using Flows = ServiceStudio.Model.Flows;
using Variables = ServiceStudio.Model.Variables;
using NRFlows = global::ServiceStudio.Model.NRFlows;
using NRNodes = global::ServiceStudio.Model.NRNodes;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Contains all the definition of the system client actions
    /// </summary>
    public static partial class SystemClientActions
    {    
        public sealed partial class OnApplicationReady : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent
        {
            /// <summary>
            /// Maps a requested model type to the child collections of this action that may
            /// directly contain objects of that type. Every branch compares typeof(Type) for exact
            /// equality, so a type that merely derives from or implements a listed type is not
            /// matched unless it has its own branch. Inside this method Type is the generic
            /// parameter and hides System.Type. Being an iterator, the body runs only when the
            /// result is enumerated, and again on each new enumeration. The attribute tells the
            /// debugger to step over this code.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The compared types are all distinct, so at most one branch can match and the
                // order of the checks never changes the result; a new type can be added as a
                // branch anywhere before the final fallback without affecting the others.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNamedRecord))
                {
                    // Named records are looked for only in the Structures collection, so asking
                    // for AbstractNamedRecord yields exactly one entry and never a node or
                    // variable collection.
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else
                {
                    // Nodes are split between two collections, NodesShownInESpaceTree and
                    // NodesNotShownInESpaceTree, so a query for the general node type has to
                    // return both to cover every node this action can own.
                    if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                    {
                        // The shown collection is yielded before the not-shown one; a caller that
                        // stops at the first entry, or searches in the order given, will look
                        // there first.
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    }
                    else
                    {
                        // AbstractRecord, like the other record and type abstractions in the next
                        // few branches, maps to Structures alone, so record-like children are
                        // never looked for among nodes or variables of this action.
                        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractRecord))
                        {
                            // Single entry: a search for records walks only the Structures
                            // collection.
                            yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                        }
                        else
                        {
                            // Serializable types are kept with the structures as well, so this
                            // query also returns Structures and nothing more.
                            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractSerializableType))
                            {
                                // Same single-entry answer as the record branches above; any
                                // change to where serializable types live has to be made here too.
                                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                            }
                            else
                            {
                                // AbstractStructure maps to the collection of the same purpose,
                                // Structures, and to no other.
                                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructure))
                                {
                                    // One entry; the caller never scans parameter or node
                                    // collections for a structure.
                                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                }
                                else
                                {
                                    // The general AbstractType is also answered with Structures
                                    // only; types held anywhere else in this action would be
                                    // missed by callers relying on this lookup.
                                    if (typeof(Type) == typeof(ServiceStudio.Model.AbstractType))
                                    {
                                        // Single Structures entry, matching the other type and
                                        // record branches.
                                        yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                    }
                                    else
                                    {
                                        // URL-serializable types follow the same rule as the other
                                        // serializable types: Structures only.
                                        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractURLSerializableType))
                                        {
                                            // One entry, Structures.
                                            yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                        }
                                        else
                                        {
                                            // Variables can sit in three collections. Worked
                                            // example: enumerating
                                            // GetCollectionsThatMayHaveChildrenOfTypeDirectly<AbstractVariable>()
                                            // yields LocalVariables, InputParameters and
                                            // OutputParameters, in that order, and nothing else;
                                            // Structures and the node collections are not
                                            // included.
                                            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                                            {
                                                // Local variables come from the standalone-action
                                                // flow metadata, while the two parameter collections
                                                // below come from the system-action metadata; the
                                                // order here is locals, inputs, outputs.
                                                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                            }
                                            else
                                            {
                                                // Data sources are looked for only in Structures
                                                // here; the node collections are not searched for
                                                // this interface even though several node types
                                                // appear further down.
                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
                                                {
                                                    // Single entry, Structures.
                                                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                                }
                                                else
                                                {
                                                    // Destinations are searched only among nodes not
                                                    // shown in the eSpace tree; the shown collection is
                                                    // left out for this interface.
                                                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                                                    {
                                                        // One entry; adding the shown collection here would
                                                        // widen every search for destinations in this
                                                        // action.
                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                    }
                                                    else
                                                    {
                                                        // This interface may be met in either node
                                                        // collection, so both are returned, shown first.
                                                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                                                        {
                                                            // Both node collections, in the same order as the
                                                            // AbstractNode branch.
                                                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                        }
                                                        else
                                                        {
                                                            // Parameters of either direction map to both
                                                            // parameter collections but not to LocalVariables,
                                                            // which is the difference from the broader
                                                            // AbstractVariable branch above.
                                                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                                                            {
                                                                // Inputs first, then outputs; two entries in total.
                                                                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                            }
                                                            else
                                                            {
                                                                // Input parameters map to the input collection
                                                                // alone; the outputs are never searched for this
                                                                // interface.
                                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                                                                {
                                                                    // Single entry, InputParameters.
                                                                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                }
                                                                else
                                                                {
                                                                    // Input-parameter consumers are looked for in both
                                                                    // node collections, shown first.
                                                                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                                                                    {
                                                                        // Two entries; no variable collection is searched
                                                                        // for consumers.
                                                                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                    }
                                                                    else
                                                                    {
                                                                        // Providers of input parameters are also looked for
                                                                        // in both node collections.
                                                                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                                                                        {
                                                                            // Same two node collections, shown before not-shown.
                                                                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                        }
                                                                        else
                                                                        {
                                                                            // This is the only branch in the lookup that yields
                                                                            // the Metadata collection; no other requested type
                                                                            // leads to it.
                                                                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                                                                            {
                                                                                // Single entry, Metadata.
                                                                                yield return AbstractFlow.MetadataCollectionMetadata;
                                                                            }
                                                                            else
                                                                            {
                                                                                // This interface maps to the shown node collection
                                                                                // alone, the mirror image of the not-shown-only
                                                                                // branches around it.
                                                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                                                                                {
                                                                                    // One entry; nodes of this kind kept in the
                                                                                    // not-shown collection would be missed by callers
                                                                                    // using this lookup.
                                                                                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Objects that may contain JavaScript are searched
                                                                                    // only among not-shown nodes; the
                                                                                    // NRNodes.JavascriptNode branch near the end gives
                                                                                    // the same answer.
                                                                                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                                                                                    {
                                                                                        // One entry, NodesNotShownInESpaceTree.
                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // Objects with a calculated name are looked for only
                                                                                        // in the not-shown node collection.
                                                                                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                                                                                        {
                                                                                            // Single not-shown entry.
                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            // Change tracking spans six collections: both node
                                                                                            // collections, the three variable collections and
                                                                                            // Structures. Of the eight collections listed by
                                                                                            // ChildCollections, only TextResources and Metadata
                                                                                            // are left out.
                                                                                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                                                                                            {
                                                                                                // Node collections first, shown before not-shown.
                                                                                                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                // Then the three variable collections, locals first.
                                                                                                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                // Structures closes the list, giving six entries.
                                                                                                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // Objects with a default value are found among the
                                                                                                // three variable collections and nowhere else:
                                                                                                // LocalVariables, InputParameters, OutputParameters.
                                                                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                                                                                                {
                                                                                                    // Locals first, matching the AbstractVariable
                                                                                                    // branch.
                                                                                                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                    // Three entries in total; nodes and Structures are
                                                                                                    // not searched.
                                                                                                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    // Objects with a destination property are searched
                                                                                                    // only among not-shown nodes, the same answer as
                                                                                                    // IDestination.
                                                                                                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                                                                                                    {
                                                                                                        // One entry.
                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        // Objects with a licensed cache can be in either
                                                                                                        // node collection, so both are returned.
                                                                                                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                                                                                                        {
                                                                                                            // Shown first, then not-shown.
                                                                                                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            // Same six collections as the change-tracking
                                                                                                            // branch; notably the Metadata collection itself is
                                                                                                            // not returned for IObjectWithMetadata, since only
                                                                                                            // IIntermediateObject leads to it.
                                                                                                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                                                                                                            {
                                                                                                                // Both node collections first.
                                                                                                                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                // Then locals, inputs and outputs.
                                                                                                                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                // Structures last; six entries.
                                                                                                                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                // Five collections: the same set as the six-entry
                                                                                                                // branches minus Structures, so objects whose
                                                                                                                // properties are referred by name are never looked
                                                                                                                // for among structures.
                                                                                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                                                                                                                {
                                                                                                                    // Node collections, shown first.
                                                                                                                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                    // Then the three variable collections; the list ends
                                                                                                                    // without Structures.
                                                                                                                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    // Four collections: the not-shown nodes plus the
                                                                                                                    // three variable collections; shown nodes and
                                                                                                                    // Structures are excluded. Worked example: asking
                                                                                                                    // for IObjectWithTypeProperty yields
                                                                                                                    // NodesNotShownInESpaceTree, LocalVariables,
                                                                                                                    // InputParameters and OutputParameters, in that
                                                                                                                    // order.
                                                                                                                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                                                                                                                    {
                                                                                                                        // Only the not-shown node collection is included
                                                                                                                        // here, unlike the five- and six-entry branches
                                                                                                                        // which also list the shown one.
                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                        // Followed by the three variable collections, locals
                                                                                                                        // first.
                                                                                                                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                                        yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                        yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        // Objects with a writable label are looked for only
                                                                                                                        // among not-shown nodes.
                                                                                                                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                                                                                                                        {
                                                                                                                            // One entry.
                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            // Objects with a writable name may be in six
                                                                                                                            // collections: both node collections, the three
                                                                                                                            // variable collections and Structures.
                                                                                                                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                                                                                                                            {
                                                                                                                                // Node collections first.
                                                                                                                                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                // Variable collections next, locals before inputs
                                                                                                                                // and outputs.
                                                                                                                                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                                                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                                // Structures last, for six entries.
                                                                                                                                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                // IParameter gives the same two-entry answer as
                                                                                                                                // IInputOrOutputParameter: inputs, then outputs,
                                                                                                                                // with no locals.
                                                                                                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                                                                                                                                {
                                                                                                                                    // Inputs first.
                                                                                                                                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    // Record types are looked for only in Structures.
                                                                                                                                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
                                                                                                                                    {
                                                                                                                                        // Single entry.
                                                                                                                                        yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        // Anything referred to by name may be in six
                                                                                                                                        // collections, the widest answer this lookup gives
                                                                                                                                        // apart from none of them including TextResources or
                                                                                                                                        // Metadata.
                                                                                                                                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                                                                                                                                        {
                                                                                                                                            // Both node collections first.
                                                                                                                                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                            // Then locals, inputs, outputs.
                                                                                                                                            yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                                                            yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                                            yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                                            // Structures last; six entries.
                                                                                                                                            yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            // Referenceable elements are searched only among the
                                                                                                                                            // input and output parameters; local variables,
                                                                                                                                            // nodes and structures are excluded.
                                                                                                                                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                                                                                                                                            {
                                                                                                                                                // Inputs before outputs.
                                                                                                                                                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                                                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                // Targets of a query refresh can be in either node
                                                                                                                                                // collection.
                                                                                                                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                                                                                                                                                {
                                                                                                                                                    // Shown, then not-shown.
                                                                                                                                                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    // Testable objects are looked for in both node
                                                                                                                                                    // collections.
                                                                                                                                                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                                                                                                                                                    {
                                                                                                                                                        // Two entries, shown first.
                                                                                                                                                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                    {
                                                                                                                                                        // Elements with a type hierarchy root map to the
                                                                                                                                                        // five-entry set: both node collections and the
                                                                                                                                                        // three variable collections, without Structures.
                                                                                                                                                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                                                                                                                                                        {
                                                                                                                                                            // Node collections first.
                                                                                                                                                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                            // Then locals, inputs and outputs.
                                                                                                                                                            yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                                                                            yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                                                            yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                        {
                                                                                                                                                            // Type suggestion providers are looked for in both
                                                                                                                                                            // node collections.
                                                                                                                                                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                                                                                                                                                            {
                                                                                                                                                                // Shown before not-shown.
                                                                                                                                                                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                            {
                                                                                                                                                                // Watchable objects map to the same five collections
                                                                                                                                                                // as the type-hierarchy branch.
                                                                                                                                                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                                                                                                                                                                {
                                                                                                                                                                    // Both node collections.
                                                                                                                                                                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                    // Then the three variable collections.
                                                                                                                                                                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                                                                                                                                                                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                                                                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                                                                }
                                                                                                                                                                else
                                                                                                                                                                {
                                                                                                                                                                    // From here on the checks name node types from the
                                                                                                                                                                    // Nodes namespace. AbstractContentNode maps to the
                                                                                                                                                                    // shown node collection only.
                                                                                                                                                                    if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                                                                                                                                                                    {
                                                                                                                                                                        // One entry, NodesShownInESpaceTree.
                                                                                                                                                                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                    }
                                                                                                                                                                    else
                                                                                                                                                                    {
                                                                                                                                                                        // AbstractDataSet maps to both node collections,
                                                                                                                                                                        // while the Nodes.DataSet branch further down maps
                                                                                                                                                                        // to the not-shown one only; because matching is
                                                                                                                                                                        // exact, the answer depends on which of the two
                                                                                                                                                                        // types the caller asks for.
                                                                                                                                                                        if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                                                                                                                                                                        {
                                                                                                                                                                            // Both node collections, shown first.
                                                                                                                                                                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                        }
                                                                                                                                                                        else
                                                                                                                                                                        {
                                                                                                                                                                            // AbstractExecuteAction is looked for only among
                                                                                                                                                                            // not-shown nodes.
                                                                                                                                                                            if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                                                                                                                                                                            {
                                                                                                                                                                                // One entry.
                                                                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                            }
                                                                                                                                                                            else
                                                                                                                                                                            {
                                                                                                                                                                                // Go-to-destination nodes are searched only in the
                                                                                                                                                                                // not-shown collection, consistent with the
                                                                                                                                                                                // IDestination branch.
                                                                                                                                                                                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                                                                                                                                                                                {
                                                                                                                                                                                    // One entry.
                                                                                                                                                                                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                }
                                                                                                                                                                                else
                                                                                                                                                                                {
                                                                                                                                                                                    // AbstractQuery yields both node collections, yet
                                                                                                                                                                                    // SimpleQuery and AdvancedQuery below each yield
                                                                                                                                                                                    // only the not-shown one, again because matching is
                                                                                                                                                                                    // by exact type.
                                                                                                                                                                                    if (typeof(Type) == typeof(Nodes.AbstractQuery))
                                                                                                                                                                                    {
                                                                                                                                                                                        // Shown first, then not-shown.
                                                                                                                                                                                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                    }
                                                                                                                                                                                    else
                                                                                                                                                                                    {
                                                                                                                                                                                        // SMS content nodes are looked for only in the shown
                                                                                                                                                                                        // node collection.
                                                                                                                                                                                        if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                                                                                                                                                                                        {
                                                                                                                                                                                            // One entry.
                                                                                                                                                                                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                        }
                                                                                                                                                                                        else
                                                                                                                                                                                        {
                                                                                                                                                                                            // Web content nodes map to the shown node collection
                                                                                                                                                                                            // alone, like the other content-node abstractions.
                                                                                                                                                                                            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                                                                                                                                                                                            {
                                                                                                                                                                                                // One entry.
                                                                                                                                                                                                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                            }
                                                                                                                                                                                            else
                                                                                                                                                                                            {
                                                                                                                                                                                                // Interactive web content nodes also map to the
                                                                                                                                                                                                // shown collection only.
                                                                                                                                                                                                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                                                                                                                                                                                                {
                                                                                                                                                                                                    // One entry.
                                                                                                                                                                                                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                }
                                                                                                                                                                                                else
                                                                                                                                                                                                {
                                                                                                                                                                                                    // AdvancedQuery maps to the not-shown collection
                                                                                                                                                                                                    // only, narrower than the AbstractQuery answer
                                                                                                                                                                                                    // above.
                                                                                                                                                                                                    if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                                                                                                                                                                                                    {
                                                                                                                                                                                                        // One entry.
                                                                                                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                    }
                                                                                                                                                                                                    else
                                                                                                                                                                                                    {
                                                                                                                                                                                                        // Assign nodes are searched for only among not-shown
                                                                                                                                                                                                        // nodes.
                                                                                                                                                                                                        if (typeof(Type) == typeof(Nodes.Assign))
                                                                                                                                                                                                        {
                                                                                                                                                                                                            // One entry; moving assign nodes to the shown
                                                                                                                                                                                                            // collection would require changing this line.
                                                                                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                        }
                                                                                                                                                                                                        else
                                                                                                                                                                                                        {
                                                                                                                                                                                                            // Comment nodes belong to the not-shown collection
                                                                                                                                                                                                            // in this lookup.
                                                                                                                                                                                                            if (typeof(Type) == typeof(Nodes.Comment))
                                                                                                                                                                                                            {
                                                                                                                                                                                                                // One entry.
                                                                                                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                            }
                                                                                                                                                                                                            else
                                                                                                                                                                                                            {
                                                                                                                                                                                                                // The concrete DataSet maps to the not-shown
                                                                                                                                                                                                                // collection only, while AbstractDataSet above
                                                                                                                                                                                                                // returns both.
                                                                                                                                                                                                                if (typeof(Type) == typeof(Nodes.DataSet))
                                                                                                                                                                                                                {
                                                                                                                                                                                                                    // One entry.
                                                                                                                                                                                                                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                }
                                                                                                                                                                                                                else
                                                                                                                                                                                                                {
                                                                                                                                                                                                                    // End nodes are searched for only in the not-shown
                                                                                                                                                                                                                    // collection.
                                                                                                                                                                                                                    if (typeof(Type) == typeof(Nodes.End))
                                                                                                                                                                                                                    {
                                                                                                                                                                                                                        // One entry.
                                                                                                                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                    }
                                                                                                                                                                                                                    else
                                                                                                                                                                                                                    {
                                                                                                                                                                                                                        // Error handler nodes are looked for among not-shown
                                                                                                                                                                                                                        // nodes.
                                                                                                                                                                                                                        if (typeof(Type) == typeof(Nodes.ErrorHandler))
                                                                                                                                                                                                                        {
                                                                                                                                                                                                                            // One entry.
                                                                                                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                        }
                                                                                                                                                                                                                        else
                                                                                                                                                                                                                        {
                                                                                                                                                                                                                            // ExcelToRecordList nodes map to the not-shown
                                                                                                                                                                                                                            // collection.
                                                                                                                                                                                                                            if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                // One entry.
                                                                                                                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                            }
                                                                                                                                                                                                                            else
                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                // ForEach nodes map to the not-shown collection.
                                                                                                                                                                                                                                if (typeof(Type) == typeof(Nodes.ForEach))
                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                    // One entry.
                                                                                                                                                                                                                                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                    // If nodes are searched only among not-shown nodes.
                                                                                                                                                                                                                                    if (typeof(Type) == typeof(Nodes.If))
                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                        // One entry.
                                                                                                                                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                        // JSONDeserialize nodes map to the not-shown
                                                                                                                                                                                                                                        // collection, as does JSONSerialize just below.
                                                                                                                                                                                                                                        if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                            // One entry.
                                                                                                                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                            // JSONSerialize nodes map to the not-shown
                                                                                                                                                                                                                                            // collection.
                                                                                                                                                                                                                                            if (typeof(Type) == typeof(Nodes.JSONSerialize))
                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                // One entry.
                                                                                                                                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                // QueueBulkSMS maps to the shown collection, unlike
                                                                                                                                                                                                                                                // QueueInteractiveSMS just below, which maps to the
                                                                                                                                                                                                                                                // not-shown one.
                                                                                                                                                                                                                                                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                    // One entry, NodesShownInESpaceTree.
                                                                                                                                                                                                                                                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                    // QueueInteractiveSMS is searched for only among
                                                                                                                                                                                                                                                    // not-shown nodes.
                                                                                                                                                                                                                                                    if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                        // One entry.
                                                                                                                                                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                        // RaiseError nodes map to the not-shown collection.
                                                                                                                                                                                                                                                        if (typeof(Type) == typeof(Nodes.RaiseError))
                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                            // One entry.
                                                                                                                                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                            // RecordListToExcel nodes map to the not-shown
                                                                                                                                                                                                                                                            // collection, matching its counterpart
                                                                                                                                                                                                                                                            // ExcelToRecordList.
                                                                                                                                                                                                                                                            if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                // One entry.
                                                                                                                                                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                // SimpleQuery maps to the not-shown collection only,
                                                                                                                                                                                                                                                                // like AdvancedQuery.
                                                                                                                                                                                                                                                                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                    // One entry.
                                                                                                                                                                                                                                                                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                    // Start nodes are searched only among not-shown
                                                                                                                                                                                                                                                                    // nodes.
                                                                                                                                                                                                                                                                    if (typeof(Type) == typeof(Nodes.Start))
                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                        // One entry.
                                                                                                                                                                                                                                                                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                        // Switch nodes map to the not-shown collection.
                                                                                                                                                                                                                                                                        if (typeof(Type) == typeof(Nodes.Switch))
                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                            // One entry.
                                                                                                                                                                                                                                                                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                            // JavascriptNode comes from the NRNodes namespace
                                                                                                                                                                                                                                                                            // rather than Nodes and, like the
                                                                                                                                                                                                                                                                            // IObjectThatMayContainJavaScript branch, maps to
                                                                                                                                                                                                                                                                            // the not-shown collection.
                                                                                                                                                                                                                                                                            if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                // One entry.
                                                                                                                                                                                                                                                                                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                // The parameter base types are split by direction:
                                                                                                                                                                                                                                                                                // AbstractInputParameter maps to the input
                                                                                                                                                                                                                                                                                // collection only.
                                                                                                                                                                                                                                                                                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                    // Single entry, InputParameters.
                                                                                                                                                                                                                                                                                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                    // AbstractOutputParameter maps to the output
                                                                                                                                                                                                                                                                                    // collection only.
                                                                                                                                                                                                                                                                                    if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                        // Single entry, OutputParameters.
                                                                                                                                                                                                                                                                                        yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                        // Fallback for any type with no branch: the type is
                                                                                                                                                                                                                                                                                        // handed to
                                                                                                                                                                                                                                                                                        // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector
                                                                                                                                                                                                                                                                                        // and nothing is yielded afterwards, so the sequence
                                                                                                                                                                                                                                                                                        // ends empty unless that call throws. The call runs
                                                                                                                                                                                                                                                                                        // only when the caller first moves through the
                                                                                                                                                                                                                                                                                        // iterator, not when the method is invoked.
                                                                                                                                                                                                                                                                                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                }
                                                                                                                                                                                                                            }
                                                                                                                                                                                                                        }
                                                                                                                                                                                                                    }
                                                                                                                                                                                                                }
                                                                                                                                                                                                            }
                                                                                                                                                                                                        }
                                                                                                                                                                                                    }
                                                                                                                                                                                                }
                                                                                                                                                                                            }
                                                                                                                                                                                        }
                                                                                                                                                                                    }
                                                                                                                                                                                }
                                                                                                                                                                            }
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Lists the eight child collections of this action in a fixed order: TextResources,
            /// InputParameters, OutputParameters, Structures, LocalVariables, the shown and
            /// not-shown node collections, then Metadata. Each read of the property creates a new
            /// iterator, so every enumeration yields the same eight entries in the same order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // TextResources comes first, and it is the one listed collection that no type
                    // query in GetCollectionsThatMayHaveChildrenOfTypeDirectly ever returns.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    // Input and output parameters come before Structures and LocalVariables here,
                    // an order that differs from the variable branches of the type lookup.
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    // Local variables are listed after Structures in this enumeration.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    // The two node collections follow, shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Metadata is last; of the type queries above, only IIntermediateObject leads
                    // to it.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
			}
            /// <summary>
            /// An explicit static constructor, even an empty one, keeps the runtime from marking
            /// the type beforefieldinit, so any static initialisation runs at first use of the type
            /// rather than at a time the runtime picks.
            /// </summary>
            static OnApplicationReady() {
            }

            /// <summary>
            /// Accepts an ESpace as parent and casts it to
            /// IParent&lt;AbstractSystemClientAction&gt; before chaining to the constructor below,
            /// so objects created this way also run OnAfterInit under the write lock.
            /// </summary>
            public OnApplicationReady(ESpace parent) : this((ServiceStudio.Model.Interfaces.IParent<NRFlows.AbstractSystemClientAction>)parent){
            }

            /// <summary>
            /// Main creation path: the base constructor attaches the new action to its parent, then
            /// OnAfterInit runs while this object's write lock is held.
            /// </summary>
            [ModelAPIConstructorAttribute()]
            public OnApplicationReady(ServiceStudio.Model.Interfaces.IParent<NRFlows.AbstractSystemClientAction>  parent) : base(parent){
                // The lock is taken only after the base constructor has finished, so work done
                // there is outside it; OnAfterInit itself runs inside it.
                this.EnterWriteLock();
                try {
                    // Initialisation happens here only; the key and undo-reader constructors below
                    // do not call it.
                    this.OnAfterInit();
                }
                finally {
                    // Released in finally so the write lock is not left held if OnAfterInit
                    // throws; the exception still leaves the constructor.
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the object from an existing object key with neither OnAfterInit nor the write
            /// lock; being private, it can be reached only from inside this class.
            /// </summary>
            private OnApplicationReady(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Rebuilds the object from an undo reader, passing it straight to the base
            /// constructor; like the key constructor, it skips OnAfterInit and the lock.
            /// </summary>
            public OnApplicationReady(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader){
            }

            /// <summary>
            /// Returns a new OnApplicationReadyScopeEntry on every call, bound to the given parent
            /// entry, the context object and this action; callers that need the same entry must
            /// keep the returned one.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new OnApplicationReadyScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Creates a fresh top-level scope cache bound to this action; the base class decides
            /// when this is called.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new OnApplicationReadyScopeCache(this);
            }

            /// <summary>
            /// Exposes Metadata as a plain sequence of AbstractMetadata; each call reads the
            /// property at that moment.
            /// </summary>
            IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return this.Metadata;
            }

            /// <summary>
            /// Exposes InputParameters as a sequence of GenericInputParameter, read at call time.
            /// </summary>
            IEnumerable<ServiceStudio.Model.Variables.GenericInputParameter> EnumerateInputParameters() {
                return this.InputParameters;
            }

            /// <summary>
            /// Exposes LocalVariables as a sequence of LocalVariable, read at call time.
            /// </summary>
            IEnumerable<ServiceStudio.Model.Variables.LocalVariable> EnumerateLocalVariables() {
                return this.LocalVariables;
            }

            /// <summary>
            /// Exposes OutputParameters as a sequence of GenericOutputParameter, read at call time.
            /// </summary>
            IEnumerable<ServiceStudio.Model.Variables.GenericOutputParameter> EnumerateOutputParameters() {
                return this.OutputParameters;
            }
        }

        public sealed partial class OnApplicationResume : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent
        {
            /// <summary>
            /// Explicit IFlow implementation, reachable only through an IFlow reference. A new
            /// SequenceOfModelObjects is built on every read, given a delegate that returns
            /// this.Metadata rather than the collection itself, so the wrapper decides when the
            /// collection is read. The identity converter c =&gt; c compiles only because
            /// AbstractMetadata converts implicitly to IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlow.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(()=> { return this.Metadata; }, c => c);
                }
            }

            /// <summary>
            /// Never returns null: if TextResources is null, or its Resources is null, the
            /// null-conditional and null-coalescing operators fall back to an empty sequence of
            /// ITextResource.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources {
                get {
                    var resources=this.TextResources?.Resources;
                    return resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// Creates metadata of the requested type through ModelFactory.Create, with this action
            /// as parent, a null key, and the given name and managedBy passed through unchanged.
            /// </summary>
            T BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); } 

            /// <summary>
            /// Converts the API Culture value to a CultureInfo with the statically imported
            /// ToCultureInfo and forwards id and value to this object's own
            /// CreateOrUpdateTranslation overload that takes a CultureInfo.
            /// </summary>
            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// The interface calls this SetTranslationBehavior, while the model method is
            /// CreateOrUpdateTranslationBehavior; id and behavior are forwarded unchanged.
            /// </summary>
            void BridaNia.Model.IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Wraps InputParameters for the ISystemEvent interface in a new sequence adapter per
            /// read, with a delegate that returns the collection and an identity converter from
            /// GenericInputParameter to IInputParameter.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.ISystemEvent.InputParameters {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IInputParameter, ServiceStudio.Model.Variables.GenericInputParameter>(()=> { return this.InputParameters; }, c => c);
                }
            }

            /// <summary>
            /// Same adapter pattern for LocalVariables, converting each LocalVariable to
            /// ILocalVariable by identity.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ISystemEvent.LocalVariables {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, ServiceStudio.Model.Variables.LocalVariable>(()=> { return this.LocalVariables; }, c => c);
                }
            }

            /// <summary>
            /// Enumerable.OfType filters Nodes lazily, keeping only elements that implement
            /// IActionNode; any other node, and any null element, is skipped rather than causing an
            /// error.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ISystemEvent.Nodes {
                get {
                    return System.Linq.Enumerable.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(this.Nodes);
                }
            }

            /// <summary>
            /// Same adapter pattern for OutputParameters, converting each GenericOutputParameter to
            /// IOutputParameter by identity.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.ISystemEvent.OutputParameters {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IOutputParameter, ServiceStudio.Model.Variables.GenericOutputParameter>(()=> { return this.OutputParameters; }, c => c);
                }
            }

            /// <summary>
            /// Converts the API key to an ObjectKey with AbstractObject.ToObjectKey and constructs
            /// a GenericInputParameter with this action, cast to the matching IParent interface, as
            /// its parent; the new parameter is returned as IInputParameter.
            /// </summary>
            BridaNia.Model.IInputParameter BridaNia.Model.Logic.ISystemEvent.CreateInputParameter(string name, BridaNia.Model.IKey key) { return new ServiceStudio.Model.Variables.GenericInputParameter((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.GenericInputParameter>)this, AbstractObject.ToObjectKey(key), name); } 

            /// <summary>
            /// Same construction path for a local variable: the key is converted with ToObjectKey
            /// and this action, cast to IParent&lt;LocalVariable&gt;, is passed as parent.
            /// </summary>
            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ISystemEvent.CreateLocalVariable(string name, BridaNia.Model.IKey key) { return new ServiceStudio.Model.Variables.LocalVariable((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.LocalVariable>)this, AbstractObject.ToObjectKey(key), name); } 

            /// <summary>
            /// Creates the node through ModelFactory.Create with this action as parent and the
            /// converted key, then passes the result through AtDefaultPosition before returning it
            /// as T.
            /// </summary>
            T BridaNia.Model.Logic.ISystemEvent.CreateNode<T>(string name, BridaNia.Model.IKey key) { return ServiceStudio.Model.API.V1.ModelExtensions.AtDefaultPosition<T>(ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name)); }

            /// <summary>
            /// Same construction path for an output parameter, with this action cast to
            /// IParent&lt;GenericOutputParameter&gt; as parent.
            /// </summary>
            BridaNia.Model.IOutputParameter BridaNia.Model.Logic.ISystemEvent.CreateOutputParameter(string name, BridaNia.Model.IKey key) { return new ServiceStudio.Model.Variables.GenericOutputParameter((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.GenericOutputParameter>)this, AbstractObject.ToObjectKey(key), name); } 

            /// <summary>
            /// Every OnApplicationResume returns the same Instance of
            /// AbstractSystemClientActionKind closed over its nested Kind type, so kind comparisons
            /// between two such actions see one shared object.
            /// </summary>
            public sealed override ServiceStudio.Model.NRFlows.AbstractSystemClientActionKind AbstractSystemClientActionKind { get { return ServiceStudio.Model.NRFlows.AbstractSystemClientActionKind<SystemClientActions.OnApplicationResume.Kind>.Instance; } }

            /// <summary>
            /// The name is the constant OnApplicationResume and has no setter; it cannot differ
            /// between instances.
            /// </summary>
            public sealed override string Name {
                get { return "OnApplicationResume"; }
            }

            /// <summary>
            /// First half of double dispatch: the call site for visitor.Visit is compiled against
            /// this exact class, so the visitor's overload for OnApplicationResume is chosen, if it
            /// has one. The attribute makes the debugger step over it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Lets a RecursiveVisitor run its OnEnter overload for this exact class on entering
            /// the object; the VisitorResult it returns is passed back unchanged to the base class.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Counterpart of the entry hook: calls the visitor's OnExit overload for this class
            /// once the object has been left.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }
        }
    }
}
