/*
 * Tells which child collections of a user script action can hold elements of a given type, and
 * lists every child collection the action owns. GetChildCollections tests the type argument for
 * exact equality against a fixed list of node, variable and interface types, and yields one or
 * more static collection metadata values for the first branch that matches. Any type not in the
 * list yields nothing and is passed to CheckIfTypeIsInTypesForESpaceElementSelector. The
 * ChildCollections property returns all six metadata values, so it is a superset of every answer
 * GetChildCollections can give.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using BridaNia.Internal.Db;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ScriptNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
   public static partial class ScriptFlows
   {
      public sealed partial class UserScriptAction : AbstractScriptActionFlow, IExecuteScriptActionTarget
      {
         /// <summary>
         /// The method is an iterator, so no branch runs, including the fallback check, until the
         /// caller starts enumerating. For example, GetChildCollections&lt;IParameter&gt;() yields
         /// InputParametersCollectionMetadata and then OutputParametersCollectionMetadata, while
         /// GetChildCollections&lt;AbstractInputParameter&gt;() yields only the input collection.
         /// </summary>
         public static IEnumerable<CollectionMetadata> GetChildCollections<[MeansImplicitUse]Type>()
         {
            // Each test uses type equality, not assignability. A type derived from a listed type
            // matches no branch unless it is itself listed, and ends in the fallback with nothing
            // yielded.
            if (typeof(Type) == typeof(AbstractNode))
            {
               // Node types that can sit in either node collection yield the shown-in-tree
               // collection first, then the not-shown one.
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
            }
else if (typeof(Type) == typeof(AbstractVariable))
            {
                // Variable-level types map to all three variable collections: inputs, outputs and
                // locals, in that order.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDestination))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                yield return NodesShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                // Parameter-only types leave out LocalVariablesCollectionMetadata, so locals are
                // not searched for them.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParameter))
                yield return InputParametersCollectionMetadata;
            else if (typeof(Type) == typeof(IInputParametersConsumer))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                // IInputParametersProvider matches both node collections, while
                // IInputParametersConsumer above matches only the not-shown collection.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
                yield return MetadataCollectionMetadata;
            else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                yield return NodesShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                // This type spans nodes and variables, so it yields five collections: every one
                // except MetadataCollectionMetadata, which only IIntermediateObject receives.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                // Same three variable collections as AbstractVariable, with no node collections.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                // Yields the same five collections as IObjectWithChangeTracking, in the same
                // order.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                // Unlike the five-collection branches, this one omits
                // NodesShownInESpaceTreeCollectionMetadata and keeps only the not-shown node
                // collection plus the three variable collections.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                // Variable collections only, matching IObjectWithDefaultValue.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                // Writable names are matched in both node collections and in all three variable
                // collections.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IParameter))
            {
                // Same pair as IInputOrOutputParameter; locals are excluded.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                // Yields the full node-and-variable set of five collections, as
                // IObjectWithWritableName does.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                // Only parameter collections, so locals are not treated as referenceable here.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                // Inputs, outputs and locals, without node collections.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                // Watchable elements are searched in the three variable collections only.
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractContentNode))
                yield return NodesShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(AbstractSMSContentNode))
                yield return NodesShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(AbstractWebContentNode))
                yield return NodesShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                yield return NodesShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(Assign))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(Comment))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(End))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(ForEach))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(If))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(Start))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(Switch))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(ExecuteScriptAction))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(Validate))
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
            else if (typeof(Type) == typeof(AbstractInputParameter))
                yield return InputParametersCollectionMetadata;
            else if (typeof(Type) == typeof(AbstractOutputParameter))
                yield return OutputParametersCollectionMetadata;
            else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

         /// <summary>
         /// Yields the six child collections in a fixed order: parameters first, then locals, both
         /// node collections, and metadata last. GetChildCollections only ever yields a subset of
         /// these six values, but its multi-collection branches list nodes before variables, so
         /// code that relies on order sees different sequences from the two members.
         /// </summary>
         public override IEnumerable<CollectionMetadata> ChildCollections
         {
            // Like GetChildCollections, the getter is an iterator, and each enumeration yields the
            // static metadata values again.
            get
            {
               // Inputs come before outputs here, matching the order used in every
               // GetChildCollections branch that yields both.
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield return LocalVariablesCollectionMetadata;
               // The shown-in-tree node collection precedes the not-shown one, the same order
               // GetChildCollections uses.
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               // MetadataCollectionMetadata is listed only here and in the IIntermediateObject
               // branch.
               yield return MetadataCollectionMetadata;
            }
         }

      }

      public sealed partial class AppliesTo : AbstractTaskValidations
      {
         public sealed partial class Kind : AbstractTaskValidationsKind<AppliesTo.Kind>
         {
         }
      }
   }
}
