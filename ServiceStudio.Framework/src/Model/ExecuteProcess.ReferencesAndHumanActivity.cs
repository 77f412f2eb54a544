/*
 * Models a process node that runs another process, plus the interface mappings of a human activity
 * node. An ExecuteProcess node holds a reference to a process, its arguments, and a name built in
 * one of two ways: either a plain custom name, or a prefix taken from the process followed by a
 * custom suffix. Saving, loading and merging copy these fields, and copying the process reference
 * falls back to a by-name previous value when no live target exists. InnerRefreshState then brings
 * the name, the cached CustomName/CustomNameIsSuffix pair and the arguments back in line, and
 * tries to resolve that previous value. The flags settingName, refreshingName and
 * settingNameCacheProperties stop RefreshName and RefreshNameCacheProperties from calling each
 * other in a loop. The HumanActivity part maps IProcessNode, IFlowNode and IHumanActivityNode
 * members onto the class's own properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using BridaNia.Internal.Db;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class ExecuteProcess : AbstractNamedProcessActivity,
            IExecuteProcessNode, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName,
            IArgumentParametersConsumer<IInputParameter>, IInputParametersConsumer
        {
            /// <summary>
            /// Set while CustomName and CustomNameIsSuffix are being written from the name, by
            /// RefreshNameCacheProperties or by the process-cleared branch of InnerRefreshState.
            /// RefreshName and TryCalculateNameWhileLoading do nothing while it is set, so these
            /// writes cannot recompute the name.
            /// </summary>
            private bool settingName;
            private bool refreshingName; // set while the name is being refreshed
            /// <summary>
            /// RefreshNameCacheProperties skips its work while this is set, so a name recomputed
            /// from the custom fields is not split back into them.
            /// </summary>
            private bool settingNameCacheProperties; // set while the name-dependent cached properties are refreshed
            /// <summary>
            /// Static lists shared by every instance, built lazily by the property collection
            /// getters.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Name is written only for document savers. A regular load rebuilds _name from
            /// CustomName and the prefix in OnAfterLoad.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.IsDocSaver)
                {
                    saver.AddAttribute(NamePropertyMetadata, this.Name);

                }
                if (saver.ShouldSave(this, ProcessPropertyMetadata))
                    saver.SaveReference(this, ProcessPropertyMetadata, PreviousProcessValuePropertyMetadata, _process == null ? null : _process.AsAbstractObject);
                if (saver.ShouldSave(this, PreviousProcessValuePropertyMetadata))
                {
                    // The previous value is written only while the reference is unresolved. Once a
                    // process is bound, any remaining previous value is not saved.
                    if (_previousProcessValue != null && _process == null)
                    {
                        saver.AddAttribute(PreviousProcessValuePropertyMetadata, _previousProcessValue);
                    }
                }
                if (saver.ShouldSave(this, CustomNamePropertyMetadata))
                    saver.AddAttribute(CustomNamePropertyMetadata, this._customName);
                if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
                    saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, this._customNameIsSuffix);
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ArgumentsCollectionMetadata))
                {
                    // Loads the argument children into the Arguments collection after the base
                    // children.
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Arguments);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
            }

            // When changing this method, also change the one on ExecuteProcessScopeEntry
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // Matched by reference identity. Replacing the current process goes through
                // SetProcess with ReferenceReplaced, so the change takes the normal setter path.
                if (_process != null && ReferenceEquals(previousObject, _process.AsAbstractObject))
                {
                    var newProcess = newObject as IProcess;
                    SetProcess(newProcess, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // Change tracking must be off here, because the field is cleared directly and no
                // setter runs for this change.
                this.OwnerESpace.TrackChanges.MustBeFalse();
                if (_process != null && ReferenceEquals(previousObject, _process.AsAbstractObject))
                {
                    this._process = null;
                }
            }

            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    // Yields the base references first, then the process if one is bound.
                    foreach (AbstractObject obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }
                    if (_process != null)
                        yield return _process.AsAbstractObject;
                }
            }


            #region IArgumentParametersConsumer Members

            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
            {
                //no action needed
                return null;
            }

            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(Object stateBeforeSynchronization)
            {
                //no action needed
            }

            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments => Arguments.Cast<IArgument<IInputParameter>>();

            /// <summary>
            /// The bound process provides the parameters, so this is null while the node is
            /// unbound.
            /// </summary>
            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider => Process;

            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor => ProcessPropertyDescriptor;

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue => PreviousProcessValue;

            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                // New arguments are created owned by this node.
                return new Argument(this);
            }

            #endregion IArgumentParametersConsumer Members

            #region IInputParametersConsumer Members

            IInputParametersProvider IInputParametersConsumer.ParametersProvider => Process;

            #endregion IInputParametersConsumer Members

            #region IObjectWithPropertiesReferedByName Members

            /// <summary>
            /// Returns true when there is no pending previous value or the renamed object's current
            /// name doesn't match it, which leaves nothing to do, and also when the rebind
            /// succeeds. Returns false when the name matches but the object is not a process or a
            /// check fails. Example: previous name "Approve" and a process now named "approve"
            /// (case-insensitive) whose earlier reference name matches: Process is set and
            /// PreviousProcessValue is cleared.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                bool res = true;
                // The name the renamed object had as seen from this node, compared against the
                // stored PreviousNameUsedInReference.
                string previousNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string currentName = renamedObj.AsAbstractObject.Name;
                if (this.PreviousProcessValue != null &&
                    currentName.EqualsIgnoreCase(this.PreviousProcessValue.PreviousName))
                {
                    IProcess renamed = renamedObj as IProcess;
                    if (renamed == null)
                    {
                        res = false;
                    }
                    else if (previousNameUsedInReference.EqualsIgnoreCase(this.PreviousProcessValue.PreviousNameUsedInReference) &&
                        ProcessPropertyDescriptor.IsValid(this, renamedObj) &&
                        this.IsValidValueForPropertyRebind(ProcessPropertyDescriptor, renamedObj))
                    {
                        this.Process = renamed;
                        this.PreviousProcessValue = null;
                    }
                    else
                    {
                        res = false;
                    }
                }
                return res;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    // Yields at most one name: the process name still waiting to be rebound.
                    if (this.PreviousProcessValue != null)
                    {
                        yield return this.PreviousProcessValue.PreviousName;
                    }
                }
            }

            #endregion IObjectWithPropertiesReferedByName Members

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // After the base events, raises an update for each of this node's five properties
                // that the merge set.
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(ProcessPropertyMetadata))
                    OnPropertyUpdate(ProcessPropertyMetadata);
                if (wasSet(PreviousProcessValuePropertyMetadata))
                    OnPropertyUpdate(PreviousProcessValuePropertyMetadata);
                if (wasSet(CustomNamePropertyMetadata))
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                if (wasSet(CustomNameIsSuffixPropertyMetadata))
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }

            // When changing this method, also change the one on ExecuteProcessScopeEntry
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // Assumes the matched foreign object is also an ExecuteProcess; the cast throws
                // otherwise.
                var foreignExecuteProcess = (ExecuteProcess)Match.ForeignObject;

                // Each property is either recorded as skipped or copied with SetReason.Merge, in a
                // fixed order.
                if (Match.SkipProperty(PreviousProcessValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousProcessValuePropertyMetadata);
                }
                else
                {
                    // Merged before the process, because the process branch below can replace it
                    // with a previous value built from the foreign process.
                    SetPreviousProcessValue(foreignExecuteProcess.PreviousProcessValue, SetReason.Merge);
                }

                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(foreignExecuteProcess.Name, SetReason.Merge);
                }

                if (Match.SkipProperty(ProcessPropertyMetadata))
                {
                    skippedProperties.Add(ProcessPropertyMetadata);
                }
                else
                {
                    IReferedByName foreignProcess = foreignExecuteProcess.Process;
                    // The foreign process is mapped to its local match. A zombie local match
                    // counts as no match.
                    IProcess process = foreignProcess == null ? null : (IProcess)MatchTree.ForeignToLocal(foreignProcess.AsAbstractObject);
                    if (process != null && process.AsAbstractObject.IsZombie)
                    {
                        process = null;
                    }
                    // The foreign node had a process but there is no live local one, so its
                    // identity is kept as a previous value. That lets it be rebound by name later
                    // while the reference itself is set to null.
                    if (process == null && foreignProcess != null)
                    {
                        PreviousProcessValue = new PreviousValue(this, foreignProcess);
                    }
                    SetProcess(process, SetReason.Merge);
                }

                if (Match.SkipProperty(CustomNamePropertyMetadata))
                {
                    skippedProperties.Add(CustomNamePropertyMetadata);
                }
                else
                {
                    SetCustomName(foreignExecuteProcess.CustomName, SetReason.Merge);
                }

                if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
                {
                    skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
                }
                else
                {
                    SetCustomNameIsSuffix(foreignExecuteProcess.CustomNameIsSuffix, SetReason.Merge);
                }
            }

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                // This node is never excluded from scope.
                return false;
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ExecuteProcessScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ExecuteProcessScopeCache(this);
            }

            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();

                // Rebuilds the name from the custom fields. Example: CustomNameIsSuffix true,
                // prefix "Approve", CustomName "Task" gives "ApproveTask".
                this._name = this.CalculateName();
            }

            internal void RefreshName()
            {
                // Rebuilds the name from the currently stored custom fields.
                RefreshName(CustomName, CustomNameIsSuffix);
            }

            private void RefreshName(string customName, bool customNameIsSuffix)
            {
                // Skipped while the custom fields are being written from the name, or while a
                // refresh is already running, because SetName below can lead back here.
                if (!settingName && !refreshingName)
                {
                    refreshingName = true;
                    try
                    {
                        if (customNameIsSuffix)
                        {
                            // A null prefix concatenates as empty, so with no process and no
                            // previous value the name is just customName.
                            SetName(this.GetNamePrefix() + customName);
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
            /// Same rule as RefreshName, but only returns the result; nothing is set.
            /// </summary>
            private string CalculateName()
            {
                if (!this.CustomNameIsSuffix)
                {
                    return CustomName;
                }
                return this.GetNamePrefix() + CustomName;
            }

            /// <summary>
            /// Returns false without touching _name unless the module is loading, no name update is
            /// under way and the feature flag is on. Otherwise it computes _name and reports
            /// whether it is non-null.
            /// </summary>
            private bool TryCalculateNameWhileLoading()
            {
                // Workaround for FRAGALE-46003 - checking for an EntityRecordType triggers the calculation of records metadata
                if (settingName || refreshingName || !OwnerESpace.IsLoading
                    || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
                    return false;

                this._name = this.CalculateName();
                return this._name != null;
            }

            /// <summary>
            /// The inverse of RefreshName: splits _name into prefix and custom part. Example:
            /// prefix "Approve", _name "ApproveTask" gives CustomNameIsSuffix true and CustomName
            /// "Task". StartsWith here is case-sensitive.
            /// </summary>
            private void RefreshNameCacheProperties()
            {
                if (!settingName && !settingNameCacheProperties)
                {
                    // Held for the whole split, so any RefreshName reached while CustomName and
                    // CustomNameIsSuffix are written returns early instead of rewriting _name.
                    settingName = true;
                    try
                    {
                        string prefix = this.GetNamePrefix();
                        if (!prefix.IsEmpty() && !this._name.IsEmpty() && this._name.StartsWith(prefix))
                        {
                            this.CustomNameIsSuffix = true;
                            this.CustomName = this._name.Substring(prefix.Length);
                        }
                        else
                        {
                            // The name doesn't carry the prefix, so the whole name becomes a plain
                            // custom name.
                            this.CustomNameIsSuffix = false;
                            this.CustomName = this._name;
                            // With a process bound, a default-style name is swapped for the
                            // process's base calculated name.
                            if (this.Process != null && !CustomName.IsEmpty() && IsDefaultName(CustomName))
                            {
                                SetName(this.Process.GetBaseNameForCalculatedName(this));
                            }
                        }
                    }
                    finally
                    {
                        settingName = false;
                    }
                }
            }

            string IObjectWithCalculatedName.NamePrefix => this.GetNamePrefix();

            private string GetNamePrefix()
            {
                return GetNamePrefix(Process, PreviousProcessValue, AbstractObjectKind);
            }

            /// <summary>
            /// Uses the process's base name for this kind. When unbound, it uses the previous
            /// value's name-used-in-reference, so an unresolved reference keeps its prefix. A
            /// non-empty result is passed through FixName with the kind's extended-name flag and
            /// name limit, then trimmed. Returns null when neither source exists.
            /// </summary>
            private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
            {
                string str;
                if (nameProvider == null)
                {
                    str = previousValue == null ? null : previousValue.PreviousNameUsedInReference;
                }
                else
                {
                    str = nameProvider.GetBaseNameForCalculatedName(kind);
                }
                if (!str.IsEmpty())
                {
                    str = StringUtils.FixName(str, kind.HasExtendedName, kind.NameLimit).Trim();
                }

                return str;
            }

            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
            {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
                // A rename of the bound process re-derives this node's name, so prefix-based names
                // follow the process.
                if (ReferenceEquals(referedObject, Process))
                {
                    RefreshName();
                }
            }

            /// <summary>
            /// Order matters: import refresh, then custom fields to name, then process to name,
            /// then name to custom fields. After that come the base refresh, argument sync,
            /// previous-value resolution and coercion.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject)
                {
                    RefreshName();
                }

                if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
                {
                    // The flag is saved and restored rather than cleared, since this may run
                    // inside another refresh that already holds it.
                    bool prevSettingNameCacheProperties = settingNameCacheProperties;
                    this.settingNameCacheProperties = true;
                    RefreshName();
                    settingNameCacheProperties = prevSettingNameCacheProperties;
                }

                if (wasSet(ProcessPropertyMetadata))
                {
                    if (this.Process != null)
                    {
                        // Unless the CustomName is already valid ( exists AND is a non-default name ) - then update it
                        if (!this.CustomNameIsSuffix && (this.CustomName.IsEmpty() || IsDefaultName(this.CustomName)))
                        {
                            SetName(this.Process.GetBaseNameForCalculatedName(this));
                        }
                        else
                        {
                            RefreshName();
                        }
                    }
                    else if (!settingName)
                    {
                        // With the process cleared, the full current Name becomes a plain custom
                        // name so it survives losing its prefix. Example: "ApproveTask" with
                        // suffix true becomes CustomName "ApproveTask" with CustomNameIsSuffix
                        // false.
                        settingName = true;
                        try
                        {
                            this.CustomNameIsSuffix = false;
                            this.CustomName = this.Name;
                        }
                        finally
                        {
                            settingName = false;
                        }
                    }
                }
                if (wasSet(NamePropertyMetadata))
                {
                    // A Name set directly is split back into the custom fields.
                    RefreshNameCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(ProcessPropertyMetadata))
                {
                    // Arguments are synchronized with the new process's parameters after the base
                    // refresh.
                    this.SynchronizeArguments();
                }

                // After import or merge, a pending previous value on a live node is resolved. A
                // valid bound process just drops it. Otherwise the process is looked up from the
                // previous value: if found, the previous value is cleared; if not, it is
                // registered with OwnerESpace as a named reference for a later rebind.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousProcessValue != null && !IsZombie)
                    {
                        if (Process != null)
                        {
                            if (ProcessPropertyDescriptor.IsValid(this, Process))
                            {
                                PreviousProcessValue = null;
                            }
                            else
                            {
                                Process = ProcessPropertyDescriptor.GetValueByPreviousValue(this, PreviousProcessValue);
                                if (Process == null)
                                {
                                    this.OwnerESpace.RegisterNamedReference(this, PreviousProcessValue);
                                }
                                else
                                {
                                    PreviousProcessValue = null;
                                }
                            }
                        }
                        else
                        {
                            Process = ProcessPropertyDescriptor.GetValueByPreviousValue(this, PreviousProcessValue);
                            if (Process == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, PreviousProcessValue);
                            }
                            else
                            {
                                PreviousProcessValue = null;
                            }
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Coerces the process value while keeping its previous value, after import or
                    // merge only.
                    ProcessPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #region IObjectWithWritableName Members

            /// <summary>
            /// Name is mandatory for this node.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            #endregion IObjectWithWritableName Members

            #region SpecificProperties machinery

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // Built once and shared by every instance; the Arguments entry wraps the
                        // child collection by its index.
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            ProcessPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments"),
                            CustomNamePropertyDescriptor,
                            CustomNameIsSuffixPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The type-object lock guards the lazy build of both lists. The combined list
                    // is the inherited description and label followed by the specific properties,
                    // reordered by CustomizePropertiesOrder and cached for every instance.
                    lock (typeof(ExecuteProcess))
                    {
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
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            this.CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion SpecificProperties machinery

            #region Icon

            public override Icon Icon
            {
                get
                {
                    // The node shows the bound process's icon, and the base icon only when
                    // unbound.
                    if (Process != null)
                    {
                        return Process.AsAbstractObject.Icon;
                    }
                    return base.Icon;
                }
            }

            #endregion Icon

        }

        public sealed partial class HumanActivity : AbstractNamedProcessActivity,
            IHumanActivityNode,
            IInputParametersProvider
        {
            /// <summary>
            /// Passed by reference to GetPermissions and GetTargets, so the helper can store a
            /// wrapper here.
            /// </summary>
            private CollectionOfModelObjects<Permission, BridaNia.Model.Logic.IRoleSignature> permissionsWrapper;
            private global::ServiceStudio.Model.API.CollectionOfModelObjects<global::ServiceStudio.Model.AbstractLink, global::BridaNia.Model.Processes.Nodes.IProcessNode> targetsWrapper;
            /// <summary>
            /// A new wrapper over this.Metadata is created on each access; the element conversion
            /// is the identity.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            /// <summary>
            /// Yields an empty sequence when TextResources is null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => (this.TextResources?.Resources) ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// The model Culture is converted to a CultureInfo before the translation is stored.
            /// </summary>
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);
            /// <summary>
            /// Connectors are the outgoing Links filtered to the V1 connector type;
            /// IncomingConnectors does the same over InLinks.
            /// </summary>
            IEnumerable<BridaNia.Model.Processes.IProcessConnector> IProcessNode.Connectors => this.Links.OfV1Type<BridaNia.Model.Processes.IProcessConnector>();
            string IProcessNode.CreatedBy { get => this.CreatedBy; set => this.CreatedBy = value; }
            IEnumerable<BridaNia.Model.Processes.IProcessConnector> IProcessNode.IncomingConnectors => this.InLinks.OfV1Type<BridaNia.Model.Processes.IProcessConnector>();
            string IProcessNode.LastMergedBy { get => this.LastMergedBy; set => LastMergedBy = value; }
            DateTime IProcessNode.LastMergedDate { get => this.LastMergedDate; set => LastMergedDate = value; }
            string IProcessNode.LastModifiedBy { get => this.LastModifiedBy; set => LastModifiedBy = value; }
            DateTime IProcessNode.LastModifiedDate { get => this.LastModifiedDate; set => LastModifiedDate = value; }
            /// <summary>
            /// AllowSkip maps to Skippable.
            /// </summary>
            bool IHumanActivityNode.AllowSkip { get => this.Skippable; set => this.Skippable = value; }
            string IHumanActivityNode.Description { get => Description; set => Description = value; }
            /// <summary>
            /// The getter casts ActivityScreen and throws if it is not a screen signature. The
            /// setter goes through TryCast to IWebScreen, naming the property for reporting.
            /// </summary>
            BridaNia.Model.UI.IScreenSignature IHumanActivityNode.Destination { get => (BridaNia.Model.UI.IScreenSignature)this.ActivityScreen; set => this.ActivityScreen = this.TryCast<IWebScreen>(value, nameof(IHumanActivityNode.Destination)); }
            /// <summary>
            /// Detail is the inbox label and is written as a string through SetInboxLabel.
            /// </summary>
            BridaNia.Model.IExpression IHumanActivityNode.Detail => this.InboxLabel;
            void IHumanActivityNode.SetDetail(string value) => SetInboxLabel(value);
            BridaNia.Model.IExpression IHumanActivityNode.DueDate => this.DueDate;
            void IHumanActivityNode.SetDueDate(string value) => SetDueDate(value);
            string IHumanActivityNode.Instructions { get => this.InboxInstructions; set => InboxInstructions = value; }
            string IHumanActivityNode.Label { get => Label; set => Label = value; }
            bool IHumanActivityNode.Public { get => Public; set => Public = value; }
            ICollection<BridaNia.Model.Logic.IRoleSignature> IHumanActivityNode.Roles => GetPermissions(ref permissionsWrapper);
            /// <summary>
            /// StartDate is the activation instant, written through SetActivationInstant.
            /// </summary>
            BridaNia.Model.IExpression IHumanActivityNode.StartDate => this.ActivationInstant;
            void IHumanActivityNode.SetStartDate(string value) => this.SetActivationInstant(value);
            ICollection<IProcessNode> IHumanActivityNode.Targets => GetTargets(ref targetsWrapper);
            BridaNia.Model.IExpression IHumanActivityNode.User => User;
            void IHumanActivityNode.SetUser(string value) => this.SetUser(value);
            /// <summary>
            /// The first OnClose callback among the activity callbacks, or null if there is none.
            /// </summary>
            BridaNia.Model.Logic.ICallback IHumanActivityNode.OnClose => this.ActivityCallbacks.OfType<Flows.OnClose>().FirstOrDefault();
        }

    }
}
