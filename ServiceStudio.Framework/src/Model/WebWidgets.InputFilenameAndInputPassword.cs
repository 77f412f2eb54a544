/*
 * Defines two web widget model classes. InputFilename keeps a name, width and margins plus two
 * cached layout values, EffectiveWidth and EffectiveMarginLeft, which it computes through
 * GridLayout. It moves these fields through binary undo serialization, XML attribute loading and
 * saving, and merging from a matched foreign widget. InnerRefreshState recomputes the cached
 * layout after an import, a merge, or a user change to width or left margin. It then raises the
 * preview generation when any layout property was set. InputPassword maps the BridaNia widget
 * interfaces onto its own members through explicit interface implementations, casting between the
 * public and implementation enum types.
 */
using BridaNia.Model.Implementation.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;

using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;

using Nodes = ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.ExpressionParser;
using ServiceStudio.ExpressionParser;
using System.Security.Cryptography;



using BridaNia.Model.Implementation;
using ServiceStudio.Model.API;
using BridaNia.Model.UI.Web;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model;

public static partial class WebWidgets {
    public sealed partial class InputFilename : WebWidgets.AbstractTopLevelWidgetWithParentEditRecord,
        BridaNia.Model.UI.IWidget,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.UI.IWidgetSignature,
        BridaNia.Model.UI.Web.Widgets.IWebWidget,
        BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
        BridaNia.Model.UI.Web.Widgets.IInputFilenameWidget,
        BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature,
        ServiceStudio.Model.Interfaces.ISubmittableWidget,
        ServiceStudio.Model.Interfaces.IHtmlElementWidget,
        ServiceStudio.Model.Interfaces.IWidget,
        ServiceStudio.Model.Interfaces.IContentObject,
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
        ServiceStudio.Model.HtmlModel.IHtmlElement,
        ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
        ServiceStudio.Model.Interfaces.IGridChildWidget,
        ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputFilename,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord,
        ServiceStudio.Model.Interfaces.IWidgetWithVisibility,
        ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
        ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
        ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
        ServiceStudio.Model.Interfaces.IServerWidget,
        ServiceStudio.Model.Interfaces.IAbstractWebWidget,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName {
        // Shared by every InputFilename instance and built on the first read of
        // SpecificPropertyCollection, so later reads return this same list.
        private static List<IPropertyDescriptor> specificProperties;
        // Created empty inside PropertyCollection under the type lock; its entries are placed
        // ahead of the specific properties in the combined list.
        private static List<IPropertyDescriptor> inheritedProperties;
        // Combined list of inherited and specific descriptors, built once and reordered by
        // CustomizePropertiesOrder; every later read returns this instance.
        private static List<IPropertyDescriptor> propertyCollection;
        // Model API constructor: sets the name and defaults while holding the write lock, and
        // releases the lock in finally so a failure in any step cannot leave it held.
        [ModelAPIConstructor]
        internal InputFilename(IParent<Model.WebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
            EnterWriteLock();
            try {
                
                SetName(name);
                                
                InitializeDefaultValues();
            
                // Runs last, so any post-initialization logic sees the name and default values
                // already in place.
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }
        // Undo deserialization constructor: base(reader) consumes the base class fields first,
        // then this class reads name, width, left margin, top margin and the two enums in the same
        // order Serialize writes them.
        public InputFilename(IUndoDeserializer reader) : base(reader) {
            

            reader.Read(out _name);
            reader.Read(out _width);
            reader.Read(out _marginLeft);
            reader.Read(out _marginTop);
            
            // The enum fields use the generic Read overload with an explicit type argument; the
            // four string fields above use the plain out overload.
            reader.Read<EffectiveWidthType>(out _effectiveWidth);
            reader.Read<EffectiveMarginLeftType>(out _effectiveMarginLeft);
        }
        // Base fields go first, matching the deserializing constructor, which calls base(reader)
        // before reading this class's fields.
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            
            // Each field is written only when the writer's ShouldSerialize accepts that property's
            // metadata; the same check guards all six fields below.
            if (writer.ShouldSerialize(NamePropertyMetadata)) {
     	        
                writer.Write(_name);
            }
            
            if (writer.ShouldSerialize(WidthPropertyMetadata)) {
     	        
                writer.Write(_width);
            }
            
            if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) {
     	        
                writer.Write(_marginLeft);
            }
            
            if (writer.ShouldSerialize(MarginTopPropertyMetadata)) {
     	        
                writer.Write(_marginTop);
            }
            
            if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) {
                writer.Write(_effectiveWidth);
            }
            
