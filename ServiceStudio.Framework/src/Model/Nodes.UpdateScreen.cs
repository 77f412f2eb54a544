/*
 * Defines the End node kind, which may sit only directly under a web screen action, together with
 * its scope and collection helpers. The Kind supplies the serialized tag name, the shown and
 * documented names, a shared icon, and the X, Y and disabled properties. It also offers three
 * factory paths: from a loader key, from a merge key, and under a parent. The scope cache and
 * scope entry classes add nothing to the terminal-node base beyond a typed Owner. Three enumerable
 * classes each act as their own enumerator, driven by one integer state: two report which
 * collections may hold children of a given type, with and without the inherited Links, and one
 * lists every collection.
 */
namespace ServiceStudio.Model {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using BridaNia.ObjectKeys;
  using BridaNia.Model;
  using BridaNia.RuntimeCommon;
  using ServiceStudio;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.Model;
  using ServiceStudio.Import;
  using ServiceStudio.Model;
  using ServiceStudio.Scope;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using ServiceStudio.WeakReferences;

  public static partial class Nodes {
    
    public sealed partial class UpdateScreen : Nodes.AbstractTerminalNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IEndNode, Interfaces.IBreakpointable, Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
      
      /// <summary>Kind for Nodes.UpdateScreen nodes.</summary>
      public new sealed partial class Kind : Nodes.AbstractTerminalNodeKind<Nodes.UpdateScreen.Kind> {
        /// <summary>
        /// Readonly, so only the static constructor below can assign it; every Kind instance
        /// returns this same Icon object.
        /// </summary>
        private static readonly Icon _icon;
        /// <summary>
        /// The tag name is the serialized identity of this node kind. Changing it would stop saved
        /// models from mapping back to this kind.
        /// </summary>
        public override string TagName {
          get {
            return "Nodes.UpdateScreen";
          }
        }
        
        /// <summary>
        /// The name users see. Both this and DocName return End, while TagName keeps the separate
        /// serialized identity.
        /// </summary>
        public override string DisplayName {
          get {
            return "End";
          }
        }
        
        public override Icon Icon {
          get {
            return _icon;
          }
        }
        
        /// <summary>
        /// Loading and merging both build the node from an existing key. Only
        /// CreateInstanceInParent makes a new node under a parent.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
          return new Nodes.UpdateScreen(key);
        }
        
        protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
          return new Nodes.UpdateScreen(key);
        }
        
