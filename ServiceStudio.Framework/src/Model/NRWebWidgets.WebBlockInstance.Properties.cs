/*
 * Holds the generated property layer of a web block instance widget: the fields behind its name,
 * source block, previous source block value, design mode and custom name, plus the argument and
 * placeholder collections. Explicit implementations of the BridaNia widget and mobile block
 * instance interfaces forward to the class's own properties, casting enums and filtering
 * collections as they go. Each scalar setter follows one sequence: normalize the value, return
 * early if nothing changed, take the write lock, record the change, assign, run side effects such
 * as referer or named-reference bookkeeping, then raise the property update. Reflection-style
 * helpers list the property descriptors and report which child collections can hold a given model
 * type.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Collections;

using KeyManagement = BridaNia.Model.Implementation.Keys;
    using Enumerations = BridaNia.Model.Implementation.Enumerations;
    using System.Diagnostics.CodeAnalysis;
    using System.Web;
    
   using ServiceStudio.Model.API;

using ServiceStudio.Model.API.V1;  
        using BridaNia.Model;
    using BridaNia.RuntimeCommon;   
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Undo;
  using ServiceStudio.Verify;


    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Serialization;
    using Telemetry = ServiceStudio.Telemetry;

  using ServiceStudio.Model.HtmlModel;
    public static partial class NRWebWidgets 
    {

        public sealed partial class WebBlockInstance : NRWebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature, ServiceStudio.Model.Interfaces.IClientWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IClientPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IWebBlockInstance, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
                    // Starts as the shared empty collection, not null, so readers can enumerate it
                    // before a real collection is set through the private Arguments setter.
                    private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
                    // Starts empty rather than null for the same reason as the arguments field.
                    // The mobile PlaceholdersContent views wrap or filter this sequence.
                    private ISSSequence<PlaceholderArgument> _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
                    // Left null until the Name getter or SetName fills it. Null means "not yet
                    // computed", so the getter treats it differently from an empty name.
                    private string _name;
                    // The referenced block. Changing it through SetSourceWebBlock also moves this
                    // instance's referer registration from the old block to the new one.
                    private IClientWebBlock _sourceWebBlock;
                    // Set only when the source block was cleared because a reference was replaced.
                    // While set, it is registered with the owning eSpace as a named reference, and
                    // DisplayName can fall back to the name it remembers.
                    private PreviousValue _previousSourceWebBlockValue;
                    private Enumerations.DesignMode _designMode;
                    private string _customName;
                    private bool _customNameIsSuffix;
                    // Cache for the Properties getter. It stays null until first read and is then
                    // reused for the life of the instance.
                    private IEnumerable<PropertyDescriptor> properties;
                                    
                    // Exposes this widget's Metadata collection through the BridaNia interface.
                    // The collection is passed as a delegate and each element is projected through
                    // an identity mapping, so no separate list is kept.
                    BridaNia.Model.ISequence<BridaNia.Model.IMetadata> 
        BridaNia.Model.UI.IWidget.Metadata 
        {
            get
            { 
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, 
                                                      ServiceStudio.Model.AbstractMetadata> (
                             () => this.Metadata,
                             c => c); 
            }
        }
    

    // Creates a metadata object owned by this widget through ModelFactory. The second argument is
    // passed as null, and the name and managedBy values are forwarded unchanged.
    T 
        BridaNia.Model.UI.IWidget.CreateMetadata <T>(

    String name,
        String managedBy)
    {
    return 

        ModelFactory.Create <T> (
            this,
null,            name,

            managedBy
            );
         }

    
            
        // A null TextResources object or a null Resources list both produce an empty sequence, so
        // callers never receive null.
        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> 
        BridaNia.Model.UI.IWidgetSignature.TextResources 
        {
            get
            {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                    return resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }
    
    // Converts the BridaNia culture enum to a CultureInfo before delegating, because the class's
    // own translation method takes the CultureInfo form.
    void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, System.String id, System.String value)
    {
        this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
    }
    
    // The interface method and the class method have different names: SetTranslationBehavior maps
    // onto CreateOrUpdateTranslationBehavior with the same id and behavior.
    void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(System.String id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
    {
        this.CreateOrUpdateTranslationBehavior(id, behavior);
    }
    
    
                
                // Converts between the BridaNia and implementation DesignMode enums with a plain
                // numeric cast in both directions, so the two enums must keep matching underlying
                // values.
                BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget.
            DesignMode
        {
            get { return (BridaNia.Model.Enumerations.DesignMode)this.DesignMode; }
            set {
            this.DesignMode = (BridaNia.Model.Implementation.Enumerations.DesignMode)value; }
        }
    
                
                // Writes go through the public SetName, so an interface write is treated as
                // PropertyChanged and skips the name clash resolution applied to user actions.
                System.String BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget.
            Name
        {
            get { return this.Name; }
            set {
            this.SetName(value); }
        }
    
                
                // The getter uses a direct cast: a source block that does not implement
                // IMobileBlockSignature throws InvalidCastException, while a null source block
                // returns null.
                BridaNia.Model.UI.Mobile.IMobileBlockSignature BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget.
            SourceBlock
        {
            get { return (BridaNia.Model.UI.Mobile.IMobileBlockSignature)this.SourceWebBlock; }
            set {
            // TryCast receives the property name "SourceBlock" along with the value. The result
            // goes through the normal SourceWebBlock setter, so referer bookkeeping still runs.
            this.SourceWebBlock = this.TryCast<ServiceStudio.Model.Interfaces.IClientWebBlock>(value, "SourceBlock"); }
        }
    
                
                // OfType both filters by type and drops null entries, so the sequence can be
                // shorter than Arguments.
                System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget.
            Arguments
        { 
            get { return this.Arguments.OfType<BridaNia.Model.IArgument>(); }
        }
    
                
                // Built from CustomEventHandlers, keeping only the entries that implement the
                // BridaNia event handler interface.
                System.Collections.Generic.IEnumerable<BridaNia.Model.UI.IEventHandler> BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget.
            EventHandlers
        { 
            get { return this.CustomEventHandlers.OfType<BridaNia.Model.UI.IEventHandler>(); }
        }
    
                
                // Wraps PlaceholderArguments in a live sequence through a delegate and an identity
                // projection, as with Metadata above.
                BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget> BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget.
            PlaceholdersContent
        {
            get { return new SequenceOfModelObjects<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget, NRWebWidgets.PlaceholderArgument> (
                             () => this.PlaceholderArguments,
                             c => c); }
        }
    

    
                
                // Read-only signature view using the same numeric enum cast as the writable
                // DesignMode mapping above.
                BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.
            DesignMode
        {
            get { return (BridaNia.Model.Enumerations.DesignMode)this.DesignMode; }
        }
    
                
                BridaNia.Model.UI.Mobile.IMobileBlockSignature BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.
            SourceBlock
        {
            get { return (BridaNia.Model.UI.Mobile.IMobileBlockSignature)this.SourceWebBlock; }
        }
    
                
                // Read-only signature counterpart of Arguments, filtered to IArgumentSignature.
                // Unlike the writable interface, it returns a plain filtered enumerable.
                System.Collections.Generic.IEnumerable<BridaNia.Model.IArgumentSignature> BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.
            Arguments
        { 
            get { return this.Arguments.OfType<BridaNia.Model.IArgumentSignature>(); }
        }
    
                
                // Unlike the writable PlaceholdersContent, this is a filtered enumerable built
                // with OfType, not a wrapping sequence.
                System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature> BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature.
            PlaceholdersContent
        { 
            get { return this.PlaceholderArguments.OfType<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature>(); }
        }
    
    
            // Returns the single shared kind instance for WebBlockInstance.Kind, so every instance
            // reports the same kind object.
            public override sealed AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetKind<NRWebWidgets.WebBlockInstance.Kind>.Instance; } }

            // Normalizes the name, resolves clashes only for user actions, and when the value
            // changed, records and applies it under the write lock. The name caches are refreshed
            // whether or not the value changed.
            private void SetName(string value, SetReason reason)
            {
                // Normalizes the name before any comparison, so an input that differs only in
                // removed new lines, or in empty-string handling, can end up equal to the current
                // name and take the no-change branch.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only user actions are passed through NameClash. Property changes made in code
                // keep the exact name given, even if it clashes.
                if (reason == SetReason.UserAction)
                {
                    value = NameClash(this, value);
                }
                                
            // Plain string comparison against the field itself. The Name getter is not used here,
            // so no lazy calculation runs at this point.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The owning eSpace can switch off the before-change callback. When it is on,
                    // the callback receives the current Name and the new value before the field is
                    // overwritten.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Records the change before the assignment, so anything the change captures
                    // through the getter still sees the old name.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Runs after the assignment so the refreshed caches reflect the new name. It
                    // runs before OnPropertyUpdate, so listeners already see refreshed caches.
                    RefreshNameCacheProperties();
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            else
            {
            // With no change, the caches are still refreshed, so calling SetName with the current
            // name acts as a cache refresh.
            RefreshNameCacheProperties();
             }
        }
        // Swaps the referenced block by reference identity, moves the referer link from the old
        // block to the new one, and keeps PreviousSourceWebBlockValue in step: set when a replaced
        // reference leaves the field null, cleared when a block is assigned.
        private void SetSourceWebBlock(ServiceStudio.Model.Interfaces.IClientWebBlock value,
            SetReason reason)
        {
                                            // Uses reference identity, so assigning the same block
                                            // object again does nothing, with no undo record and
                                            // no update event.
                                            if (!object.ReferenceEquals(_sourceWebBlock, value))
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _sourceWebBlock;
                    Operations.CreateChangeField(this, _sourceWebBlockGetter, _sourceWebBlockSetter, SourceWebBlockPropertyDescriptor.PropertyCSharpType);
                    _sourceWebBlock = value;
                    // The new block registers this instance as a referer before the old block
                    // unregisters it.
                    if (_sourceWebBlock != null)
                    { 
                        _sourceWebBlock.AsAbstractObject.AddReferer(this);
                    }
                    // Runs after the field already holds the new value. oldValue is the only
                    // remaining handle on the previous block.
                    if (oldValue != null)
                    { 
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }
                    // A null value does not always change PreviousSourceWebBlockValue: it is
                    // replaced only when the reason is ReferenceReplaced and the instance is not a
                    // zombie. Otherwise it stays as it was.
                    if (value == null)
                    {
                        // For example, a ReferenceReplaced clear on a live instance stores the old
                        // block's name data, so DisplayName can still show it. A zombie instance
                        // skips this and keeps its previous value.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            // The old block is viewed as IReferedByName so the PreviousValue can
                            // keep a by-name reference to it.
                            ServiceStudio.Model.Interfaces.IReferedByName referedByName = oldValue;
                                                              
                    PreviousSourceWebBlockValue = new PreviousValue(this, referedByName);
                        }
                    }
                    else
                    {
                    // Assigning any block discards the remembered previous value. Its setter then
                    // unregisters the named reference from the eSpace.
                    PreviousSourceWebBlockValue = null;
                    }
                    
                    // Raised after referer and previous value bookkeeping, so listeners see a
                    // consistent state.
                    OnPropertyUpdate(SourceWebBlockPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }


        // Replaces the remembered previous value and keeps the owning eSpace's named reference
        // registry in step: the old value is unregistered and the new one registered.
        private void SetPreviousSourceWebBlockValue(ServiceStudio.Model.PreviousValue value,
            SetReason reason)
        {
                                            if (!object.ReferenceEquals(_previousSourceWebBlockValue, value))
            {
                EnterWriteLock();
                try
                {
                    // The old value is unregistered before the field changes. Setting null
                    // unregisters without registering anything new.
                    if (_previousSourceWebBlockValue != null)
                    {                        
                    OwnerESpace.UnregisterNamedReference(this, _previousSourceWebBlockValue);
                    }
                    // Records the change between unregistering and reassigning, still while the
                    // field holds the old value.
                    Operations.CreateChangeField(this, _previousSourceWebBlockValueGetter, _previousSourceWebBlockValueSetter, PreviousSourceWebBlockValuePropertyDescriptor.PropertyCSharpType);
                    _previousSourceWebBlockValue = value;
                    // Only a non-null value is registered, so at most one named reference per
                    // instance is registered for this property.
                    if (_previousSourceWebBlockValue != null)
                    {                        
                    OwnerESpace.RegisterNamedReference(this, _previousSourceWebBlockValue);
                    }
                    OnPropertyUpdate(PreviousSourceWebBlockValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }


        // Compares enum values, so setting the same mode is a no-op. A changed value is recorded,
        // assigned and announced under the write lock.
        private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
        {
                                                if (_designMode != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);              
                    _designMode = value;
                    OnPropertyUpdate(DesignModePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }


        // Same normalization as the name, but without clash resolution, before-change callback or
        // cache refresh.
        private void SetCustomName(string value, SetReason reason)
        {
                                                            // Normalizing first means values that differ only in
                                                            // new lines, or in empty-string handling, compare
                                                            // equal after cleanup and trigger no update.
                                                            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_customName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);              
                    _customName = value;
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }


        // A boolean flag with the standard record, assign and notify steps. The reason argument is
        // accepted but not used here.
        private void SetCustomNameIsSuffix(bool value, SetReason reason)
        {
                                                            if (_customNameIsSuffix != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);              
                    _customNameIsSuffix = value;
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
            // Computes the name on first read. If the field is null and
            // TryCalculateNameWhileLoading reports failure, RefreshName is called. The field is
            // returned afterwards, so it can still be null if neither step fills it.
            public override sealed string Name { get {
                    if (_name == null && !TryCalculateNameWhileLoading())
                        RefreshName();
                    return _name;
                } }              
            // The public setter always passes PropertyChanged, so code callers never trigger
            // NameClash.
            public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }
            // Every write goes through SetSourceWebBlock with PropertyChanged. Clearing the block
            // here therefore never creates a PreviousValue, which only ReferenceReplaced does.
            public ServiceStudio.Model.Interfaces.IClientWebBlock SourceWebBlock { get { return _sourceWebBlock; } set { SetSourceWebBlock(value, SetReason.PropertyChanged); } }
            // The setter is private, so only this class changes the previous value, which keeps
            // the eSpace registration in step with the field.
            public ServiceStudio.Model.PreviousValue PreviousSourceWebBlockValue { get { return _previousSourceWebBlockValue; } private set { SetPreviousSourceWebBlockValue(value, SetReason.PropertyChanged   ); } }
            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode { get { return _designMode; } set { SetDesignMode(value, SetReason.PropertyChanged); } }
            public string CustomName { get { return _customName; } set { SetCustomName(value, SetReason.PropertyChanged); } }
            public bool CustomNameIsSuffix { get { return _customNameIsSuffix; } set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); } }

            /// <summary>
            /// Gets <see cref="ServiceStudio.Model.Interfaces.IReferer.DisplayName"/> 
            /// </summary>
            public override sealed string DisplayName
            { 
                 // Tries four sources in order: a non-empty Name with new lines removed, then the
                 // source block's display name as used by this referer, then the name remembered
                 // in PreviousSourceWebBlockValue, then the base display name. For example, with
                 // an empty name and a null source block, a stored previous value supplies the
                 // text.
                 get { if (!Name.IsEmpty())
{ return Name.IsEmpty() ? null : BridaNia.RuntimeCommon.StringUtils.RemoveNewLines(Name); } else if (this.SourceWebBlock != null) { return SourceWebBlock.AsAbstractObject.GetDisplayNameUsedInReference(this); } else if (PreviousSourceWebBlockValue != null) { return PreviousSourceWebBlockValue.PreviousNameUsedInReference; }
                // Reached only when Name is empty, the source block is null and no previous value
                // is stored.
                return base.DisplayName; }
            }
         
          
            // Double dispatch: each visitor call passes the concrete WebBlockInstance, so the
            // visitor's overload for this type is chosen.
            [DebuggerNonUserCode()] public override sealed void Accept(ServiceStudio.Model.Visitor visitor) { visitor.Visit(this); }
            [DebuggerNonUserCode()] protected override sealed ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [DebuggerNonUserCode()] protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
            // Only the source block descriptor is listed, although Name and
            // PreviousSourceWebBlockValue also feed DisplayName.
            public override sealed IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
            { get {
                yield return SourceWebBlockPropertyDescriptor;
            } }
            // Base descriptors come first, then this class's six in fixed order. The result is
            // materialized with ToArray, so the concatenation runs only once.
            public override IEnumerable<PropertyDescriptor> Properties
            { get {
                // The cache is filled on the first read and never rebuilt, so base.Properties is
                // sampled only once.
                if (properties == null)
                    properties = 
                        base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, SourceWebBlockPropertyDescriptor, PreviousSourceWebBlockValuePropertyDescriptor, DesignModePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor }).ToArray()
                        ;
                return properties;
            } }
            // Matches by exact, case-sensitive string equality against this class's six
            // descriptors before deferring to the base class, so these descriptors take precedence
            // over any base descriptor with the same name.
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
                if (name == SourceWebBlockPropertyDescriptor.Name) { return SourceWebBlockPropertyDescriptor; }
                if (name == PreviousSourceWebBlockValuePropertyDescriptor.Name) { return PreviousSourceWebBlockValuePropertyDescriptor; }
                if (name == DesignModePropertyDescriptor.Name) { return DesignModePropertyDescriptor; }
                if (name == CustomNamePropertyDescriptor.Name) { return CustomNamePropertyDescriptor; }
                if (name == CustomNameIsSuffixPropertyDescriptor.Name) { return CustomNameIsSuffixPropertyDescriptor; }
                // Names not matched above are resolved by the base class, including unknown names,
                // whose result is decided there.
                return base.GetPropertyByName(name);
            }
            // Runs the base checks first, then reports a message through addMessage when the
            // mandatory source block is missing.
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                SourceWebBlockPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            // Lists, for a model type, which of this widget's collections may hold such objects at
            // any depth. Matching uses exact type equality, not assignability, so a subtype of a
            // listed type matches none of the branches.
            [DebuggerNonUserCode()] public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
            // The generic parameter is named Type, so typeof(Type) here is the requested model
            // type, not System.Type.
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            // Arguments can come from three places: the Arguments collection directly, and objects
            // nested under placeholder arguments or custom event handlers. The order matters to
            // callers that process the results in sequence.
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Argument))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                                        yield return CustomEventHandlersCollectionMetadata;
                                        yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.CustomEventHandler))
                {
                    
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.CustomProperty))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.ExtendedEvent))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.ExtendedProperty))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            // This branch also returns the base class's Metadata collection, listed first and
            // ahead of this class's three collections.
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.NREvents.AbstractClientSideEvent))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.NRWebWidgets.CustomWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            // Reached when the type matched no branch. The method then yields nothing after
            // CheckIfTypeIsInTypesForESpaceElementSelector has inspected the type.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            // Narrower than the method above: only collections whose immediate children can be of
            // the requested type. For example, Argument yields only the Arguments collection here,
            // but three collections in the transitive form.
            [DebuggerNonUserCode()] public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            // Arguments are direct children only of the Arguments collection. Those nested in
            // placeholders or event handlers are not immediate children.
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Argument))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.CustomEventHandler))
                {
                    
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            // As in the transitive form, the base Metadata collection comes first, but placeholder
            // arguments are not listed as direct holders of this type.
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            if (
                        typeof (Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
            
            // Unmatched types fall through to the same check as the transitive method and produce
            // an empty sequence.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            // Public reads return the current collection. Replacing it is private, is recorded as
            // a change, and does not take the write lock or raise OnPropertyUpdate, unlike the
            // scalar setters above.
            public ISSCollection<Model.Argument> Arguments
            {
              [DebuggerNonUserCode()] get { return _arguments; }
              private set { 
                if (!ReferenceEquals(_arguments, value))
                {
                    // Recorded only when a different collection instance is assigned. Assigning
                    // the same instance changes nothing.
                    Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                    _arguments = value; 
                }
               }
            }
            // Same shape as Arguments: a public getter with a private, change-recorded setter that
            // compares by reference, but an ordered sequence instead of a collection.
            public ISSSequence<NRWebWidgets.PlaceholderArgument> PlaceholderArguments
            {
              [DebuggerNonUserCode()] get { return _placeholderArguments; }
              private set { 
                if (!ReferenceEquals(_placeholderArguments, value))
                {
                    Operations.CreateChangeField(this, _placeholderArgumentsGetter, _placeholderArgumentsSetter);
                    _placeholderArguments = value; 
                }
               }
            }
        }
    }
}
#pragma warning restore 1591