            if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) {
                writer.Write(_effectiveMarginLeft);
            }
        }

        // Fills the backing fields straight from XML attributes keyed by property metadata,
        // reading strings with GetString and enums with GetEnum. Because it assigns fields rather
        // than calling setters, this method raises no property update of its own.
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            
            _name = loader.GetString(NamePropertyMetadata);
            _width = loader.GetString(WidthPropertyMetadata);
            _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
            _marginTop = loader.GetString(MarginTopPropertyMetadata);
            
            _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
            _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
        }
        
        // Mirror of LoadPropertyAttributes: each attribute is added only when the saver's
        // ShouldSave, given this object and the metadata, returns true.
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            
            if (saver.ShouldSave(this, NamePropertyMetadata)) {
			    saver.AddAttribute(NamePropertyMetadata, _name);
			}
			
            if (saver.ShouldSave(this, WidthPropertyMetadata)) {
			    saver.AddAttribute(WidthPropertyMetadata, _width);
			}
			
            if (saver.ShouldSave(this, MarginLeftPropertyMetadata)) {
			    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
			}
			
            if (saver.ShouldSave(this, MarginTopPropertyMetadata)) {
			    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
			}
			
            if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) {
                saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
            }
            
            if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) {
                saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
            }
        }

        // Double dispatch: passing this selects the InputFilename overload of WidgetVisitor.Visit.
        // The method is sealed, so no subclass can change that routing.
        [DebuggerNonUserCode()]
        public override sealed void Accept(WidgetVisitor visitor) {
            visitor.Visit(this);
        }
        
        // Returns the VisitorResult from the recursive visitor's InputFilename-specific OnEnter,
        // which the base traversal uses when entering this widget.
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
            return visitor.OnEnter(this);
        }

        // Paired with CallOnEnterOfVisitor, so the recursive visitor gets a type-specific exit
        // callback for this widget.
        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
            visitor.OnExit(this);
        }
        
        // Fixed HTML tag for this widget; every InputFilename renders as an input element.
        [DebuggerNonUserCode()]
        public override string HtmlTag {
            [DebuggerNonUserCode()]
            get {
                return "input";
            }
        }

        // Base CSS properties are added first, then GridLayout adds its grid-derived properties
        // into the same dictionary.
        public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
            base.GetCssPropertiesFromWidgetProperties(dictionary);
            GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
        }

        // Recomputes both cached layout values from GridLayout and assigns them through the
        // property setters. Import, merge and width edits in InnerRefreshState all call this.
        public void InvalidateLayoutCacheProperties() {
            EffectiveWidth = GridLayout.ComputeEffectiveWidth();
            EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
        }

        // After the base handling, GridLayout is told the old and new positions so it can adjust
        // its grid state for the move.
        protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent) {
            base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
            GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
        }

        // Same pattern as a move: GridLayout receives the index the widget occupied before it was
        // removed.
        protected override void OnAfterRemovedFromParent(int oldIndexInParent) {
            base.OnAfterRemovedFromParent(oldIndexInParent);
            GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
        }

        // After a merge, raises OnPropertyUpdate for each of the six properties the wasSet
        // predicate reports as set, in the order name, width, left margin, top margin, effective
        // width, effective left margin.
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            
            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            
            if (wasSet(WidthPropertyMetadata)) {
                OnPropertyUpdate(WidthPropertyMetadata);
            }
            
            if (wasSet(MarginLeftPropertyMetadata)) {
                OnPropertyUpdate(MarginLeftPropertyMetadata);
            }
            
            if (wasSet(MarginTopPropertyMetadata)) {
                OnPropertyUpdate(MarginTopPropertyMetadata);
            }
            
            if (wasSet(EffectiveWidthPropertyMetadata)) {
                OnPropertyUpdate(EffectiveWidthPropertyMetadata);
            }
            
            if (wasSet(EffectiveMarginLeftPropertyMetadata)) {
                OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
            }
        }

        // Match.ForeignObject is cast to InputFilename, and the cast throws if it holds any other
        // type. For each property, either the property is recorded in skippedProperties or the
        // foreign value is copied through its setter with SetReason.Merge. For example, if Match
        // skips Width, Width lands in the set and the local width stays unchanged.
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            
            var widget = (InputFilename)Match.ForeignObject; 
            
            if (Match.SkipProperty(NamePropertyMetadata)) {						
                skippedProperties.Add(NamePropertyMetadata);
            } else {
                SetName(widget.Name, SetReason.Merge);
            }
            			
            if (Match.SkipProperty(WidthPropertyMetadata)) {						
                skippedProperties.Add(WidthPropertyMetadata);
            } else {
                SetWidth(widget.Width, SetReason.Merge);
            }
            			
            if (Match.SkipProperty(MarginLeftPropertyMetadata)) {						
                skippedProperties.Add(MarginLeftPropertyMetadata);
            } else {
                SetMarginLeft(widget.MarginLeft, SetReason.Merge);
            }
            			
            if (Match.SkipProperty(MarginTopPropertyMetadata)) {						
                skippedProperties.Add(MarginTopPropertyMetadata);
            } else {
                SetMarginTop(widget.MarginTop, SetReason.Merge);
            }
            			
            if (Match.SkipProperty(EffectiveWidthPropertyMetadata)) {						
                skippedProperties.Add(EffectiveWidthPropertyMetadata);
            } else {
                SetEffectiveWidth(widget.EffectiveWidth, SetReason.Merge);
            }
            			
            if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata)) {						
                skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
            } else {
                SetEffectiveMarginLeft(widget.EffectiveMarginLeft, SetReason.Merge);
            }
            			
        }

        // This class never excludes itself from scope through this check, whatever the context or
        // the property being edited.
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            return false;
        }

        // Wraps this widget in an InputFilenameScopeEntry beneath the given parent entry and
        // context.
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new InputFilenameScopeEntry(parent, context, this);
        }

        // Supplies the cache type that holds this widget's top-level scope entries.
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new InputFilenameScopeCache(this);
        }

        // Import and merge recompute both cached layout values unconditionally. A user change to
        // Width recomputes both values and then invalidates the siblings' layout. A user change to
        // MarginLeft alone recomputes only EffectiveMarginLeft. MarginTop changes trigger no
        // recomputation here.
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                InvalidateLayoutCacheProperties();
            } else if (reason == RefreshReason.UserChange) {
                
                if (wasSet(WidthPropertyMetadata)) {
                    InvalidateLayoutCacheProperties();
                    GridLayout.InvalidateSiblingsLayout();
                }
                
                if (wasSet(MarginLeftPropertyMetadata)) {
                    EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                }
            }

            // The base refresh runs after the local layout values have been recomputed and before
            // the preview generation is raised.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // This check runs for every refresh reason. If any of the five layout properties was
            // set (Name is not among them), the widget's own preview generation and its referers'
            // generations are increased.
            if (wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata)) {
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
                IncreaseReferersPreviewGeneration();
            }
        }
		// The name is required for this widget and cannot be left empty as optional.
		bool IObjectWithWritableName.NameIsOptional {get {
            return false;
        }}
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {get {
            return NamePropertyDescriptor;
        }}
        // Lazily built, declared order of this class's own descriptors; PropertyCollection appends
        // this list after the inherited entries and then reorders the result.
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {get {
            if (specificProperties == null) {
                specificProperties = new List<IPropertyDescriptor> {
                    NamePropertyDescriptor,
                    ParentEditRecordPropertyDescriptor,
                    WidthPropertyDescriptor,
                    MarginLeftPropertyDescriptor,
                    MarginTopPropertyDescriptor,
                    StylePropertyDescriptor,
                    
                    VisiblePropertyDescriptor,
                    EnabledPropertyDescriptor,
                    
                    EffectiveWidthPropertyDescriptor,
                    EffectiveMarginLeftPropertyDescriptor
                }
                
                
                ;
            }
            return specificProperties;
        }}
        // Builds the combined list once while holding a lock on the InputFilename type object.
        // Inherited entries go first, then the specific ones, and CustomizePropertiesOrder then
        // reorders the list in place.
        protected override List<IPropertyDescriptor> PropertyCollection {get {
            lock (typeof(InputFilename)) {
                if (inheritedProperties == null) {
                    inheritedProperties = new List<IPropertyDescriptor>();
                   
                }
                if (propertyCollection == null) {
                    propertyCollection = new List<IPropertyDescriptor>();
                    propertyCollection.AddRange(inheritedProperties);
                    propertyCollection.AddRange(SpecificPropertyCollection);
                    CustomizePropertiesOrder(propertyCollection);
                }

                return propertyCollection;
            }
        }}
        
        // Returns the style descriptor declared statically on
        // AbstractTopLevelWidgetWithParentEditRecord, the same one listed in
        // SpecificPropertyCollection.
        public override PropertyDescriptor GetStyleProperty() {
            return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
        }
        
        // When the name changes, every AjaxRefresh node that refers to this widget and whose
        // WidgetOrWebBlock is this widget has its self-verify cache invalidated.
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            if (metadata == NamePropertyMetadata) { {
                 this.ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => {o.InvalidateSelfVerifyCache();});
            }}
        }

        // Returns true (exclude) whenever the context is not postback code, so runtime properties
        // appear in scope only inside postback code.
        private bool ExcludeRuntimePropertiesFromScope(AbstractObject context) {
            return !ScopeUtils.IsOnPostbackCode(context);
        }
        
        // Content follows the same postback-only rule as the other runtime properties.
        private bool ExcludeContentFromScope(AbstractObject context) {
            return ExcludeRuntimePropertiesFromScope(context);
        }
        
        // Type follows the same postback-only rule.
        private bool ExcludeTypeFromScope(AbstractObject context) {
            return ExcludeRuntimePropertiesFromScope(context);
        }
        
        // Filename follows the same postback-only rule.
        private bool ExcludeFilenameFromScope(AbstractObject context) {
            return ExcludeRuntimePropertiesFromScope(context);
        }
        
        // When a referer is added or removed, the enclosing AbstractWebInteractiveContentNode is
        // looked up. If there is none, nothing further happens; otherwise every
        // AbstractSubmitWidgetOnClickEvent beneath it has its self-verify cache invalidated.
        protected override void InvalidateDependentsOnRefererAddedOrRemoved() {
            base.InvalidateDependentsOnRefererAddedOrRemoved();
            Nodes.AbstractWebInteractiveContentNode abstractWebInteractiveContentNode = this.FindParent<Nodes.AbstractWebInteractiveContentNode>();
            if (abstractWebInteractiveContentNode != null) {
                abstractWebInteractiveContentNode.GetAllChildrenOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Apply(o => {o.InvalidateSelfVerifyCache();});
            }
        }

        

        // The cast to IInputFilename selects the WidgetExtensions overload for that interface when
        // resolving an HTML attribute value.
        public override string GetHtmlAttributeValue(string attribute) {
            return WidgetExtensions.GetHtmlAttributeValue((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputFilename)this, attribute);
        }
    }
}