        /// <summary>
        /// Unlike the two key-based factories, this one creates a new node attached to the given
        /// parent rather than restoring one from a key.
        /// </summary>
        public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
          return new Nodes.UpdateScreen(parent);
        }
        
        /// <summary>
        /// An End node of this kind is only allowed directly under a web screen action. The check
        /// is a reference comparison with that kind's single Instance, and the base rules must hold
        /// as well.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
          // BaseIsAllowedInKind runs first, and when it returns false the reference test is
          // skipped. Example: with parentKind set to Flows.WebScreenAction.Kind.Instance and the
          // base rules met, the result is true; any other kind object gives false, even one that
          // passes the base rules.
          return BaseIsAllowedInKind(parentKind) && (((object)parentKind) == ((object)Flows.WebScreenAction.Kind.Instance));
        }
        
        public override string DocName {
          get {
            return "End";
          }
        }
        
        /// <summary>
        /// Classifies End nodes as service logic for the implementation model; every node of this
        /// kind reports the same value.
        /// </summary>
        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
          get {
            return BridaNia.Model.Implementation.SoftwareUnitClass.eServiceLogic;
          }
        }
        
        /// <summary>
        /// Only position X, position Y and the disabled flag are exposed, and always in that order.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
          get {
            // Each item pairs the descriptor of a property with the metadata that goes with it.
            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
          }
        }
        
        /// <summary>
        /// No runtime properties exist for this node, so the result is always an empty sequence and
        /// never null.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
          get {
            return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
          }
        }
        
        /// <summary>
        /// The declared order is Links, then Metadata. AllCollectionsEnumerable below lists
        /// Metadata before Links, after TextResources.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
          get {
            yield return AbstractNode.LinksCollectionMetadata;
            yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
          }
        }
        
        static Kind() {
          // The icon is loaded once per process, when the Kind type is first used, and every
          // instance shares it.
          _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/End.ico");
        }
      }
      
      #region Scope
      
      /// <summary>Scope cache.</summary>
      private class UpdateScreenScopeCache : AbstractTerminalNodeScopeCache {
        
        /// <summary>
        /// Casts the base owner field back to UpdateScreen; the constructor below accepts only an
        /// UpdateScreen owner and passes it to the base.
        /// </summary>
        private UpdateScreen Owner {
          get {
            return ((UpdateScreen)(owner));
          }
        }
        
        public UpdateScreenScopeCache(UpdateScreen owner) : 
                base(owner) {
        }
        
        /// <summary>
        /// No entries are added beyond those of the terminal-node base. This override only
        /// delegates.
        /// </summary>
        protected override void AddEntries() {
          base.AddEntries();
        }
      }
      
      /// <summary>
      /// Base for scope entries that concern this object's scope.
      /// </summary>
      private class UpdateScreenScopeEntry : AbstractTerminalNodeScopeEntry {
        
        /// <summary>
        /// Gives scope entries the same typed access by casting OwnerObject; an owner of another
        /// type would make the cast throw InvalidCastException.
        /// </summary>
        private UpdateScreen Owner {
          get {
            return ((UpdateScreen)(OwnerObject));
          }
        }
        
        /// <summary>
        /// Passes the parent entry, context and owner straight to the terminal-node base and keeps
        /// no extra state.
        /// </summary>
        public UpdateScreenScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, UpdateScreen owner) : 
                base(parent, context, owner) {
        }
      }
      #endregion

      /// <summary>
      /// Marked serializable; the class has no fields besides the static Instance, so an instance
      /// carries no data.
      /// </summary>
      [System.Serializable]
      internal sealed class MetadataCaster {

        /// <summary>
        /// Shared instance. Because ToMetadata reads no state, this one object can serve every
        /// caller, though the public constructor still allows new ones.
        /// </summary>
        public static readonly ServiceStudio.Model.Nodes.UpdateScreen.MetadataCaster Instance = new ServiceStudio.Model.Nodes.UpdateScreen.MetadataCaster();

        public MetadataCaster() {
        }

        /// <summary>
        /// Returns the argument unchanged, which assumes every AbstractMetadata already implements
        /// IMetadata.
        /// </summary>
        internal BridaNia.Model.IMetadata ToMetadata(AbstractMetadata metadata) {
          return metadata;
        }
      }
      
      #region Collections Enumerations
      
      /// <summary>
      /// Yields the collections of an End node that may hold children of type Type at any depth.
      /// Each object is both the sequence and its enumerator, so the position lives in these fields
      /// rather than in a separate cursor.
      /// </summary>
      internal sealed class CollectionsOfTypeEnumerable<Type> : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable {
        
        /// <summary>
        /// Values: 0 means ready to start, -1 means running or finished, -2 means not yet handed
        /// out or disposed, and 1, 2 and 3 mark the point after each yielded item.
        /// </summary>
        private int __GeneratorState;
        private CollectionMetadata __current;
        /// <summary>
        /// Records the creating thread so GetEnumerator can decide whether this object may be
        /// reused as its own enumerator.
        /// </summary>
        private int __GeneratorThreadId;
        
        [System.Diagnostics.DebuggerHidden]
        public CollectionsOfTypeEnumerable(int state) {
          // Callers pass the starting state; the reuse test in GetEnumerator succeeds only when
          // that state is -2.
          this.__GeneratorState = state;
          this.__GeneratorThreadId = System.Environment.CurrentManagedThreadId;
        }
        
        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose() {
          // Setting -2 lets a later GetEnumerator call on the same thread reuse this object;
          // MoveNext in this state falls to default and returns false.
          this.__GeneratorState = -2;
        }
        
        [System.Diagnostics.DebuggerNonUserCode]
        bool System.Collections.IEnumerator.MoveNext() {
          // For IIntermediateObject the sequence is Metadata then Links. For IObjectWithMetadata
          // it is Links alone, and for other types it is empty.
          switch (__GeneratorState) {
            // Covers -1 and -2, so MoveNext after the end or after Dispose keeps returning false.
            default:
              return false;
            case 0:
              // The state is set to -1 before any work, so if the element-selector check throws,
              // later MoveNext calls return false instead of running it again.
              __GeneratorState = -1;
              if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                __current = Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                __GeneratorState = 1;
                return true;
              }
              // Any type other than IIntermediateObject leaves the switch here and is tested
              // against IObjectWithMetadata below.
              break;
            // Trace for IIntermediateObject: the first MoveNext yields Metadata and sets state 1,
            // this case yields Links and sets state 2, and the third call ends in case 2.
            case 1:
              __GeneratorState = -1;
              __current = AbstractNode.LinksCollectionMetadata;
              __GeneratorState = 2;
              return true;
            case 2:
              __GeneratorState = -1;
              return false;
            // Reached only after the IObjectWithMetadata branch sets state 3, which ends that
            // one-item sequence.
            case 3:
              __GeneratorState = -1;
              return false;
          }
          // Reached only on the first call, after the IIntermediateObject test has failed.
          if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 3;
            return true;
          }
          // A type argument that owns none of this node's collections gets an empty sequence after
          // the type is passed to the element-selector check.
          AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
          return false;
        }
        
        CollectionMetadata System.Collections.Generic.IEnumerator<CollectionMetadata>.Current {
          [System.Diagnostics.DebuggerHidden]
          get {
            return __current;
          }
        }
        
        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset() {
          // Restarting is not supported; call GetEnumerator again to get a sequence that starts at
          // state 0.
          throw new System.NotSupportedException();
        }
        
        object System.Collections.IEnumerator.Current {
          [System.Diagnostics.DebuggerHidden]
          get {
            return __current;
          }
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<CollectionMetadata> System.Collections.Generic.IEnumerable<CollectionMetadata>.GetEnumerator() {
          Nodes.UpdateScreen.CollectionsOfTypeEnumerable<Type> enumerator;
          // Reuse needs state -2 on the creating thread, so a second call while the first
          // enumeration is still live gets a new object.
          if (this.__GeneratorState == -2 && this.__GeneratorThreadId == System.Environment.CurrentManagedThreadId) {
            __GeneratorState = 0;
            enumerator = this;
          }
          else {
            enumerator = new Nodes.UpdateScreen.CollectionsOfTypeEnumerable<Type>(0);
          }
          return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          // The non-generic form delegates to the generic one, so both follow the same reuse rule.
          return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)(this)).GetEnumerator();
        }
      }
      
      /// <summary>
      /// Same rules as CollectionsOfTypeEnumerable, but IIntermediateObject yields only Metadata,
      /// with no inherited Links. IObjectWithMetadata still yields Links.
      /// </summary>
      internal sealed class DeclaredCollectionsOfTypeEnumerable<Type> : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable {
        
        /// <summary>
        /// Same state values as in CollectionsOfTypeEnumerable, but only 1 and 2 follow a yield.
        /// </summary>
        private int __GeneratorState;
        private CollectionMetadata __current;
        private int __GeneratorThreadId;
        
        [System.Diagnostics.DebuggerHidden]
        public DeclaredCollectionsOfTypeEnumerable(int state) {
          this.__GeneratorState = state;
          this.__GeneratorThreadId = System.Environment.CurrentManagedThreadId;
        }
        
        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose() {
          this.__GeneratorState = -2;
        }
        
        [System.Diagnostics.DebuggerNonUserCode]
        bool System.Collections.IEnumerator.MoveNext() {
          // Trace for IIntermediateObject: the first call yields Metadata and sets state 1, and
          // the second call ends in case 1 with no Links. For IObjectWithMetadata, the first call
          // reaches the test below, yields Links and sets state 2.
          switch (__GeneratorState) {
            default:
              return false;
            case 0:
              __GeneratorState = -1;
              if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                __current = Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                __GeneratorState = 1;
                return true;
              }
              break;
            // State 1 ends the IIntermediateObject sequence after its single Metadata item.
            case 1:
              __GeneratorState = -1;
              return false;
            // State 2 ends the one-item IObjectWithMetadata sequence.
            case 2:
              __GeneratorState = -1;
              return false;
          }
          if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 2;
            return true;
          }
          // Runs at most once per enumeration, because the state is already -1 when this line is
          // reached.
          AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
          return false;
        }
        
        CollectionMetadata System.Collections.Generic.IEnumerator<CollectionMetadata>.Current {
          [System.Diagnostics.DebuggerHidden]
          get {
            return __current;
          }
        }
        
        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset() {
          throw new System.NotSupportedException();
        }
        
        object System.Collections.IEnumerator.Current {
          [System.Diagnostics.DebuggerHidden]
          get {
            return __current;
          }
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<CollectionMetadata> System.Collections.Generic.IEnumerable<CollectionMetadata>.GetEnumerator() {
          Nodes.UpdateScreen.DeclaredCollectionsOfTypeEnumerable<Type> enumerator;
          if (this.__GeneratorState == -2 && this.__GeneratorThreadId == System.Environment.CurrentManagedThreadId) {
            __GeneratorState = 0;
            enumerator = this;
          }
          else {
            enumerator = new Nodes.UpdateScreen.DeclaredCollectionsOfTypeEnumerable<Type>(0);
          }
          return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)(this)).GetEnumerator();
        }
      }
      
      /// <summary>
      /// Every collection of this End node, whatever the type: TextResources, Metadata, Links, in
      /// that order.
      /// </summary>
      internal sealed class AllCollectionsEnumerable : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable {
        
        /// <summary>
        /// Same state values; states 1 to 3 mark the three yields.
        /// </summary>
        private int __GeneratorState;
        private CollectionMetadata __current;
        private int __GeneratorThreadId;
        
        [System.Diagnostics.DebuggerHidden]
        public AllCollectionsEnumerable(int state) {
          this.__GeneratorState = state;
          this.__GeneratorThreadId = System.Environment.CurrentManagedThreadId;
        }
        
        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose() {
          this.__GeneratorState = -2;
        }
        
        /// <summary>
        /// No type test and no element-selector call here: every enumeration gives the same three
        /// items and then false.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
          switch (__GeneratorState) {
            default:
              return false;
            case 0:
              __GeneratorState = -1;
              // Example: three MoveNext calls return true with TextResources, Metadata and Links
              // in turn, and the fourth returns false from case 3.
              __current = AbstractObject.TextResourcesCollectionMetadata;
              __GeneratorState = 1;
              return true;
            case 1:
              __GeneratorState = -1;
              __current = Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
              __GeneratorState = 2;
              return true;
            case 2:
              __GeneratorState = -1;
              __current = AbstractNode.LinksCollectionMetadata;
              __GeneratorState = 3;
              return true;
            case 3:
              __GeneratorState = -1;
              return false;
          }
        }
        
        CollectionMetadata System.Collections.Generic.IEnumerator<CollectionMetadata>.Current {
          [System.Diagnostics.DebuggerHidden]
          get {
            return __current;
          }
        }
        
        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset() {
          // As in the other enumerables, only a new GetEnumerator call starts over.
          throw new System.NotSupportedException();
        }
        
        object System.Collections.IEnumerator.Current {
          [System.Diagnostics.DebuggerHidden]
          get {
            return __current;
          }
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<CollectionMetadata> System.Collections.Generic.IEnumerable<CollectionMetadata>.GetEnumerator() {
          Nodes.UpdateScreen.AllCollectionsEnumerable enumerator;
          // A disposed instance is reused only on the thread that created it. Any other call gets
          // a fresh enumerator starting at state 0.
          if (this.__GeneratorState == -2 && this.__GeneratorThreadId == System.Environment.CurrentManagedThreadId) {
            __GeneratorState = 0;
            enumerator = this;
          }
          else {
            // A fresh object starts at state 0 and records the current thread as its own.
            enumerator = new Nodes.UpdateScreen.AllCollectionsEnumerable(0);
          }
          return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)(this)).GetEnumerator();
        }
      }
      #endregion
    }
  }
}
