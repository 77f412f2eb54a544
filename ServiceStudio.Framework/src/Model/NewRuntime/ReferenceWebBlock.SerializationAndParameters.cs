/*
 * Builds, serializes and persists a reference web block, whose input parameters, widgets, style
 * sheet, scripts and custom events are held as child collections. State moves along three paths.
 * Serialize and the IUndoDeserializer constructor write and read it in binary, and they must agree
 * on field order. The Load/Save pairs handle XML attributes, elements and child collections.
 * CallEventsForMergedProperties raises one property update per merged property. Preview generation
 * counters stamp the current undo command generation per change type, so repeated changes within
 * one command advance, and reach the referring block instance widgets, only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;

using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.NRWebWidgets;


namespace ServiceStudio.Model.NewRuntime
{

    #region Object

    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock,
        IClientWebBlock, ITopLevelReferenceElement, IWebBlock, IMobileBlockSignature,
        IInputParametersProvider, IReferedByName, IPlaceholdersProvider, IWebWidgetOwner,
        ITopLevelWidgetParent, IContentObject, IObjectWithWebStyleSheet,
        ITopLevelWebWidgetParent, IScreenFlowNode, INodeWithFlowInNameUsedInReference, IClientPlaceholdersProvider, ICustomEventsProvider,
        IObjectWithJsController, IObjectWithJsModel, IObjectWithJsModule, IObjectWithJsMvc, IObjectWithCustomizableIcon, IArgumentParametersProvider<ICustomEvent>
    {
        /// <summary>
        /// Each preview generation field holds the UndoManager.CurrentCommandGeneration value from
        /// the last time that kind of change was recorded; InnerIncreasePreviewGeneration compares
        /// against it to skip repeats within one command.
        /// </summary>
        private long selfPreviewGeneration;
        private long childCollectionsPreviewGeneration;
        private long childrenPreviewGeneration;
        private Icon icon; // cached effective icon (see GetEffectiveIcon)
        /// <summary>
        /// Casts the flow to IParent&lt;ReferenceWebBlock&gt; so construction goes through the
        /// constructor that takes the write lock and runs OnAfterInit.
        /// </summary>
        public ReferenceWebBlock(ReferenceWebFlow parent, String name, ObjectKey originalKey) : this((IParent<ReferenceWebBlock>)parent, name, originalKey) { }

        /// <summary>
        /// Creates the script children after base initialization; the constructor calls this while
        /// holding the write lock.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();
 
            // The JavaScript child is created only when the owner's RuntimeKind shares at least
            // one bit with the mask 123; RichJavaScript below is created in every case.
            if ((123L & (Int64)OwnerESpace.RuntimeKind) != 0L) {
                new JavaScript(this);
            }
            new RichJavaScript(this);
        }

        #region Fully Custom Serialization

        /// <summary>
        /// Collections are set to empty before the lock is taken so that no code run during SetName
        /// or OnAfterInit sees a null collection.
        /// </summary>
        public ReferenceWebBlock(ServiceStudio.Model.Interfaces.IParent<ReferenceWebBlock> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            this._inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceSerializableInputParameter>();
            this._referenceWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            this._customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            // Name, original key and the init hook are applied under the write lock; the finally
            // block releases the lock even if any of them throws.
            EnterWriteLock();
            try
            {
                SetName(name);
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor: it leaves collections and both icons empty and takes no lock and
        /// runs no OnAfterInit, so the caller must fill the object in afterwards.
        /// </summary>
        private ReferenceWebBlock(ObjectKey key) : base(key)
        {
            this._inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceSerializableInputParameter>();
            this._referenceWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            this._customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            this.icon = ServiceStudio.Model.Icon.Empty;
            this.iconForTree = ServiceStudio.Model.Icon.Empty;
        }

        /// <summary>
        /// Rebuilds the block from an undo stream. Fields are read in exactly the order Serialize
        /// writes them; adding, removing or reordering a field here without the same change there
        /// shifts every later read.
        /// </summary>
        public ReferenceWebBlock(IUndoDeserializer reader) : base(reader) {
            this._inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceSerializableInputParameter>();
            this._referenceWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            this._customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            this.icon = ServiceStudio.Model.Icon.Empty;
            this.iconForTree = ServiceStudio.Model.Icon.Empty;
            // Icons start as Icon.Empty here too, since they are not part of the stream and must
            // be derived again.
            reader.Read(out this._name);
            reader.Read(out this._description);
            reader.Read(out this._image);
            reader.Read(out this._hidden);
            reader.Read(out this._hasScreenDestination);
            reader.Read(out this._createdBy);
            reader.Read(out this._lastModifiedBy);
            reader.Read(out this._lastModifiedDate);
            reader.Read(out this._lastMergedBy);
            reader.Read(out this._lastMergedDate);
            reader.Read(out this._originalKey);
            reader.Read(out this._originalName);
            reader.Read(out this._fullSignatureHash);
            reader.Read(out this._compatibilitySignatureHash);
            reader.Read(out this._inputParameters);
            // A stored null collection is replaced by an empty one, so later code can enumerate
            // InputParameters, ReferenceWidgets and CustomEvents without null checks.
            if ( this._inputParameters == null ) {
                this._inputParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.ReferenceSerializableInputParameter>();
            }
            reader.Read(out this._styleSheet);
            reader.Read(out this._referenceWidgets);
            if ( this._referenceWidgets == null ) {
                this._referenceWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            }
            reader.Read(out this._javaScript);
            reader.Read(out this._onRenderJavascript);
            reader.Read(out this._customEvents);
            if ( this._customEvents == null ) {
                this._customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
            }
        }

        /// <summary>
        /// Adds the parent's name and the grandparent's name only when writing for the compilation
        /// interface hash. Renaming the containing flow or its parent then changes that hash. These
        /// values come after all fields and are not read back by the deserializing constructor.
        /// </summary>
        private void ExtraSerialize(IBinarySerializer writer) {
            if (writer.ForCompilationInterfaceHash)
            {
                writer.Write(this.Parent.Name);
                writer.Write(this.Parent.Parent.Name);
            }
        }

        /// <summary>
        /// Writes each field only if the writer asks for its metadata, in the same order the
        /// IUndoDeserializer constructor reads them. Collections are written through their public
        /// properties rather than the backing fields.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if((writer.ShouldSerialize(NamePropertyMetadata))) {
                writer.Write(this._name);
            }
            if((writer.ShouldSerialize(DescriptionPropertyMetadata))) {
                writer.Write(this._description);
            }
            if((writer.ShouldSerialize(ImagePropertyMetadata))) {
                writer.Write(this._image);
            }
            if((writer.ShouldSerialize(HiddenPropertyMetadata))) {
                writer.Write(this._hidden);
            }
            if((writer.ShouldSerialize(HasScreenDestinationPropertyMetadata))) {
                writer.Write(this._hasScreenDestination);
            }
            if((writer.ShouldSerialize(CreatedByPropertyMetadata))) {
                writer.Write(this._createdBy);
            }
            if((writer.ShouldSerialize(LastModifiedByPropertyMetadata))) {
                writer.Write(this._lastModifiedBy);
            }
            if((writer.ShouldSerialize(LastModifiedDatePropertyMetadata))) {
                writer.Write(this._lastModifiedDate);
            }
            if((writer.ShouldSerialize(LastMergedByPropertyMetadata))) {
                writer.Write(this._lastMergedBy);
            }
            if((writer.ShouldSerialize(LastMergedDatePropertyMetadata))) {
                writer.Write(this._lastMergedDate);
            }
            if((writer.ShouldSerialize(OriginalKeyPropertyMetadata))) {
                writer.Write(this._originalKey);
            }
            if((writer.ShouldSerialize(OriginalNamePropertyMetadata))) {
                writer.Write(this._originalName);
            }
            if((writer.ShouldSerialize(FullSignatureHashPropertyMetadata))) {
                writer.Write(this._fullSignatureHash);
            }
            if((writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))) {
                writer.Write(this._compatibilitySignatureHash);
            }
            if((writer.ShouldSerialize(InputParametersCollectionMetadata))) {
                writer.Write(this.InputParameters);
            }
            if((writer.ShouldSerialize(StyleSheetCollectionMetadata))) {
                writer.Write(this.StyleSheet);
            }
            if((writer.ShouldSerialize(ReferenceWidgetsCollectionMetadata))) {
                writer.Write(this.ReferenceWidgets);
            }
            if((writer.ShouldSerialize(JavaScriptCollectionMetadata))) {
                writer.Write(this.JavaScript);
            }
            if((writer.ShouldSerialize(OnRenderJavascriptCollectionMetadata))) {
                writer.Write(this.OnRenderJavascript);
            }
            if((writer.ShouldSerialize(CustomEventsCollectionMetadata))) {
                writer.Write(this.CustomEvents);
            }
            // Runs last, so the extra hash data never shifts the position of any regular field.
            this.ExtraSerialize(writer);
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Reads the ordinary attributes from XML; _image is loaded by LoadPropertyElements and
        /// _originalKey by LoadCriticalPropertyAttributes, so neither appears here.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            this._name = loader.GetString(NamePropertyMetadata);
            this._description = loader.GetString(DescriptionPropertyMetadata);
            this._hidden = loader.GetBoolean(HiddenPropertyMetadata);
            this._hasScreenDestination = loader.GetBoolean(HasScreenDestinationPropertyMetadata);
            this._createdBy = loader.GetString(CreatedByPropertyMetadata);
            this._lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            this._lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            this._lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            this._lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            this._originalName = loader.GetString(OriginalNamePropertyMetadata);
            this._fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            this._compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <summary>
        /// Only the original key is loaded in the critical pass, which keeps it apart from the
        /// ordinary attribute load.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            this._originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Saves the placeholder names sorted and joined with "|". For example, placeholders named
        /// Title and Content give "Content|Title", so the attribute does not depend on placeholder
        /// order.
        /// </summary>
        private void ExtraSavePropertyAttributes(IXmlSerializer saver) {
            saver.AddAttribute(FrameworkConstants.Properties.Placeholders, this.Placeholders.Select(p => p.AsAbstractObject.Name).OrderBy(n => n).StrCat("|"));
        }

        /// <summary>
        /// Each attribute is written only when the saver's ShouldSave check passes for this object
        /// and property; the placeholder attribute is added after them in every case.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if((saver.ShouldSave(this, NamePropertyMetadata))) {
                saver.AddAttribute(NamePropertyMetadata, this._name);
            }
            if((saver.ShouldSave(this, DescriptionPropertyMetadata))) {
                saver.AddAttribute(DescriptionPropertyMetadata, this._description);
            }
            if((saver.ShouldSave(this, HiddenPropertyMetadata))) {
                saver.AddAttribute(HiddenPropertyMetadata, this._hidden);
            }
            if((saver.ShouldSave(this, HasScreenDestinationPropertyMetadata))) {
                saver.AddAttribute(HasScreenDestinationPropertyMetadata, this._hasScreenDestination);
            }
            if((saver.ShouldSave(this, CreatedByPropertyMetadata))) {
                saver.AddAttribute(CreatedByPropertyMetadata, this._createdBy);
            }
            if((saver.ShouldSave(this, LastModifiedByPropertyMetadata))) {
                saver.AddAttribute(LastModifiedByPropertyMetadata, this._lastModifiedBy);
            }
            if((saver.ShouldSave(this, LastModifiedDatePropertyMetadata))) {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, this._lastModifiedDate);
            }
            if((saver.ShouldSave(this, LastMergedByPropertyMetadata))) {
                saver.AddAttribute(LastMergedByPropertyMetadata, this._lastMergedBy);
            }
            if((saver.ShouldSave(this, LastMergedDatePropertyMetadata))) {
                saver.AddAttribute(LastMergedDatePropertyMetadata, this._lastMergedDate);
            }
            if((saver.ShouldSave(this, OriginalKeyPropertyMetadata))) {
                // The original key is the only attribute saved with the extra true argument.
                saver.AddAttribute(OriginalKeyPropertyMetadata, this._originalKey, true);
            }
            if((saver.ShouldSave(this, OriginalNamePropertyMetadata))) {
                saver.AddAttribute(OriginalNamePropertyMetadata, this._originalName);
            }
            if((saver.ShouldSave(this, FullSignatureHashPropertyMetadata))) {
                saver.AddAttribute(FullSignatureHashPropertyMetadata, this._fullSignatureHash);
            }
            if((saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))) {
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, this._compatibilitySignatureHash);
            }
            this.ExtraSavePropertyAttributes(saver);
        }

        /// <summary>
        /// The image is binary data, so it is stored as an XML element rather than an attribute.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader) {
            base.LoadPropertyElements(loader);
            this._image = loader.GetElementBinary(ImagePropertyMetadata);
        }

        public override void SavePropertyElements(IXmlSerializer saver) {
            base.SavePropertyElements(saver);
            if((saver.ShouldSave(this, ImagePropertyMetadata))) {
                saver.AddElement(ImagePropertyMetadata, this._image);
            }
        }

        #endregion

        #region Child Classes

        /// <summary>
        /// Loads each child collection only if the loader accepts its metadata, mirroring the
        /// checks in SaveChildren.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if(loader.ShouldLoad(InputParametersCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }

            if(loader.ShouldLoad(StyleSheetCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.StyleSheet);
            }

            if(loader.ShouldLoad(ReferenceWidgetsCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.ReferenceWidgets);
            }

            if(loader.ShouldLoad(JavaScriptCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.JavaScript);
            }

            if(loader.ShouldLoad(OnRenderJavascriptCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.OnRenderJavascript);
            }

            if(loader.ShouldLoad(CustomEventsCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.CustomEvents);
            }

        }

        /// <summary>
        /// Input parameters and widgets are saved as lists with their counts. Style sheet and both
        /// script properties are saved as single children.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if(saver.ShouldSave(this, InputParametersCollectionMetadata)) {
                saver.SaveChildren(this, InputParametersCollectionMetadata, this.InputParameters, this.InputParameters.Count);
            }
            if(saver.ShouldSave(this, StyleSheetCollectionMetadata)) {
                saver.SaveChild(this, StyleSheetCollectionMetadata, this.StyleSheet);
            }
            if(saver.ShouldSave(this, ReferenceWidgetsCollectionMetadata)) {
                saver.SaveChildren(this, ReferenceWidgetsCollectionMetadata, this.ReferenceWidgets, this.ReferenceWidgets.Count);
            }
            if(saver.ShouldSave(this, JavaScriptCollectionMetadata)) {
                saver.SaveChild(this, JavaScriptCollectionMetadata, this.JavaScript);
            }
            if(saver.ShouldSave(this, OnRenderJavascriptCollectionMetadata)) {
                saver.SaveChild(this, OnRenderJavascriptCollectionMetadata, this.OnRenderJavascript);
            }
            if(saver.ShouldSave(this, CustomEventsCollectionMetadata)) {
                // Custom events are sorted by OriginalKey before saving, so the output order is
                // the same regardless of their in-memory order.
                saver.SaveChildren(this, CustomEventsCollectionMetadata, this.CustomEvents.OrderBy(o => o.OriginalKey), this.CustomEvents.Count);
            }
        }

        #endregion

        #region Custom code

        /// <summary>
        /// Exposes the input parameters through the generic provider interface by casting each one
        /// to IInputParameter.
        /// </summary>
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters { get { return InputParameters.Cast<IInputParameter>(); } }
        /// <summary>
        /// A new parameter may be added only when the block is not read-only and its kind allows
        /// importing the reference input parameter kind. The tag resolver passed in returns null
        /// for every tag.
        /// </summary>
        Boolean IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter { get { return !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractSerializableInputParameterKind<global::ServiceStudio.Model.Variables.ReferenceSerializableInputParameter.Kind>.Instance, tagName => null); } }
        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind { get { return Variables.AbstractSerializableInputParameterKind<global::ServiceStudio.Model.Variables.ReferenceSerializableInputParameter.Kind>.Instance; } }
        /// <summary>
        /// Calling AddNewParameter through this interface throws InvalidOperationException on every
        /// call, and no parameter is created.
        /// </summary>
        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) { throw new InvalidOperationException("Cannot add parameters because the object is readonly"); }
        IEnumerable<ICustomEvent> IArgumentParametersProvider<ICustomEvent>.Parameters { get { return CustomEvents.Cast<ICustomEvent>(); } }
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        /// <summary>
        /// The block counts as unavailable only when UnavailableReferences is set and holds at
        /// least one key; both null and an empty list mean available.
        /// </summary>
        public Boolean Unavailable { get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); } }
        /// <summary>
        /// Always reports true for this block type.
        /// </summary>
        Boolean ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced { get { return true; } }

        #region Preview Generation

        public Int64 SelfPreviewGeneration { get { return this.selfPreviewGeneration; } }

        public Int64 ChildrenPreviewGeneration { get { return this.childrenPreviewGeneration; } }

        public Int64 ChildCollectionsPreviewGeneration { get { return this.childCollectionsPreviewGeneration; } }

        /// <summary>
        /// Advances the generation for the given change type. Only when it actually advanced does
        /// it map the change to a cache type, with Self to WebBlockPreview, Children to
        /// WebBlockPreviewChildren and anything else to WebBlockPreviewChildCollections, and pass
        /// CreateInvalidateCache a callback that repeats this call with the same change type.
        /// </summary>
        public void IncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            if (InnerIncreasePreviewGeneration(changeType)) 
            {
                CacheType cacheType = changeType == ContentObjectChangeType.Self ? CacheType.WebBlockPreview :
                                      changeType == ContentObjectChangeType.Children ? CacheType.WebBlockPreviewChildren : 
                                      CacheType.WebBlockPreviewChildCollections;
                
                CreateInvalidateCache(this, cacheType, obj => obj.IncreasePreviewGeneration(changeType));
            }
        }

        /// <summary>
        /// Pushes the change to every block instance widget that refers to this block, calling
        /// their inner variant with the same change type.
        /// </summary>
        private void ExtraInnerIncreasePreviewGeneration(ContentObjectChangeType changeType) {
            this.ReferersOfType<IWebBlockInstanceWidget>().Apply(webBlockInstance => webBlockInstance.InnerIncreasePreviewGeneration(changeType));
        }

        /// <summary>
        /// Returns true and stamps the current command generation only when the counter for this
        /// change type differs from it. For example, with CurrentCommandGeneration 7 and
        /// childrenPreviewGeneration 5, a Children change sets it to 7 and returns true. A second
        /// Children change in the same command finds 7 and returns false without notifying
        /// referers.
        /// </summary>
        public Boolean InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            // ChildCollections reads its own counter, while any type other than Children and Self
            // falls through to that same counter.
            Int64 cacheGeneration = changeType == ContentObjectChangeType.Children ? this.childrenPreviewGeneration :
                                    changeType == ContentObjectChangeType.Self ? this.selfPreviewGeneration : this.childCollectionsPreviewGeneration;

            if (cacheGeneration != UndoManager.CurrentCommandGeneration)
            {
                if (changeType == ContentObjectChangeType.Self)
                    selfPreviewGeneration = UndoManager.CurrentCommandGeneration;
                else
                {
                    // Any non-Self change also stamps the children counter, so a ChildCollections
                    // change advances both childrenPreviewGeneration and
                    // childCollectionsPreviewGeneration.
                    childrenPreviewGeneration = UndoManager.CurrentCommandGeneration;
                    if (changeType == ContentObjectChangeType.ChildCollections)
                        childCollectionsPreviewGeneration = UndoManager.CurrentCommandGeneration;
                }

                ExtraInnerIncreasePreviewGeneration(changeType);
                return true;
            }
            return false;
        }

        #endregion

        #region Widget Restrictions

        /// <summary>
        /// Only widgets that are not grid child widgets occupy slots in GridLayout, so only their
        /// index changes are forwarded to it.
        /// </summary>
        internal override void OnAfterChildMoved(AbstractObject child, Int32 oldIndexInParent, Int32 newIndexInParent) {
            base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
            if (child is IWidget && !(child is IGridChildWidget))
                GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
        }

        /// <summary>
        /// Same filter as for moves: GridLayout is told the removed index only for widgets that are
        /// not grid child widgets.
        /// </summary>
        protected override void OnAfterChildRemoved(AbstractObject child, Int32 oldIndexInParent) {
            base.OnAfterChildRemoved(child, oldIndexInParent);
            if (child is IWidget && !(child is IGridChildWidget))
                GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
        }

        #endregion

        /// <summary>
        /// Changes to the widget collection trigger OnWidgetCollectionUpdated. Reordering input
        /// parameters makes every referring ParsedExpression call Rebind(null), because their
        /// bindings may depend on parameter positions.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            if (collection == ReferenceWidgetsCollectionMetadata)
                this.OnWidgetCollectionUpdated(reason);
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
        }

        /// <summary>
        /// After a merge, raises OnPropertyUpdate once for each property the merge set, in
        /// declaration order; properties the merge left untouched raise nothing.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if(wasSet(NamePropertyMetadata)) {
                this.OnPropertyUpdate(NamePropertyMetadata);
            }
            if(wasSet(DescriptionPropertyMetadata)) {
                this.OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if(wasSet(ImagePropertyMetadata)) {
                this.OnPropertyUpdate(ImagePropertyMetadata);
            }
            if(wasSet(HiddenPropertyMetadata)) {
                this.OnPropertyUpdate(HiddenPropertyMetadata);
            }
            if(wasSet(HasScreenDestinationPropertyMetadata)) {
                this.OnPropertyUpdate(HasScreenDestinationPropertyMetadata);
            }
            if(wasSet(CreatedByPropertyMetadata)) {
                this.OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if(wasSet(LastModifiedByPropertyMetadata)) {
                this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if(wasSet(LastModifiedDatePropertyMetadata)) {
                this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if(wasSet(LastMergedByPropertyMetadata)) {
                this.OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if(wasSet(LastMergedDatePropertyMetadata)) {
                this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if(wasSet(OriginalKeyPropertyMetadata)) {
                this.OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            if(wasSet(OriginalNamePropertyMetadata)) {
                this.OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if(wasSet(FullSignatureHashPropertyMetadata)) {
                this.OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }
            if(wasSet(CompatibilitySignatureHashPropertyMetadata)) {
                this.OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
        }
        #endregion
    }

    #endregion

}