public static partial class WebWidgets {
    public sealed partial class InputPassword : WebWidgets.AbstractInput,
        BridaNia.Model.UI.IWidget,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.UI.IWidgetSignature,
        BridaNia.Model.UI.Web.Widgets.IWebWidget,
        BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
        BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget,
        BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractInput,
        ServiceStudio.Model.Interfaces.ISubmittableWidget,
        ServiceStudio.Model.Interfaces.IHtmlElementWidget,
        ServiceStudio.Model.Interfaces.IWidget,
        ServiceStudio.Model.Interfaces.IContentObject,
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
        ServiceStudio.Model.HtmlModel.IHtmlElement,
        ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
        ServiceStudio.Model.Interfaces.IGridChildWidget,
        ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
        ServiceStudio.Model.Interfaces.IWidgetWithMandatory,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation,
        ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation,
        ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord,
        ServiceStudio.Model.Interfaces.IWidgetWithVisibility,
        ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
        ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
        ServiceStudio.Model.Interfaces.IServerWidget,
        ServiceStudio.Model.Interfaces.IAbstractWebWidget,
        ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput,
        ServiceStudio.PluginAPI.Model.IReferenceableObject,
        ServiceStudio.PluginAPI.Model.IModelObjectWithName {
        // Each read returns a new wrapper that fetches this.Metadata through the lambda and
        // exposes every item unchanged through the identity mapping.
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata {
            get {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            }
        }
        // Delegates creation to ModelFactory.Create with this widget, null, the name and
        // managedBy, returning the created object as T.
        T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }
        
