/*
 * Keeps a flow node that calls a target action, and keeps its Name in step with that target. The
 * displayed name is the target's fixed-up base name (the prefix) followed by CustomName when
 * CustomNameIsSuffix is set, or just CustomName otherwise. When merge or import leaves no live
 * target, a PreviousValue remembers the target by name, and the code later binds it through
 * Rebind, the refresh step or the eSpace's named-reference registry. Property changes flow into
 * InnerRefreshState, which moves data between Name and the two custom-name fields in both
 * directions. The settingName, refreshingName and settingNameCacheProperties flags stop those two
 * directions from feeding back into each other. The node also reports model-feature usages,
 * verification messages, help ids, icons and type suggestions, all taken from the current target.
 */
using static global::ServiceStudio.Model.Variables;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Concurrency;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Telemetry;
using System;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ModelFeatures;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractExecuteAction : AbstractNode, IDownloadAndOpenTarget, IArgumentParametersConsumer<IInputParameter>, ITypeSuggestionsProvider, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IInputParametersConsumer
        {
            /// <summary>
            /// Set while code writes CustomName or CustomNameIsSuffix from Name, in
            /// RefreshNameCacheProperties and in the branch of InnerRefreshState where the target
            /// is cleared. RefreshName checks it, so those writes do not rebuild Name from
            /// half-updated custom fields.
            /// </summary>
            private bool settingName;
            private bool refreshingName; // set while the name is being refreshed
            /// <summary>
            /// InnerRefreshState saves this flag, sets it and then restores it around its
            /// RefreshName call. While it is set, RefreshNameCacheProperties does not split the new
            /// Name back into the custom fields that were just edited.
            /// </summary>
            private bool settingNameCacheProperties; // set while the name-dependent cached properties are refreshed
            /// <summary>
            /// Three static lists shared by every instance and built lazily on first access, so all
            /// nodes expose the same descriptor objects.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region IArgumentParametersConsumer Implementation

            /// <summary>
            /// The target action's descriptor is the one that supplies parameters, so argument
            /// synchronisation follows the Action property.
            /// </summary>
            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor => ActionPropertyDescriptor;

            /// <summary>
            /// Gives the argument machinery the by-name record of a target that could not be
            /// resolved, so it can work with arguments while Action is null.
            /// </summary>
            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue => PreviousActionValue;

            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                // Each new argument is created with this node as its owner.
                return new ServiceStudio.Model.Argument(this);
            }

            /// <summary>
            /// A null Action yields null here, because casting a null reference succeeds.
            /// </summary>
            IInputParametersProvider IInputParametersConsumer.ParametersProvider => (IInputParametersProvider)Action;
            #endregion IArgumentParametersConsumer Implementation


            #region Properties and Rebind

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return Rebind(renamedObj);
            }

            /// <summary>
            /// Returns true when there is nothing pending for this object or the binding succeeded.
            /// It returns false when renamedObj matches the pending name but cannot become the
            /// target. The names are compared without regard to case, so with PreviousName
            /// "GetUser" an object named "getuser" matches.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                bool ret = true;
                // The name this node would use to reference the object can differ from its plain
                // Name, so both are checked against the values stored in PreviousActionValue.
                string nameOfRenamedObjUsedOnActionRef = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string oldName = renamedObj.AsAbstractObject.Name;

                if (PreviousActionValue != null && oldName.EqualsIgnoreCase(PreviousActionValue.PreviousName))
                {
                    // Only an IExecuteActionTarget can become the target. Any other object with a
                    // matching name returns false and leaves the pending reference in place.
                    if (!(renamedObj is IExecuteActionTarget newAction))
                    {
                        ret = false;
                    }
                    else if (nameOfRenamedObjUsedOnActionRef.EqualsIgnoreCase(PreviousActionValue.PreviousNameUsedInReference) &&
                        ActionPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ActionPropertyDescriptor, renamedObj))
                    {

                        // Clearing the previous value after binding takes the name out of
                        // UnboundReferencesNames, so this node stops waiting for the rename.
                        Action = newAction;
                        PreviousActionValue = null;
                    }
                    else
                    {
                        ret = false;
                    }
                }

                return ret;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames => UnboundReferencesNames;

            /// <summary>
            /// Yields at most one name: the name of the target that is still waiting to be bound,
            /// if there is one.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if (PreviousActionValue != null)
                    {
                        yield return PreviousActionValue.PreviousName;
                    }
                }
            }

            #endregion //Properties and Rebind

            #region Copy & Paste methods

            /// <summary>
            /// The base class raises events for the inherited properties. This adds one update
            /// event for each of the node's own merged properties that the merge actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(ActionPropertyMetadata))
                {
                    OnPropertyUpdate(ActionPropertyMetadata);
                }
                if (wasSet(PreviousActionValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousActionValuePropertyMetadata);
                }
                if (wasSet(CustomNamePropertyMetadata))
                {
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                if (wasSet(CustomNameIsSuffixPropertyMetadata))
                {
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
            }

            /// <summary>
            /// Copies each own property from the matched foreign node unless the match says to skip
            /// it, in which case the property goes into skippedProperties. PreviousActionValue is
            /// copied before Action because the Action step may replace it with a fresh
            /// PreviousValue. With the steps swapped, the copy would overwrite that record.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var executeAction = (AbstractExecuteAction)Match.ForeignObject;

                if (Match.SkipProperty(PreviousActionValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousActionValuePropertyMetadata);
                }
                else
                {
                    SetPreviousActionValue(executeAction.PreviousActionValue, SetReason.Merge);
                }
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    this.SetName(executeAction.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(ActionPropertyMetadata))
                {
                    skippedProperties.Add(ActionPropertyMetadata);
                }
                else
                {
                    IExecuteActionTarget action = executeAction.Action;
                    // Maps the foreign target to its local counterpart through the match tree. The
                    // result is null when the foreign node had no target or the match tree returns
                    // no counterpart.
                    IExecuteActionTarget matchedAction = action == null ? null : (IExecuteActionTarget)MatchTree.ForeignToLocal(action.AsAbstractObject);

                    // A local counterpart that is a zombie counts as absent, so the node never
                    // binds to it.
                    if (matchedAction != null && matchedAction.AsAbstractObject.IsZombie)
                    {
                        matchedAction = null;
                    }

                    // The foreign node had a target but no live local one exists. The target is
                    // recorded by name so a later refresh or Rebind can resolve it, and Action is
                    // then set to null.
                    if (matchedAction == null && action != null)
                    {
                        IReferedByName previousValue = action;
                        PreviousActionValue = new PreviousValue(this, previousValue);
                    }

                    this.SetAction(matchedAction, SetReason.Merge);
                }
                if (Match.SkipProperty(CustomNamePropertyMetadata))
                {
                    skippedProperties.Add(CustomNamePropertyMetadata);
                }
                else
                {
                    this.SetCustomName(executeAction.CustomName, SetReason.Merge);
                }
                if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
                {
                    skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
                }
                else
                {
                    this.SetCustomNameIsSuffix(executeAction.CustomNameIsSuffix, SetReason.Merge);
                }
            }
            #endregion

            #region Name
            /// <summary>
            /// Assigns the backing field directly from the loaded custom-name fields, bypassing
            /// SetName, so loading recomputes the name without going through the setter.
            /// </summary>
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                _name = CalculateName();
            }

            internal void RefreshName()
            {
                RefreshName(CustomName, CustomNameIsSuffix);
            }

            /// <summary>
            /// Rebuilds Name from the prefix and the custom name. For example, prefix "GetUser"
            /// with custom name "2" and the suffix flag set gives "GetUser2", and with the flag
            /// clear gives "2". Nothing happens while either guard is already set.
            /// </summary>
            private void RefreshName(string customName, bool customNameIsSuffix)
            {
                if (!settingName && !refreshingName)
                {
                    // Guards against re-entry while SetName runs. The finally block resets the
                    // flag even if SetName throws, so later refreshes are not blocked for good.
                    refreshingName = true;
                    try
                    {
                        if (customNameIsSuffix)
                        {
                            SetName(GetNamePrefix() + customName);
                        }
                        else
                        {
                            SetName(customName);
                        }
                    }
                    finally
                    {
                        refreshingName = false;
                    }
                }
            }

            /// <summary>
            /// Uses the same composition as RefreshName but only returns the value, for callers
            /// that assign _name without raising a name change.
            /// </summary>
            private string CalculateName()
            {
                if (!CustomNameIsSuffix)
                {
                    return CustomName;
                }
                else
                {
                    return GetNamePrefix() + CustomName;
                }
            }

            /// <summary>
            /// Computes the name only while the owning eSpace is loading, with the
            /// FixNestedRecordsMarkingModuleAsModifiedOnLoad feature on and no name update in
            /// progress. It returns true only when that yields a non-null name.
            /// </summary>
            private bool TryCalculateNameWhileLoading()
            {
                if (settingName || refreshingName || !OwnerESpace.IsLoading || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
                {
                    return false;
                }

                _name = CalculateName();
                return _name != null;
            }

            /// <summary>
            /// The inverse of RefreshName: splits _name into the prefix and a custom suffix. With
            /// prefix "GetUser", the name "GetUser2" gives CustomNameIsSuffix true and CustomName
            /// "2", while "Fetch" gives false and "Fetch". The prefix test is case-sensitive, and
            /// an empty prefix or empty name always takes the second branch.
            /// </summary>
            private void RefreshNameCacheProperties()
            {
                if (!settingName && !settingNameCacheProperties)
                {
                    // Writing the two custom fields can trigger a refresh that would call
                    // RefreshName. Setting settingName first makes that call return at once, so
                    // Name is not rewritten from the partial state.
                    settingName = true;
                    try
                    {
                        //check if name starts with the prefix
                        string prefix = GetNamePrefix();
                        if (!StringUtils.IsEmpty(prefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(prefix))
                        {
                            CustomNameIsSuffix = true;
                            CustomName = _name.Substring(prefix.Length);
                        }
                        else
                        {
                            CustomNameIsSuffix = false;
                            CustomName = _name;
                            // A whole name that IsDefaultName accepts is replaced by the target's
                            // base name for this node, so a default name follows the target
                            // instead of staying fixed.
                            if (Action != null && !StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName))
                            {
                                SetName( ((IObject)Action).GetBaseNameForCalculatedName(this));
                            }
                        }
                    }
                    finally
                    {
                        settingName = false;
                    }
                }
            }

            // Implementation for the interface IObjectWithCalculatedName
            string IObjectWithCalculatedName.NamePrefix => GetNamePrefix();

            /// <summary>
            /// The prefix comes from the live target if there is one, otherwise from the stored
            /// previous value. A node whose target is unresolved therefore keeps splitting its name
            /// the same way.
            /// </summary>
            private string GetNamePrefix()
            {
                return GetNamePrefix(Action, PreviousActionValue, AbstractObjectKind);
            }


            /// <summary>
            /// Returns the target's base name for the given kind, or the previous value's
            /// referenced name when nameProvider is null. A non-empty result is then passed through
            /// FixName with the kind's extended-name flag and length limit, and trimmed. A null or
            /// empty name is returned as it is.
            /// </summary>
            private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
            {
                string actionName;

                if (nameProvider == null)
                {
                    actionName = previousValue?.PreviousNameUsedInReference;
                }
                else
                {
                    actionName = nameProvider.GetBaseNameForCalculatedName(kind);
                }

                if (!StringUtils.IsEmpty(actionName))
                {
                    actionName = StringUtils.FixName(actionName, kind.HasExtendedName, kind.NameLimit).Trim();
                }
                return actionName;
            }

            #endregion

            #region Actions

            /// <summary>
            /// Only a rename of the current target recomputes this node's name. Renames of other
            /// referenced objects go only to the base class.
            /// </summary>
            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
            {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);

                if (referedObject == Action)
                {
                    this.RefreshName();
                }
            }

            /// <summary>
            /// Brings the name fields into line before the base refresh runs, synchronises
            /// arguments after it, and only then resolves any pending by-name target and coerces
            /// the value for import or merge.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject)
                {
                    RefreshName();
                }

                if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
                {
                    // The flag is saved and restored, not simply cleared, so a caller that already
                    // set it keeps its value after this nested refresh.
                    bool settingNameCacheProperties = this.settingNameCacheProperties;
                    this.settingNameCacheProperties = true;
                    RefreshName();
                    this.settingNameCacheProperties = settingNameCacheProperties;
                }

                if (wasSet(ActionPropertyMetadata))
                {
                    if (Action != null)
                    {
                        // A new target replaces the name outright when the custom part is not a
                        // suffix and is empty or a default name. For example, with CustomName ""
                        // the Name becomes the target's base name. Otherwise the custom part is
                        // kept and the name is rebuilt around the new prefix.
                        if (!CustomNameIsSuffix && (StringUtils.IsEmpty(CustomName) || IsDefaultName(CustomName)))
                        {
                            SetName(Action.GetBaseNameForCalculatedName(this));
                        }
                        else
                        {
                            RefreshName();
                        }
                    }
                    else
                    {
                        // With the target cleared there is no prefix to rely on. The current Name
                        // is stored as a plain custom name so later refreshes keep it, and
                        // settingName stops RefreshName from rewriting it meanwhile.
                        if (!settingName)
                        {
                            settingName = true;
                            try
                            {
                                CustomNameIsSuffix = false;
                                CustomName = Name;
                            }
                            finally
                            {
                                settingName = false;
                            }
                        }
                    }
                }

                // A direct edit of Name is split back into prefix and custom part.
                if (wasSet(NamePropertyMetadata))
                {
                    RefreshNameCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Runs after the base refresh so the arguments follow the newly set target's
                // parameters.
                if (wasSet(ActionPropertyMetadata))
                {
                    this.SynchronizeArguments();
                }

                // For imported or merged nodes that are not zombies, a pending target is resolved.
                // A current Action that the descriptor accepts makes the record unnecessary.
                // Otherwise the target is looked up from the record: if found, the node binds to
                // it and drops the record; if not, the record is registered with the eSpace for a
                // later rebind.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousActionValue != null && !IsZombie)
                    {
                        if (Action != null)
                        {
                            if (ActionPropertyDescriptor.IsValid(this, Action))
                            {
                                PreviousActionValue = null;
                            }
                            else
                            {
                                Action = ActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousActionValue);
                                if (Action == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousActionValue);
                                }
                                else
                                {
                                    PreviousActionValue = null;
                                }
                            }
                        }
                        else
                        {
                            Action = ActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousActionValue);
                            if (Action == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousActionValue);
                            }
                            else
                            {
                                PreviousActionValue = null;
                            }
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Coercion runs only for import and merge, and only after the
                    // pending-reference resolution above.
                    ActionPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #endregion //Actions

            #region Properties

            /// <summary>
            /// The name is always required for this node.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// Built once and shared. When it is reached through PropertyCollection, the first
            /// build happens inside that lock.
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
                            ActionPropertyDescriptor,
                            CustomNamePropertyDescriptor,
                            CustomNameIsSuffixPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object means only one thread at a time builds the shared
                    // lists. The inherited list is created empty here, so the combined list holds
                    // these descriptors in the order CustomizePropertiesOrder gives.
                    lock (typeof(AbstractExecuteAction))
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

            #endregion

            #region ModelFeature

            /// <summary>
            /// Reports an ElementsMetadata usage when any metadata child's kind has a model feature
            /// other than ElementsMetadata, a null feature included.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// BulkEntityActions is reported only for bulk create-or-update or delete-all targets
            /// whose parent is a non-client Entity. A target without an Entity parent counts as
            /// client through the ?? true and adds nothing. Targets under a ReferenceEntity also
            /// report ReferencedEntityActions.
            /// </summary>
            internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.AddModelFeaturesUsages(addUsage);

                if (Action != null)
                {
                    var parentEntity = (((IObjectSignature)Action).Parent as Entity);
                    bool entityIsClient = parentEntity?.IsClientEntity ?? true;
                    if (!entityIsClient)
                    {
                        if (Action is EntityActions.CreateOrUpdateAllEntity || Action is EntityActions.DeleteAllEntity)
                        {
                            addUsage(ModelFeatures.ModelFeatures.BulkEntityActions, ActionPropertyDescriptor);
                        }
                    }
                }

                if (Action != null && ((IObjectSignature)Action).Parent is ReferenceEntity)
                {
                    addUsage(ModelFeatures.ModelFeatures.ReferencedEntityActions, ActionPropertyDescriptor);
                }
            }
            #endregion //ModelFeature

            #region Verify

            /// <summary>
            /// Adds warnings for entity actions inside loops that have a bulk equivalent, and for
            /// server calls from client flows. It also rejects targets that a client function
            /// cannot call.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                //Check to see if we are using a old style entity action, and if so, verify if we have an equivalent Bulk action
                if (FeaturesProvider.Values.DBSplit_NewBulkEntityActions &&
                    Action is AbstractEntityAction action && this.IsInsideCycle(3) && action.TryGetEquivalentBulkEntityAction(out AbstractEntityAction bulkEntityActionEquivalent))
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.EntityActionInsideLoop, Name, bulkEntityActionEquivalent.Name));
                }

                if (Parent is IClientActionFlow parent && Action != null && Action.IsIServerExecuteActionClientSideTarget())
                {
                    if (((IAction)Action).InputParameters.Any(p => (p.VariableType is BasicTypes.Object)) ||
                        ((IAction)Action).OutputParameters.Any(p => (p.VariableType is BasicTypes.Object)))
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidClientAction_UnsupportedParameterType, parent.AsAbstractObject.DisplayName, DisplayName));
                    }

                    // Looks for any other execute action among the neighbouring nodes that also
                    // calls a server-side target. This node is excluded, so it does not match
                    // itself.
                    bool isConsecutiveServerInteraction = GetSelfAndPreviousOrNextNodes(null, true)
                        .OfType<AbstractExecuteAction>()
                        .Where(n => n != this && n.Action.IsIServerExecuteActionClientSideTarget())
                        .Any();

                    if (isConsecutiveServerInteraction)
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.ConsecutiveServerInteractions, parent.AsAbstractObject.DisplayName));
                    }
                    else if (parent is ServiceStudio.Model.Flows.AbstractFlowWithScope parentFlowWithScope && this.IsBeingIterated(parentFlowWithScope))
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.IteratedServerInteraction, DisplayName));
                    }
                }

                // A client function reports at most one message for this node, checked in this
                // order: server action, local-storage entity action, built-in system action, then
                // any other target that is not itself a function.
                if (Parent is ServiceStudio.Model.NRFlows.AbstractClientActionFlow clientActionFlow && clientActionFlow.IsFunction && Action != null)
                {
                    if (this.Action.IsIServerExecuteActionClientSideTarget())
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFunction_UnsupportedServerAction, clientActionFlow.DisplayName, DisplayName));
                        return;
                    }

                    if (!((IAction)Action).IsFunction)
                    {
                        if (Action is AbstractEntityAction)
                        {
                            addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFunction_UnsupportedLocalStorage, clientActionFlow.DisplayName, DisplayName));
                            return;
                        }
                        else if (Action is ReferenceClientAction referenceClientAction && referenceClientAction.IsBuiltinAction)
                        {
                            addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFunction_UnsupportedSystemAction, clientActionFlow.DisplayName, Action.SafeDisplayName()));
                            return;
                        }

                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFunction_UnsupportedExecuteAction, clientActionFlow.DisplayName, Action.SafeDisplayName()));
                    }
                }
            }

            #endregion

            #region ExcludeFromScope

            /// <summary>
            /// A null context never excludes the node. Otherwise the node is excluded when it has
            /// no target, its target is a web destination without outputs, or its target has no
            /// output parameters.
            /// </summary>
            public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                if (context == null)
                {
                    return false;
                }
                return Action == null ||
                       Action is IExecutableWebDestinationWithNoOutputs ||
                       ((IAction)Action).OutputParameters.IsEmpty();
            }
            #endregion //ExcludeFromScope

            #region Generic Outputs and Watches

            /// <summary>
            /// Returns only the target's output parameters of the generic kind, and an empty
            /// sequence when there is no target.
            /// </summary>
            public IEnumerable<AbstractGenericOutputParameter> GetOutputParameters()
            {
                if (Action == null)
                {
                    return Enumerable.Empty<AbstractGenericOutputParameter>();
                }

                return ((IAction)Action).OutputParameters.OfType<AbstractGenericOutputParameter>();
            }


            /// <summary>
            /// True only when a target is set and it has at least one output parameter.
            /// </summary>
            public bool IsIndeedWatchable => Action != null && !((IAction)Action).OutputParameters.IsEmpty();

            #endregion // Generic Outputs and Watches

            #region Icon

            /// <summary>
            /// Uses the target's own icon. Without a target, it uses the icon of the kind that a
            /// new action created under the parent would have.
            /// </summary>
            public override Icon Icon
            {
                get
                {
                    if (Action != null)
                    {
                        return Action.AsAbstractObject.Icon;
                    }
                    return GetKindForNewActionToCreate().GetIconForObject(Parent.AsAbstractObject, true);
                }
            }

            #endregion //Icon

            /// <summary>
            /// After the base refresh, a newly set non-null target triggers the name-change
            /// handling. The record literal expressions inside arguments are then re-typed, and any
            /// error there is handled silently under the given label. The dependent caches are
            /// invalidated even when the target was cleared.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(ActionPropertyMetadata))
                {
                    if (Action != null)
                    {
                        OnAfterNameChange();
                        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() => Arguments?.Cast<IArgument>().Apply(x => x.GetAllDescendantsOfType<RecordLiteralExpression>().Apply(a => a.UpdateExpressionType(true)))), "AbstractExecuteAction - RefreshState - UpdateExpressionType");
                    }
                    InvalidateDependentCaches();
                }
            }
            
            /// <summary>
            /// Looks only at the direct parent. A web screen action or web preparation inside a web
            /// block clears that block's notify-widget cache, and an async parent recursively
            /// invalidates its async state.
            /// </summary>
            private void InvalidateDependentCaches()
            {
                if (Parent is Flows.WebScreenAction webScreenAction)
                {
                    if (webScreenAction.GetParent() is WebBlock webBlock)
                    {
                        webBlock.InvalidateCallsNotifyWidget();
                    }
                }
                else if (Parent is Flows.WebPreparation webPreparation)
                {
                    if (webPreparation.GetParent() is WebBlock webBlock)
                    {
                        webBlock.InvalidateCallsNotifyWidget();
                    }
                }
                else if (Parent is IAsyncAction parentAsAsyncAction)
                {
                    parentAsAsyncAction.RecursivelyInvalidateIsAsync();
                }
            }

            /// <summary>
            /// Deleting the node removes its call, so the same caches are invalidated before the
            /// deletion goes on.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                InvalidateDependentCaches();
            }

            #region Extra Properties

            /// <summary>
            /// The target's own help id is used only for Service Center reference actions and
            /// element action signatures, and only when it is non-zero. Otherwise the kind's
            /// default is returned.
            /// </summary>
            public override int HelpId
            {
                get
                {
                    if ((Action is AbstractReferenceAction action && action.ParentReference.IsServiceCenterReference) ||
                        Action is AbstractElementActionSignature)
                    {
                        if (Action.AsAbstractObject.HelpId != 0)
                        {
                            return Action.AsAbstractObject.HelpId;
                        }
                    }
                    return AbstractExecuteActionKind.HelpId;
                }
            }

            /// <summary>
            /// Follows the same rule as HelpId, but falls back to the kind's property help id.
            /// </summary>
            public override int PropertyHelpId
            {
                get
                {
                    if ((Action is AbstractReferenceAction action && action.ParentReference.IsServiceCenterReference) ||
                        Action is AbstractElementActionSignature)
                    {
                        if (Action.AsAbstractObject.HelpId != 0)
                        {
                            return Action.AsAbstractObject.HelpId;
                        }
                    }
                    return AbstractExecuteActionKind.PropertyHelpId;
                }
            }

            #endregion //Extra Properties

            /// <summary>
            /// Gives suggestions from the target's input parameters followed by its output
            /// parameters, each labelled with the node name and parameter name. For example, node
            /// "GetUser" with parameter "Id" gives "GetUser.Id". Without a target the result is
            /// empty.
            /// </summary>
            IEnumerable<PropertyDescriptor.PredefinedValue> ITypeSuggestionsProvider.GetTypeSuggestions<TargetType>(bool showListType, bool useClientEntitiesPreferably)
            {
                return Action == null
                    ? Enumerable.Empty<PropertyDescriptor.PredefinedValue>()
                    : ((IAction)Action).InputParameters.Cast<IObjectWithTypeProperty>()
                        .Concat(((IAction)Action).OutputParameters.Cast<IObjectWithTypeProperty>())
                        .SelectMany(p => p.Type.ToTypeSuggestions<TargetType>(Name + "." + p.AsAbstractObject.Name, Icon, showListType, useClientEntitiesPreferably));                
            }

        }
    }
}
