/*
 * Models the end node of an action flow as a terminal node. It exposes its metadata, text
 * resources, translations and connectors through the public model interfaces, and it plugs into
 * scope lookup, visitor traversal and child-collection discovery. Every parent-typed public
 * constructor funnels into the IParent overload, which runs OnAfterInit under the object's write
 * lock. The key-only and undo-deserializer constructors skip that initialization. ChildCollections
 * lists text resources, metadata and links, and the type queries report only metadata and links.
 */
using ServiceStudio.Commands;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic.Nodes;
using C5;
using ServiceStudio.Serialization;
using System.Collections;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.API.V1;
using Variables = ServiceStudio.Model.Variables;
using BridaNia.Communication.Identity;

namespace ServiceStudio.Model {
  
  public static partial class Nodes {
  #pragma warning disable 660, 661
    public sealed partial class End : Nodes.AbstractTerminalNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IEndNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
  #pragma warning restore
    }

    public sealed partial class End {

      /// <summary>
      /// A new wrapper is built on each access. It receives the Metadata getter as a lambda rather
      /// than the collection value itself.
      /// </summary>
      ISequence<IMetadata> IFlowNode.Metadata => new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, metadata => metadata);

      /// <summary>
      /// Yields an empty sequence instead of null when the node has no text resources object.
      /// </summary>
      IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

      /// <summary>
      /// Creates metadata through the model factory with this node as parent. managedBy is passed
      /// as the only extra constructor argument, and the second argument is passed as null.
      /// </summary>
      TMetadata IFlowNode.CreateMetadata<TMetadata>(string name, string managedBy) {
        return API.ModelFactory.Create<TMetadata>(this, null, name, new object[] { managedBy });
      }
      /// <summary>
      /// Converts the enumeration culture to a CultureInfo before delegating to the node's own
      /// translation method.
      /// </summary>
      void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }
      void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }
      /// <summary>
      /// Filters the outgoing links down to those that map to IActionConnector; other link kinds
      /// are dropped. IncomingConnectors does the same over InLinks.
      /// </summary>
      IEnumerable<IActionConnector> IActionNode.Connectors => Links.OfV1Type<IActionConnector>();

      IEnumerable<IActionConnector> IActionNode.IncomingConnectors => InLinks.OfV1Type<IActionConnector>();
    }
/*╔══════════════════════════════════════════════════════════════════════════════════════════╗
  ║ MODEL ABSTRACT METHODS                                                                   ║
  ║                                                                                          ║
  ║ Abstract methods needed by the model                                                     ║
  ╚══════════════════════════════════════════════════════════════════════════════════════════╝*/
    public sealed partial class End {
      static End() {
      }

      #region Kind
      
      /// <summary>
      /// Returns the single shared kind instance for End, so every End node reports the same kind
      /// object.
      /// </summary>
      public sealed override Nodes.AbstractTerminalNodeKind AbstractTerminalNodeKind { get { return Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance; } }

      #endregion

      #region Constructors

      /// <summary>
      /// Each typed overload casts its parent to IParent&lt;AbstractNode&gt; and chains to the
      /// general constructor. A parent that does not implement that interface throws
      /// InvalidCastException at the cast.
      /// </summary>
      public End(AbstractEntity parent)
        : this((IParent<AbstractNode>) parent) {
      }
      
      public End(AbstractFlow parent)
        : this((IParent<AbstractNode>) parent) {
      }
      
      public End(NRNodes.AbstractWebInteractiveContentNode parent)
        : this((IParent<AbstractNode>) parent) {
      }
      
      /// <summary>
      /// OnAfterInit runs inside the write lock, and the finally block releases the lock even if
      /// initialization throws.
      /// </summary>
      public End(IParent<AbstractNode> parent) : base(parent) {
        EnterWriteLock();
        try {
          OnAfterInit();
        } finally {
          ExitWriteLock();
        }
      }
      
      /// <summary>
      /// Creates a node from a key alone, with no parent and no OnAfterInit call.
      /// </summary>
      private End(ObjectKey key) : base(key) { }

      /// <summary>
      /// Used by the model API to build a node with an existing key. Like the parent-only form, it
      /// initializes under the write lock.
      /// </summary>
      [ModelAPIConstructor]
      internal End(IParent<AbstractNode> parent, ObjectKey key)
      : base(parent, key) {
        EnterWriteLock();
        try {
          OnAfterInit();
        } finally {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Rebuilds the node from an undo stream without calling OnAfterInit.
      /// </summary>
      public End(IUndoDeserializer reader)
      : base(reader) { }

      #endregion

      #region AsScopeEntry

      /// <summary>
      /// Both scope lookup and the top-level scope cache use End-specific types built around this
      /// node.
      /// </summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new EndScopeEntry(parent, context, this); }
      
      protected override ScopeCache CreateTopLevelScopeEntriesCache() {
        return new EndScopeCache(this);
      }

      #endregion
      #region Design time

      #region Visitor
      [DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

      [DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

      [DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
      #endregion

      #region Collections related methods

      /// <summary>
      /// Lists the child collections that may hold objects of the requested type at any depth.
      /// Intermediate objects may sit in metadata or links, and metadata owners only in links. Any
      /// other type goes to CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence then
      /// ends empty. The method is an iterator, so none of this runs until the result is
      /// enumerated.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        System.Type t = typeof(Type);
        
        if (t == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return MetadataCollectionMetadata;
          yield return AbstractNode.LinksCollectionMetadata;
          yield break;
        }
        if (t == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractNode.LinksCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      /// <summary>
      /// This is the direct-children variant. Intermediate objects are reported only in metadata
      /// here, whereas the deep query above also lists links.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        System.Type t = typeof(Type);
        
        if (t == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return MetadataCollectionMetadata;
          yield break;
        }
        if (t == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractNode.LinksCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      /// <summary>
      /// Yields text resources, then metadata, then links, in that fixed order.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections {
        get {
          yield return TextResourcesCollectionMetadata;
          yield return MetadataCollectionMetadata;
          yield return AbstractNode.LinksCollectionMetadata;
        }
      }
      #endregion

      #endregion
    }

    public sealed partial class End {
    
      /// <summary>
      /// Hands the live Metadata collection to compilation code as a plain sequence.
      /// </summary>
      private IEnumerable<AbstractMetadata> MetadataForCompilation() => Metadata;
     }
  }
}
