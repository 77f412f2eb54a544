/*
 * Models a widget that sits inside a block instance and supplies the content for one placeholder.
 * It holds a reference to the placeholder widget, a previous value that keeps the reference's name
 * when it cannot be resolved, and a sequence of top-level child widgets. That state moves through
 * binary undo serialization, XML attribute and child load/save, merging and reference replacement.
 * Static metadata and property descriptors describe the two properties and the child collection,
 * and the descriptors read and write through the Placeholder and PreviousPlaceholderValue
 * properties. A null placeholder marks the argument as unused, and an unused argument deletes
 * itself once its last child is deleted.
 */
#nullable enable

namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;

    public static partial class WebWidgets {
        public sealed partial class PlaceholderArgument : AbstractServerWebWidget,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IWebWidget,
            BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidget,
            BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature, 
            ServiceStudio.Model.Interfaces.IServerPlaceholderArgumentWidget,
            ServiceStudio.Model.Interfaces.IObjectThatCanBeUnused,
            ServiceStudio.Model.Interfaces.IPlaceholderArgumentWidget,
            ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
            ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholderArgument, Interfaces.IArgument<Interfaces.IServerPlaceholderWidget>, PluginAPI.Model.UI.IObjectWithWidgets, PluginAPI.Model.UI.IWidgetWithChildren {
            /// <summary>
            /// Static caches shared by every instance: specificProperties is built lazily by
            /// SpecificPropertyCollection, and inheritedProperties and propertyCollection are built
            /// once inside the lock in PropertyCollection.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Casts the block instance to IParent and defers to the next constructor; an instance
            /// that does not implement that interface makes the cast throw InvalidCastException.
            /// </summary>
            public PlaceholderArgument(Model.WebWidgets.AbstractWebBlockInstance parent)
                : this((Model.Interfaces.IParent<Model.WebWidgets.PlaceholderArgument>)parent) {
            }

            public PlaceholderArgument(ServiceStudio.Model.Interfaces.IParent<PlaceholderArgument> parent) : base(parent.AsAbstractObject)
            {
                // Children start as an empty sequence, never null, so later code can use Count and
                // IsEmpty without null checks.
                _childWidgets = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>();
                // OnAfterInit runs while the write lock is held, and the finally block releases
                // the lock even if OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-based construction only sets the empty child sequence and does not run the
            /// OnAfterInit hook.
            /// </summary>
            private PlaceholderArgument(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                _childWidgets = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>();
            }

            public PlaceholderArgument(ServiceStudio.Undo.IUndoDeserializer reader): base(reader) {
                _childWidgets = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>();
                // Fields are read in the same order Serialize writes them: placeholder, previous
                // value, then children.
                reader.Read<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>(out _placeholder);
                reader.Read(out _previousPlaceholderValue);
                reader.Read<ISSSequence<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>>(out _childWidgets);

                // A null child sequence read from the undo stream is replaced by an empty one, so
                // the non-null invariant set at construction still holds.
                if(_childWidgets == null) {
                    _childWidgets = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>();
                }

            }

            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                // Each field is written only when the writer's ShouldSerialize approves its
                // metadata; the write order must stay aligned with the undo constructor's read
                // order.
                if(writer.ShouldSerialize(PlaceholderPropertyMetadata))
                {
                    writer.Write(_placeholder);
                }
				
                if(writer.ShouldSerialize(PreviousPlaceholderValuePropertyMetadata))
                {
                    writer.Write(_previousPlaceholderValue);
                }
				
                if(writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) {
                    // The children are written through their ISSCollection view.
                    writer.Write((ISSCollection<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) ChildWidgets);
                }
            }
            
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                // The placeholder is loaded as a reference resolved against this object, and the
                // previous value is taken separately from the loader under its own metadata.
                _placeholder = loader.LoadReference<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>(
                    this, PlaceholderPropertyMetadata);
                _previousPlaceholderValue = loader.GetPreviousValue(PreviousPlaceholderValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if(saver.ShouldSave(this, PlaceholderPropertyMetadata)) {
                    // The reference is saved together with the previous-value metadata, and a null
                    // placeholder is passed on as a null object.
                    saver.SaveReference(this, PlaceholderPropertyMetadata, 
                        PreviousPlaceholderValuePropertyMetadata,
                        _placeholder == null ? null: _placeholder.AsAbstractObject);
                }
                // The previous value is written as a plain attribute only when no placeholder is
                // bound. For example, a bound placeholder saves just the reference, while a null
                // placeholder with a stored previous value adds that attribute.
                if (saver.ShouldSave(this, PreviousPlaceholderValuePropertyMetadata) && _previousPlaceholderValue != null
                                                       && _placeholder == null) {
                    saver.AddAttribute(PreviousPlaceholderValuePropertyMetadata, _previousPlaceholderValue);
                }
            }

            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if(loader.ShouldLoad(ChildWidgetsCollectionMetadata)) {
                    // Children are loaded through the ChildWidgets collection index, and only when
                    // the loader approves the collection metadata.
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ChildWidgets);
                }
            }
            
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                if(saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) {
                    // The child count is passed along with the children.
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }

            public override void ReplaceReferences(ServiceStudio.Model.AbstractObject previousObject, ServiceStudio.Model.AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                // Acts only when the replaced object is the current placeholder. The as-cast
                // yields null when the new object is not a placeholder widget, and SetPlaceholder
                // then receives null with ReferenceReplaced as the reason.
                if(_placeholder != null && ReferenceEquals(previousObject, _placeholder.AsAbstractObject)) {
                    var val = newObject as Interfaces.IServerPlaceholderWidget;
                    SetPlaceholder(val, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(ServiceStudio.Model.AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                // Requires change tracking to be off, then clears the field directly instead of
                // going through SetPlaceholder.
                DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if(_placeholder != null && ReferenceEquals(previousObject, _placeholder.AsAbstractObject)) {
                    _placeholder = null;
                }
            }
            
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.AbstractObject> ReferedObjects {
                get {
                    // Yields the base class's referenced objects first, then the placeholder when
                    // one is set.
                    foreach(var obj in base.ReferedObjects) {
                        yield return obj;
                    }
                    if(_placeholder != null) {
                        yield return _placeholder.AsAbstractObject;
                    }
                }
            }

            /// <summary>
            /// Returns true in every case.
            /// </summary>
            bool Interfaces.IObjectWithPropertiesReferedByName.Rebind(Interfaces.IReferedByName renamedObj) {
                bool result = true;
                renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                _ = renamedObj.AsAbstractObject.Name;
                return result;
            }

            System.Collections.Generic.IEnumerable<string> Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    // Reports no unbound names: the sequence is always empty.
                    yield break;
                }
            }

            /// <summary>
            /// Static accessor delegates over the backing fields, shared by all instances.
            /// </summary>
            private static readonly Func<PlaceholderArgument, Interfaces.IServerPlaceholderWidget> _placeholderGetter = obj => obj._placeholder;
            private static readonly Action<PlaceholderArgument, Interfaces.IServerPlaceholderWidget> _placeholderSetter = (obj, val) => { obj._placeholder = val; };
     
            private static readonly Func<PlaceholderArgument, ServiceStudio.Model.PreviousValue> _previousPlaceholderValueGetter = obj => obj._previousPlaceholderValue;
            private static readonly Action<PlaceholderArgument, ServiceStudio.Model.PreviousValue> _previousPlaceholderValueSetter = (obj, val) => { obj._previousPlaceholderValue = val; };
                

            private static readonly PropertyMetadata PlaceholderPropertyMetadata = new PropertyMetadata("Placeholder", "Placeholder", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Reads and writes go through the Placeholder and PreviousPlaceholderValue properties,
            /// which pairs the reference with its previous value.
            /// </summary>
            public static readonly Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<PlaceholderArgument, Interfaces.IServerPlaceholderWidget> PlaceholderPropertyDescriptor =
                new Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<PlaceholderArgument, Interfaces.IServerPlaceholderWidget>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.PlaceholderParameter,
                        "Placeholder",
                        "Placeholder",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        default(bool),
                        default(bool),
                        obj => null,
                        null),
                    o => PlaceholderPropertyMetadata, obj => obj.Placeholder, (obj, val) => { obj.Placeholder = val; }, 
                    obj => obj.PreviousPlaceholderValue, (obj, val) => { obj.PreviousPlaceholderValue = val;}
                );
            private static readonly PropertyMetadata PreviousPlaceholderValuePropertyMetadata = new PropertyMetadata("PreviousPlaceholderValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            /// <summary>
            /// Takes PlaceholderPropertyDescriptor as an argument. Static field initializers run in
            /// textual order, so that field must stay declared above this one; otherwise null would
            /// be passed here.
            /// </summary>
            private static readonly Model.PropertyDescriptors.PreviousValuePropertyDescriptor<PlaceholderArgument> PreviousPlaceholderValuePropertyDescriptor =
                new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<PlaceholderArgument>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
                        "PreviousPlaceholderValue",
                        "PreviousPlaceholderValue",
                        null,
                        null,
                        true,
                        false,
                        false,
                        default(bool),
                        default(bool),
                        default(bool),
                        default(bool),
                        obj => null,
                        null),
                    o => PreviousPlaceholderValuePropertyMetadata, obj => obj.PreviousPlaceholderValue, PlaceholderPropertyDescriptor);
                        

            private static readonly Func<PlaceholderArgument, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
            private static readonly Action<PlaceholderArgument, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => { obj._childWidgets = val; };

            /// <summary>
            /// The child collection is stored under the name "Widgets" and restricted to
            /// AbstractTopLevelWidgetKind.
            /// </summary>
            private static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
              
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                // The cast selects the visitor overload for IPlaceholderArgument rather than a
                // more general one.
                visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholderArgument)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                // Same overload selection as Accept, for the enter step of a recursive visit.
                return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholderArgument)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                // Exit-step counterpart of the OnEnter call.
                visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholderArgument)this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public string HtmlTag {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    // This widget is always rendered as a div element.
                    return "div";
                }
            }
			
            public void GetCssPropertiesFromWidgetProperties(Model.HtmlModel.CssPropertyDictionary dictionary) {
				
			}

            /// <summary>
            /// Moves of widgets that are not grid children are reported to GridLayout with both
            /// indices, after the base handling.
            /// </summary>
            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent) {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);

                if(child is Model.Interfaces.IWidget && !(child is Model.Interfaces.IGridChildWidget)) {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            /// <summary>
            /// Removals of non-grid-child widgets are reported to GridLayout with the index the
            /// child had before removal.
            /// </summary>
            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent) {
                base.OnAfterChildRemoved(child, oldIndexInParent);

                if(child is Model.Interfaces.IWidget && !(child is Model.Interfaces.IGridChildWidget)) {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }
			
            public void GetInheritedCssPropertiesFromWidgetProperties(Model.HtmlModel.CssPropertyDictionary dictionary) {
				
			}

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // Only updates to the child collection are forwarded to WidgetExtensions; other
                // collections get just the base handling.
                if(collection == ChildWidgetsCollectionMetadata) {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            /// <summary>
            /// After a merge, an update event is raised for each of the two properties the merge
            /// actually set, placeholder first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(PlaceholderPropertyMetadata))
                {
                    OnPropertyUpdate(PlaceholderPropertyMetadata);
                }

                if (wasSet(PreviousPlaceholderValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousPlaceholderValuePropertyMetadata);
                }
            }

            /// <summary>
            /// The previous value is merged before the placeholder, so the previous value built
            /// below from an unresolved foreign placeholder overrides the value merged here.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                // Match.ForeignObject is expected to be a PlaceholderArgument; any other type
                // makes this cast throw.
                var otherObj = (PlaceholderArgument) Match.ForeignObject;

                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, PreviousPlaceholderValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousPlaceholderValuePropertyMetadata);
                }
                else
                {
                    SetPreviousPlaceholderValue(otherObj.PreviousPlaceholderValue, SetReason.Merge);
                }
                
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, PlaceholderPropertyMetadata)) {
                    skippedProperties.Add(PlaceholderPropertyMetadata);
                }
                else
                {
                    // The null-forgiving operator only silences the nullable warning; the null
                    // check on the next line still handles a null foreign placeholder.
                    var foreignplaceholder = otherObj.Placeholder!;
                    var localplaceholder = foreignplaceholder == null
                        ? null
                        : (Interfaces.IServerPlaceholderWidget?) MatchTree.ForeignToLocal(foreignplaceholder.AsAbstractObject);
                 
                    

                    // A matched local object that is a zombie counts as missing.
                    if(localplaceholder != null && localplaceholder.AsAbstractObject.IsZombie) {
                        localplaceholder = null;
                    }
                     

                    // When the foreign side had a placeholder but no live local counterpart
                    // exists, its name is kept as the previous value. For example, foreign
                    // placeholder P with no local match gives localplaceholder null,
                    // PreviousPlaceholderValue built from P, and then SetPlaceholder(null).
                    if(localplaceholder == null && foreignplaceholder != null) {
                        // The foreign placeholder must implement IReferedByName, or the cast
                        // throws.
                        var rename = (Interfaces.IReferedByName) foreignplaceholder;
                        PreviousPlaceholderValue = new PreviousValue(this, rename);
                    }


                    SetPlaceholder(localplaceholder, SetReason.Merge);
                }
            }
     
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                // Each call creates a new scope entry for this argument under the given parent and
                // context.
                return new PlaceholderArgumentScopeEntry(parent, context, this);
            }

            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                // Scope lookups for top-level entries use a cache dedicated to placeholder
                // arguments.
                return new PlaceholderArgumentScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A changed placeholder bumps the preview generation of this object and of the
                // objects that refer to it.
                if (wasSet(PlaceholderPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                // After an import or merge, the placeholder value is coerced while its previous
                // value is kept.
                if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    PlaceholderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }
            
            protected override System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    // Built on first use and then shared. The lazy assignment takes no lock
                    // itself; the call from PropertyCollection runs inside that getter's lock.
                    return specificProperties ?? (specificProperties = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>() {
                        PlaceholderPropertyDescriptor,
                        new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "ChildWidgets")
                    });
                }
            }
            
            protected override System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    // Locks on the type object so the shared lists are created only once across
                    // threads. inheritedProperties stays empty here, so the combined list holds
                    // the specific descriptors in the order CustomizePropertiesOrder gives them.
                    lock(typeof(PlaceholderArgument)) {
                        if(inheritedProperties == null) {
							inheritedProperties = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if(propertyCollection == null) {
                            propertyCollection = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #region IPlaceholderArgument Members
            /// <summary>
            /// Exposes the server placeholder through the general IPlaceholderWidget view.
            /// </summary>
            public Model.Interfaces.IPlaceholderWidget? GetPlaceholderParameter() {
                return Placeholder;
            }

            /// <summary>
            /// Same value as the PreviousParameterValue property below.
            /// </summary>
            public Model.PreviousValue? GetPreviousParameterValue()
            {
                return PreviousParameterValue;
            }

            #endregion

            #region IArgument<IServerPlaceholderWidget> Members

            Interfaces.IServerPlaceholderWidget? Interfaces.IArgument<Interfaces.IServerPlaceholderWidget>.Parameter {
                get { return Placeholder; }
                set { 
                    // Only when the argument has neither a placeholder nor a previous value and a
                    // non-null placeholder is being assigned: each of the placeholder's child
                    // widgets is first passed to AddContent. For example, a placeholder with two
                    // child widgets yields two AddContent calls before the reference is set.
                    if (PreviousPlaceholderValue == null && Placeholder == null && value != null)
                    {
                        value.AsAbstractWidget.GetChildWidgets().Apply(widget => this.AddContent(widget));
                    }
                    Placeholder = value;
                }
            }

            /// <summary>
            /// Alias for PreviousPlaceholderValue under the argument interface's name.
            /// </summary>
            public ServiceStudio.Model.PreviousValue? PreviousParameterValue
            {
                get { return PreviousPlaceholderValue; }
                set { PreviousPlaceholderValue = value; }
            }

            public ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ValuePropertyDescriptor {
                // There is no value descriptor for this argument, so this always returns null.
                get { return null; }
            }

            /// <summary>
            /// Nothing to invalidate: the body is empty.
            /// </summary>
            public void InvalidateValueVerifyCache() {
            }

            public bool ValueIsEmpty {
                // Emptiness depends only on the children, not on whether a placeholder is bound.
                get { return this.GetChildWidgets().IsEmpty(); }
            }

            public ServiceStudio.Verify.VerifyMessageId MessageIdIfUnused {
                // The verify message used when this argument is unused.
                get { return ServiceStudio.Verify.VerifyMessageId.UnusedPlaceholderArgument; }
            }

            #endregion
            
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // Shared argument refresh logic receives whether the placeholder and the previous
                // value were each set.
                ArgumentUtils.ArgumentRefreshState<Interfaces.IServerPlaceholderWidget>(this, reason, wasSet(PlaceholderPropertyMetadata), wasSet(PreviousPlaceholderValuePropertyMetadata));
            }

            protected override void OnStartingToDelete() {
                base.OnStartingToDelete();
                // Shared argument clean-up runs after the base deletion hook.
                ArgumentUtils.OnArgumentStartingToDelete<Interfaces.IServerPlaceholderWidget>(this);
            }

            internal override void InnerVerify(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                // The base verification runs only when VerifyUnusedArgument returns false.
                if(!ArgumentUtils.VerifyUnusedArgument<Interfaces.IServerPlaceholderWidget>(this, addMessage)) {
                    base.InnerVerify(addMessage);
                }
            }

            /// <summary>
            /// When the base reports an increase, it is passed to the bound placeholder, or, if
            /// none is bound, to each child widget. The method returns the base result.
            /// </summary>
            public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType) {
                if(base.InnerIncreasePreviewGeneration(changeType)) {
                    if(this.Placeholder != null) {
                        this.Placeholder.InnerIncreasePreviewGeneration(changeType);
                    } else {
                        ChildWidgets.Apply(c => {
                            c.InnerIncreasePreviewGeneration(changeType);
                        });
                    }
                    return true;
                }
                return false;
            }

            internal override bool PropertyIsReadOnly(PropertyDescriptors.PropertyDescriptor prop) {
                // The placeholder descriptor is always read-only; every other property defers to
                // the base rule.
                if(prop == PlaceholderPropertyDescriptor) {
                    return true;
                }

                return base.PropertyIsReadOnly(prop);
            }

            public override bool ShowPermanentHighlight {
                // The highlight shows while the argument has no children.
                get { return ChildWidgets.IsEmpty(); }
            }

            public bool IsUnused {
                // Unused means no placeholder is bound, whatever children the argument has.
                get { return Placeholder == null; }
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.OnAfterCollectionUpdate(collection, reason);

                // An unused argument deletes itself only when a child deletion leaves the child
                // collection empty. For example, an unbound argument with one child is deleted
                // when that child is deleted; moves and adds never trigger this.
                if(IsUnused && collection == ChildWidgetsCollectionMetadata &&
                        reason == UpdateReason.ChildDeleted && ChildWidgets.IsEmpty()) {
                    this.Delete();
                }
            }
            
            /// <summary>
            /// The explicit interface Parent returns this object's Parent under the block-instance
            /// widget type.
            /// </summary>
            ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget ServiceStudio.Model.Interfaces.IPlaceholderArgumentWidget.Parent
            {
                get { return Parent; }
            }

            string[] Model.HtmlModel.IHtmlElement.CssClasses {
                // Reports no CSS classes, returning the shared empty string array.
                get { return BridaNia.RuntimeCommon.EmptyArray<string>.Instance; }
            }

            // The kind of a built-in widget, as the IBuiltinWidget.Kind below hands it to descriptors.
            public sealed partial class Kind : ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
            {
            }

            /// <summary>
            /// Every instance returns the same kind object, obtained from the generic Instance.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget.Kind 
            { get { return Model.AbstractServerWebWidgetKind<Kind>.Instance; } }

            PluginAPI.Model.UI.ICustomWidget PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) 
            {
                // Custom widget creation is delegated to PluginExtensions with a null third
                // argument.
                return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
            }

            WidgetType PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                // The null-forgiving operator only silences the nullable warning on the factory
                // result.
                return UIProviders.WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this)!;
            }

            /// <summary>
            /// Each child is cast to the plugin widget interface as the sequence is enumerated.
            /// </summary>
            IEnumerable<PluginAPI.Model.UI.IWidget> PluginAPI.Model.UI.IObjectWithWidgets.Widgets => ChildWidgets.Cast<PluginAPI.Model.UI.IWidget>();

            PluginAPI.Model.UI.IWidget? PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
            {
                // Out-of-range indexes return null instead of throwing. For example, with three
                // children, index 3 or -1 returns null.
                if (index < 0 || index >= ChildWidgets.Count)
                {
                    return null;
                }

                return ChildWidgets[index];
            }

            /// <summary>
            /// Exposes the child widgets through the IPlaceholderArgumentWidget interface.
            /// </summary>
            IEnumerable<Interfaces.IWidget> Interfaces.IPlaceholderArgumentWidget.ChildWidgets => ChildWidgets;
            /// <summary>
            /// Exposes PlaceholderPropertyDescriptor as the placeholder parameter descriptor for
            /// IPlaceholderArgumentWidget.
            /// </summary>
            Model.PropertyDescriptors.PropertyDescriptor Interfaces.IPlaceholderArgumentWidget.PlaceholderParameterPropertyDescriptor => PlaceholderPropertyDescriptor;

            protected override Hashes.MergeId InnerGetMergeId()
            {
                // The merge identity comes from the shared argument helper, not from the base
                // class.
                return ArgumentUtils.GetArgumentMergeId(this);
            }
        }
    }
}
