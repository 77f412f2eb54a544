using System;
using System.Collections.Generic;
using System.Diagnostics;

using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
public static partial class TutorialWidgets
{
    /// <summary>
    /// Text inside the tutorial panel
    /// </summary>
    [IconResourceKey("Widget.TutorialText")]
    public sealed partial class Text : AbstractTopLevelWidget, ITextWidget
    {
        public static readonly EnumPropertyDescriptor<Text, global::BridaNia.Model.Implementation.Enumerations.TutorialStyle> StylePropertyDescriptor;
        private static readonly Func<Text, string> _valueGetter;
        private static readonly Func<Text, BridaNia.Model.Implementation.Enumerations.TutorialStyle> _styleGetter;
        private static readonly Action<Text, string> _valueSetter;
        private static readonly Action<Text, BridaNia.Model.Implementation.Enumerations.TutorialStyle> _styleSetter;
        public static readonly PropertyMetadata ValuePropertyMetadata;
        public static readonly StringPropertyDescriptor<Text> ValuePropertyDescriptor;
        private List<IPropertyDescriptor> specificProperties;
        private List<IPropertyDescriptor> inheritedProperties;
        private List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Does validations regarding the properties of the object.
        /// </summary>
        /// <param name="addMessage"></param>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Gets all the collections that may have children of the specified type.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Text declares no child collection of its own that holds intermediate objects, so the
            // only answer is the inherited metadata collection; any other requested type ends up
            // at the selector check below and yields nothing.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gets all the collections that may have children of the specified type directly.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gets the child collections of this object.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Text resources come first and metadata second; this order is the one in which
                // callers walk the children.
                yield return TextResourcesCollectionMetadata;
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Default value of the Style property
        /// </summary>
        public global::BridaNia.Model.Implementation.Enumerations.TutorialStyle StyleDefaultValue
        {
            get { return global::BridaNia.Model.Implementation.Enumerations.TutorialStyle.None; }
        }

        /// <summary>
        /// The static constructor builds the raw field accessors before the metadata and
        /// descriptors, because the descriptors are handed getters and setters that go through the
        /// public properties, while the raw accessors bypass them.
        /// </summary>
        static Text()
        {
            _valueGetter = obj => obj._value;
            _valueSetter = (obj, val) => obj._value = val;
            _styleGetter = obj => obj._style;
            _styleSetter = (obj, val) => obj._style = val;
            // Value and Style differ in their metadata only in the fifth argument, which is false
            // for Value and true for Style.
            ValuePropertyMetadata = new PropertyMetadata("Value", null, false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            StylePropertyMetadata = new PropertyMetadata("Style", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            Func<Text, string> valueGetter = obj => obj.Value;
            Action<Text, string> valueSetter = (obj, val) => obj.Value = val;
            Func<Text, global::BridaNia.Model.Implementation.Enumerations.TutorialStyle> styleGetter = obj => obj.Style;
            Action<Text, global::BridaNia.Model.Implementation.Enumerations.TutorialStyle> styleSetter = (obj, val) => obj.Style = val;
            ValuePropertyDescriptor = new StringPropertyDescriptor<Text>(
                new PropertyDescriptorInfo(PropertyType.MultilineText, "Value", "Text", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => ValuePropertyMetadata, valueGetter, valueSetter, false);
            // The default-value delegate casts its argument to Text, so this descriptor must only
            // be asked about Text instances.
            StylePropertyDescriptor = new EnumPropertyDescriptor<Text, global::BridaNia.Model.Implementation.Enumerations.TutorialStyle>(
                new PropertyDescriptorInfo(PropertyType.Enumeration, "Style", "Style Classes", null, null, false, false, false, true, true, false, false, obj => ((Text)obj).StyleDefaultValue, null),
                o => StylePropertyMetadata, styleGetter, styleSetter);
        }

        private void InitializeDefaultValues()
        {
            // None is both the field's zero value and the declared default, so as written this
            // assignment leaves Style unchanged; it only matters if StyleDefaultValue starts
            // returning something other than None.
            if (Style == global::BridaNia.Model.Implementation.Enumerations.TutorialStyle.None)
            {
                Style = this.StyleDefaultValue;
            }
        }
        /// <summary>
        /// The typed constructors all funnel into the IParent constructor, so defaults and
        /// OnAfterInit run exactly once, whichever parent type is used.
        /// </summary>
        public Text(global::ServiceStudio.Model.ScriptNodes.Task parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) {}
        /// <summary/>
        public Text(TutorialWidgets.IfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) {}
        /// <summary/>
        public Text(TutorialWidgets.SubTask parent): this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) {}
        /// <summary/>
        public Text(TutorialWidgets.ListItem parent): this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) {}
        /// <summary/>
        public Text(TutorialWidgets.AbstractContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) {}
        /// <summary>
        /// Creates an instance of this class and sets its parent
        /// </summary>
        /// <param name="parent">parent object</param>
        public Text(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent) : base(parent) 
        {
            // Defaults and OnAfterInit run under the write lock so that no reader sees a
            // half-initialised object; the finally releases the lock even if initialisation
            // throws.
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// The key-only constructor skips InitializeDefaultValues and OnAfterInit, leaving the
        /// fields at their zero values until something loads them.
        /// </summary>
        private Text(ObjectKey key): base(key) {}
        /// <summary/>
        [ModelAPIConstructor]
        internal Text(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent, ObjectKey key): base(parent, key)
        {
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Initializes this instance from serialized information
        /// </summary>
        /// <param name="reader">info reader</param>
        public Text(IUndoDeserializer reader) : base(reader) 
        {
            // Fields are read back without any ShouldSerialize check and in the same order
            // Serialize writes them (Value, then Style); if a writer skips Value, the reader would
            // take the next bytes as Value.
            reader.Read(out this._value);
            reader.Read(out this._style);
        }

        /// <summary>
        /// Serialize this instance to serialize the information
        /// </summary>
        /// <param name="writer">information writer</param>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) 
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ValuePropertyMetadata))
            {
                writer.Write(this._value);
            }
            if (writer.ShouldSerialize(StylePropertyMetadata))
            {
                writer.Write(this._style);
            }
        }

