/*
 * Tells the model which child collections of an OnActivitySkip flow can directly hold an object of
 * a given type, and lists every child collection the flow owns. The type lookup is a chain of
 * exact type comparisons; each one yields a fixed set of collection descriptors taken from
 * AbstractFlow and AbstractStandaloneActionFlow. Construction has several paths: a parent, a
 * Process, an object key or an undo reader. Only the parent path runs OnAfterInit, and it does so
 * under the object's write lock. Scope lookups are served by an OnActivitySkip-specific scope
 * entry and cache built around this instance.
 */
namespace ServiceStudio.Model
{
  using ServiceStudio.Common;
  using ServiceStudio.Model.API;
  using ServiceStudio.Model.API.V1;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Scope;
  using ServiceStudio.Undo;
  using ServiceStudio.UserSettings;
  using System.Collections;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.CompilerServices;

  public static partial class Flows
  {
    public sealed partial class OnActivitySkip : AbstractProcessCallback, BridaNia.Model.Logic.ICallback
    {
      /// <summary>
      /// The body is an iterator, so nothing runs until the caller enumerates it. Each branch tests
      /// for one exact type, not assignability, yields one to three descriptors and stops, so only
      /// the first match counts. For example, Type = Nodes.If yields only the not-shown node
      /// collection, while IObjectWithMetadata yields both node collections and then
      /// LocalVariables. No branch yields the text resources descriptor, even though
      /// ChildCollections lists it.
      /// </summary>
      [DebuggerNonUserCode]
      public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type> ()
      {
        // Nodes may sit in either node collection, so both are yielded, with the shown collection
        // always first.
        if (typeof(Type) == typeof(AbstractNode))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        // Variables live only in the local variables collection, never among the nodes.
        if (typeof(Type) == typeof(AbstractVariable))
        {
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(IDestination))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(IDownloadAndOpenTarget))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(IInputParametersConsumer))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(IInputParametersProvider))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        // This is the only branch that yields the Metadata collection; no other requested type
        // reaches it.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return AbstractFlow.MetadataCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        // Interfaces shared by nodes and local variables, such as this one, yield all three
        // collections: shown nodes, not-shown nodes, then local variables.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
        {
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }

        // Content-node base types map only to the collection shown in the eSpace tree.
        if (typeof(Type) == typeof(Nodes.AbstractContentNode))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.AbstractDataSet))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.AbstractQuery))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        // Most concrete node types map only to the not-shown collection.
        if (typeof(Type) == typeof(Nodes.AdvancedQuery))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.Assign))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.Comment))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.DataSet))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.End))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.ErrorHandler))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.ForEach))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.If))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.JSONDeserialize))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.JSONSerialize))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        // QueueBulkSMS maps to the shown collection, unlike QueueInteractiveSMS just below, which
        // maps to the not-shown one.
        if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.RaiseError))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.RecordListToExcel))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.SimpleQuery))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.Start))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(Nodes.Switch))
        {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }

        // This is reached only when no branch matched and enumeration ran to the end; the iterator
        // then yields nothing and hands the type to this check.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }


      /// <summary>
      /// Five collections are always listed in this order: text resources, local variables, shown
      /// nodes, not-shown nodes, metadata. Every descriptor the type lookup above can yield is
      /// among them.
      /// </summary>
      public override sealed IEnumerable<CollectionMetadata> ChildCollections
      {
        get
        {
          yield return AbstractObject.TextResourcesCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.MetadataCollectionMetadata;
        }
      }

      /// <summary>
      /// Casts the Process to its parent interface so that both public parent constructors share
      /// one initialisation path.
      /// </summary>
      public OnActivitySkip(Process parent) : this((IParent<AbstractProcessCallback>)parent)
      {
      }

      /// <summary>
      /// OnAfterInit runs while the write lock is held, and the finally block releases the lock
      /// even if OnAfterInit throws.
      /// </summary>
      [ModelAPIConstructor]
      public OnActivitySkip(IParent<AbstractProcessCallback> parent) : base(parent)
      {
        EnterWriteLock();
        try
        {
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// This key-based path takes no lock and skips OnAfterInit, leaving all setup to the base
      /// constructor.
      /// </summary>
      private OnActivitySkip(BridaNia.ObjectKeys.ObjectKey key) : base(key)
      {
      }

      /// <summary>
      /// Rebuilding from an undo reader also skips OnAfterInit; state comes only from what the base
      /// constructor reads.
      /// </summary>
      public OnActivitySkip(IUndoDeserializer reader) : base(reader)
      {
      }

      /// <summary>
      /// Each call builds a new scope entry linking the given parent and context to this flow.
      /// </summary>
      public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
      {
        return new OnActivitySkipScopeEntry(parent, context, this);
      }

      /// <summary>
      /// Supplies the cache that the base class uses for this flow's top-level scope entries.
      /// </summary>
      protected override ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new OnActivitySkipScopeCache(this);
      }

      /// <summary>
      /// Exposes LocalVariables as a plain sequence of local variables.
      /// </summary>
      private IEnumerable<Variables.LocalVariable> GetLocalVariablesForSequence()
      {
        return LocalVariables;
      }

      /// <summary>
      /// Exposes Metadata as a plain sequence of metadata objects.
      /// </summary>
      private IEnumerable<AbstractMetadata> GetMetadataForSequence()
      {
        return Metadata;
      }
    }
  }
}
