/*
 * Two abstract web widget base classes in the model. The first keeps a reference to a parent edit
 * record (an IValidationWidget). When that reference cannot be resolved, it keeps a PreviousValue
 * that records the name instead. Rebind, InnerRefreshState and MergeRegularProperties each try to
 * turn that name back into a live reference, from a rename, an import or merge refresh, or a
 * foreign match. The first class also merges Style, Visible and Enabled and builds a cached list
 * of property descriptors. The second class adds a single OnChange event child slot, with
 * undo-tracked assignment, binary and XML persistence, and creation of the child after init and
 * after import or merge refresh.
 */
namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecord : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName {
            // Per-instance cache of the descriptors this class adds. It is built lazily by
            // SpecificPropertyCollection and then reused.
            private System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            // Shared by all instances and created under the type lock in PropertyCollection. The
            // code shown only ever assigns it an empty list, which is copied to the front of each
            // instance's propertyCollection.
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            // Per-instance combined list of inherited and specific descriptors. It is built once,
            // in PropertyCollection, then returned as is.
            private System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            // Called with an object that was renamed. It returns false only when the new name
            // equals the pending PreviousName (ignoring case) and the object cannot be accepted.
            // In every other case it returns true. Example: PreviousName "Form1", and a validation
            // widget is renamed to "form1". If its name used in the reference matches and both
            // validity checks pass, ParentEditRecord becomes that widget and the pending value is
            // cleared.
            protected virtual bool Rebind(
                ServiceStudio.Model.Interfaces.IReferedByName renamedObj) {
                    // Starts as true, so a rename that does not concern this widget's pending
                    // reference counts as success and changes nothing.
                    bool set = true;
                    // The name by which this widget refers to the renamed object. It is compared
                    // below with the name recorded when the reference was lost.
                    string nameUsedInChallenged = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject
                        .GetNameUsedInReference(this);
                    string changed = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject.Name;
                    // With no pending previous value there is nothing to rebind, and the method
                    // returns true.
                    if (this.PreviousParentEditRecordValue != null &&
                        BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(
                            changed, this.PreviousParentEditRecordValue.PreviousName)) {
                        // A renamed object that matches by name but is not an IValidationWidget
                        // cannot serve as a parent edit record, so the result is false.
                        ServiceStudio.Model.Interfaces.IValidationWidget obj = renamedObj as ServiceStudio.Model.Interfaces.IValidationWidget;
                        if (obj != null) {
                            // All three checks must hold: the reference name matches the recorded
                            // one, the descriptor accepts the object for this widget, and the
                            // rebind-specific validity check passes. They are evaluated left to
                            // right and stop at the first failure.
                            if ((BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(
                                      nameUsedInChallenged,
                                      this.PreviousParentEditRecordValue.PreviousNameUsedInReference)) && (ParentEditRecordPropertyDescriptor
                                      .IsValid(this, renamedObj)) && (this
                                      .IsValidValueForPropertyRebind(
                                          ParentEditRecordPropertyDescriptor, renamedObj))) {
                                // Bind first, then clear the pending value. Once cleared,
                                // UnboundReferencesNames stops yielding the old name.
                                this.ParentEditRecord = obj;
                                this.PreviousParentEditRecordValue = null;
                            } else
                                set = false;
                        } else
                            set = false;
                    }

                    return set; }
            // The explicit interface member forwards to the protected virtual property, so
            // subclasses that override it change what the interface reports.
            System.Collections.Generic.IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    return this.UnboundReferencesNames; }}
            // Yields at most one name: the pending PreviousName while the parent edit record is
            // unresolved. The sequence is empty otherwise.
            protected virtual System.Collections.Generic.IEnumerable<string>
                UnboundReferencesNames {
                get {
                    if (this.PreviousParentEditRecordValue != null)
                        yield return this.PreviousParentEditRecordValue.PreviousName; }}

            [System.Diagnostics.DebuggerNonUserCode]
            public virtual string[] CssClasses {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return BridaNia.RuntimeCommon.StringUtils.SafeSplit(this.Style, ' '); }}

            // Adds the CSS properties that follow from this widget's visibility settings to the
            // dictionary it is given.
            private void ExtraGetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary
                    dictionary) {
                ServiceStudio.Model.WidgetExtensions.FillCssPropertiesFromWidgetVisibility(this, dictionary); }
            // The public entry point for CSS derived from widget properties. Overrides can call
            // base to keep the visibility-derived entries.
            public virtual void GetCssPropertiesFromWidgetProperties(
                ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) {
                this.ExtraGetCssPropertiesFromWidgetProperties(
                    dictionary); }
            // Empty here, so this level contributes no inherited CSS properties.
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(
                ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) { }
            // Base handling runs first. After that, every direct ExtendedProperty child drops its
            // cached self-verification result, because a change to a collection may change what
            // that check finds.
            protected override void
                InnerOnAfterCollectionUpdate(
                        CollectionMetadata collection,
                        UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                BridaNia.RuntimeCommon.CollectionsExtensions.Apply<ServiceStudio.Model.ExtendedProperty>(
                    ServiceStudio.Model.ModelExtensions.GetDirectChildrenOfType<ServiceStudio.Model.ExtendedProperty>(
                        this),
                    extProp => extProp.InvalidateSelfVerifyCache()); }
            // After base handling, raises a property update for each of the five properties this
            // class owns that the merge reports as set. The order is parent edit record, previous
            // value, Style, Visible, Enabled.
            protected override void
                CallEventsForMergedProperties(
                        System.Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(
                    wasSet);
                if (wasSet(ParentEditRecordPropertyMetadata))
                    this.OnPropertyUpdate(ParentEditRecordPropertyMetadata);
                if (wasSet(PreviousParentEditRecordValuePropertyMetadata))
                    this.OnPropertyUpdate(PreviousParentEditRecordValuePropertyMetadata);
                if (wasSet(StylePropertyMetadata))
                    this.OnPropertyUpdate(StylePropertyMetadata);
                if (wasSet(VisiblePropertyMetadata))
                    this.OnPropertyUpdate(VisiblePropertyMetadata);
                if (wasSet(EnabledPropertyMetadata))
                    this.OnPropertyUpdate(EnabledPropertyMetadata); }
            // Copies PreviousParentEditRecordValue, ParentEditRecord and Style from the matched
            // foreign object, in that order. When the match says a property is skipped, its
            // metadata is added to skippedProperties and the local value is left as it is.
            internal override void
                MergeRegularProperties(
                        System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(
                    skippedProperties);
                // The foreign object of the match is cast to this class and is read for each
                // property below.
                ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord b = (AbstractTopLevelWidgetWithParentEditRecord)this.Match.ForeignObject;
                // The previous value is copied before the reference on purpose. The
                // ParentEditRecord step below may replace it with a new PreviousValue.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match,
                        PreviousParentEditRecordValuePropertyMetadata))
                    skippedProperties.Add(
                        PreviousParentEditRecordValuePropertyMetadata);
                else
                    this.SetPreviousParentEditRecordValue(
                        b.PreviousParentEditRecordValue,
                        SetReason.Merge);
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match,
                        ParentEditRecordPropertyMetadata))
                    skippedProperties.Add(
                        ParentEditRecordPropertyMetadata);
                else {
                    ServiceStudio.Model.Interfaces.IValidationWidget obj;

                    // A null foreign reference merges as null. Otherwise the foreign parent edit
                    // record is mapped to its local counterpart through MatchTree.
                    if (b.ParentEditRecord == null)
                        obj = null;
                    else {
                        obj = (ServiceStudio.Model.Interfaces.IValidationWidget)this.MatchTree
                            .ForeignToLocal(((ServiceStudio.Model.Interfaces.IObject)b.ParentEditRecord).AsAbstractObject);
                        // A local counterpart that is a zombie is treated as having no
                        // counterpart.
                        if (obj != null && ((ServiceStudio.Model.Interfaces.IObject)obj).AsAbstractObject
                                .IsZombie)
                            obj = null;
                    }

                    // The foreign side had a parent edit record but there is no live local one. A
                    // PreviousValue built from that reference is stored so the link can be
                    // resolved later by name, for example through Rebind or InnerRefreshState.
                    // This replaces the value copied above.
                    if (obj == null && b.ParentEditRecord != null) {
                        ServiceStudio.Model.Interfaces.IReferedByName prevRef =
                            b.ParentEditRecord;
                        this.PreviousParentEditRecordValue = new
                            ServiceStudio.Model.PreviousValue(
                                this,
                                prevRef); }
                    // Assigns the mapped reference, which may be null, with the merge reason.
                    this.SetParentEditRecord(
                        obj,
                        SetReason.Merge); }
                // Style is merged last. The return only skips the Style assignment.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match,
                        StylePropertyMetadata)) {
                    skippedProperties.Add(
                        StylePropertyMetadata);
                    return; }
                this.SetStyle(b.Style,
                    SetReason.Merge); }
            // Merges the Visible and Enabled expressions from the foreign object. Each is either
            // skipped (its metadata goes into skippedProperties) or set from the foreign
            // expression.
            internal override void
                MergeExpressionsAndSQLExpressions(
                        System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
                base.MergeExpressionsAndSQLExpressions(
                    skippedProperties);
                ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord abstractTopLevelWidgetWithParentEditRecord = (ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)this.Match.ForeignObject;
                // SkipProperty also receives the foreign expression itself, so the decision can
                // depend on that expression as well as on the match.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match,
                        VisiblePropertyMetadata, abstractTopLevelWidgetWithParentEditRecord
                            ?.Visible))
                    skippedProperties.Add(VisiblePropertyMetadata);
                else {
                    // Sets the local Visible expression from the foreign one. The callback
                    // translates each foreign object the expression refers to into its local
                    // counterpart through MatchTree.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(
                        this,
                        VisiblePropertyDescriptor,
                        abstractTopLevelWidgetWithParentEditRecord.Visible,
                        (AbstractObject obj) => {
                            return this.MatchTree.ForeignToLocal(
                                obj); });
                    // When the foreign expression exists, the new local expression takes over its
                    // match. The match's LocalObject is then pointed at the local expression, so
                    // the match and the local expression refer to each other.
                    if (abstractTopLevelWidgetWithParentEditRecord.Visible != null) {
                        this.Visible.Match = abstractTopLevelWidgetWithParentEditRecord.Visible
                            .Match;
                        this.Visible.Match.LocalObject =
                            this.Visible; }}
                // The same steps for Enabled. The early return on skip only avoids the Enabled
                // steps, since nothing follows them.
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match,
                        EnabledPropertyMetadata, abstractTopLevelWidgetWithParentEditRecord
                            ?.Enabled)) {
                    skippedProperties.Add(
                        EnabledPropertyMetadata);
                    return; }
                ServiceStudio.Expressions.AbstractExpression.SetExpression(
                    this,
                    EnabledPropertyDescriptor,
                    abstractTopLevelWidgetWithParentEditRecord.Enabled,
                    (AbstractObject obj) => {
                        return this.MatchTree
                            .ForeignToLocal(obj); });
                if (abstractTopLevelWidgetWithParentEditRecord.Enabled != null) {
                    this.Enabled.Match = abstractTopLevelWidgetWithParentEditRecord.Enabled
                        .Match;
                    this.Enabled.Match.LocalObject = this
                        .Enabled; }}
            // After base handling, visits the text resources of Visible and Enabled. Each is
            // visited only if it is non-null and the object kind reports translation resources for
            // that property name.
            internal override void
                ApplyToTextResources(
                        BridaNia.Model.Implementation.VisitTextResource action) {
                base.ApplyToTextResources(
                    action);
                if (this.Visible != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Visible", this.Visible))
                    this.Visible.ApplyToTextResources(
                        action);
                if (this.Enabled != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Enabled", this.Enabled))
                    this.Enabled.ApplyToTextResources(
                        action); }
            // After base refresh, a change to Style or Visible bumps the preview generation of
            // this widget and of its referers. On import or merge it then tries to resolve a
            // pending parent edit record before coercing the descriptor value.
            protected override void
                InnerRefreshState(
                        RefreshReason reason,
                        System.Func<PropertyMetadata, bool> wasSet,
                        System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason,
                    wasSet, additionalDataGetter);
                if (wasSet(StylePropertyMetadata) || wasSet(VisiblePropertyMetadata)) {
                    this.IncreasePreviewGeneration(ServiceStudio.Model.ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration(); }
                // Resolution runs only for ImportedObject or MergedObject, only while a previous
                // value is pending, and only if this widget is not a zombie.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    if (this.PreviousParentEditRecordValue != null &&
                        !this.IsZombie) {
                        // Case one: a reference is set and the descriptor accepts it, so the
                        // pending name is simply discarded. Case two: a reference is set but
                        // invalid, so it is replaced by a lookup from the previous value.
                        if (this.ParentEditRecord != null) {
                            if (ParentEditRecordPropertyDescriptor.IsValid(this,
                                    this.ParentEditRecord))
                                this.PreviousParentEditRecordValue = null;
                            else {
                                // The lookup may return null, which leaves the widget with no
                                // parent edit record.
                                this.ParentEditRecord = 
                                    ParentEditRecordPropertyDescriptor.GetValueByPreviousValue(this,
                                        this.PreviousParentEditRecordValue);
                                // If the lookup found nothing, the widget and its previous value
                                // are registered as a named reference with the owner eSpace and
                                // the value stays pending. If it found something, the pending
                                // value is cleared.
                                if (this.ParentEditRecord == null)
                                    this.OwnerESpace.RegisterNamedReference(this,
                                        this.PreviousParentEditRecordValue);
                                else
                                    this.PreviousParentEditRecordValue = null; }} else {
                            // Case three: no reference is set. The same lookup runs, and on
                            // failure the same registration follows.
                            this.ParentEditRecord = ParentEditRecordPropertyDescriptor
                                .GetValueByPreviousValue(this,
                                    this.PreviousParentEditRecordValue);
                            if (this.ParentEditRecord == null)
                                this.OwnerESpace.RegisterNamedReference(this,
                                    this.PreviousParentEditRecordValue);
                            else
                                this.PreviousParentEditRecordValue = null; }}
                // This also runs for every import or merge refresh, including zombies and widgets
                // with nothing pending. It coerces the parent edit record value through the
                // descriptor, keeping the previous value.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    ParentEditRecordPropertyDescriptor.CoerceValueAndKeepPrevious(
                        this); }
            // Built on first access and cached. The order of the list sets the order of the
            // specific descriptors: parent edit record, Style, Visible, Enabled, then a wrapper
            // that exposes the ExtendedProperties child collection.
            protected override
                System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (this.specificProperties == null) {
                        this.specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)
                                ParentEditRecordPropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)
                                StylePropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)
                                VisiblePropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)
                                EnabledPropertyDescriptor,
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)new
                                ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                                    BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties,
                                    "ExtendedProperties")}; }
                    return this.specificProperties; }}

            // Locks on the type object, so the shared list and each instance's list are created
            // under one lock. Inherited descriptors come first, then specific ones.
            // CustomizePropertiesOrder then reorders the list once, and the cached result is
            // returned on every later call.
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(AbstractTopLevelWidgetWithParentEditRecord)) {
                        if (ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.inheritedProperties == null)
                            ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        if (this.propertyCollection != null) return this.propertyCollection;
                        this.propertyCollection = new
                            System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        this.propertyCollection.AddRange((System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>)ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.inheritedProperties);
                        this.propertyCollection.AddRange((System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>)this.SpecificPropertyCollection);
                        this.CustomizePropertiesOrder(this.propertyCollection);
                        return this.propertyCollection; }}}
            // A submittable widget or a Button changes which invalid email widgets its enclosing
            // web block contains. So after init, that block's cached answer is invalidated.
            public override void OnAfterInit() {
                base.OnAfterInit();
                if (this is
                    ServiceStudio.Model.Interfaces.ISubmittableWidget || this is
                    Button)
                    this.InvalidateContainsInvalidEmailWidgets(); }

            // The same invalidation as OnAfterInit, done at the start of deletion while the widget
            // can still find its parent block.
            protected override void OnStartingToDelete() {
                base.OnStartingToDelete();
                if (this is
                    ServiceStudio.Model.Interfaces.ISubmittableWidget || this is
                    Button)
                    this.InvalidateContainsInvalidEmailWidgets(); }
            // Does nothing when the widget is not inside a WebBlock.
            private void InvalidateContainsInvalidEmailWidgets() { Nodes.WebBlock webBlock = ServiceStudio.Model.ModelExtensions.FindParent<Nodes.WebBlock>(this);
                if (webBlock == null)
                    return; webBlock.InvalidateContainsInvalidEmailWidgets(); }
            // This class always reports the parent edit record property as user visible.
            public bool ParentEditRecordPropertyIsUserVisible {
                get {
                    return true; }}
            // Delegates to the shared model helper, passing this widget.
            public System.Collections.Generic.IEnumerable<string>
                GetBasicExtendedPropertiesPredefinedValues() {
                return ServiceStudio.Model.ModelExtensions.InnerGetBasicExtendedPropertiesPredefinedValues(
                    this); }
            // The builtin widget kind exposed to the plugin API is the kind object of this class.
            ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget.
                Kind {
                get {
                    return this
                        .AbstractTopLevelWidgetWithParentEditRecordKind; }}
        }
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecordAndValidation : WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IWidgetThatCanSubmit, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.OnChange> {
        // Supplied by each concrete subclass. The sealed override below returns this same object
        // as the base kind, so the two kind properties cannot disagree.
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind AbstractTopLevelWidgetWithParentEditRecordAndValidationKind { get; }
            // Static accessors for the _onChange field, created in the static constructor. The
            // undo change record uses them to read and restore the field.
            private static readonly System.Func<AbstractTopLevelWidgetWithParentEditRecordAndValidation, WebWidgetEvents.OnChange> _onChangeGetter;
            private static readonly System.Action<AbstractTopLevelWidgetWithParentEditRecordAndValidation, WebWidgetEvents.OnChange> _onChangeSetter;
            // Describes the OnChange child collection. It is created in the static constructor and
            // used for notifications, serialization and kind lookup.
            public static readonly CollectionMetadata OnChangeCollectionMetadata;
            // Wraps the model's Metadata in a sequence typed for the interface. The source is read
            // through the lambda each time, and each element is cast to IMetadata.
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata>
                BridaNia.Model.UI.IWidget.Metadata {
                get {
                    return new
                        ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata,
                            ServiceStudio.Model.AbstractMetadata>(() => {
                                return this.Metadata; }, (c) => {
                                    return ((BridaNia.Model.IMetadata)c); }); }}
            // Creates a metadata object of the requested type through ModelFactory with this
            // widget as the first argument, passing the name and managedBy.
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name,
                    string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, (object)
                    managedBy); }
            // Never returns null: missing TextResources or missing Resources give an empty
            // sequence.
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource>
                BridaNia.Model.UI.IWidgetSignature.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> textResources
                        =
                        this.TextResources == null ? null : this.TextResources.Resources;
                    return textResources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); }}
            // Converts the interface culture enum to a CultureInfo before creating or updating the
            // translation.
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(
                    BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(
                string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior); }
            // Sealed so subclasses cannot return a base kind that differs from their validation
            // kind.
            public sealed override WebWidgets.AbstractTopLevelWidgetWithParentEditRecordKind AbstractTopLevelWidgetWithParentEditRecordKind {
                get {
                    return (ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordKind)this
                        .AbstractTopLevelWidgetWithParentEditRecordAndValidationKind; }}
            // The setter is private, so only AddChild and RemoveChild change the slot. The
            // comparison is by reference: setting the same instance again records nothing. A
            // different value first records an undo field change through the static accessors,
            // then is assigned.
            public WebWidgetEvents.OnChange OnChange {
                get {
                    return this._onChange; }
                private set {
                    if ((object)this._onChange != (object)value) {
                        ServiceStudio.Undo.Operations.CreateChangeField<WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation, WebWidgetEvents.OnChange>(
                            this,
                            _onChangeGetter,
                            _onChangeSetter);
                        this._onChange = value; }}}
            // The OnChange collection accepts only the OnChange event kind, compared by reference
            // with its singleton instance, and only if that kind also allows this widget as its
            // parent. Other collections defer to base.
            public override bool AcceptsKindInCollection(
                    BridaNia.Model.Implementation.CollectionIndex collectionIndex,
                    AbstractObjectKind childKind) {
                if (collectionIndex ==
                    BridaNia.Model.Implementation.CollectionIndex.OnChange)
                    return (object)childKind ==
                           (object)WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnChange.Kind>.Instance &&
                           childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind); }
            // Exposes the single OnChange slot as a sequence for generic collection access.
            protected override ISSCollection TryGetChildCollection(
                    BridaNia.Model.Implementation.CollectionIndex collectionIndex,
                    bool skipUnloadedObjects) {
                if (collectionIndex ==
                    BridaNia.Model.Implementation.CollectionIndex.OnChange)
                    return this._onChange.ToSSSequence<WebWidgetEvents.OnChange>();
                return base.TryGetChildCollection(collectionIndex,
                    skipUnloadedObjects);
            }
            // The OnChange collection is empty exactly when the slot is null.
            public override bool ChildCollectionIsEmpty(
                    BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                if (collectionIndex ==
                    BridaNia.Model.Implementation.CollectionIndex.OnChange)
                    return this.OnChange == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            // Assigns the child inside a model change that affects the eSpace scope caches. The
            // debug check requires the slot to be empty first. Only after assigning does it run
            // the child-added hook and raise a ChildCreated collection update.
            void ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.OnChange>.AddChild(
                WebWidgetEvents.OnChange child,
                bool isLazyLoading) {
                base.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet((object)this.OnChange);
                    this.OnChange =
                        child; });
                this.OnAfterChildAdded(
                    (AbstractObject)child);
                this.OnCollectionUpdate(AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata,
                    UpdateReason.ChildCreated, null, null, false); }
            // The index is always -1 because this collection holds a single child with no
            // position. The slot is cleared first, then ChildDeleted is raised, and only then the
            // child-removed hook runs.
            void ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.OnChange>.RemoveChild(
                WebWidgetEvents.OnChange child) { int chlIdx = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                    () => {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet((object)this.OnChange);
                        this.OnChange = null; });
                this.OnCollectionUpdate(AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata,
                    UpdateReason.ChildDeleted, null, null,
                    false);
                this.OnAfterChildRemoved(
                    (AbstractObject)child, chlIdx); }
            // An update inside the OnChange child is reported as a ChildUpdated change of this
            // widget's OnChange collection, carrying the original change metadata and owner. The
            // child-updated hook runs after that.
            void ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.OnChange>.OnChildUpdate(
                WebWidgetEvents.OnChange child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                bool ignoreChangeTracking) {
                this.OnCollectionUpdate(AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata,
                    UpdateReason.ChildUpdated, originalChangeMetadata,
                    originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(
                    (AbstractObject)child); }
            // Every OnChange child belongs to the same collection, so the child argument is not
            // consulted.
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.OnChange>.GetChildCollectionMetadata(
                WebWidgetEvents.OnChange child) {
                return
                    AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata; }
            // Returns the current slot as a sequence, whatever child is passed.
            ISSCollection<WebWidgetEvents.OnChange> ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.OnChange>.GetChildCollection(
                WebWidgetEvents.OnChange child) {
                return this.OnChange.ToSSSequence<WebWidgetEvents.OnChange>(); }
            // Maps the OnChange event kind to its collection metadata. Any other kind is resolved
            // by base.
            public override CollectionMetadata GetChildCollectionMetadataForKind(
                    AbstractObjectKind kind) {
                if ((object)kind ==
                    (object)WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnChange.Kind>.Instance)
                    return
                        AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata; return base.GetChildCollectionMetadataForKind(kind);
            }
            // Runs once before the type is first used. It sets up the field accessors for undo and
            // the collection metadata, with index OnChange, name "OnChange" and the OnChange kind
            // type.
            static AbstractTopLevelWidgetWithParentEditRecordAndValidation() {
                AbstractTopLevelWidgetWithParentEditRecordAndValidation._onChangeGetter
                    =
                        (ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation
                            obj) => {
                            return obj._onChange; };
                AbstractTopLevelWidgetWithParentEditRecordAndValidation._onChangeSetter
                    = (ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation
                    obj, ServiceStudio.Model.WebWidgetEvents.OnChange val) => {
                        obj._onChange = val; };
                ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata =
                    new
                        global::ServiceStudio.Model.CollectionMetadata(
                            BridaNia.Model.Implementation.CollectionIndex.OnChange,
                            "OnChange", false, false, true, true, false, false, false,
                            null, "All", false,
                            typeof(ServiceStudio.Model.WebWidgetEvents.OnChange.Kind),
                            false,
                            false, false, false, true, false, false, false, false, false); }

            // Each parent-specific constructor casts its parent to the shared IParent type and
            // continues in the constructor that takes IParent.
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.Nodes.AbstractWebContentNode parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.AbstractCell parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.AbstractContainer parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.IfBranch parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.ListRecords parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.Link parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.EmailLink parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.Placeholder parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.WebWidgets.PlaceholderArgument parent)
                : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)
                    parent) { }
            // Creates the widget under the given parent through the base constructor. The OnChange
            // child is not created here but in OnAfterInit.
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>
                    parent) : base(parent) {
                this.EnterWriteLock();
                try {
                } finally { this.ExitWriteLock(); }
            }
            // After base initialization, constructs an OnChange event with this widget as its
            // parent. The new instance is not stored by this method.
            public override void OnAfterInit() {
                base.OnAfterInit();
                new WebWidgetEvents.OnChange(this); }

            // Builds the widget from an object key alone, with no parent.
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
            protected internal AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                    ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>
                        parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key) {
                this.EnterWriteLock();
                try {
                } finally { this.ExitWriteLock(); }
            }
            // Restores the widget from the undo stream. The OnChange child is read straight into
            // the field, so no undo record is made. The read must follow the base data, matching
            // the order in Serialize.
            protected AbstractTopLevelWidgetWithParentEditRecordAndValidation(
                ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Model.WebWidgetEvents.OnChange>(out
                    this._onChange); }
            // Writes the base data first, then the OnChange child when the writer says the
            // collection should be serialized.
            public override void Serialize(
                ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(
                        AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata))
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)this.OnChange); }
            // After base children, loads the OnChange collection from XML when the loader says it
            // should be loaded.
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(
                        AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata))
                    loader.LoadChildren(this,
                        BridaNia.Model.Implementation.CollectionIndex
                            .OnChange); }
            // After base children, saves the OnChange child under its collection metadata when the
            // saver says it should be saved.
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this,
                        AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata))
                    saver.SaveChild(this,
                        AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata,
                        this.OnChange); }
            // On import or merge, a missing OnChange child is created before base refresh runs, so
            // the base steps and the parent edit record resolution run on a widget that has its
            // OnChange child.
            protected override void
                InnerRefreshState(
                        RefreshReason reason,
                        System.Func<PropertyMetadata, bool> wasSet,
                        System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    if (this.OnChange == null)
                        new WebWidgetEvents.OnChange(this);
                base.InnerRefreshState(reason,
                    wasSet, additionalDataGetter); }
        }
    }
}
