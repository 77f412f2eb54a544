/*
 * Models a client-side reference action and adds one IsAsync flag to the behaviour inherited from
 * AbstractReferenceAction. A change to the flag goes through SetIsAsync: it takes the write lock,
 * records the field change through Operations, stores the value and raises OnPropertyUpdate. That
 * event then triggers recursive async invalidation in InnerOnPropertyUpdate. Binary serialization,
 * the undo-deserializer constructor, XML attribute load and save, and merge each call the base
 * class first and then handle the flag. Property descriptor lists are static, built lazily once,
 * and shared by every instance.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
    public abstract partial class AbstractReferenceClientAction : AbstractReferenceAction, IAsyncAction, IGlobalClientSideAction, Interfaces.IExecuteActionClientSideTarget {
        /// <summary>
        /// Backing field for IsAsync. Load, deserialization and the static setter delegate write it
        /// directly, skipping the lock, the change record and the update event.
        /// </summary>
        private bool _isAsync;
        /// <summary>
        /// Static caches shared by all instances of every subclass; each is filled once on first
        /// use and then reused.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Per-instance cache for Properties, filled on the first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

        #region IModelObjectWithName

        string IModelObjectWithName.Name {
            get {
                return Name;
            }
            set {
                // The write goes through SetName rather than a direct field assignment.
                SetName(value);
            }
        }

        #endregion

        #region Set methods

        /// <summary>
        /// Excluded if the base excludes it, or if a context is given that is not inside a screen
        /// or client-side context. A null context leaves the decision to the base alone.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            return base.ExcludeFromScope(context, propertyInEdition) || (context != null && !context.IsInsideScreenOrClientSideContext());
        }

        public override SoftwareUnitClass SoftwareUnitClass {
            get {
                return SoftwareUnitClass.ABSTRACTCLIENT;
            }
        }
        /// <summary>
        /// Returns true in every case, without looking at any state.
        /// </summary>
        bool IAsyncAction.InvalidateIsAsync() {
            return true;
        }

        /// <summary>
        /// Adds no scope entries of its own: AddEntries only runs the base entries.
        /// </summary>
        protected class AbstractReferenceClientActionScopeCache : AbstractReferenceActionScopeCache {
            new private AbstractReferenceClientAction Owner {
                get {
                    return (AbstractReferenceClientAction)owner;
                }
            }
            public AbstractReferenceClientActionScopeCache (AbstractReferenceClientAction owner) : base(owner) {}

            protected override void AddEntries ( ) {
                base.AddEntries();
                
            }
        }
        #endregion

        #region ScopeEntry

        /// <summary>
        /// Only adds an Owner typed as this class, obtained by casting OwnerObject.
        /// </summary>
        protected class AbstractReferenceClientActionScopeEntry : AbstractReferenceActionScopeEntry {
            new private AbstractReferenceClientAction Owner {
                get {
                    return (AbstractReferenceClientAction)OwnerObject;
                }
            }
            
            public AbstractReferenceClientActionScopeEntry (ScopeEntry parent, AbstractObject context, AbstractReferenceClientAction owner) 
                : base(parent, context, owner) {}
        }
        #endregion

        static AbstractReferenceClientAction() {
        }

        /// <summary>
        /// The write lock is taken and released around an empty body. Nothing is assigned here, so
        /// _isAsync keeps its default of false.
        /// </summary>
        protected AbstractReferenceClientAction(AbstractObject parent, string name, ObjectKey originalKey)
            : base(parent, name, originalKey) {

            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }
        protected AbstractReferenceClientAction(ObjectKey key)
            : base(key) {
        }

        /// <summary>
        /// Reports the stored flag as it is, with nothing derived from it.
        /// </summary>
        bool IAsyncAction.IsAsyncByDefinition {
            get {
                return IsAsync;
            }
        }

        #region Own properties
        /// <summary>
        /// Both conditions must hold: the parent reference's key must be an espace containing
        /// runtime definitions, and OriginalKey must be one of the fixed builtin action keys.
        /// </summary>
        internal bool IsBuiltinAction {
            get {
                return Constants.IsEspaceContainingRuntimeDefinitions(ParentReference.ReferenceKey) &&
                    FixedKeys.BuiltinActions.Contains(OriginalKey);
            }
        }
        #endregion

        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
            base.InnerOnPropertyUpdate(metadata);
            // Only an IsAsync change starts the recursive invalidation. Other properties stop
            // after the base handling.
            if (metadata == AbstractReferenceClientAction.IsAsyncPropertyMetadata) {
                AsyncActionExtensions.RecursivelyInvalidateIsAsync(this);
            }
        }

        public abstract AbstractReferenceClientActionKind AbstractReferenceClientActionKind { get; }

        /// <summary>
        /// Sealed, so the base kind always equals the client kind that each subclass supplies.
        /// </summary>
        public sealed override AbstractReferenceActionKind AbstractReferenceActionKind {
            get {
                return AbstractReferenceClientActionKind;
            }
        }

        #region Kind
        #endregion

        /// <summary>
        /// Other members match this instance by reference (update events, serialization, saving,
        /// merging), so it must stay a single shared object.
        /// </summary>
        public static PropertyMetadata IsAsyncPropertyMetadata = new PropertyMetadata("IsAsync", "", false, String.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, true, null);

        void SetIsAsync (Boolean value, SetReason reason) { 
            // An unchanged value does nothing: no lock, no undo record, no event.
            if (_isAsync != value) {
                EnterWriteLock();
                try {
                    // The change is recorded before the assignment, so the getter delegate can
                    // still read the old value.
                    Operations.CreateChangeField(this, _isAsyncGetter, _isAsyncSetter, IsAsyncPropertyDescriptor.PropertyCSharpType);
                    _isAsync = value;
                    OnPropertyUpdate(IsAsyncPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        public Boolean IsAsync {
            get {
                return _isAsync;
            }
            set {
                // Every public write uses the PropertyChanged reason and so follows the full
                // change path.
                SetIsAsync(value, SetReason.PropertyChanged);
            }
        }

        #region Serialize
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            // The flag is written only when the writer asks for it, after all base fields.
            if (writer.ShouldSerialize(IsAsyncPropertyMetadata)) {
                writer.Write(_isAsync);
            }
        }
        #endregion

        #region Deserialization
        protected AbstractReferenceClientAction (Undo.IUndoDeserializer reader) : base(reader) { 
            // Reads the flag after the base constructor has consumed its own fields from the
            // reader.
            reader.Read(out _isAsync); 
        }
        #endregion
       #region Binary attributes

        #region LoadPropertyAttributes
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly, so loading records no change and raises no update event.
            _isAsync = loader.GetBoolean(IsAsyncPropertyMetadata);
        }
        #endregion

        #region SavePropertyAttributes
        public override void SavePropertyAttributes(IXmlSerializer saver) {

            base.SavePropertyAttributes(saver);
            // The attribute is emitted only when the saver says this property should be saved.
            if (saver.ShouldSave(this, IsAsyncPropertyMetadata)) {
                saver.AddAttribute(IsAsyncPropertyMetadata, _isAsync);
            }
        }
        #endregion
        #endregion

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            // Re-raises the update so the recursive async invalidation also runs for merged
            // values.
            if (wasSet(IsAsyncPropertyMetadata)) {
                OnPropertyUpdate(IsAsyncPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {

            base.MergeRegularProperties(skippedProperties); 
            // Match.ForeignObject is cast to this class, so a merge partner of another type fails
            // at this cast.
            var other = (AbstractReferenceClientAction)Match.ForeignObject; 
            if (Match.SkipProperty(AbstractReferenceClientAction.IsAsyncPropertyMetadata)) {
                // Skipped properties are collected for the caller instead of being copied.
                skippedProperties.Add(AbstractReferenceClientAction.IsAsyncPropertyMetadata);
            } else {
                // Uses SetIsAsync, so a merged value that differs is recorded and raises the
                // update like an edit.
                SetIsAsync(other.IsAsync, SetReason.Merge);
			}
        }
        #endregion

        [NonSerialized]
        public static BooleanPropertyDescriptor<AbstractReferenceClientAction> IsAsyncPropertyDescriptor = new BooleanPropertyDescriptor<AbstractReferenceClientAction>(
            new PropertyDescriptorInfo(PropertyType.Direct, "IsAsync", "Is Async", null, null, false, false, false, true, false, false, false, (obj) => false, null),
            o => IsAsyncPropertyMetadata,
             obj => obj.IsAsync,
             (obj, val) => obj.IsAsync = val 
        );
        /// <summary>
        /// Raw field accessors handed to CreateChangeField. They bypass the lock and the event.
        /// </summary>
        static Func<AbstractReferenceClientAction, bool> _isAsyncGetter = obj => obj._isAsync;
        static Action<AbstractReferenceClientAction, bool> _isAsyncSetter = (obj, val) => {
            obj._isAsync = val;
        };


        #region Specific Properties Collection
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Filled lazily without a lock and holds a single entry, the IsAsync descriptor.
                if (AbstractReferenceClientAction.specificProperties == null) {
                    AbstractReferenceClientAction.specificProperties = new List<IPropertyDescriptor> {
                        AbstractReferenceClientAction.IsAsyncPropertyDescriptor};

                }
                return AbstractReferenceClientAction.specificProperties;
            }
        }

        #endregion

        #region Property Collection
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // Locking on the type object serializes the first build of both static lists
                // across threads.
                lock (typeof(AbstractReferenceClientAction)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>() {
                            AbstractReferenceAction.NamePropertyDescriptor,
                            AbstractReferenceAction.DescriptionPropertyDescriptor,
                            AbstractReferenceAction.IsFunctionPropertyDescriptor,
                            AbstractReferenceAction.ImagePropertyDescriptor,
                            AbstractReferenceAction.OriginalNamePropertyDescriptor,
                        };
                    }
                    // Five inherited descriptors plus the one specific descriptor give six entries
                    // before CustomizePropertiesOrder reorders them.
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                }
                return propertyCollection;
            }
        }
        #endregion        
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    // The base properties with IsAsync appended, copied into an array so the
                    // concatenation is not re-evaluated on later reads.
                    properties = base.Properties
                        .Concat(new PropertyDescriptor[] {
                            AbstractReferenceClientAction.IsAsyncPropertyDescriptor, 
                        }).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name) {
            // IsAsync is answered here by name. Any other name falls through to the base lookup.
            if (name == AbstractReferenceClientAction.IsAsyncPropertyDescriptor.Name) { 
                return AbstractReferenceClientAction.IsAsyncPropertyDescriptor; 
            }
            return base.GetPropertyByName(name);
        }

		/// <summary>
		/// Adds no checks of its own: only the base validation messages are produced.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
        }
    }
}
