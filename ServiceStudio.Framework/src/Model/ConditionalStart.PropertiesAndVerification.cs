/*
 * Defines how a ConditionalStart node keeps its properties, merges, refreshes and verifies itself.
 * During a merge, each property is copied from the matched foreign node unless the match says to
 * skip it, and each skipped property's metadata is collected. CallEventsForMergedProperties then
 * raises update events for the properties that were set. On import or merge, InnerRefreshState
 * tries to turn PreviousEventProviderValue into a live EventProvider. If that fails, it registers
 * a named reference with the owning eSpace and keeps the pending value for Rebind. Property
 * descriptor lists are built once and cached in static fields shared by every instance.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using BridaNia.Model.Processes.Nodes;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Framework.ModelFeatures.Extensions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Model.Interfaces;
    using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.Signatures;
    using ServiceStudio.Scope;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model.Processes;
    using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
    using BridaNia.Model.Implementation.Enumerations;
    using ServiceStudio.Hashes;
    using MatchTreeHandlersExtensions = ServiceStudio.Merge.MergeExtensions;
    using ModelExtensions = ServiceStudio.Model.API.V1.ModelExtensions;
    using Signature_BridaNiaModel_IConditionalStartNode = BridaNia.Model.Processes.Nodes.IConditionalStartNode;

    public static partial class ProcessNodes
    {

        /// <summary>
        /// The reference end is the Event Provider.
        /// </summary>
        public sealed partial class ConditionalStart : AbstractNamedProcessActivity, Signature_BridaNiaModel_IConditionalStartNode, IShareable<Signature_BridaNiaModel_IConditionalStartNode, IConditionalStartNodeSignature>, ITriggerWithFiltersOwner, ITopLevelReferenceableElement, IObjectWithWritableName, IObjectWithDescription, IDownloadAndOpenTarget, IObjectWithChangeTracking, IInputParametersProvider, IReferedByName, IEventConsumer, IObjectWithPropertiesReferedByName, IReferer
        {
            /// <summary>
            /// Shared by all ConditionalStart instances. This list is filled lazily by
            /// SpecificPropertyCollection, and the next two are filled under the type lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            public bool HiddenWhenIndirectlyReferenced => false;

            /// <summary>
            /// Invoked after Collection updating.
            /// </summary>
            /// <param name="collection">Collection that was updated.</param>
            /// <param name="reason">Reason why collection was updated.</param>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only reordering (ChildMoved) of the output parameters matters here. Each
                // ParsedExpression that refers to this node then gets Rebind(null).
                if (reason == UpdateReason.ChildMoved)
                {
                    if (collection == ActivityOutputParametersCollectionMetadata)
                    {
                        ReferersOfType<ServiceStudio.Expressions.ParsedExpression>()
                        .Apply(expr => expr.Rebind(null));
                    }
                }

            }

            /// <summary>
            /// After the base events, this raises one OnPropertyUpdate for each of the five
            /// ConditionalStart properties that the merge actually set.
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
                if (wasSet(PublicPropertyMetadata))
                {
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // A direct cast: the matched foreign object must be a ConditionalStart, otherwise
                // an InvalidCastException is thrown.
                var otherConditionalStart = (ConditionalStart)Match.ForeignObject;

                // The previous value is merged before EventProvider, so the EventProvider step
                // below can overwrite it when the foreign provider has no live local counterpart.
                if (MatchTreeHandlersExtensions.SkipProperty(Match, PreviousEventProviderValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousEventProviderValuePropertyMetadata);
                }
                else SetPreviousEventProviderValue(otherConditionalStart.PreviousEventProviderValue, SetReason.Merge);

                if (MatchTreeHandlersExtensions.SkipProperty(Match, NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else SetName(otherConditionalStart.Name, SetReason.Merge);

                if (MatchTreeHandlersExtensions.SkipProperty(Match, EventTriggerPropertyMetadata))
                {
                    skippedProperties.Add(EventTriggerPropertyMetadata);
                }
                else SetEventTrigger(otherConditionalStart.EventTrigger, SetReason.Merge);

                if (MatchTreeHandlersExtensions.SkipProperty(Match, EventProviderPropertyMetadata))
                {
                    skippedProperties.Add(EventProviderPropertyMetadata);
                }
                else
                {
                    var otherEventProvider = otherConditionalStart.EventProvider;
                    // Maps the foreign provider to its local counterpart through the match tree. A
                    // counterpart that is a zombie is treated as missing.
                    var eventProvider = otherEventProvider == null ? null : ((AbstractEntity)MatchTree.ForeignToLocal(otherEventProvider));
                    if (eventProvider != null && eventProvider.IsZombie)
                        eventProvider = null;

                    // Example: the foreign node points to entity X, but X maps to null or to a
                    // zombie. The node then remembers X as a PreviousValue and sets EventProvider
                    // to null, leaving X to be resolved later by name.
                    if (eventProvider == null && otherEventProvider != null)
                        PreviousEventProviderValue = new PreviousValue(this, (IReferedByName)otherEventProvider);
                    SetEventProvider(eventProvider, SetReason.Merge);
                }

                if (MatchTreeHandlersExtensions.SkipProperty(Match, PublicPropertyMetadata))
                {
                    skippedProperties.Add(PublicPropertyMetadata);
                }
                else SetPublic(otherConditionalStart.Public, SetReason.Merge);
            }

            /// <summary>
            /// A ConditionalStart is never excluded from scope, whatever the context or the
            /// property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Returns a scope entry representation of the current <seealso cref="ConditionalStart"/>.
            /// </summary>
            /// <param name="parent">The parent scope entry.</param>
            /// <param name="context">An object signature.</param>
            /// <returns>The <seealso cref="ConditionalStartScopeEntry"/> that represents the current element.</returns>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ConditionalStartScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top level scope entries cache of this object. Each overrider may provide its own implementation.
            /// </summary>
            /// <returns>The top level scope entry cache.</returns>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ConditionalStartScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // When the provider was set and is an Entity that allows event triggers,
                // ExposeProcessEvents is switched on. An AbstractEntity that is not an Entity is
                // left as it is.
                if (wasSet(EventProviderPropertyMetadata))
                {
                    var eventProvider = EventProvider as Entity;
                    if (eventProvider != null)
                    {
                        if (eventProvider.AllowEventTriggers && !eventProvider.ExposeProcessEvents)
                            eventProvider.ExposeProcessEvents = true;
                    }
                }
                // The event is synchronized after import or merge, or whenever the provider or the
                // trigger changed.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject
                    || wasSet(EventProviderPropertyMetadata) || wasSet(EventTriggerPropertyMetadata))
                    OnSynchronizeEvent();

                // Resolves the pending provider, but only after import or merge and only for a
                // node that is not a zombie.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousEventProviderValue != null && !IsZombie)
                    {
                        if (EventProvider != null)
                        {
                            // The current provider is still valid, so the remembered value is no
                            // longer needed.
                            if (EventProviderPropertyDescriptor.IsValid(this, EventProvider))
                                PreviousEventProviderValue = null;
                            else
                            {
                                // Falls back to looking up a provider from the previous value. If
                                // none is found, the node is registered with the owning eSpace and
                                // the pending value stays set, so it is still reported as unbound.
                                EventProvider = EventProviderPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventProviderValue);
                                if (EventProvider == null)
                                    OwnerESpace.RegisterNamedReference(this, PreviousEventProviderValue );
                               else
                                    PreviousEventProviderValue = null;
                            }
                        }
                        else
                        {
                            // Same lookup as above, used when no provider is set at all.
                            EventProvider = EventProviderPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventProviderValue);
                            if (EventProvider == null)
                                OwnerESpace.RegisterNamedReference(this, PreviousEventProviderValue );
                            else
                                PreviousEventProviderValue = null;
                        }
                    }
                }

                // Runs after the resolution above, so coercion sees the resolved provider or the
                // still-pending value.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    EventProviderPropertyDescriptor.CoerceValueAndKeepPrevious(this);

            }

            /// <summary>
            /// The name is mandatory for this node.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// Applies an action to the children whose names depend on this object.
            /// </summary>
            /// <param name="action">The action applied to each name-dependent child.</param>
            protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
            {
                // Action children are passed to the action before the base class visits its own
                // name-dependent children.
                if(!Collections.IsEmpty(ActivityActions))
                {
                    foreach (AbstractActivityElementAction variable in ActivityActions)
                    {
                    AbstractObject val = variable;
                    action(val);
                    }
                }
                base.ForEachNameDependentChildren(action);
            }

            /// <summary>
            /// Specific Properties
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built once on first access, without taking the lock. The list holds the four
                    // scalar descriptors followed by wrappers for four child collections.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            EventTriggerPropertyDescriptor,
                            PublicPropertyDescriptor,
                            EventProviderPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.EventFilters,
                                "EventFilters"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityOutputParameters,
                                "ActivityOutputParameters"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityCallbacks,
                                "ActivityCallbacks"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityActions,
                                "ActivityActions"),
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// All Properties of this AbstractObject.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The type-level lock guards the creation of both shared lists; later calls
                    // return the same cached list. The combined order starts as Description,
                    // Label, then the specific properties, and CustomizePropertiesOrder finally
                    // moves Name to the front.
                    lock (typeof(ConditionalStart))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                DescriptionPropertyDescriptor,
                                LabelPropertyDescriptor,
                            };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();

                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // A provider change clears the verification cache of the direct ActivityOutput
                // children so their checks are recomputed. A name change instead invalidates the
                // CompilationInterface hashes of the direct action signatures.
                if (metadata == EventProviderPropertyMetadata)
                {
                    this.GetDirectChildrenOfType<Variables.ActivityOutput>()
                        .Apply(o => o.InvalidateSelfVerifyCache());
                }
                else if (metadata == NamePropertyMetadata)
                {
                    this.GetDirectChildrenOfType<AbstractActionSignature>()
                        .Apply(it => it.InvalidateHashes(HashType.CompilationInterface));
                }
            }

            /// <summary>
            /// Verifies the node and its children for any problems, adding the encountered <seealso cref="VerifyMessage">messages</seealso>
            /// throughout the process to the global error collection
            /// accessible via the <code>addMessage</code> action.
            /// </summary>
            /// <param name="addMessage">The action used to record messages across the entire verification process.</param>
            protected override void InnerVerifyNode(System.Action<VerifyMessage> addMessage)
            {
                // Base checks run first, then the event filters against the current provider, then
                // the Public flag.
                base.InnerVerifyNode(addMessage);
                VerifyEventFilter(addMessage, EventProvider, EventFilters, EventProviderPropertyDescriptor);
                VerifyPublic(addMessage, Public, PublicPropertyDescriptor);
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // An imported public conditional start also makes its parent public. The parent
                // must be a Flows.Process, or the cast throws.
                if (reason == RefreshReason.ImportedObject && wasSet(PublicPropertyMetadata) && Public)
                {
                    ((Flows.Process)Parent).Public = true;
                }
            }

            public void RefreshImplicitEventInput()
            {
                // SingleOrDefault returns null when no output is event-generated and throws when
                // more than one is.
                var eventInput = ActivityOutputParameters.SingleOrDefault(input => input.IsEventGenerated);
                EventConsumerExtensions.SynchronizeEventVariable(this, eventInput,
                    name =>
                    {
                        // When invoked, this factory creates a new output, sets its input kind and
                        // moves it to absolute index 0, so it becomes the first parameter.
                        var output = Variables.ActivityOutput.CreateActivityOutput(this, (LocalKeyValue)365, name);
                        output.ActivityInput = (ActivityInputType)0;
                        OrderingExtensions.MoveToNewAbsoluteIndex(output, 0);
                        return output;
                    },
                    (variable, type) => ((Variables.ActivityOutput)variable).Type = type);
            }

            private AbstractType GetStartedByType(AbstractObject context)
            {
                // Always resolves the UserId constant type from the owning eSpace; the result does
                // not depend on context.
                return ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.UserId, OwnerESpace);
            }

            public IEnumerable<IInputParameter> Parameters
            {
                get
                {
                    // Outputs whose ActivityInput equals (ActivityInputType)2 are left out of the
                    // exposed parameters.
                    return ActivityOutputParameters
                        .Where(ip => ip.ActivityInput != (ActivityInputType)2)
                        .Cast<IInputParameter>();
                }
            }

            public bool MayAddNewParameter
            {
                get
                {
                    // Read-only nodes never accept parameters. Otherwise, the node kind decides
                    // whether an ActivityOutput may be imported, with a tag lookup that always
                    // returns null.
                    if (!IsReadOnly)
                    {
                        return this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance, tagName => null);
                    }
                    return false;
                }
            }

            public IInputParameter AddNewParameter(string name, AbstractType type)
            {
                // The check goes through the interface property, and this method throws instead of
                // returning null.
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add input parameters because the object is readonly");
                }
                // Type is set through an as cast, so a type that is not an AbstractConstantDBType
                // leaves Type null.
                return new Variables.ActivityOutput(this, name) { Type = type as AbstractConstantDBType };
            }

            public AbstractObjectKind ParametersKind => Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance;

            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);
                // After any base reordering, Name is always moved to the first position.
                properties.MoveToBeginning<IPropertyDescriptor>(NamePropertyDescriptor);
            }

            internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.AddModelFeaturesUsages(addUsage);
                // Records a strong-dependency usage for the Public property when one is needed.
                ModelFeaturesExtensions.AddStrongDependencyUsageIfNeeded(this, PublicPropertyDescriptor, addUsage);
            }

            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                // A property is read-only if strong-dependency rules make it so, or if the base
                // class does.
                return ModelFeaturesExtensions.IsReadOnlyInPropertiesWithStrongDependencies(prop, this) || base.PropertyIsReadOnly(prop);
            }
        }
    }
}
