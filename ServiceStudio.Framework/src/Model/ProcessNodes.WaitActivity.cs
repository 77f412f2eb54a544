/*
 * Models a process node that waits for an event from an entity (the event provider), narrowed by
 * event filters and bounded by a timeout, with output parameters, callbacks and actions held as
 * child collections. The event provider reference is kept in step through reference replacement,
 * cleanup, renames and merges. When a provider cannot be resolved, its name is held in
 * PreviousEventProviderValue until Rebind or a post-import/merge refresh can bind it again. After
 * import, merge or a change of provider or trigger, the filters and the implicit event output are
 * resynchronized. The output parameters also serve as the node's input parameters, and the
 * property descriptor lists are built lazily and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes 
    {
        #region WaitActivity

        public sealed partial class WaitActivity : IEventConsumer, IInputParametersProvider, IObjectWithPropertiesReferedByName, IObjectWithWritableName
        {
            /// <summary>
            /// Shared by every WaitActivity instance and built once, on first read of
            /// SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Shared by every instance and filled under the type lock in PropertyCollection; it
            /// holds the description and label descriptors from AbstractNamedProcessActivity.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Per-instance list: inherited descriptors, then specific ones, then reordered by
            /// CustomizePropertiesOrder; built once under the type lock.
            /// </summary>
            private List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Writes the base children first, then Timeout, then the four collections, each only
            /// if the saver asks for it; callbacks, actions and filters are sorted by Key so the
            /// output does not depend on in-memory order.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // Timeout is written here as a child only when the saver keeps expressions as
                // elements; otherwise this method writes no Timeout child.
                if (saver.SaveExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata))
                {
                    if (saver.ShouldSave(this, TimeoutPropertyMetadata))
                    {
                        saver.SaveChild(TimeoutPropertyMetadata, TimeoutPropertyDescriptor.CollectionIndex, Timeout);
                    }
                }

                if (saver.ShouldSave(this, ActivityOutputParametersCollectionMetadata))
                {
                    // Output parameters keep their list order, which users can change by moving
                    // items up or down.
                    saver.SaveChildren(this, ActivityOutputParametersCollectionMetadata, this.ActivityOutputParameters, this.ActivityOutputParameters.Count);
                }

                if (saver.ShouldSave(this, ActivityCallbacksCollectionMetadata))
                {
                    saver.SaveChildren(this, ActivityCallbacksCollectionMetadata, this.ActivityCallbacks.OrderBy(o => o.Key), this.ActivityCallbacks.Count);
                }

                if (saver.ShouldSave(this, ActivityActionsCollectionMetadata))
                {
                    saver.SaveChildren(this, ActivityActionsCollectionMetadata, this.ActivityActions.OrderBy(o => o.Key), this.ActivityActions.Count);
                }

                if (saver.ShouldSave(this, EventFiltersCollectionMetadata))
                {
                    saver.SaveChildren(this, EventFiltersCollectionMetadata, this.EventFilters.OrderBy(o => o.Key), this.EventFilters.Count);
                }
            }

            /// <summary>
            /// If the replaced object is the current event provider, the new one goes through
            /// SetEventProvider with ReferenceReplaced so the normal setter path runs; a newObject
            /// that is not an AbstractEntity becomes a null provider via the as cast.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (this._eventProvider != null && ReferenceEquals(previousObject, this._eventProvider))
                {
                    this.SetEventProvider(newObject as AbstractEntity, SetReason.ReferenceReplaced);
                }
            }
            /// <summary>
            /// References are being cleared. So WaitActivity must remove reference to Entity.
            /// Note: This will NOT unregister Entity, that is responsibility of the one who called CleanupReferences.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Asserts that change tracking is off, because the field below is cleared
                // directly, without the setter or any SetReason.
                this.OwnerESpace.TrackChanges.MustBeFalse();

                if (this._eventProvider != null && ReferenceEquals(previousObject, this._eventProvider))
                {
                    this._eventProvider = null;
                }
            }

            /// <summary>
            /// Yields the base referred objects, then the event provider when one is set, so the
            /// provider counts as a reference of this node.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }
                    if (this._eventProvider != null)
                    {
                        yield return this._eventProvider;
                    }
                }
            }

            /// <summary>
            /// True unless some filter has a non-null identifier attribute and a non-null Value.
            /// Example: one filter on an identifier attribute with a value gives false; the same
            /// filter with Value null gives true.
            /// </summary>
            bool IEventConsumer.RequiresImplicitEventInput
            {
                get
                {
                    // if there is at least one event filter that refers to a id attribute, then event variable will not be visible to end user
                    return EventFilters.FirstOrDefault(i => i.Attribute != null && i.Attribute.IsIdentifierAttribute && i.Value != null) == null;
                }
            }

            /// <summary>
            /// Forwards to the public RefreshImplicitEventInput.
            /// </summary>
            void IEventConsumer.RefreshImplicitEventInput()
            {
                RefreshImplicitEventInput();
            }

            PropertyDescriptor IEventConsumer.EventProviderPropertyDescriptor 
            { 
                get 
                {
                    return EventProviderPropertyDescriptor;
                } 
            }

            PropertyDescriptor IEventConsumer.EventTriggerPropertyDescriptor
            {
                get
                {
                    return EventTriggerPropertyDescriptor;
                }
            }

            /// <summary>
            /// Filters are synchronized before the event output is refreshed;
            /// RequiresImplicitEventInput reads EventFilters, so it sees the updated filters.
            /// </summary>
            public void OnSynchronizeEvent()
            {
                EventFilter.SynchronizeEventFilters(this);
                RefreshImplicitEventInput();
            }

            #region IInputOrReferenceParametersProvider<T>

            /// <summary>
            /// Exposes all outputs, including Readonly ones, unlike the public Parameters, which
            /// drops them.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters => ActivityOutputParameters.Cast<IInputParameter>();

            /// <summary>
            /// Allowed only when the node is not read-only and its kind allows ActivityOutput
            /// children; the tag-name callback returns null for every name.
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter => !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance, tagName => null);

            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance;

            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                // Adding is refused by exception rather than by a false return.
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter) throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                // The as cast leaves Type null when the given type is not an
                // AbstractConstantDBType.
                return new Variables.ActivityOutput(this, name) { Type = type as AbstractConstantDBType };
            }

            #endregion


            #region IObjectWithPropertiesReferedByName 

            /// <summary>
            /// Binds an unresolved event provider after a rename. It does nothing and returns true
            /// unless a previous value exists whose PreviousName matches the new name, ignoring
            /// case. On a match it succeeds only for an AbstractEntity whose name used in reference
            /// also matches and that passes both validity checks. Example: previous name "Orders",
            /// renamed entity "orders" with matching reference name and valid → provider set,
            /// previous value cleared, true.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                bool result = true;
                // Both the plain name and the name as used from this node must match the stored
                // previous names.
                var newNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var newName = renamedObj.AsAbstractObject.Name;
                if (this.PreviousEventProviderValue != null && StringUtils.EqualsIgnoreCase(newName, this.PreviousEventProviderValue.PreviousName))
                {
                    var neweventProvider = renamedObj as AbstractEntity;
                    // Being it a valid object or invalid object.
                    if (neweventProvider == null)
                    {
                        // The name matches but the object is not an entity; the previous value
                        // stays, so the reference remains unbound.
                        result = false;
                    }
                    else
                    {
                        if (StringUtils.EqualsIgnoreCase(newNameUsedInReference, this.PreviousEventProviderValue.PreviousNameUsedInReference) &&
                            EventProviderPropertyDescriptor.IsValid(this, renamedObj) &&
                            this.IsValidValueForPropertyRebind(EventProviderPropertyDescriptor, renamedObj))
                        {
                            this.EventProvider = neweventProvider;
                            // Cleared only after a successful bind, so UnboundReferencesNames
                            // stops reporting the name.
                            this.PreviousEventProviderValue = null;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Yields at most one name: the stored previous event provider name, while unresolved.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (this.PreviousEventProviderValue != null)
                    {
                        yield return this.PreviousEventProviderValue.PreviousName;
                    }
                }
            }

            #endregion
            
            //This node never is hidden as it is not created automatically
            public bool HiddenWhenIndirectlyReferenced => false;

            /// <summary>
            /// After an output parameter is moved, every ParsedExpression that refers to this node
            /// is rebound with null.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (reason == UpdateReason.ChildMoved && ReferenceEquals(collection, ActivityOutputParametersCollectionMetadata))
                {
                    // Rebind outputs to ensure they're properly updated after a move up/down
                    foreach (var expr in ReferersOfType<ParsedExpression>())
                    {
                        expr.Rebind(null);
                    }
                }
            }

            /// <summary>
            /// Raises OnPropertyUpdate for each of the seven properties a merge set, including
            /// Timeout, which is merged in the expression pass.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }

                if (wasSet(EventTriggerPropertyMetadata))
                {
                    OnPropertyUpdate(EventTriggerPropertyMetadata);
                }

                if (wasSet(EventProviderPropertyMetadata))
                {
                    OnPropertyUpdate(EventProviderPropertyMetadata);
                }

                if (wasSet(PreviousEventProviderValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousEventProviderValuePropertyMetadata);
                }

                if (wasSet(TimeoutPropertyMetadata))
                {
                    OnPropertyUpdate(TimeoutPropertyMetadata);
                }

                if (wasSet(SkippablePropertyMetadata))
                {
                    OnPropertyUpdate(SkippablePropertyMetadata);
                }

                if (wasSet(PublicPropertyMetadata))
                {
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
            }

            /// <summary>
            /// Each property is either recorded in skippedProperties or copied from the matched
            /// foreign node through its setter with SetReason.Merge. PreviousEventProviderValue is
            /// copied first so the provider step below can overwrite it.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // Assumes the match's foreign object is a WaitActivity; any other type fails the
                // cast.
                var foreignObj = (ProcessNodes.WaitActivity)this.Match.ForeignObject;
                #region MergePreviousEventProviderValue
                
                if (this.Match.SkipProperty(PreviousEventProviderValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousEventProviderValuePropertyMetadata);
                }
                else
                {
                    SetPreviousEventProviderValue(foreignObj.PreviousEventProviderValue, SetReason.Merge);
                }
                #endregion

                #region MergeName
                if (this.Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    this.SetName(foreignObj.Name, SetReason.Merge);
                }
                #endregion

                #region MergeEventTrigger

                if (this.Match.SkipProperty(EventTriggerPropertyMetadata))
                {
                    skippedProperties.Add(EventTriggerPropertyMetadata);
                }
                else
                {
                    this.SetEventTrigger(foreignObj.EventTrigger, SetReason.Merge);
                }
                #endregion

                #region MergeEventProvider

                if (this.Match.SkipProperty(EventProviderPropertyMetadata))
                {
                    skippedProperties.Add(EventProviderPropertyMetadata);
                }
                else
                {
                    var foreignEventProvider = foreignObj.EventProvider;
                    // Maps the foreign provider to its local counterpart; a zombie local entity
                    // counts as not found.
                    var railsEventProvider = foreignEventProvider == null ? null : (AbstractEntity)this.MatchTree.ForeignToLocal(foreignEventProvider);
                    if (railsEventProvider != null && railsEventProvider.IsZombie)
                    {
                        railsEventProvider = null;
                    }
                    if (railsEventProvider == null && foreignEventProvider != null)
                    {
                        // The foreign node has a provider with no live local match, so it is kept
                        // as a previous value for later binding by name in InnerRefreshState or
                        // Rebind.
                        this.PreviousEventProviderValue = new PreviousValue(this, foreignEventProvider);
                    }
                    // In that case the provider itself is set to null.
                    this.SetEventProvider(railsEventProvider, SetReason.Merge);
                }
                #endregion

                #region MergeSkippable
                if (this.Match.SkipProperty(SkippablePropertyMetadata))
                {
                    skippedProperties.Add(SkippablePropertyMetadata);
                }
                else
                {
                    this.SetSkippable(foreignObj.Skippable, SetReason.Merge);
                }
                #endregion

                #region MergePublic
                if (this.Match.SkipProperty(PublicPropertyMetadata))
                {
                    skippedProperties.Add(PublicPropertyMetadata);
                }
                else
                {
                    this.SetPublic(foreignObj.Public, SetReason.Merge);
                }
                #endregion
            }


            /// <summary>
            /// Merges the Timeout expression; SkipProperty also receives the foreign timeout value.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var foreignObj = (ProcessNodes.WaitActivity)this.Match.ForeignObject;
                #region MergeTimeout
                if (this.Match.SkipProperty(TimeoutPropertyMetadata, foreignObj?.Timeout))
                {
                    skippedProperties.Add(TimeoutPropertyMetadata);
                }
                else
                {
                    // Copies the foreign expression, mapping each referenced foreign object to its
                    // local counterpart.
                    AbstractExpression.SetExpression(this, TimeoutPropertyDescriptor, foreignObj.Timeout, obj => this.MatchTree.ForeignToLocal(obj));
                    if (foreignObj.Timeout != null)
                    {
                        // The foreign timeout's match is taken over and pointed back at the local
                        // Timeout, so later merge steps reach the local expression.
                        this.Timeout.Match = foreignObj.Timeout.Match;
                        this.Timeout.Match.LocalObject = this.Timeout;
                    }
                }
                #endregion
            }
            
            /// <summary>
            /// Visits Timeout's text resources only when it exists and the kind reports translation
            /// resources for the "Timeout" property.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                if (this.Timeout != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Timeout", Timeout))
                {
                    this.Timeout.ApplyToTextResources(action);
                }
            }

            /// <summary>
            /// A WaitActivity is never excluded from scope.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }
            
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new WaitActivityScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WaitActivityScopeCache(this);
            }

            /// <summary>
            /// Makes the provider entity expose process events, resynchronizes events, tries to
            /// resolve a pending previous provider after import or merge, then coerces the provider
            /// value.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Applies only when the provider is an Entity that allows event triggers; another
                // AbstractEntity type is left unchanged.
                if (wasSet(EventProviderPropertyMetadata))
                {
                    var eventProvider = this.EventProvider as Entity;
                    if (eventProvider != null &&  eventProvider.AllowEventTriggers && !eventProvider.ExposeProcessEvents)
                    {
                        eventProvider.ExposeProcessEvents = true;
                    }

                }

                // Resynchronizes on import, merge, or any change of provider or trigger.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject || wasSet(EventProviderPropertyMetadata) || wasSet(EventTriggerPropertyMetadata))
                {
                    this.OnSynchronizeEvent();
                }
                // After import or merge, a pending previous value on a live node is resolved. A
                // valid current provider simply drops it. Otherwise a lookup by the previous value
                // is tried; if that fails, a named reference is registered on the eSpace, so a
                // later rename can Rebind it.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (this.PreviousEventProviderValue != null && !this.IsZombie)
                    {
                        if (this.EventProvider != null)
                        {
                            if (EventProviderPropertyDescriptor.IsValid(this, this.EventProvider))
                            {
                                this.PreviousEventProviderValue = null;
                            }
                            else
                            {
                                // Replaces even a non-null but invalid provider, which can leave
                                // the provider null.
                                this.EventProvider = EventProviderPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousEventProviderValue);
                                if (this.EventProvider == null)
                                {
                                    this.OwnerESpace.RegisterNamedReference(this, this.PreviousEventProviderValue);
                                }
                                else
                                {
                                    this.PreviousEventProviderValue = null;
                                }
                            }
                        }
                        else
                        {
                            this.EventProvider = EventProviderPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousEventProviderValue);
                            if (this.EventProvider == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, this.PreviousEventProviderValue);
                            }
                            else
                            {
                                this.PreviousEventProviderValue = null;
                            }
                        }
                    }
                }
                // We might need to coerce the value of the property when it's imported or merged, because "default" value might change. 
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Coerces the provider on import or merge while keeping its previous value.
                    EventProviderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }              
            }

            /// <summary>
            /// The name is required.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// Action children are visited before those of the base.
            /// </summary>
            protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
            {
                if (!ActivityActions.IsEmpty())
                {
                    foreach (AbstractObject child in this.ActivityActions)
                    {
                        action(child);
                    }
                }

                base.ForEachNameDependentChildren(action);
            }

            /// <summary>
            /// Listing order is the starting order of the descriptors; the three collection
            /// wrappers are created once and shared by all instances.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            PublicPropertyDescriptor,
                            EventTriggerPropertyDescriptor,
                            EventProviderPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.EventFilters, "EventFilters"),
                            TimeoutPropertyDescriptor,
                            SkippablePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityOutputParameters, "ActivityOutputParameters"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityCallbacks, "ActivityCallbacks"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityActions, "ActivityActions")
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// The lock is on the type, so all instances share it even though propertyCollection is
            /// per instance.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    //used because behavior class can load in parallel and there is a race condition
                    //and needed to avoid parentProperties being acessed below before being fully intialized
                    lock (typeof(WaitActivity))
                    {
                        #region lazy initialization
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                AbstractNamedProcessActivity.DescriptionPropertyDescriptor,
                                AbstractNamedProcessActivity.LabelPropertyDescriptor
                            };
                        }
                        
                        if (propertyCollection == null)
                        {
                            this.propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited descriptors come first, then specific ones;
                            // CustomizePropertiesOrder may still reorder the final list.
                            this.propertyCollection.AddRange(inheritedProperties);
                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            this.CustomizePropertiesOrder(this.propertyCollection);
                        }
                        #endregion

                        return this.propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Clears only the caches tied to the changed property: provider → output verify
            /// caches, name → action signature compilation interface hashes, skippable → OnSkip
            /// flow verify caches.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                if (ReferenceEquals(metadata, EventProviderPropertyMetadata))
                {
                    this.GetDirectChildrenOfType<Variables.ActivityOutput>().Apply((o) => o.InvalidateSelfVerifyCache());
                }
                else if (ReferenceEquals(metadata, NamePropertyMetadata))
                {
                    this.GetDirectChildrenOfType<AbstractActionSignature>().Apply((o) => o.InvalidateHashes(HashType.CompilationInterface));
                }
                else if (ReferenceEquals(metadata, SkippablePropertyMetadata))
                {
                    this.GetDirectChildrenOfType<Flows.OnSkip>().Apply((o) => o.InvalidateSelfVerifyCache());
                }
            }

            /// <summary>
            /// Adds checks of the filters against the current provider and of the Public setting.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                VerifyEventFilter(addMessage, this.EventProvider, this.EventFilters, EventProviderPropertyDescriptor);
                VerifyPublic(addMessage, this.Public, PublicPropertyDescriptor);
            }

            /// <summary>
            /// Runs the base refresh, then, on import with Public set to true, also marks the
            /// parent process public; the parent is assumed to be a Flows.Process.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
            
                if (reason == RefreshReason.ImportedObject && wasSet(PublicPropertyMetadata) && this.Public)
                {
                    //This is needed since we are changing the Public property directly on the node from outside the containing process.
                    ((Flows.Process)this.Parent).Public = true;
                }
            }

            /// <summary>
            /// Returns true when the node is not skippable.
            /// </summary>
            private bool ExcludeSkippedFromScope(AbstractObject context)
            {
                return !this.Skippable;
            }

            public override bool GetSkippable()
            {
                return this.Skippable;
            }

            /// <summary>
            /// Finds the single event-generated output and lets SynchronizeEventVariable create,
            /// update or keep it; SingleOrDefault throws if more than one such output exists.
            /// </summary>
            public void RefreshImplicitEventInput()
            {
                Variables.ActivityOutput eventVariable = this.ActivityOutputParameters.SingleOrDefault(input => input.IsEventGenerated);

                this.SynchronizeEventVariable(eventVariable, name => 
                {
                    // A new event output uses the fixed local key shown and is mandatory.
                    Variables.ActivityOutput eventOutput = Variables.ActivityOutput.CreateActivityOutput(this, (LocalKeyValue)365, name);
                    eventOutput.ActivityInput = ActivityInputType.Mandatory;
                    // Placed at index 0, ahead of the other outputs.
                    eventOutput.MoveToNewAbsoluteIndex(0);
                    return eventOutput;
                },
                (variable, type) =>
                {
                    ((Variables.ActivityOutput)variable).Type = type;
                });
            }
            #region IInputParametersProvider

            /// <summary>
            /// Only outputs whose ActivityInput is not Readonly count as input parameters.
            /// </summary>
            public IEnumerable<IInputParameter> Parameters
            {
                get { return ActivityOutputParameters.Where(ip => ip.ActivityInput != ActivityInputType.Readonly).Cast<IInputParameter>(); }
            }

            /// <summary>
            /// Same rule as the explicit interface member above.
            /// </summary>
            public bool MayAddNewParameter => !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance, tagName => null);

            public IInputParameter AddNewParameter(string name, AbstractType type)
            {
                // The check goes through the explicit interface member; only the message differs.
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter) throw new InvalidOperationException("Cannot add input parameters because the object is readonly");
                return new Variables.ActivityOutput(this, name) { Type = type as AbstractConstantDBType };
            }
            public AbstractObjectKind ParametersKind => Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance;
            #endregion



            #region ModelFeatures

            /// <summary>
            /// Adds a strong-dependency usage for Public when needed.
            /// </summary>
            internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.AddModelFeaturesUsages(addUsage);

                this.AddStrongDependencyUsageIfNeeded(WaitActivity.PublicPropertyDescriptor, addUsage);
            }

            /// <summary>
            /// Read-only if a strong-dependency rule or the base class says so.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                return prop.IsReadOnlyInPropertiesWithStrongDependencies(this) || base.PropertyIsReadOnly(prop);
            }

            #endregion


            #region WaitActivityScopeEntry

            private partial class WaitActivityScopeEntry : AbstractNamedProcessActivityScopeEntry
            {
                /// <summary>
                /// Passes everything to the base entry; the activity acts as the named object.
                /// </summary>
                public WaitActivityScopeEntry(ScopeEntry parent, AbstractObject context, WaitActivity activity) 
                    : base(parent, context, activity)
                {
                }
            }

            #endregion

            #region WaitActivityScopeCache

            private partial class WaitActivityScopeCache : AbstractNamedProcessActivityScopeCache
            {
                /// <summary>
                /// Passes the activity to the base cache.
                /// </summary>
                public WaitActivityScopeCache(AbstractNamedProcessActivity namedObj)
                    : base(namedObj)
                {
                }
            }
            #endregion
        }

        #endregion
    }
}
