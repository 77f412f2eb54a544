/*
 * Defines the EmailLink widget as a named, styled top-level widget with a Visible expression. It
 * connects the external IWidget and IWidgetSignature contracts to the internal metadata,
 * translation and model-factory members. Every field change goes through a private setter: it
 * normalises the value, returns early if nothing changed, and otherwise records the change with
 * Operations.CreateChangeField and raises OnPropertyUpdate while the write lock is held. The
 * property list and the grid layout helper are built on first use and kept for later reads.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model.Enumerations;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Expressions;
    
    public static partial class WebWidgets
    {
        public sealed partial class EmailLink : AbstractTopLevelWidget,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IWebWidget,
            BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
            ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.ILinkWidget,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.INonReferenceLinkWidget,
            ServiceStudio.Model.Interfaces.INonReferenceSubmitWidget,
            ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailLink,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
            ServiceStudio.Model.Interfaces.IServerWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
            ServiceStudio.PluginAPI.Model.IReferenceableObject,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName
        {
            // Built on the first read of GridLayout. InvalidateGridLayout clears it so the next
            // read builds a new one.
            private AbstractGridLayoutHelper gridLayout;
            private string _name;
            private string _style;
            // Filled on the first read of Properties and reused after that.
            private IEnumerable<PropertyDescriptor> properties;
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // Each read returns a new SequenceOfModelObjects. It gets a delegate that
                    // reads this.Metadata, not the collection itself, plus an identity projection
                    // from AbstractMetadata.
                    return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(delegate()
                    {
                        return this.Metadata;
                    }, (AbstractMetadata c) => c);
                }
            }
            
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Sends the request to ModelFactory.Create with this widget as owner and null as
                // the second argument, keeping name and managedBy as given.
                return global::ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
            
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // The null-conditional gives null when TextResources is missing or has no
                    // Resources. The next line turns that into an empty sequence, so callers never
                    // receive null.
                    IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the enumeration culture to a CultureInfo before handing off to the
                // internal translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            
            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
            {
                get
                {
                    // Every EmailLink reports the same shared Instance of
                    // AbstractTopLevelWidgetKind<Kind>.
                    return WebWidgets.AbstractTopLevelWidgetKind<Kind>.Instance;
                }
            }
            
            private void SetName(string value, SetReason reason)
            {
                // The value is normalised before the name clash check and before the comparison.
                // Input that normalises to the current name therefore changes nothing.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged)
                {
                    // NameClash may replace the value, but only for edits made with
                    // SetReason.PropertyChanged. Other reasons keep the normalised value as it is.
                    value = NameClash(this, value);
                }
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            // Receives the old name from Name and the new value before the change.
                            // This call is skipped when OwnerESpace.SkipOnBeforeNameChange is set.
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Called before _name is assigned, so the getter it receives still reads
                        // the old name when the change is recorded.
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
            
            private void SetStyle(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_style != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Records the change before _style is overwritten. Unlike SetName, there
                        // is no clash check and no before-change notification.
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
            
            private void SetVisible(AbstractExpression value, SetReason reason)
            {
                // Compares by reference, so an expression equal in content but a different object
                // still counts as a change.
                if (object.ReferenceEquals(_visible, value) == false)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _visibleGetter, _visibleSetter, VisiblePropertyDescriptor.PropertyCSharpType);
                        _visible = value;
                        // Even when SkipPropertyUpdate suppresses the notification, the change has
                        // already been recorded and stored.
                        if ((SkipPropertyUpdate(value) == false))
                        {
                            OnPropertyUpdate(VisiblePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            // The name cannot be assigned directly. Writes go through SetName, which applies clash
            // resolution.
            public sealed override string Name
            {
                get {return _name;}
            }
            
            public void SetName(string value)
            {
                // Public renames always use SetReason.PropertyChanged, so they go through
                // NameClash.
                SetName(value, SetReason.PropertyChanged);
            }
            
            
            public string Style
            {
                get {return _style;}
                set {SetStyle(value, SetReason.PropertyChanged);}
            }
            
            
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            
            // On first read, the base properties are combined with Name, Style and Visible, in
            // that order, and copied into an array. Later changes to base.Properties are not seen
            // until properties is reset.
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[]{
                            NamePropertyDescriptor, 
                            StylePropertyDescriptor, 
                            VisiblePropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }
            
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The comparison is exact and case-sensitive. Names other than the three
                // descriptors here go to base.GetPropertyByName.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                if (name == StylePropertyDescriptor.Name)
                {
                    return StylePropertyDescriptor;
                }
                if (name == VisiblePropertyDescriptor.Name)
                {
                    return VisiblePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }
            
            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
            {
                // Base validation runs first, then Style and Visible. Name is not validated here.
                base.ValidateProperties(addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                VisiblePropertyDescriptor.Validate(this, addMessage);
            }
            
            IEnumerable<AbstractExtendedProperty> ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedProperties
            {
                // Cast is lazy and throws InvalidCastException during enumeration if an element is
                // not an AbstractExtendedProperty.
                get {return ExtendedProperties.Cast<AbstractExtendedProperty>();}
            }
            
            CollectionMetadata ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                get {return ExtendedPropertiesCollectionMetadata;}
            }
            
            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if(gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }
            
            public void InvalidateGridLayout()
            {
                // Nothing is rebuilt here. The next GridLayout read creates a fresh helper through
                // CreateInstance.
                gridLayout = null;
            }
        }
    }
}
