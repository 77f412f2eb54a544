/*
 * Adds a human-activity process node's parameter, rebinding, merge, refresh and verification
 * behaviour. The node's output parameters are offered as input parameters, and its activity screen
 * supplies the parameters its arguments are synchronized against. When a referenced event provider
 * or activity screen cannot be resolved, its old name is kept as a previous value. Rebind or the
 * import and merge refresh can later restore that reference and clear the saved name. Merging
 * copies properties from the matched foreign node first. Refresh then reconciles references,
 * raises events and coerces values.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Expressions;
using BridaNia.Model;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class HumanActivity : AbstractNamedProcessActivity, IHumanActivityNodeSignature, IInputParametersConsumer
        {
            /// <summary>
            /// Static caches, shared by every HumanActivity instance and built lazily on first
            /// access by the property-collection getters below.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined list of inherited plus specific descriptors, built once under the type lock
            /// in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Each new argument is bound to this node; the parameters it can refer to come from
            /// ParametersProvider, which is the activity screen.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                return new Argument(this);
            }

            /// <summary>
            /// The activity screen acts as the parameter provider, so changing ActivityScreen
            /// changes what the arguments synchronize against (see InnerRefreshState).
            /// </summary>
            IInputParametersProvider IInputParametersConsumer.ParametersProvider
            {
                get { return ActivityScreen; }
            }

            /// <summary>
            /// Exposes this node's activity output parameters through the input-parameter
            /// interface, so callers can treat them as input parameters.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
            {
                get { return ActivityOutputParameters.Cast<IInputParameter>(); }
            }

            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
            {
                get
                {
                    // Adding is refused on read-only nodes, and also when the kind rules reject
                    // importing an activity output into this object.
                    return !IsReadOnly &&
                        AbstractObjectKind.AllowImportOf(this, Variables.ActivityOutput.Kind.Instance, _ => null);
                }
            }

            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
            {
                get { return Variables.ActivityOutput.Kind.Instance; }
            }

            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                // Re-checks the same condition the UI uses, so a direct call cannot bypass it.
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }
                // The new output is created as a child of this node; the type goes through an
                // as-cast, so a type that is not an AbstractConstantDBType leaves Type null.
                return new Variables.ActivityOutput(this, name) { Type = type as AbstractConstantDBType };
            }

            /// <summary>
            /// Tries to restore the event provider and activity screen references whose names were
            /// saved as previous values. It returns false if a saved name matches the renamed
            /// object but the object cannot take that place. It returns true when it restores the
            /// reference or no saved name matches.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                bool ret = true;
                // The reference form of the name can differ from the plain name, so both are
                // compared against what was saved.
                string renamedObjNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjName = renamedObj.AsAbstractObject.Name;
                // Names are compared case-insensitively, so a saved "Order" matches a renamed
                // object called "ORDER".
                if ((PreviousEventProviderValue != null) && StringUtils.EqualsIgnoreCase(renamedObjName, PreviousEventProviderValue.PreviousName))
                {
                    // An object of the right name but not an entity cannot become the event
                    // provider, which is reported as a failed rebind.
                    var newEventProvider = renamedObj as AbstractEntity;
                    if (newEventProvider == null)
                    {
                        ret = false;
                    }
                    else if (
                        StringUtils.EqualsIgnoreCase(renamedObjNameUsedInReference, PreviousEventProviderValue.PreviousNameUsedInReference) &&
                        EventProviderPropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(EventProviderPropertyDescriptor, renamedObj))
                    {
                        EventProvider = newEventProvider;
                        PreviousEventProviderValue = null;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                // Same procedure as for the event provider, applied independently; one renamed
                // object can satisfy both checks or just one.
                if ((PreviousActivityScreenValue != null) && StringUtils.EqualsIgnoreCase(renamedObjName, PreviousActivityScreenValue.PreviousName))
                {
                    var newActivityScreen = renamedObj as IWebScreen;
                    if (newActivityScreen == null)
                    {
                        ret = false;
                    }
                    else if (
                        StringUtils.EqualsIgnoreCase(renamedObjNameUsedInReference, PreviousActivityScreenValue.PreviousNameUsedInReference) &&
                        ActivityScreenPropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(ActivityScreenPropertyDescriptor, renamedObj))
                    {
                        ActivityScreen = newActivityScreen;
                        PreviousActivityScreenValue = null;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                return ret;
            }

            /// <summary>
            /// Lists the names still waiting to be rebound: zero, one or two entries depending on
            /// which previous values are set.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousEventProviderValue != null)
                    {
                        yield return PreviousEventProviderValue.PreviousName;
                    }
                    if (PreviousActivityScreenValue != null)
                    {
                        yield return PreviousActivityScreenValue.PreviousName;
                    }
                }
            }

            public bool HiddenWhenIndirectlyReferenced => false;

            /// <summary>
            /// After the base handling, moving a child within the activity output parameters makes
            /// every parsed expression that refers to this node rebind. Expressions that depend on
            /// the outputs' order are rebuilt this way.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (reason == UpdateReason.ChildMoved && collection == ActivityOutputParametersCollectionMetadata)
                {
                    ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
                }
            }

            /// <summary>
            /// Raises a property-update event for each of this node's properties that the merge
            /// actually set, after the base class has raised its own events. wasSet reports which
            /// metadata the merge changed.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(UserPropertyMetadata))
                {
                    OnPropertyUpdate(UserPropertyMetadata);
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
                if (wasSet(ActivityScreenPropertyMetadata))
                {
                    OnPropertyUpdate(ActivityScreenPropertyMetadata);
                }
                if (wasSet(PreviousActivityScreenValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousActivityScreenValuePropertyMetadata);
                }
                if (wasSet(InboxLabelPropertyMetadata))
                {
                    OnPropertyUpdate(InboxLabelPropertyMetadata);
                }
                if (wasSet(InboxInstructionsPropertyMetadata))
                {
                    OnPropertyUpdate(InboxInstructionsPropertyMetadata);
                }
                if (wasSet(DueDatePropertyMetadata))
                {
                    OnPropertyUpdate(DueDatePropertyMetadata);
                }
                if (wasSet(SkippablePropertyMetadata))
                {
                    OnPropertyUpdate(SkippablePropertyMetadata);
                }
                if (wasSet(ActivationInstantPropertyMetadata))
                {
                    OnPropertyUpdate(ActivationInstantPropertyMetadata);
                }
                if (wasSet(PublicPropertyMetadata))
                {
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
            }
            /// <summary>
            /// Copies each mergeable property from the matched foreign node, or records it in
            /// skippedProperties when the match says to skip it. Values are set with
            /// SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // Match.ForeignObject is expected to be a HumanActivity; the cast throws
                // otherwise.
                var match = (HumanActivity)Match.ForeignObject;

                // Previous values are copied before EventProvider and ActivityScreen, because
                // those branches below may overwrite them with a fresher saved reference.
                if (Match.SkipProperty(PreviousEventProviderValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousEventProviderValuePropertyMetadata);
                }
                else
                {
                    SetPreviousEventProviderValue(match.PreviousEventProviderValue, SetReason.Merge);
                }
                if (Match.SkipProperty(PreviousActivityScreenValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousActivityScreenValuePropertyMetadata);
                }
                else
                {
                    SetPreviousActivityScreenValue(match.PreviousActivityScreenValue, SetReason.Merge);
                }
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(match.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(EventTriggerPropertyMetadata))
                {
                    skippedProperties.Add(EventTriggerPropertyMetadata);
                }
                else
                {
                    SetEventTrigger(match.EventTrigger, SetReason.Merge);
                }
                if (Match.SkipProperty(EventProviderPropertyMetadata))
                {
                    skippedProperties.Add(EventProviderPropertyMetadata);
                }
                else
                {
                    var foreignValue = match.EventProvider;
                    // The foreign provider is translated into the corresponding local object; a
                    // foreign null stays null.
                    var localValue = (AbstractEntity)(foreignValue == null ? null : MatchTree.ForeignToLocal(foreignValue));
                    // A local object that is a zombie is treated as missing, so the node does not
                    // point at it.
                    if (localValue != null && localValue.IsZombie)
                        localValue = null;
                    // If the foreign node had a provider but no live local counterpart exists, its
                    // name is saved as a previous value. The refresh step or Rebind can then
                    // resolve it later. The property itself is set to null.
                    if (localValue == null && foreignValue != null)
                    {
                        IReferedByName foreignValueRef = foreignValue;
                        PreviousEventProviderValue = new PreviousValue(this, foreignValueRef);
                    }
                    SetEventProvider(localValue, SetReason.Merge);
                }
                if (Match.SkipProperty(ActivityScreenPropertyMetadata))
                {
                    skippedProperties.Add(ActivityScreenPropertyMetadata);
                }
                else
                {
                    var foreignValue = match.ActivityScreen;
                    // Same translation as for the event provider, done through the screen's
                    // underlying abstract object.
                    var localValue = (IWebScreen)(foreignValue == null ? null : MatchTree.ForeignToLocal(foreignValue.AsAbstractObject));
                    if (localValue != null && localValue.AsAbstractObject.IsZombie)
                        localValue = null;
                    if (localValue == null && foreignValue != null)
                    {
                        IReferedByName foreignValueRef = foreignValue;
                        PreviousActivityScreenValue = new PreviousValue(this, foreignValueRef);
                    }
                    SetActivityScreen(localValue, SetReason.Merge);
                }
                if (Match.SkipProperty(InboxInstructionsPropertyMetadata))
                {
                    skippedProperties.Add(InboxInstructionsPropertyMetadata);
                }
                else
                {
                    SetInboxInstructions(match.InboxInstructions, SetReason.Merge);
                }
                if (Match.SkipProperty(SkippablePropertyMetadata))
                {
                    skippedProperties.Add(SkippablePropertyMetadata);
                }
                else
                {
                    SetSkippable(match.Skippable, SetReason.Merge);
                }
                if (Match.SkipProperty(PublicPropertyMetadata))
                {
                    skippedProperties.Add(PublicPropertyMetadata);
                }
                else
                {
                    SetPublic(match.Public, SetReason.Merge);
                }
            }
            /// <summary>
            /// Merges the four expression-valued properties. Each foreign expression is copied into
            /// this node with its references translated from foreign to local objects. Skipped
            /// properties are recorded instead.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var match = (HumanActivity)Match.ForeignObject;

                // The foreign value is passed so the skip decision can take the expression itself
                // into account.
                if (Match.SkipProperty(UserPropertyMetadata, match?.User))
                {
                    skippedProperties.Add(UserPropertyMetadata);
                }
                else
                {
                    // SetExpression builds the local expression, using the lambda to map each
                    // referenced foreign object to its local match.
                    AbstractExpression.SetExpression(this, UserPropertyDescriptor, match.User, obj => MatchTree.ForeignToLocal(obj));
                    if (match.User != null)
                    {
                        // The new local expression takes over the foreign expression's match, and
                        // that match is pointed back at it. Later merge steps can then pair the
                        // two. This is skipped when the foreign expression is null.
                        User.Match = match.User.Match;
                        User.Match.LocalObject = User;
                    }
                }
                if (Match.SkipProperty(InboxLabelPropertyMetadata, match?.InboxLabel))
                {
                    skippedProperties.Add(InboxLabelPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, InboxLabelPropertyDescriptor, match.InboxLabel, obj => MatchTree.ForeignToLocal(obj));
                    if (match.InboxLabel != null)
                    {
                        InboxLabel.Match = match.InboxLabel.Match;
                        InboxLabel.Match.LocalObject = InboxLabel;
                    }
                }
                if (Match.SkipProperty(DueDatePropertyMetadata, match?.DueDate))
                {
                    skippedProperties.Add(DueDatePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, DueDatePropertyDescriptor, match.DueDate, obj => MatchTree.ForeignToLocal(obj));
                    if (match.DueDate != null)
                    {
                        DueDate.Match = match.DueDate.Match;
                        DueDate.Match.LocalObject = DueDate;
                    }
                }
                if (Match.SkipProperty(ActivationInstantPropertyMetadata, match?.ActivationInstant))
                {
                    skippedProperties.Add(ActivationInstantPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, ActivationInstantPropertyDescriptor, match.ActivationInstant, obj => MatchTree.ForeignToLocal(obj));
                    if (match.ActivationInstant != null)
                    {
                        ActivationInstant.Match = match.ActivationInstant.Match;
                        ActivationInstant.Match.LocalObject = ActivationInstant;
                    }
                }
            }

            /// <summary>
            /// Visits the text that can be translated. InboxInstructions is passed directly as a
            /// property text. Each non-null expression property visits its own text resources, but
            /// only when the kind rules report translation resources for it.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(InboxInstructions), InboxInstructions))
                {
                    action(nameof(InboxInstructions), TextResourceType.Property, InboxInstructions);
                }
                if (User != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(User), User))
                {
                    User.ApplyToTextResources(action);
                }
                if (InboxLabel != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(InboxLabel), InboxLabel))
                {
                    InboxLabel.ApplyToTextResources(action);
                }
                if (DueDate != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DueDate), DueDate))
                {
                    DueDate.ApplyToTextResources(action);
                }
                if (ActivationInstant != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(ActivationInstant), ActivationInstant))
                {
                    ActivationInstant.ApplyToTextResources(action);
                }
            }

            /// <summary>
            /// Human activities are never excluded from a scope, whatever the context or the
            /// property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Scope entries and the top-level scope cache use HumanActivity-specific
            /// implementations.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new HumanActivityScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new HumanActivityScopeCache(this);
            }

            /// <summary>
            /// After the base refresh, reacts to properties changed by an edit, import or merge. It
            /// synchronizes arguments and event state, then tries to resolve saved previous
            /// references. Finally it coerces the two reference properties.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(ActivityScreenPropertyMetadata))
                {
                    // A different activity screen means a different parameter provider, so the
                    // arguments are re-synchronized against it.
                    ArgumentUtils.SynchronizeArguments(this);
                }
                if (wasSet(EventProviderPropertyMetadata))
                {
                    // Choosing an entity that allows event triggers turns on its
                    // ExposeProcessEvents flag, unless it is already on.
                    if (EventProvider is Entity entity && entity.AllowEventTriggers && !entity.ExposeProcessEvents)
                    {
                        entity.ExposeProcessEvents = true;
                    }
                }

                // Event synchronization runs after any import or merge, and whenever the provider
                // or trigger changed.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject ||
                    wasSet(EventProviderPropertyMetadata) || wasSet(EventTriggerPropertyMetadata))
                {
                    OnSynchronizeEvent();
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Zombie nodes keep their saved previous value untouched.
                    if (PreviousEventProviderValue != null && !IsZombie)
                    {
                        if (EventProvider != null)
                        {
                            // A current provider that the descriptor accepts makes the saved name
                            // redundant, so it is dropped.
                            if (EventProviderPropertyDescriptor.IsValid(this, EventProvider))
                            {
                                PreviousEventProviderValue = null;
                            }
                            else
                            {
                                // Otherwise the provider is looked up again from the saved
                                // previous value.
                                EventProvider = EventProviderPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventProviderValue);
                                if (EventProvider == null)
                                {
                                    // If the lookup fails, the reference is registered with the
                                    // owning eSpace by name and the previous value is kept. This
                                    // is what UnboundReferencesNames and Rebind work from.
                                    OwnerESpace.RegisterNamedReference(this, PreviousEventProviderValue);
                                }
                                else
                                {
                                    PreviousEventProviderValue = null;
                                }
                            }
                        }
                        else
                        {
                            // With no provider set at all, the same lookup-or-register step
                            // applies directly.
                            EventProvider = EventProviderPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventProviderValue);
                            if (EventProvider == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousEventProviderValue);
                            }
                            else
                            {
                                PreviousEventProviderValue = null;
                            }
                        }
                    }
                    // The activity screen goes through the same resolve-or-register logic as the
                    // event provider, independently of it.
                    if (PreviousActivityScreenValue != null && !IsZombie)
                    {
                        if (ActivityScreen != null)
                        {
                            if (ActivityScreenPropertyDescriptor.IsValid(this, ActivityScreen))
                            {
                                PreviousActivityScreenValue = null;
                            }
                            else
                            {
                                ActivityScreen = ActivityScreenPropertyDescriptor.GetValueByPreviousValue(this, PreviousActivityScreenValue);
                                if (ActivityScreen == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousActivityScreenValue);
                                }
                                else
                                {
                                    PreviousActivityScreenValue = null;
                                }
                            }
                        }
                        else
                        {
                            ActivityScreen = ActivityScreenPropertyDescriptor.GetValueByPreviousValue(this, PreviousActivityScreenValue);
                            if (ActivityScreen == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousActivityScreenValue);
                            }
                            else
                            {
                                PreviousActivityScreenValue = null;
                            }
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Coercion runs after the resolution above and keeps any previous value still
                    // pending.
                    EventProviderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    ActivityScreenPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            bool IObjectWithWritableName.NameIsOptional => false;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// The activity actions are visited before the base class's name-dependent children, so
            /// they see a rename first.
            /// </summary>
            protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
            {
                if (!Collections.IsEmpty(ActivityActions))
                {
                    foreach (AbstractObject action_ in ActivityActions)
                    {
                        action(action_);
                    }
                }
                base.ForEachNameDependentChildren(action);
            }

            /// <summary>
            /// Adding or deleting a permission invalidates the cached self-verification of every
            /// error handler linked into this node. Renaming or moving a permission does not.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                if (collection == PermissionsCollectionMetadata)
                {
                    if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted)
                    {
                        InLinks.Select(link => link.SourceNode)
                            .OfType<Nodes.ErrorHandler>()
                            .Apply(errorHandler => errorHandler.InvalidateSelfVerifyCache());
                    }
                }
            }

            /// <summary>
            /// The order of this list is the order of the specific descriptors. Collection-valued
            /// children are wrapped with their collection index and a display key.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            LabelPropertyDescriptor,
                            PublicPropertyDescriptor,
                            UserPropertyDescriptor,
                            EventTriggerPropertyDescriptor,
                            EventProviderPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.EventFilters, "EventFilters"),
                            ActivityScreenPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "Arguments"),
                            InboxLabelPropertyDescriptor,
                            InboxInstructionsPropertyDescriptor,
                            DueDatePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Permissions, "Permissions"),
                            SkippablePropertyDescriptor,
                            ActivationInstantPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityOutputParameters, "ActivityOutputParameters"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityCallbacks, "ActivityCallbacks"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Actions, "ActivityActions"),
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once per process under a lock on the type, so concurrent first callers share a
            /// single list. inheritedProperties is created empty here. The combined list therefore
            /// starts from the specific descriptors, and CustomizePropertiesOrder may rearrange it.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(HumanActivity))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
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

            /// <summary>
            /// After base invalidation, only dependents of three properties are invalidated. An
            /// event provider change resets the verification cache of the direct activity output
            /// children. A name change invalidates the compilation-interface hashes of direct
            /// action signature children. A Skippable change resets the verification cache of
            /// direct OnSkip flows.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                if (metadata == EventProviderPropertyMetadata)
                {
                    this
                        .GetDirectChildrenOfType<Variables.ActivityOutput>()
                        .Apply(o => o.InvalidateSelfVerifyCache());
                }
                else
                {
                    if (metadata == NamePropertyMetadata)
                    {
                        this
                            .GetDirectChildrenOfType<AbstractActionSignature>()
                            .Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
                    }
                    else
                    {
                        if (metadata == SkippablePropertyMetadata)
                        {
                            this
                                .GetDirectChildrenOfType<Flows.OnSkip>()
                                .Apply(o => o.InvalidateSelfVerifyCache());
                        }
                    }
                }
            }

            /// <summary>
            /// Adds event-filter checks against the current provider and filters, and the
            /// public-flag check, to the base verification messages.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                VerifyEventFilter(addMessage, EventProvider, EventFilters, EventProviderPropertyDescriptor);
                VerifyPublic(addMessage, Public, PublicPropertyDescriptor);
            }
        }
    }
}