        // ---------------------------------------------------------------------------------------------

        /// <summary>
        /// Loads the property attributes
        /// </summary>
        /// <param name="loader">Xml reader</param>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The fields are assigned directly instead of through the setters, so loading records
            // no undo step and raises no property update.
            this._value = loader.GetString(ValuePropertyMetadata);
            this._style = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.TutorialStyle>(StylePropertyMetadata);
        }

        // ---------------------------------------------------------------------------------------------

        /// <summary>
        /// Saves this object's attributes
        /// </summary>
        /// <param name="saver">xml saver</param>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Each attribute is written only when the saver asks for it, presumably leaving out
            // values the saver does not need to store.
            if (saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.AddAttribute(ValuePropertyMetadata, this._value);
            }
            if (saver.ShouldSave(this, StylePropertyMetadata))
            {
                saver.AddAttribute(StylePropertyMetadata, this._style);
            }
        }

        // ---------------------------------------------------------------------------------------------

        /// <summary>
        /// Defines the true type of this instance, the "Accept" is the really important thing,
        /// using the right type of the visitor, the equivalent method is always called
        /// </summary>
        /// <param name="visitor">this instance double dispatcher</param>
        [DebuggerNonUserCode]
        public sealed override void Accept(WidgetVisitor visitor)
        {
            visitor.Visit(this);
        }

        // -------------------------------------------------------------------

        /// <summary>
        /// Called when this object is entered on a walk
        /// </summary>
        /// <param name="visitor">the visitor to be called</param>
        /// <returns></returns>
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        // -------------------------------------------------------------------

        /// <summary>
        /// Called when this object is exited on a walk
        /// </summary>
        /// <param name="visitor">the visitor to be called</param>
        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            visitor.OnExit(this);
        }

        // ---------------------------------------------------------------------------------------------

        #region IHtmlElementWidget

        /// <summary>
        /// Represents Html tag of the widget.
        /// </summary>
        [DebuggerNonUserCode]
        public string HtmlTag
        {
            [DebuggerNonUserCode]
            get { return "span"; }
        }

        /// <summary>
        /// Represents CSS class names applied to the widget.
        /// </summary>
        [DebuggerNonUserCode]
        public string[] CssClasses
        {
            [DebuggerNonUserCode]
            get { return EmptyArray<string>.Instance; }
        }

        /// <summary>
        /// Retrieves CSS properties from the widget properties.
        /// </summary>
        /// <param name="dictionary">Dictionary where to add the CSS properties.</param>
        public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {}

        /// <summary>
        /// Retrieves CSS properties applied to the widget from the widget properties.
        /// </summary>
        /// <param name="dictionary">Dictionary where to add the CSS properties.</param>
        public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {}

        #endregion IHtmlElementWidget

        // ---------------------------------------------------------------------------------------------

        #region Properties

        /// <summary>
        /// Calls the "OnPropertySet" for all properties that have attributes on the xml
        /// </summary>
        /// <param name="wasSet">Function that returns if a property wasSet</param>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, update events are raised only for the properties the merge actually
            // set, in the same Value then Style order.
            if (wasSet(ValuePropertyMetadata))
            {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
            if (wasSet(StylePropertyMetadata))
            {
                OnPropertyUpdate(StylePropertyMetadata);
            }
        }

        /// <summary>
        /// Merges the properties that have equivalent on the "Match"
        /// </summary>
        /// <param name="skippedProperties">Has all the property's metadata whose merging was rejected</param>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The cast assumes the matched foreign object is also a Text; a different type would
            // throw InvalidCastException here.
            var matchObj = (Text)Match.ForeignObject;
            // A property the merge refuses is recorded in skippedProperties and left unchanged;
            // otherwise it is set with SetReason.Merge so the change is marked as coming from a
            // merge.
            if (Match.SkipProperty(ValuePropertyMetadata))
            {
                skippedProperties.Add(ValuePropertyMetadata);
            }
            else
            {
                SetValue(matchObj.Value, SetReason.Merge);
            }
            if (Match.SkipProperty(StylePropertyMetadata))
            {
                skippedProperties.Add(StylePropertyMetadata);
            }
            else
            {
                SetStyle(matchObj.Style, SetReason.Merge);
            }
        }

        #endregion

        // ---------------------------------------------------------------------------------------------

        #region Scope

        /// <inheritdoc cref="AbstractObject.AsScopeEntry(ScopeEntry, AbstractObject)" />
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new TextScopeEntry(parent, context, this);
        }

        /// <inheritdoc cref="AbstractWidget.CreateTopLevelScopeEntriesCache()" />
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new TextScopeCache(this);
        }

        #endregion Scope
        // ---------------------------------------------------------------------------------------------

        /// <inheritdoc cref="AbstractObject.InnerRefreshState(RefreshReason, Func{PropertyMetadata, bool}, Func{string, IImportAdditionalData})" />
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // A change to either Value or Style invalidates the preview of this widget and also of
            // the objects that refer to it, because their previews show this text as well.
            if (wasSet(ValuePropertyMetadata) || wasSet(StylePropertyMetadata))
            {
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
                IncreaseReferersPreviewGeneration();
            }
        }

        /// <summary>
        /// These are the properties that are specific to the type of object
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The specific descriptor list is built on first use and kept for the life of the
                // object.
                if (this.specificProperties == null)
                {
                    this.specificProperties = new List<IPropertyDescriptor>()
                    {
                        ValuePropertyDescriptor,
                        StylePropertyDescriptor,
                    };
                }
                return this.specificProperties;
            }
        }

        // ---------------------------------------------------------------------------------------------

        /// <summary>
        /// Gets all the properties of this abstract object type
        /// </summary>
        /// <returns></returns>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock is on the Text type itself, so all instances share it even though the
                // cached lists belong to each instance.
                lock (typeof(Text))
                {
                    // No inherited descriptors are ever added, so propertyCollection ends up
                    // holding only Value and Style, in whatever order CustomizePropertiesOrder
                    // leaves them.
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<IPropertyDescriptor>();
                        this.propertyCollection.AddRange(this.inheritedProperties);
                        this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                        CustomizePropertiesOrder(this.propertyCollection);
                    }
                    return this.propertyCollection;
                }
            }
        }
        /// <summary>
        /// The editable-text interface maps onto Value, so editing the widget's text goes through
        /// the Value setter and its change tracking.
        /// </summary>
        PropertyDescriptor IWidgetWithEditableText.TextPropertyDescriptor { get { return ValuePropertyDescriptor; } }
        string IWidgetWithEditableText.Text { get { return this.Value; } set { this.Value = value; } }
    }
}
}
