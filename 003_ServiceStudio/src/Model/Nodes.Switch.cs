namespace ServiceStudio.Model {
  using System;
  using System.Collections.Generic;
  using BridaNia.ObjectKeys;
  using BridaNia.Model;
  using BridaNia.Model.Common;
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
    
    public sealed partial class Switch : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ISwitchNode, Interfaces.IBreakpointable, Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, Interfaces.IObjectWithWritableLabel {
      
      #region Collections Enumerations
      
      internal sealed partial class CollectionsOfTypeEnumerable<Type> : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable {
        
        /// <summary>
        /// Each enumerator here is its own enumerable and enumerator. State -2 means disposed and
        /// reusable on the creating thread, 0 means about to yield the first item, -1 means running
        /// or finished, and each positive value is the step to resume at.
        /// </summary>
        private int __GeneratorState;
        private CollectionMetadata __current;
        /// <summary>
        /// Records the thread that built this instance. GetEnumerator hands back this same object
        /// only on that thread, so another thread always gets a fresh copy.
        /// </summary>
        private int __GeneratorThreadId;
        
        [System.Diagnostics.DebuggerNonUserCode]
        bool System.Collections.IEnumerator.MoveNext() {
          // The sequence depends only on the type argument. For IIntermediateObject it is
          // Conditions, Metadata, Links; for IObjectWithMetadata it is Links, Conditions; for
          // IObjectWithWritableLabel and Links.Condition it is Links alone; any other type yields
          // nothing.
          switch (__GeneratorState) {
            default:
              return false;
            // Only the IIntermediateObject case is tested inside the switch. Every other type
            // argument breaks out to the checks after it, and those choose the first item and the
            // state to resume at.
            case 0:
              __GeneratorState = -1;
              if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                __current = Nodes.Switch.ConditionsCollectionMetadata;
                __GeneratorState = 1;
                return true;
              }
              break;
            case 1:
              __GeneratorState = -1;
              __current = Nodes.Switch.MetadataCollectionMetadata;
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
            // This is only reached after the IObjectWithMetadata branch below sets state 4, so the
            // second item for that type is Conditions.
            case 4:
              __GeneratorState = -1;
              __current = Nodes.Switch.ConditionsCollectionMetadata;
              __GeneratorState = 5;
              return true;
            case 5:
              __GeneratorState = -1;
              return false;
            // States 6 and 7 end the one-item sequences started by the IObjectWithWritableLabel
            // and Links.Condition branches below.
            case 6:
              __GeneratorState = -1;
              return false;
            case 7:
              __GeneratorState = -1;
              return false;
          }
          if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 4;
            return true;
          }
          if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 6;
            return true;
          }
          if (typeof(Type) == typeof(Links.Condition)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 7;
            return true;
          }
          // Reached when the type argument owns none of this node's collections. The sequence is
          // then empty, but the type is first handed to the element-selector check.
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
          // These enumerators cannot be rewound. To enumerate again, call GetEnumerator, which
          // returns a new instance unless this one is disposed and still on its creating thread.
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
          Nodes.Switch.CollectionsOfTypeEnumerable<Type> enumerator;
          // Reuses this instance only after Dispose has set -2 and only on the thread that created
          // it. Otherwise a new instance starting at state 0 is returned, so two loops running at
          // once never share the same state fields.
          if (__GeneratorState == -2 && __GeneratorThreadId == System.Environment.CurrentManagedThreadId) {
            __GeneratorState = 0;
            enumerator = this;
          }
          else {
            enumerator = new Nodes.Switch.CollectionsOfTypeEnumerable<Type>(0);
          }
          return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)(this)).GetEnumerator();
        }
      }
      
      /// <summary>
      /// Same rules as CollectionsOfTypeEnumerable, but the IIntermediateObject sequence stops
      /// after Conditions and Metadata, so the inherited Links collection is left out. The other
      /// type arguments give the same items as before.
      /// </summary>
      internal sealed class DeclaredCollectionsOfTypeEnumerable<Type> : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable {
        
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
          // Setting -2 lets the next GetEnumerator call on this thread reuse this object instead
          // of allocating a new one.
          this.__GeneratorState = -2;
        }
        
        [System.Diagnostics.DebuggerNonUserCode]
        bool System.Collections.IEnumerator.MoveNext() {
          switch (__GeneratorState) {
            default:
              return false;
            case 0:
              __GeneratorState = -1;
              if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                __current = Nodes.Switch.ConditionsCollectionMetadata;
                __GeneratorState = 1;
                return true;
              }
              break;
            case 1:
              __GeneratorState = -1;
              __current = Nodes.Switch.MetadataCollectionMetadata;
              __GeneratorState = 2;
              return true;
            // This is the end of the IIntermediateObject sequence in the declared variant. Links
            // is not added here, unlike the full enumerator above.
            case 2:
              __GeneratorState = -1;
              return false;
            // Reached only after the IObjectWithMetadata branch sets state 3, so that type yields
            // Links and then Conditions.
            case 3:
              __GeneratorState = -1;
              __current = Nodes.Switch.ConditionsCollectionMetadata;
              __GeneratorState = 4;
              return true;
            case 4:
              __GeneratorState = -1;
              return false;
            case 5:
              __GeneratorState = -1;
              return false;
            case 6:
              __GeneratorState = -1;
              return false;
          }
          if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 3;
            return true;
          }
          if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 5;
            return true;
          }
          if (typeof(Type) == typeof(Links.Condition)) {
            __current = AbstractNode.LinksCollectionMetadata;
            __GeneratorState = 6;
            return true;
          }
          // An unmatched type argument gives an empty sequence after the type has been passed to
          // the element-selector check.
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
          Nodes.Switch.DeclaredCollectionsOfTypeEnumerable<Type> enumerator;
          if (this.__GeneratorState == -2 && this.__GeneratorThreadId == System.Environment.CurrentManagedThreadId) {
            __GeneratorState = 0;
            enumerator = this;
          }
          else {
            enumerator = new Nodes.Switch.DeclaredCollectionsOfTypeEnumerable<Type>(0);
          }
          return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)(this)).GetEnumerator();
        }
      }
      
      /// <summary>
      /// Lists every collection a Switch node holds, whatever the type: TextResources, Conditions,
      /// Metadata, Links, in that order. Code that walks children may depend on this order.
      /// </summary>
      internal sealed class AllCollectionsEnumerable : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable {
        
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
        
        bool System.Collections.IEnumerator.MoveNext() {
          // Any state outside 0 to 4 returns false at once, including -1 after the end and -2
          // after Dispose.
          switch (__GeneratorState) {
            default:
              return false;
            case 0:
              __GeneratorState = -1;
              __current = AbstractObject.TextResourcesCollectionMetadata;
              __GeneratorState = 1;
              return true;
            case 1:
              __GeneratorState = -1;
              __current = Nodes.Switch.ConditionsCollectionMetadata;
              __GeneratorState = 2;
              return true;
            case 2:
              __GeneratorState = -1;
              __current = Nodes.Switch.MetadataCollectionMetadata;
              __GeneratorState = 3;
              return true;
            case 3:
              __GeneratorState = -1;
              __current = AbstractNode.LinksCollectionMetadata;
              __GeneratorState = 4;
              return true;
            case 4:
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
          Nodes.Switch.AllCollectionsEnumerable enumerator;
          if (this.__GeneratorState == -2 && this.__GeneratorThreadId == System.Environment.CurrentManagedThreadId) {
            __GeneratorState = 0;
            enumerator = this;
          }
          else {
            enumerator = new Nodes.Switch.AllCollectionsEnumerable(0);
          }
          return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)(this)).GetEnumerator();
        }
      }
      
      /// <summary>
      /// Yields exactly one property descriptor, the label. After that it is exhausted.
      /// </summary>
      internal sealed class PropertyDescriptorsEnumerable : System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>, System.Collections.IEnumerator, System.IDisposable {
        
        private int __GeneratorState;
        private ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor __current;
        private int __GeneratorThreadId;
        
        [System.Diagnostics.DebuggerHidden]
        public PropertyDescriptorsEnumerable(int state) {
          this.__GeneratorState = state;
          this.__GeneratorThreadId = System.Environment.CurrentManagedThreadId;
        }
        
        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose() {
          this.__GeneratorState = -2;
        }
        
        bool System.Collections.IEnumerator.MoveNext() {
          // Any state other than 0 and 1 falls through to the final false, so a finished or
          // disposed enumerator stays empty.
          switch (__GeneratorState) {
            case 0:
              __GeneratorState = -1;
              __current = Nodes.Switch.LabelPropertyDescriptor;
              __GeneratorState = 1;
              return true;
            case 1:
              __GeneratorState = -1;
              break;
          }
          return false;
        }
        
        ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor System.Collections.Generic.IEnumerator<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>.Current {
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
        System.Collections.Generic.IEnumerator<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>.GetEnumerator() {
          Nodes.Switch.PropertyDescriptorsEnumerable enumerator;
          if (this.__GeneratorState == -2 && this.__GeneratorThreadId == System.Environment.CurrentManagedThreadId) {
            __GeneratorState = 0;
            enumerator = this;
          }
          else {
            enumerator = new Nodes.Switch.PropertyDescriptorsEnumerable(0);
          }
          return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          return ((System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>)(this)).GetEnumerator();
        }
      }
      #endregion
    }
  }
}
