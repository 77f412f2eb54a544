/*
 * Stores the CustomStyle property of widget types and tracks their preview generations.
 * CustomStyle changes go through SetCustomStyle, which records an undo step and raises a property
 * update. The value is carried through binary serialization, XML attributes and merges, but
 * loading from attributes or from the undo reader assigns the field directly. Preview generations
 * stamp the current undo command generation for each change type and pass a Children change up to
 * the parent, so repeated changes within one command stop at objects already stamped. Property
 * descriptor lists are built lazily, one per instance and one shared statically.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Hashes;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.DragDrop;
using ServiceStudio.Clone;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Descriptors.Properties.WidgetReferenceProperty;
using Expression = ServiceStudio.Expressions.AbstractExpression;
using NonSerializedAttribute = System.NonSerializedAttribute;
using Interfaces = ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractWidget : AbstractObject, Interfaces.IWidget, IWidgetThatCanHandleDrop, IReferenceableObject, IDraggableType, ICustomCommandTarget, IModelObjectWithName, IWidgetSignature
    {
        /// <summary>
        /// Holds UndoManager.CurrentCommandGeneration from the last Children or ChildCollections
        /// bump. Both change types set this field.
        /// </summary>
        private long childrenPreviewGeneration;
        /// <summary>
        /// Holds the command generation from the last Self bump.
        /// </summary>
        private long selfPreviewGeneration;
        /// <summary>
        /// Holds the command generation from the last ChildCollections bump. Only that change type
        /// sets this field.
        /// </summary>
        private long childCollectionsPreviewGeneration;
        private string _customStyle;
        /// <summary>
        /// Per-instance cache filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every instance of every widget subclass. propertyCollection is
        /// built under a lock on the AbstractWidget type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Properties
        /// <summary>
        /// Raw field accessors handed to the undo change-field operation in SetCustomStyle. Unlike
        /// the CustomStyle setter, they skip normalization and the update event.
        /// </summary>
        private static readonly Func<AbstractWidget, string> _customStyleGetter = (obj => obj._customStyle);
        private static readonly Action<AbstractWidget, string> _customStyleSetter = ((obj,val) => obj._customStyle = val);
        public static readonly PropertyMetadata CustomStylePropertyMetadata = new PropertyMetadata("CustomStyle", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        public static readonly PropertyDescriptor CustomStylePropertyDescriptor = new StringPropertyDescriptor<AbstractWidget>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String,
            "CustomStyle", "Custom Style", null, null, false, false, false, false, false, true, false, (obj => null), null),
            (o => CustomStylePropertyMetadata), 
            obj => obj.CustomStyle, (obj, val) => obj.CustomStyle = val
        );
        #endregion

		#region IWidgetSignature

		string IWidgetSignature.CustomStyle
		{
			get { return CustomStyle;  }
		}

		IEnumerable<string> IWidgetSignature.TextResourcesIds
		{
			get { return GetTextResourcesIds();  }
		}

		IEnumerable<ITextResource> IWidgetSignature.TextResources
		{
			get
			{
				// TextResources may be null, and so may its Resources. Either case yields an empty
				// sequence, so callers can enumerate without checks.
				IEnumerable<ITextResource> result = TextResources != null ? TextResources.Resources : null;
				return result ?? Enumerable.Empty<ITextResource>();
			}
		}

		void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
		{
			// Converts the plugin Culture to a CultureInfo before delegating.
			CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
		}

		void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
		{
			CreateOrUpdateTranslationBehavior(id, behavior);
		}
		#endregion
		protected AbstractWidget(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }
        protected AbstractWidget(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
        protected internal AbstractWidget(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
        {
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Reads CustomStyle immediately after the base state, the same position in which Serialize
        /// writes it after base.Serialize. The two orders must stay aligned or later fields read
        /// the wrong data.
        /// </summary>
        protected AbstractWidget(Undo.IUndoDeserializer reader) : base(reader) {
        	((Serialization.IBinaryDeserializer) reader).Read(out _customStyle);
        }
        #region Overrides
        /// <summary>
        /// Sealed so that subclasses state their kind only through AbstractWidgetKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind => this.AbstractWidgetKind;

        #endregion
        #region Property Access

        /// <summary>
        /// The value is normalized before the comparison. A value that normalizes to the stored one
        /// records no undo step and raises no update. Otherwise, under the write lock, the undo
        /// operation is created while the field still holds the old value, then the field is
        /// assigned and the update is raised.
        /// </summary>
        private void SetCustomStyle(String value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_customStyle != value)
            {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField<AbstractWidget, string>(this, _customStyleGetter, _customStyleSetter, CustomStylePropertyDescriptor.PropertyCSharpType);
                    _customStyle = value;
                    OnPropertyUpdate(CustomStylePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public String CustomStyle { 
            get { return _customStyle; } 
            // Every external assignment is routed through SetCustomStyle, so it gets
            // normalization, undo and the update event.
            set { SetCustomStyle(value, SetReason.PropertyChanged); }
        }

        #endregion
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The field is written only when the serializer asks for this property. Otherwise
            // nothing is emitted for it.
            if (writer.ShouldSerialize(CustomStylePropertyMetadata)) {
            	writer.Write(_customStyle);
            }
        }
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigned directly, so attribute loading records no undo and raises no property
            // update.
            _customStyle = loader.GetString(CustomStylePropertyMetadata);
        }
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The attribute is emitted only when the saver decides the property needs saving.
            if (saver.ShouldSave(this, CustomStylePropertyMetadata)) { 
            	saver.AddAttribute(CustomStylePropertyMetadata, _customStyle);
            }
        }
        protected class AbstractWidgetScopeCache : AbstractObjectScopeCache
        {
            private new AbstractWidget Owner => (AbstractWidget)base.owner;
            /// <summary>
            /// A widget's scope chain continues at its owner's top-level scope entries cache, not
            /// at its immediate parent.
            /// </summary>
            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
            {
                return Owner.Owner.AsAbstractObject.GetTopLevelScopeEntriesCache(context, property);
            }
            public AbstractWidgetScopeCache(AbstractWidget owner) : base(owner)
            {
                
            }
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        protected class AbstractWidgetScopeEntry : AbstractObjectScopeEntry
        {
			private new AbstractWidget Owner => (AbstractWidget) base.OwnerObject;
			public AbstractWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractWidget owner) : base(parent, context, owner) {}
			/// <summary>
			/// Entries for widgets are filed under the "Widgets" folder of the scope tree.
			/// </summary>
			public override string ScopeTreeFolder => "Widgets";
		}
        #region AbstractWidget Special Methods
        /// <summary>
        /// The undo operation is recorded only when InnerIncreasePreviewGeneration actually stamped
        /// a new generation. Undoing it re-runs this method with the same change type. Self maps to
        /// SelfPreviewGeneration, Children to HierarchyPreviewGeneration, and any other type to
        /// HierarchyWithCollectionsPreviewGeneration.
        /// </summary>
        public void IncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            if (InnerIncreasePreviewGeneration(changeType))
            {
                Undo.Operations.CacheType cacheType = changeType == ContentObjectChangeType.Self
                    ? Undo.Operations.CacheType.SelfPreviewGeneration
                    : (changeType == ContentObjectChangeType.Children
                        ? Undo.Operations.CacheType.HierarchyPreviewGeneration
                        : Undo.Operations.CacheType.HierarchyWithCollectionsPreviewGeneration);
                Undo.Operations.CreateInvalidateCache<AbstractWidget>(this, cacheType, obj => obj.IncreasePreviewGeneration(changeType));
            }
        }

        /// <summary>
        /// Compares the stamp for the change type with the current command generation. For example,
        /// with the current generation at 7 and childrenPreviewGeneration at 5, a Children change
        /// sets the stamp to 7, bumps the parent and returns true. A second Children change in the
        /// same command finds 7 == 7 and returns false, which stops duplicate undo records and
        /// upward propagation. A ChildCollections change sets both the children and collections
        /// stamps.
        /// </summary>
        public virtual bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            var generation = changeType == ContentObjectChangeType.Children
                ? childrenPreviewGeneration
                : (changeType == ContentObjectChangeType.Self ? selfPreviewGeneration : childCollectionsPreviewGeneration);
            if (generation != UndoManager.CurrentCommandGeneration)
            {
                if (changeType == ContentObjectChangeType.Self)
                {
                    selfPreviewGeneration = UndoManager.CurrentCommandGeneration;
                }
                else
                {
                    childrenPreviewGeneration = UndoManager.CurrentCommandGeneration;
                    if (changeType == ContentObjectChangeType.ChildCollections)
                    {
                        childCollectionsPreviewGeneration = UndoManager.CurrentCommandGeneration;
                    }
                }
                ((IContentObject) GetParent()).IncreasePreviewGeneration(ContentObjectChangeType.Children);
                return true;
            }
            return false;
        }

        #endregion

        #region Merge

        /// <summary>
        /// Raises the update only when the merge actually set CustomStyle.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CustomStylePropertyMetadata)) {
                OnPropertyUpdate(CustomStylePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            //Don't remove this, altough you may think the compiler generates this code, but is doesn't
            base.MergeRegularProperties(skippedProperties);

            // Match.ForeignObject is the object being merged in. The cast assumes that it is also
            // a widget.
            var mergedObj = (AbstractWidget) Match.ForeignObject;
            // A skipped property is collected for the caller instead of being copied.
            if (Match.SkipProperty(CustomStylePropertyMetadata))
            {
                skippedProperties.Add(CustomStylePropertyMetadata);
            }
            else
            {
                // Copies the foreign value through SetCustomStyle, so the merge is normalized,
                // undoable and raises an update.
                SetCustomStyle(mergedObj.CustomStyle, SetReason.Merge);
            }
        }

        #endregion
        #region Import/Export
        /// <summary>
        /// A CustomStyle change from an import or refresh changes how this widget previews. Its own
        /// preview and those of referring custom widgets are bumped.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(CustomStylePropertyMetadata))
            {
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
                IncreaseReferersPreviewGeneration();
            }
        }
        #endregion
        #region Other Methods and Properties (Not Used For Codegen)

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Base descriptors first, then CustomStyle. The array is materialized once and
                    // reused for this instance.
                    properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { CustomStylePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Matches CustomStyle by name first and falls back to the base lookup for every other
            // name.
            if (name == CustomStylePropertyDescriptor.Name)
            {
                return CustomStylePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            // Lazily created without a lock and shared statically.
            get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { CustomStylePropertyDescriptor }); }
        }
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock guards the one-time build of the shared list. inheritedProperties is
                // only ever an empty list here, so the result is SpecificPropertyCollection in the
                // order CustomizePropertiesOrder produces. The list is built from whichever
                // instance reads it first and is then returned to all instances.
                lock (typeof(AbstractWidget))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion
        #region AbstractWidget Pregenerated Methods and Properties
        /// <summary>
        /// Read-only views of the generation stamps set by InnerIncreasePreviewGeneration.
        /// </summary>
        public long SelfPreviewGeneration => selfPreviewGeneration;

        public long ChildrenPreviewGeneration => childrenPreviewGeneration;

        public long ChildCollectionsPreviewGeneration => childCollectionsPreviewGeneration;
        #endregion
        #region AbstractObject Pregenerated Methods and Properties

        /// <summary>
        /// Widgets are not merged as standalone units.
        /// </summary>
        public override bool IsMergeUnit => false;

        /// <summary>
        /// Only widgets with a non-empty name can be found by search.
        /// </summary>
        public override bool SupportsFind => !Name.IsEmpty();

        #endregion
    }
}
