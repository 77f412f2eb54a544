/*
 * Models a web block placed inside a page, together with its custom event handlers, its single
 * OnNotify event and an optional reference to a validation parent (ParentEditRecord). The static
 * constructor builds the metadata and descriptors that serialization, merge and property editing
 * use for these members. Binary undo serialization, XML save/load, merge and import refresh all
 * read and write the same four backing fields. When the validation parent cannot be resolved, its
 * name is kept as a PreviousValue, and Rebind or InnerRefreshState later binds it again. Custom
 * event handlers are the arguments that SynchronizeArguments keeps in line with the source web
 * block's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.Model;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;


namespace ServiceStudio.Model {

    public static partial class WebWidgets {

        /*
         * Represents an instance of a WebBlock to be inserted in a page.
         */
        public sealed partial class WebBlockInstance:
            AbstractWebBlockInstance,
            IWebBlockInstance,
            IBuiltinWidget,
            IWidgetWithParentEditRecordAndValidation,
            IParent<CustomEventHandler>,
            IArgumentParametersConsumer<ICustomEvent> {
            /// <summary>
            /// Descriptor that the property editor and the resolution code use to read, write,
            /// validate and re-resolve the validation parent. It is paired with
            /// PreviousParentEditRecordValuePropertyDescriptor.
            /// </summary>
            public static readonly ParentEditRecordPropertyDescriptor<WebBlockInstance> ParentEditRecordPropertyDescriptor;
            /// <summary>
            /// Field accessors kept as static delegates and assigned once in the static
            /// constructor, so other code can reach the private fields without reflection.
            /// </summary>
            private static readonly Func<WebBlockInstance, IValidationWidget> _parentEditRecordGetter;
            private static readonly Func<WebBlockInstance, PreviousValue> _previousParentEditRecordValueGetter;
            private static readonly Func<WebBlockInstance, WebWidgetEvents.OnNotify> _onNotifyGetter;
            private static readonly Func<WebBlockInstance, ISSCollection<CustomEventHandler>> _customEventHandlersGetter;
            private static readonly Action<WebBlockInstance, IValidationWidget> _parentEditRecordSetter;
            private static readonly Action<WebBlockInstance, PreviousValue> _previousParentEditRecordValueSetter;
            private static readonly Action<WebBlockInstance, WebWidgetEvents.OnNotify> _onNotifySetter;
            private static readonly Action<WebBlockInstance, ISSCollection<CustomEventHandler>> _customEventHandlersSetter;
            public static readonly PropertyMetadata ParentEditRecordPropertyMetadata;
            public static readonly PropertyMetadata PreviousParentEditRecordValuePropertyMetadata;
            public static readonly CollectionMetadata OnNotifyCollectionMetadata;
            public static readonly CollectionMetadata CustomEventHandlersCollectionMetadata;
            public static readonly PreviousValuePropertyDescriptor<WebBlockInstance> PreviousParentEditRecordValuePropertyDescriptor;

            #region Events

            /// <summary>
            /// Adds a custom event handler. Collections.Initialize swaps the shared empty
            /// collection for a real one owned by this widget before the Add. Doing this inside
            /// DoModelChangeAffectingScopeCaches keeps scope caches consistent with the change.
            /// AndCheckResult makes a failed Add surface at this point.
            /// </summary>
            void IParent<CustomEventHandler>.AddChild(CustomEventHandler child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    CustomEventHandlers = Collections.Initialize(CustomEventHandlers, this, CustomEventHandlersCollectionMetadata);
                    CustomEventHandlers.Add(child).AndCheckResult();
                });
                // The child-added hook runs before the collection-update notification. RemoveChild
                // uses the opposite order.
                OnAfterChildAdded(child);
                OnCollectionUpdate(CustomEventHandlersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removal does not call Initialize first, so the handler is expected to be in a
            /// collection that already exists. The index passed to OnAfterChildRemoved stays at -1
            /// because nothing in this method assigns it.
            /// </summary>
            void IParent<CustomEventHandler>.RemoveChild(CustomEventHandler child) {
                int removedIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    CustomEventHandlers.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(CustomEventHandlersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, removedIndex);
            }

            /// <summary>
            /// Forwards a change inside one handler to this widget as a ChildUpdated update on the
            /// handlers collection. It passes on the original metadata, the owner and the
            /// change-tracking flag unchanged.
            /// </summary>
            void IParent<CustomEventHandler>.OnChildUpdate(CustomEventHandler child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(CustomEventHandlersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every handler lives in the same collection, so the child argument is not needed to
            /// choose the metadata or the collection.
            /// </summary>
            CollectionMetadata IParent<CustomEventHandler>.GetChildCollectionMetadata(CustomEventHandler child) {
                return CustomEventHandlersCollectionMetadata;
            }

            ISSCollection<CustomEventHandler> IParent<CustomEventHandler>.GetChildCollection(CustomEventHandler child) {
                return CustomEventHandlers;
            }

            /// <summary>
            /// Maps a child kind to the collection that holds it. OnNotify and CustomEventHandler
            /// kinds are answered here. Any other kind falls through to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == WebWidgetEvents.OnNotify.Kind.Instance) { return OnNotifyCollectionMetadata; }
                else if (kind == CustomEventHandler.Kind.Instance) { return CustomEventHandlersCollectionMetadata; }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            #region Properties

            #region ParentEditRecord
            /// <summary>
            /// The validation widget currently bound, or null. When it is null and a name is still
            /// pending, _previousParentEditRecordValue holds that name.
            /// </summary>
            private IValidationWidget _parentEditRecord;
            
            /// <summary>
            /// Records the name of a validation parent that could not be resolved. Rebind,
            /// UnboundReferencesNames and InnerRefreshState read it. It is saved to XML only while
            /// _parentEditRecord is null.
            /// </summary>
            private PreviousValue _previousParentEditRecordValue;
            #endregion
            #region CustomEventHandlers
            /// <summary>
            /// Starts as the shared empty collection. AddChild replaces it with a real collection
            /// the first time a handler is added.
            /// </summary>
            private ISSCollection<CustomEventHandler> _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
            
            
            #endregion
            #region OnNotify
            /// <summary>
            /// The OnNotify event child. Constructors that run OnAfterInit create it, and
            /// InnerRefreshState creates it again if an imported or merged object arrives without
            /// one.
            /// </summary>
            private WebWidgetEvents.OnNotify _onNotify;
            
            
            #endregion
            #endregion

            #region Constructors

            /// <summary>
            /// The order of assignments matters. PreviousParentEditRecordValuePropertyDescriptor
            /// takes ParentEditRecordPropertyDescriptor as an argument, so it must be built after
            /// it. Both descriptors read the metadata fields through lambdas, so those metadata
            /// fields must be set before either descriptor is used.
            /// </summary>
            static WebBlockInstance() {
                _parentEditRecordGetter = obj => obj._parentEditRecord;
                _parentEditRecordSetter = (obj, val) => obj._parentEditRecord = val;
                _previousParentEditRecordValueGetter = obj => obj._previousParentEditRecordValue;
                _previousParentEditRecordValueSetter = (obj, val) => obj._previousParentEditRecordValue = val;
                ParentEditRecordPropertyMetadata = new PropertyMetadata("ParentEditRecord", "ParentEditRecord", false, "", true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
                PreviousParentEditRecordValuePropertyMetadata = new PropertyMetadata("PreviousParentEditRecordValue", "", false, "", true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                _onNotifyGetter = obj => obj._onNotify;
                _onNotifySetter = (obj, val) => obj._onNotify = val;
                _customEventHandlersGetter = obj => obj._customEventHandlers;
                _customEventHandlersSetter = (obj, val) => obj._customEventHandlers = val;
                OnNotifyCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnNotify,"OnNotify",false,false,true,true,false,false,false,null,"All",false,typeof(WebWidgetEvents.OnNotify.Kind),false,false,false,false,true,false,false,false,false,false);
                CustomEventHandlersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomEventHandlers,null,false,false,false,false,false,false,false,null,"All",false,typeof(CustomEventHandler.Kind),false,false,false,false,true,false,false,false,false,false);
                // The getter and setter lambdas go through the public properties rather than the
                // fields. Edits made through the descriptor therefore take the same path as
                // ordinary property assignments.
                ParentEditRecordPropertyDescriptor = new ParentEditRecordPropertyDescriptor<WebBlockInstance> (new PropertyDescriptorInfo(PropertyType.BridaniaObject, "ParentEditRecord", "Validation Parent", "ServiceStudio.Framework/Images/EditRecord.ico", null, false, false, false, true, true, true, false, obj => null, null), obj => ParentEditRecordPropertyMetadata, obj => obj.ParentEditRecord, (obj, val) => obj.ParentEditRecord = val, obj => obj.PreviousParentEditRecordValue, (obj, val) => obj.PreviousParentEditRecordValue = val);
                PreviousParentEditRecordValuePropertyDescriptor = new PreviousValuePropertyDescriptor<WebBlockInstance>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousParentEditRecordValue", "PreviousParentEditRecordValue", null, null, true, false, false, false, false, false, false, obj => null, null), obj => PreviousParentEditRecordValuePropertyMetadata, obj => obj.PreviousParentEditRecordValue, ParentEditRecordPropertyDescriptor);
            }

            /// <summary>
            /// Each typed overload casts its parent to IParent&lt;AbstractTopLevelWidget&gt; and
            /// forwards to the shared constructor. This limits which containers can be passed in
            /// directly.
            /// </summary>
            public WebBlockInstance(AbstractWebContentNode parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(CustomPlaceholderWidget parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(AbstractCell parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(AbstractContainer parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(IfBranch parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(ListRecords parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(Link parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(EmailLink parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(Placeholder parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}
            public WebBlockInstance(PlaceholderArgument parent, String name) : this((IParent<AbstractTopLevelWidget>) parent, name) {}

            /// <summary>
            /// The collection is reset before OnAfterInit runs. OnAfterInit then runs under the
            /// write lock, so the OnNotify child is created while no other thread can see a
            /// half-built widget.
            /// </summary>
            public WebBlockInstance(IParent<AbstractTopLevelWidget> parent, String name) : base(parent, name) {
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The new event's reference is discarded. The event object must therefore reach the
            /// OnNotify property through its own constructor. InnerRefreshState relies on the same
            /// pattern.
            /// </summary>
            public override void OnAfterInit() {
                base.OnAfterInit();
                new WebWidgetEvents.OnNotify(this);
            }

            /// <summary>
            /// This key-only constructor skips OnAfterInit, so no OnNotify is created. Whatever
            /// builds the object this way must supply the children itself.
            /// </summary>
            private WebBlockInstance(ObjectKey key) : base(key) {
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
            }

            [ModelAPIConstructor]
            internal WebBlockInstance(IParent<AbstractTopLevelWidget> parent, ObjectKey key, String name) : base(parent, key, name) {
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Fields are read in the same order Serialize writes them: parent edit record,
            /// previous value, OnNotify, then handlers. Changing either method's order alone would
            /// misread the stream. A null handlers collection in the stream becomes the shared
            /// empty collection, so later code can enumerate it without a null check.
            /// </summary>
            public WebBlockInstance(IUndoDeserializer reader)
            : base(reader) {
                _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
                reader.Read(out _parentEditRecord);
                reader.Read(out _previousParentEditRecordValue);
                reader.Read(out _onNotify);
                reader.Read(out _customEventHandlers);
                if (_customEventHandlers==null) {
                    _customEventHandlers = Collections.EmptyCollection<CustomEventHandler>();
                }
            }

            #endregion

            #region Serialization

            /// <summary>
            /// Each member is written only when the writer asks for its metadata. OnNotify and the
            /// handlers are written through their properties, while the constructor reads them into
            /// the fields.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(ParentEditRecordPropertyMetadata))
                { writer.Write((ISSSerializable)_parentEditRecord); }
                if (writer.ShouldSerialize(PreviousParentEditRecordValuePropertyMetadata))
                { writer.Write(_previousParentEditRecordValue); }
                if (writer.ShouldSerialize(OnNotifyCollectionMetadata))
                { writer.Write((ISSSerializable)OnNotify); }
                if (writer.ShouldSerialize(CustomEventHandlersCollectionMetadata))
                { writer.Write(CustomEventHandlers); }
            }

            /// <summary>
            /// Loads only the reference attributes. The reference is loaded through LoadReference,
            /// and the pending name through GetPreviousValue.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _parentEditRecord = loader.LoadReference<IValidationWidget>(this, ParentEditRecordPropertyMetadata);
                _previousParentEditRecordValue = loader.GetPreviousValue(PreviousParentEditRecordValuePropertyMetadata);
            }
            
            /// <summary>
            /// SaveReference receives the previous-value metadata as well as the current object,
            /// which may be null. The previous value is written as its own attribute only when no
            /// object is bound. This keeps a stale name from being saved next to a live reference.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave((AbstractObject)this, ParentEditRecordPropertyMetadata)) {
                    saver.SaveReference(this, ParentEditRecordPropertyMetadata, PreviousParentEditRecordValuePropertyMetadata, _parentEditRecord==null ? null : _parentEditRecord.AsAbstractObject);
                }
                if (saver.ShouldSave((AbstractObject)this, PreviousParentEditRecordValuePropertyMetadata) && _previousParentEditRecordValue != null && _parentEditRecord==null) {
                    saver.AddAttribute(PreviousParentEditRecordValuePropertyMetadata, _previousParentEditRecordValue);
                }
            }

            /// <summary>
            /// Children are loaded by collection index, OnNotify first and then custom handlers.
            /// Each is loaded only if the loader accepts its metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(OnNotifyCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OnNotify);
                }
                if (loader.ShouldLoad(CustomEventHandlersCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.CustomEventHandlers);
                }
            }

            /// <summary>
            /// Handlers are saved sorted by Key, so the output does not depend on the order in
            /// which they were added. For example, keys added as B, A are written as A, B. The
            /// count is passed separately because OrderBy yields a lazy sequence.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, OnNotifyCollectionMetadata)) {
                    saver.SaveChild(this, OnNotifyCollectionMetadata, OnNotify);
                }
                if (saver.ShouldSave(this, CustomEventHandlersCollectionMetadata)) {
                    saver.SaveChildren(this, CustomEventHandlersCollectionMetadata, CustomEventHandlers.OrderBy(o => o.Key), CustomEventHandlers.Count);
                }
            }

            /// <summary>
            /// When the bound validation parent is swapped for another object, the new object is
            /// applied through SetParentEditRecord with ReferenceReplaced. If the replacement is
            /// not an IValidationWidget, the as cast yields null and the reference is cleared that
            /// way.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                if (_parentEditRecord!=null && previousObject==_parentEditRecord.AsAbstractObject) {
                    IValidationWidget newParentEditRecord = newObject as IValidationWidget;
                    SetParentEditRecord(newParentEditRecord, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Unlike ReplaceReferences, this assigns the field directly. No setter logic runs and
            /// no previous value is recorded.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                if (_parentEditRecord!=null && previousObject==_parentEditRecord.AsAbstractObject) {
                    _parentEditRecord = null;
                }
            }

            /// <summary>
            /// Yields the base class's referenced objects first, then the validation parent if one
            /// is bound.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (var item in base.ReferedObjects)
                    { yield return item; }
                    if (_parentEditRecord!=null) {
                        yield return _parentEditRecord.AsAbstractObject;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Returns null as the state. This widget keeps nothing to compare before and after
            /// synchronization.
            /// </summary>
            object? IArgumentParametersConsumer<ICustomEvent>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void IArgumentParametersConsumer<ICustomEvent>.OnAfterSynchronizeArguments(object? stateBeforeSynchronization) {
                //Do nothing, this widget doesn't care about 
                //synchronization of it's arguments.
            }

            /// <summary>
            /// The synchronization arguments are the custom event handlers themselves. The cast
            /// assumes every handler implements IArgument&lt;ICustomEvent&gt;.
            /// </summary>
            IEnumerable<IArgument<ICustomEvent>> IArgumentParametersConsumer<ICustomEvent>.Arguments {
                get { return CustomEventHandlers.Cast<IArgument<ICustomEvent>>(); }
            }

            /// <summary>
            /// The source web block supplies the event parameters. It is cast directly, so a
            /// non-null source that lacks the interface throws InvalidCastException.
            /// </summary>
            IArgumentParametersProvider<ICustomEvent> IArgumentParametersConsumer<ICustomEvent>.ParametersProvider {
                get { return (IArgumentParametersProvider<ICustomEvent>)SourceWebBlock; }
            }

            PropertyDescriptor IArgumentParametersConsumer<ICustomEvent>.ParametersProviderPropertyDescriptor {
                get { return SourceWebBlockPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<ICustomEvent>.PreviousParametersProviderValue {
                get { return PreviousSourceWebBlockValue; }
            }

            //Make this visible only from inside WebBlockInstance
            IArgument<ICustomEvent> IArgumentParametersConsumer<ICustomEvent>.CreateNewArgument() {
                // Arguments created during synchronization are custom event handlers with this
                // widget as their parent.
                return new CustomEventHandler(this);
            }

            /// <summary>
            /// Called when a named object is renamed or appears. A match needs three things: the
            /// new name equals the pending PreviousName ignoring case (pending "Form1" matches a
            /// renamed "form1"); the name used in the reference also matches; and the descriptor
            /// accepts the object. Only then is the reference bound and the pending value cleared.
            /// A name match on a non-validation object, or any failed check, turns the result to
            /// false.
            /// </summary>
            protected override bool Rebind(IReferedByName renamedObj) {
                bool result = base.Rebind(renamedObj);
                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newObjectName = renamedObj.AsAbstractObject.Name;
                if (PreviousParentEditRecordValue!=null && StringUtils.EqualsIgnoreCase(newObjectName, PreviousParentEditRecordValue.PreviousName)) {
                    if (renamedObj is not IValidationWidget nameobjRef)
                    {
                        result=false;
                    }
                    else {
                        if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousParentEditRecordValue.PreviousNameUsedInReference) && ParentEditRecordPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ParentEditRecordPropertyDescriptor, renamedObj)) {
                            ParentEditRecord = nameobjRef;
                            PreviousParentEditRecordValue = null;                    
                        }
                        else {
                            result = false;
                        }
                    }
                }
                
                return result;
            }

            /// <summary>
            /// Adds the pending validation-parent name, if any, to the base class's unresolved
            /// names.
            /// </summary>
            protected override IEnumerable<String> UnboundReferencesNames {
                get {
                    return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
                }
            }

            private IEnumerable<String> InnerUnboundReferencesNames {
                get {
                    if (PreviousParentEditRecordValue!=null) {
                        yield return PreviousParentEditRecordValue.PreviousName;
                    }
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit(this);
            }
            /// <summary>
            /// Visitor hooks pass the concrete type, so visitors can choose their WebBlockInstance
            /// overloads.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter(this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit(this);
            }
            /// <summary>
            /// A block instance contributes no CSS classes of its own and always returns the shared
            /// empty array.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override string[] CssClasses {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return EmptyArray<string>.Instance; }
            }

            /// <summary>
            /// After a merge, a property update is raised for each of the two validation-parent
            /// properties only if the merge actually set it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(ParentEditRecordPropertyMetadata)) {
                    OnPropertyUpdate(ParentEditRecordPropertyMetadata);
                }
                if (wasSet(PreviousParentEditRecordValuePropertyMetadata)) {
                    OnPropertyUpdate(PreviousParentEditRecordValuePropertyMetadata);
                }
            }

            /// <summary>
            /// Takes the previous value from the foreign object first. The foreign validation
            /// parent is then mapped to its local counterpart, and a zombie counterpart counts as
            /// missing. If the foreign side had a parent but no live local match exists, a new
            /// PreviousValue built from the foreign object overwrites the copied one. That keeps
            /// the name for later rebinding while the reference itself is set to null.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                WebBlockInstance foreignObj = (WebBlockInstance)Match.ForeignObject;
                
                if (Match.SkipProperty(PreviousParentEditRecordValuePropertyMetadata))
                { skippedProperties.Add(PreviousParentEditRecordValuePropertyMetadata); }
                else {
                    SetPreviousParentEditRecordValue(foreignObj.PreviousParentEditRecordValue, SetReason.Merge);
                }
                if (Match.SkipProperty(ParentEditRecordPropertyMetadata))
                { skippedProperties.Add(ParentEditRecordPropertyMetadata); }
                else {
                    IValidationWidget foreignValue = foreignObj.ParentEditRecord;
                    IValidationWidget localValue = (IValidationWidget) ((foreignValue==null) ? null : MatchTree.ForeignToLocal(foreignValue.AsAbstractObject));
                    if (localValue!=null && localValue.AsAbstractObject.IsZombie)
                    { localValue = null; }
                    if (localValue==null && foreignValue!=null) {
                        IReferedByName foreignObjPropertyValue = foreignValue;
                        PreviousParentEditRecordValue = new PreviousValue(this, foreignObjPropertyValue);
                    }
                    SetParentEditRecord(localValue, SetReason.Merge);
                }
            }

            /// <summary>
            /// Instances with an empty name are kept out of scope.
            /// </summary>
            protected sealed override Boolean InnerExcludeFromScope(AbstractObject context, PropertyDescriptor? propertyInEdition) {
                return StringUtils.IsEmpty(Name);
            }

            /// <summary>
            /// Scope entries and the top-level scope cache use types specific to block instances.
            /// Their behaviour lives in those types.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new WebBlockInstanceScopeEntry(parent, context, this);
            }
            
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new WebBlockInstanceScopeCache(this);
            }

            /// <summary>
            /// During import or merge, OnNotify is recreated before the base refresh if it is
            /// missing. After the base refresh, arguments are synchronized if the source web block
            /// was set. A pending validation-parent name is then resolved, with zombies skipped. A
            /// valid current parent simply drops the name. Otherwise the descriptor looks the name
            /// up. If that finds nothing, the name is registered as a named reference so that
            /// Rebind can bind it later; if it succeeds, the name is cleared.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData?> additionalDataGetter) {
                if (reason==RefreshReason.ImportedObject || reason==RefreshReason.MergedObject) {
                    if (OnNotify == null) {
                        new WebWidgetEvents.OnNotify(this);
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(SourceWebBlockPropertyMetadata)) {
                    this.SynchronizeArguments();
                }
                if (reason==RefreshReason.ImportedObject || reason==RefreshReason.MergedObject) {
                    if (PreviousParentEditRecordValue!=null && !IsZombie) {
                        if (ParentEditRecord!=null) {
                            if (ParentEditRecordPropertyDescriptor.IsValid(this, ParentEditRecord)) {
                                PreviousParentEditRecordValue = null;
                            }
                            else {
                                ParentEditRecord = ParentEditRecordPropertyDescriptor.GetValueByPreviousValue(this, PreviousParentEditRecordValue);
                                if (ParentEditRecord==null) {
                                    OwnerESpace.RegisterNamedReference(this, PreviousParentEditRecordValue);
                                }
                                else {
                                    PreviousParentEditRecordValue = null;
                                }
                            }
                        }
                        else {
                            ParentEditRecord = ParentEditRecordPropertyDescriptor.GetValueByPreviousValue(this, PreviousParentEditRecordValue);
                            if (ParentEditRecord==null) {
                                OwnerESpace.RegisterNamedReference(this, PreviousParentEditRecordValue);
                            }
                            else {
                                PreviousParentEditRecordValue = null;
                            }
                        }
                    }
                }
                // This runs after the resolution step, so coercion sees the final reference. Its
                // name says it keeps the previous value.
                if (reason==RefreshReason.ImportedObject || reason==RefreshReason.MergedObject) {
                    ParentEditRecordPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

        }
    }
}
