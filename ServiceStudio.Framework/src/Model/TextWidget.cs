/*
 * Defines a text widget that holds a name, a text value, style classes and a sequence of extended
 * properties. It exposes them to several API interfaces, where StyleClasses maps to Style and Text
 * maps to Value. The private SetName, SetValue and SetStyle methods share one pattern. Each
 * normalizes the input, does nothing if the value is unchanged, and otherwise takes the write
 * lock, records the old field value through Operations.CreateChangeField, assigns the field and
 * raises OnPropertyUpdate. SetName also resolves name clashes for ordinary edits and runs the
 * before-name-change hook. The descriptor list is cached per instance, and the collection queries
 * map marker types to collection metadata.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;

    using static BridaNia.Model.Enumerations.CultureExtensions;

#region Standard region.

    public static partial class WebWidgets
    {
    public sealed partial class Text : AbstractTopLevelWidget,
        global::BridaNia.Model.UI.IWidget,
        global::BridaNia.Model.IObject,
        global::BridaNia.Model.IObjectSignature,
        global::BridaNia.Model.UI.IWidgetSignature,
        global::BridaNia.Model.UI.Web.Widgets.IWebWidget,
        global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
        global::BridaNia.Model.UI.Web.Widgets.ITextWidget,
        global::BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature,
        global::ServiceStudio.Model.Interfaces.ITextWidget,
        global::ServiceStudio.Model.Interfaces.IHtmlElementWidget,
        global::ServiceStudio.Model.Interfaces.IWidget,
        global::ServiceStudio.Model.Interfaces.IContentObject,
        global::ServiceStudio.Model.Interfaces.IObject,
        global::ServiceStudio.Undo.ITrackableObject,
        global::ServiceStudio.Serialization.ISSSerializable,
        global::ServiceStudio.WeakReferences.IObjectWithIdentifier,
        global::ServiceStudio.Serialization.IXmlSerializable,
        global::ServiceStudio.Commands.ICommandTarget,
        global::ServiceStudio.Import.IImportTarget,
        global::ServiceStudio.CopyPaste.IPasteTarget,
        global::ServiceStudio.DragDrop.IDropTarget,
        global::ServiceStudio.DragDrop.IDraggableObject,
        global::ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        global::ServiceStudio.Model.HtmlModel.IHtmlElement,
        global::ServiceStudio.Model.Interfaces.IWidgetWithEditableText,
        global::ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
        global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
        global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IText,
        global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
        global::ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
        global::ServiceStudio.Model.Interfaces.IServerWidget,
        global::ServiceStudio.Model.Interfaces.IAbstractWebWidget,
        global::ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        global::ServiceStudio.PluginAPI.Model.UI.IText,
        global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
        global::ServiceStudio.PluginAPI.Model.IReferenceableObject,
        global::ServiceStudio.PluginAPI.Model.IModelObjectWithName
    {
        // Starts as an empty sequence, so ExtendedProperties is not null for a new widget.
        private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
        private string _name;
        private string _value;
        private string _style;
        // Per-instance cache for Properties, filled on the first read.
        private IEnumerable<PropertyDescriptor> properties;

#region IWidget Members

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
        {
            // Metadata is passed as a delegate, so the wrapper reads the current collection each
            // time it is enumerated.
            get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, Model.AbstractMetadata>(() => Metadata, c => c); }
        }

        T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
        {
            return Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
        }
#endregion

#region IWidgetSignature Members

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
        {
            // A null TextResources gives an empty sequence instead of a null.
            get { return TextResources?.Resources ?? global::System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); }
        }

        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // The API culture enum is converted to a CultureInfo through CultureExtensions before
            // the translation is stored.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
#endregion

#region ITextWidget Members

        string BridaNia.Model.UI.Web.Widgets.ITextWidget.Name
        {
            get { return Name; }
            // Setting the name through the API uses SetName, so the value is normalized and name
            // clashes are resolved.
            set { SetName(value); }
        }

        string BridaNia.Model.UI.Web.Widgets.ITextWidget.StyleClasses
        {
            get { return Style; }
            set { Style = value; }
        }

        string BridaNia.Model.UI.Web.Widgets.ITextWidget.Text
        {
            get { return Value; }
            set { Value = value; }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.ITextWidget.ExtendedProperties
        {
            get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, Model.ExtendedProperty>(() => ExtendedProperties, c => c); }
        }

        // The new extended property is constructed with this widget as its owner.
        BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.ITextWidget.CreateExtendedProperty()
        {
            return new Model.ExtendedProperty(this);
        }
#endregion

#region ITextWidgetSignature Members

        string BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature.StyleClasses
        {
            get { return Style; }
        }

        string BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature.Text
        {
            get { return Value; }
        }

        IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature.ExtendedProperties
        {
            // Only extended properties that also implement the signature interface are returned;
            // any others are filtered out.
            get { return ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); }
        }

        public override sealed AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetKind<Kind>.Instance; } }

#endregion


#region SetName Methods

        // Shared setter for the name, used by API, editor and merge paths with different reasons.
        private void SetName(string value, SetReason reason)
        {
            // Empty strings are fixed and newlines are removed before the comparison, so a value
            // that differs only in those respects counts as unchanged.
            value = value.FixEmptyStringAndRemoveNewLines();
            // Only ordinary edits go through NameClash; merge and other reasons keep the incoming
            // name as given.
            if (reason == SetReason.PropertyChanged)
                value = NameClash(this, value);
            // Equal values return early, so no lock is taken, no change is recorded and no update
            // event is raised.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The hook receives the old Name and the new value before any change. It is
                    // skipped while the owning eSpace sets SkipOnBeforeNameChange.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // Called while _name still holds the old value, so the recorded change refers
                    // to the value being replaced.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
#endregion

#region SetValue Methods

        // Text keeps its line breaks, which are normalized rather than removed, unlike Name and
        // Style.
        private void SetValue(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndNormalizeNewLines();
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
#endregion

#region SetStyle Methods

        // Style follows the name pattern but with no clash check and no before-change hook.
        private void SetStyle(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_style != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                    _style = value;
                    OnPropertyUpdate(StylePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
#endregion

        public sealed override string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Changes the value of the <c>Name</c> property.<br/>
        /// If the new value is different from the current one, this will record an
        /// operation on the undo stack and call OnPropertyUpdate.<br/>
        /// <i>It does not check permissions, therefore they must be checked by the caller.</i>
        /// </summary>
        public void SetName(string value)
        {
            // Public callers always use the PropertyChanged reason, so the clash resolution in
            // SetName applies.
            SetName(value, SetReason.PropertyChanged);
        }

        string ServiceStudio.Model.Interfaces.ITextWidget.Text { get { return Value; } set { Value = value; } }

        public string Value {

            get { return _value; }

            // All writes to Value, including those from both ITextWidget interfaces, go through
            // SetValue's normalization and change recording.
            set { SetValue(value, SetReason.PropertyChanged); }
        }

        public string Style {

            get { return _style; }

            set { SetStyle(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Applies the <see cref="Visitor"/> visitor. Concrete classes implement this method
        /// by calling the right overload of <i>visitor.Visit()</i>, making it possible to
        /// execute class specific code without knowing the exact type of the visited element
        /// (i.e., type dispatching).
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Computed once per instance as the base descriptors followed by Name, Value and
                // Style. ToArray fixes that list, so later changes to base.Properties are not
                // seen.
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, ValuePropertyDescriptor, StylePropertyDescriptor }).ToArray());
            }
        }

        // Checks the three local descriptors by exact name before falling back to the base lookup.
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == ValuePropertyDescriptor.Name)
            {
                return ValuePropertyDescriptor;
            }
            if (name == StylePropertyDescriptor.Name)
            {
                return StylePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Beyond the base checks, only the Style descriptor adds its own validation messages.
            StylePropertyDescriptor.Validate(this, addMessage);
        }
#region IObjectWithExtendedProperties Members

        IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
        {
            get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
        }

        global::ServiceStudio.Model.CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get { return ExtendedPropertiesCollectionMetadata; } }
#endregion

        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Being an iterator, none of these checks run until the result is enumerated.
            // IIntermediateObject is the only type that also yields the Metadata collection; the
            // other listed types yield only ExtendedProperties. An unlisted type yields nothing
            // once CheckIfTypeIsInTypesForESpaceElementSelector has been called for it.
            if (typeof(Type) == typeof(ExtendedProperty))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Returns the same collections for the same types as
            // GetCollectionsThatMayHaveChildrenOfType, because extended properties and metadata
            // are direct children here.
            if (typeof(Type) == typeof(ExtendedProperty))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public ISSSequence<ExtendedProperty> ExtendedProperties
        {
            get 
            { 
                return _extendedProperties; 
            }
            
            // A change is recorded and the field replaced only when a different sequence reference
            // is assigned; assigning the same instance does nothing.
            private set
            {
                 if (_extendedProperties != value)
                {
                    Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                    _extendedProperties = value;
                }
            }
        }
    }
    }

#endregion
}