        // Never returns null: a null TextResources or a null Resources collection yields an empty
        // sequence instead.
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
            get {
                var innerVar = TextResources?.Resources;											
                return innerVar??Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }
        // Converts the public Culture enum to a CultureInfo before passing it to the widget's own
        // translation method.
        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }
        // Passes the behavior through to CreateOrUpdateTranslationBehavior with no conversion.
        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        
        // Converts between the public and implementation EffectiveMarginLeftType by a plain enum
        // cast, which maps underlying numbers. A number with no matching member passes through
        // unchanged.
        BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.EffectiveMarginLeft {
            get {
                return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft;
            }
            set {
                this.EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value;
            }
        }
        // Same numeric cast approach as EffectiveMarginLeft, applied to EffectiveWidthType in both
        // directions.
        BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.EffectiveWidth {
            get {
                return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth;
            }
            set {
                this.EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value;
            }
        }
        // Enabled is exposed read-only as an expression; callers set it through SetEnabled with
        // the expression text.
        BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.Enabled {
            get {
                return this.Enabled;
            }
        }
        void BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.SetEnabled(string value) {
            this.SetEnabled(value);
        }
        // Mandatory follows the same pattern: a read-only expression here, written through
        // SetMandatory.
        BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.Mandatory {
            get {
                return this.Mandatory;
            }
        }
        void BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.SetMandatory(string value) {
            this.SetMandatory(value);
        }
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.MarginLeft {
            get {
                return this.MarginLeft;
            }
            set {
                this.MarginLeft = value;
            }
        }
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.MarginTop {
            get {
                return this.MarginTop;
            }
            set {
                this.MarginTop = value;
            }
        }
        // Null passes through in both directions; the interface adds no range check of its own.
        int? BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.MaxLength {
            get {
                return this.MaxLength;
            }
            set {
                this.MaxLength = value;
            }
        }
        // The setter calls SetName rather than assigning a Name property.
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.Name {
            get {
                return this.Name;
            }
            set {
                this.SetName(value);
            }
        }
        // Same numeric enum cast between the public and implementation PasswordType in both
        // directions.
        BridaNia.Model.Enumerations.PasswordType BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.PasswordType {
            get {
                return (BridaNia.Model.Enumerations.PasswordType)this.PasswordType;
            }
            set {
                this.PasswordType = (BridaNia.Model.Implementation.Enumerations.PasswordType)value;
            }
        }
        // The interface name StyleClasses maps onto the widget's Style property.
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.StyleClasses {
            get {
                return this.Style;
            }
            set {
                this.Style = value;
            }
        }
        // The getter casts ParentEditRecord to IObject. The setter converts the incoming object
        // with TryCast to IValidationWidget, passing the interface property name
        // "ValidationParent".
        BridaNia.Model.IObject BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.ValidationParent {
            get {
                return (BridaNia.Model.IObject)this.ParentEditRecord;
            }
            set {
                this.ParentEditRecord = this.TryCast<IValidationWidget>(value, "ValidationParent");
            }
        }
        // Variable is read-only here; it is written as expression text through SetVariable below.
        BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.Variable {
            get {
                return this.Variable;
            }
        }
        void BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.SetVariable(string value) {
            this.SetVariable(value);
        }
        // Visible is read-only here; it is written as expression text through SetVisible below.
        BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.Visible {
            get {
                return this.Visible;
            }
        }
        void BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.SetVisible(string value) {
            this.SetVisible(value);
        }
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.Width {
            get {
                return this.Width;
            }
            set {
                this.Width = value;
            }
        }
        // Same wrapper pattern as Metadata: a new sequence over this.ExtendedProperties on each
        // read, with items exposed unchanged.
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.ExtendedProperties {
            get {
                return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c);
            }
        }
        BridaNia.Model.UI.Web.Events.IOnChange BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.OnChange {
            get {
                return this.OnChange;
            }
        }
        // Constructs a new ExtendedProperty with this widget passed to its constructor.
        BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget.CreateExtendedProperty() {
            return new ExtendedProperty(this);
        }
        
        // The signature interface offers read-only views of the same members, using the same
        // numeric enum casts as the widget interface above.
        BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.EffectiveMarginLeft {
            get {
                return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft;
            }
        }
        BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.EffectiveWidth {
            get {
                return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth;
            }
        }
        BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.Mandatory {
            get {
                return this.Mandatory;
            }
        }
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.MarginLeft {
            get {
                return this.MarginLeft;
            }
        }
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.MarginTop {
            get {
                return this.MarginTop;
            }
        }
        // As in the widget interface, StyleClasses reads the widget's Style.
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.StyleClasses {
            get {
                return this.Style;
            }
        }
        BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.Visible {
            get {
                return this.Visible;
            }
        }
        string BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.Width {
            get {
                return this.Width;
            }
        }
    }
}
