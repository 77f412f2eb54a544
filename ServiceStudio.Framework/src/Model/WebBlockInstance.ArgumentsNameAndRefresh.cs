/*
 * Makes a web block instance act as the argument consumer for the input parameters, custom events
 * and placeholders of the block it points to, and keeps its name in step with that block. The
 * instance Name is derived from CustomName, optionally preceded by a prefix taken from
 * SourceWebBlock or, while the block is unresolved, from the name kept in
 * PreviousSourceWebBlockValue. Name changes split back into CustomName and CustomNameIsSuffix, and
 * custom-name changes rebuild Name; the settingName, refreshingName and settingNameCacheProperties
 * flags stop these two directions from feeding each other. Merge copies properties from the
 * matched foreign instance. Refresh after load, import or merge resynchronizes the arguments and
 * tries to resolve a remembered previous block reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Concurrency;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model {
    public static partial class NRWebWidgets {
        public sealed partial class WebBlockInstance: AbstractTopLevelWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget, ServiceStudio.Model.Interfaces.IClientWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.PluginAPI.Model.UI.IWebBlockInstance, IArgumentParametersConsumer<IClientPlaceholderWidget>, IArgumentParametersConsumer<ICustomEvent>, IInputParametersConsumer {
            /// <summary>
            /// Lazily cached help id; null means not looked up yet, and a cached 0 makes
            /// PropertyHelpId fall back to its default constant.
            /// </summary>
            private int? propertyHelpId;
            /// <summary>
            /// Raised by InnerRefreshState while Name is rebuilt from CustomName fields, so the
            /// resulting Name change does not make RefreshNameCacheProperties overwrite those same
            /// fields.
            /// </summary>
            private bool settingNameCacheProperties;
            /// <summary>
            /// Raised while CustomName and CustomNameIsSuffix are being derived from Name;
            /// RefreshName and TryCalculateNameWhileLoading do nothing while it is set, which
            /// breaks the Name to custom-name to Name cycle.
            /// </summary>
            private bool settingName;
            /// <summary>
            /// Also makes a nested RefreshName, reached through SetName, return at once.
            /// </summary>
            private bool refreshingName; // set while the name is being refreshed
            /// <summary>
            /// Shared by all instances and built on first use of SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Shared combined list: inherited descriptors first, then the specific ones, then
            /// reordered by CustomizePropertiesOrder.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;

            #region Generic

            #region Argument Parameters
            /// <summary>
            /// No state is captured around synchronization, so the matching
            /// OnAfterSynchronizeArguments receives null and ignores it; the three consumer
            /// implementations differ only in collection, provider cast and argument type.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {}

            /// <summary>
            /// Lazy LINQ view over Arguments; each element is cast when enumerated, so an element
            /// of another type throws InvalidCastException at that point.
            /// </summary>
            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments {
                get { return Arguments.Cast<IArgument<IInputParameter>>(); }
            }

            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider {
                get { return SourceWebBlock; }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor {
                get { return SourceWebBlockPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue {
                get { return PreviousSourceWebBlockValue; }
            }

            /// <summary>
            /// New input argument owned by this instance.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() {
                return new Argument(this);
            }
            object IArgumentParametersConsumer<ICustomEvent>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void IArgumentParametersConsumer<ICustomEvent>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {}

            IEnumerable<IArgument<ICustomEvent>> IArgumentParametersConsumer<ICustomEvent>.Arguments {
                get { return CustomEventHandlers.Cast<IArgument<ICustomEvent>>(); }
            }

            IArgumentParametersProvider<ICustomEvent> IArgumentParametersConsumer<ICustomEvent>.ParametersProvider {
                // Explicit cast of SourceWebBlock; a null block stays null, but a non-null block
                // that does not implement the custom event provider interface throws
                // InvalidCastException.
                get { return (IArgumentParametersProvider<ICustomEvent>)SourceWebBlock; }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IArgumentParametersConsumer<ICustomEvent>.ParametersProviderPropertyDescriptor {
                get { return SourceWebBlockPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<ICustomEvent>.PreviousParametersProviderValue {
                get { return PreviousSourceWebBlockValue; }
            }

            /// <summary>
            /// New custom event handler owned by this instance.
            /// </summary>
            IArgument<ICustomEvent> IArgumentParametersConsumer<ICustomEvent>.CreateNewArgument() {
                return new CustomEventHandler(this);
            }
            object IArgumentParametersConsumer<IClientPlaceholderWidget>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void IArgumentParametersConsumer<IClientPlaceholderWidget>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {}

            IEnumerable<IArgument<IClientPlaceholderWidget>> IArgumentParametersConsumer<IClientPlaceholderWidget>.Arguments {
                get { return PlaceholderArguments.Cast<IArgument<IClientPlaceholderWidget>>(); }
            }

            IArgumentParametersProvider<IClientPlaceholderWidget> IArgumentParametersConsumer<IClientPlaceholderWidget>.ParametersProvider {
                // Same cast rule as for custom events: null passes through, an incompatible block
                // throws.
                get { return (IArgumentParametersProvider<IClientPlaceholderWidget>)SourceWebBlock; }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IArgumentParametersConsumer<IClientPlaceholderWidget>.ParametersProviderPropertyDescriptor {
                get { return SourceWebBlockPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<IClientPlaceholderWidget>.PreviousParametersProviderValue {
                get { return PreviousSourceWebBlockValue; }
            }

            /// <summary>
            /// New placeholder argument owned by this instance.
            /// </summary>
            IArgument<IClientPlaceholderWidget> IArgumentParametersConsumer<IClientPlaceholderWidget>.CreateNewArgument() {
                return new PlaceholderArgument(this);
            }
            #endregion


            IInputParametersProvider IInputParametersConsumer.ParametersProvider {
                get {
                    return SourceWebBlock;
                }
            }
            #endregion

            /// <summary>
            /// Runs after a name-referenced object is renamed. It only acts when an unresolved
            /// previous block name is stored and equals the renamed object's current name ignoring
            /// case, e.g. stored "Header" and renamed "header". It returns false when the names
            /// match but rebinding fails, and true when the object is unrelated.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
                var allRebound = true;
                var nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var currentName = renamedObj.AsAbstractObject.Name;
                if(PreviousSourceWebBlockValue != null && ((currentName).EqualsIgnoreCase(PreviousSourceWebBlockValue.PreviousName))) {
                    IClientWebBlock PreviousSourceWebBlockValue___ReferedObj = renamedObj as IClientWebBlock;
                    // A matching name on an object that is not a client web block cannot become
                    // the source block.
                    if(PreviousSourceWebBlockValue___ReferedObj == null) {
                        allRebound = false;
                    }
                    else if(((nameUsedInReference).EqualsIgnoreCase(PreviousSourceWebBlockValue.PreviousNameUsedInReference)) && SourceWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceWebBlockPropertyDescriptor, renamedObj)) {
                        // Rebinding succeeded: the live block replaces the remembered name, which
                        // is then cleared so it no longer counts as unbound.
                        SourceWebBlock = PreviousSourceWebBlockValue___ReferedObj;
                        PreviousSourceWebBlockValue = null;
                    }
                    else {
                        allRebound = false;
                    }
                }
				return allRebound;
            }

            /// <summary>
            /// Yields zero or one name: the remembered block name while the reference is
            /// unresolved.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    if(PreviousSourceWebBlockValue != null) {
                        yield return PreviousSourceWebBlockValue.PreviousName;
                    }
                }
            }

            #region Visitors
            /// <summary>
            /// Double dispatch: the visitor's overload for WebBlockInstance is chosen.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit(this);
            }

            #endregion
            /// <summary>
            /// Returns a single space rather than a tag name.
            /// </summary>
            [DebuggerNonUserCode()]
            public string HtmlTag {
                [DebuggerNonUserCode()]
                get { return " "; }
            }

            /// <summary>
            /// Adds nothing to the dictionary; the instance itself contributes no CSS properties.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
            }

            #region Events

            #region OnAfterCollectionUpdate

            /// <summary>
            /// Of all collection updates, only changes to the placeholder arguments are forwarded
            /// to WidgetExtensions.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if(collection == PlaceholderArgumentsCollectionMetadata) {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }
            #endregion

            #region OnPropertyUpdate

            /// <summary>
            /// Replays update events for this type's merged properties that were set, in a fixed
            /// order starting with Name and ending with CustomNameIsSuffix.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if(wasSet(NamePropertyMetadata)) {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if(wasSet(SourceWebBlockPropertyMetadata)) {
                    OnPropertyUpdate(SourceWebBlockPropertyMetadata);
                }
                if(wasSet(PreviousSourceWebBlockValuePropertyMetadata)) {
                    OnPropertyUpdate(PreviousSourceWebBlockValuePropertyMetadata);
                }
                if(wasSet(DesignModePropertyMetadata)) {
                    OnPropertyUpdate(DesignModePropertyMetadata);
                }
                if(wasSet(CustomNamePropertyMetadata)) {
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                if(wasSet(CustomNameIsSuffixPropertyMetadata)) {
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
            }

            #endregion
            #endregion

            /// <summary>
            /// Copies each own property from the matched foreign instance unless the match says to
            /// skip it, in which case the property is added to skippedProperties.
            /// PreviousSourceWebBlockValue is copied before SourceWebBlock, so the block step can
            /// still replace it when the foreign block has no local counterpart.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                // Match.ForeignObject must be a WebBlockInstance; any other type throws
                // InvalidCastException.
                WebBlockInstance bockNodeForeignEquivalent = (WebBlockInstance) Match.ForeignObject;

                if(MergeExtensions.SkipProperty(Match, PreviousSourceWebBlockValuePropertyMetadata)) {
                    skippedProperties.Add(PreviousSourceWebBlockValuePropertyMetadata);
                }
                else {
                    SetPreviousSourceWebBlockValue(bockNodeForeignEquivalent.PreviousSourceWebBlockValue, SetReason.Merge);
                }
                if(MergeExtensions.SkipProperty(Match, NamePropertyMetadata)) {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else {
                    SetName(bockNodeForeignEquivalent.Name, SetReason.Merge);
                }
                if(MergeExtensions.SkipProperty(Match, SourceWebBlockPropertyMetadata)) {
                    skippedProperties.Add(SourceWebBlockPropertyMetadata);
                }
                else {
                    // Maps the foreign block to its local equivalent through MatchTree; a null
                    // foreign block stays null.
                    IClientWebBlock PropertyValue = ((IClientWebBlock)((bockNodeForeignEquivalent.SourceWebBlock) == null ? null : (IClientWebBlock)MatchTree.ForeignToLocal(((bockNodeForeignEquivalent.SourceWebBlock).AsAbstractObject))));
                    // A zombie local counterpart is treated as absent.
                    if(PropertyValue != null && PropertyValue.AsAbstractObject.IsZombie) {
                        PropertyValue = null;
                    }
                    // The foreign instance had a block but no live local one exists. Its name is
                    // kept as a previous value so it can be resolved later by Rebind or by the
                    // import/merge refresh. Example: foreign points to block X with no local
                    // match, giving SourceWebBlock null and PreviousSourceWebBlockValue recording
                    // X.
                    if(PropertyValue == null && bockNodeForeignEquivalent.SourceWebBlock != null) {
                        IReferedByName value_ = bockNodeForeignEquivalent.SourceWebBlock;
                        PreviousSourceWebBlockValue = new PreviousValue(this, value_);
                    }
                    SetSourceWebBlock(PropertyValue, SetReason.Merge);
                }
                if(MergeExtensions.SkipProperty(Match, DesignModePropertyMetadata)) {
                    skippedProperties.Add(DesignModePropertyMetadata);
                }
                else {
                    SetDesignMode(bockNodeForeignEquivalent.DesignMode, SetReason.Merge);
                }
                if(MergeExtensions.SkipProperty(Match, CustomNamePropertyMetadata)) {
                    skippedProperties.Add(CustomNamePropertyMetadata);
                }
                else {
                    SetCustomName(bockNodeForeignEquivalent.CustomName, SetReason.Merge);
                }
                if(MergeExtensions.SkipProperty(Match, CustomNameIsSuffixPropertyMetadata)) {
                    skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
                }
                else {
                    SetCustomNameIsSuffix(bockNodeForeignEquivalent.CustomNameIsSuffix, SetReason.Merge);
                }
            }

            #region Scope

            /// <summary>
            /// Unnamed instances stay out of scope; the name is optional, so empty names are
            /// allowed but cannot be referred to.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
                return Name.IsEmpty();
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new WebBlockInstanceScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new WebBlockInstanceScopeCache(this);
            }
            #endregion

            #region OnAfterLoad

            /// <summary>
            /// Recomputes the name from the custom-name fields and writes the backing field
            /// directly, so none of SetName's handling runs.
            /// </summary>
            internal override void OnAfterLoad() {
                base.OnAfterLoad();

                _name = CalculateName();
            }

            #endregion

            #region Refresh

            /// <summary>
            /// Rebuilds Name from the current CustomName and CustomNameIsSuffix.
            /// </summary>
            internal void RefreshName() {
                RefreshName(CustomName, CustomNameIsSuffix);
            }

            #endregion

            #region Name	
            /// <summary>
            /// Builds Name from the given custom parts unless a name update is already running.
            /// Example: prefix "Menu", customName "2", suffix true gives "Menu2"; with suffix false
            /// the name is just "2".
            /// </summary>
            private void RefreshName(string customName, bool customNameIsSuffix) {
                if(!settingName && !refreshingName) {
                    refreshingName = true;
                    try {
                        if(customNameIsSuffix) {
                            SetName(GetNamePrefix() + customName);
                        }
                        else {
                            SetName(customName);
                        }
                    }
                    finally {
                        // Reset in finally so an exception from SetName cannot leave refreshing
                        // permanently blocked.
                        refreshingName = false;
                    }
                }
            }

            /// <summary>
            /// Same formula as RefreshName but only returns the value. With suffix true, a null
            /// prefix and customName "Top" give "Top", and both null give an empty string, because
            /// string concatenation treats null as empty.
            /// </summary>
            private string CalculateName() {
                var customName = CustomName;
                var customNameIsSuffix = CustomNameIsSuffix;
                if(!customNameIsSuffix) {
                    return customName;
                }
                return GetNamePrefix() + customName;
            }

            /// <summary>
            /// Works only while the owning eSpace is loading, the feature flag is on and no name
            /// update is in progress. It writes the backing field and returns whether a non-null
            /// name resulted.
            /// </summary>
            private bool TryCalculateNameWhileLoading() {
                if(settingName || refreshingName || !this.OwnerESpace.IsLoading || !ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) {
                    return false;
                }
                _name = CalculateName();
                return _name != null;
            }

            /// <summary>
            /// Inverse of RefreshName: splits Name into prefix plus custom part. Example: prefix
            /// "Menu" and name "Menu2" give suffix true and CustomName "2"; name "Top" gives suffix
            /// false and CustomName "Top". StartsWith is case-sensitive here, so "menu2" is kept
            /// whole.
            /// </summary>
            private void RefreshNameCacheProperties() {
                if(!settingName && !settingNameCacheProperties) {
                    settingName = true;
                    try {
                        var prefix = GetNamePrefix();
                        var name = _name;
                        if(!prefix.IsEmpty() && !name.IsEmpty() && name.StartsWith(prefix)) {
                            CustomNameIsSuffix = true;
                            CustomName = name.Substring(prefix.Length);
                        }
                        else {
                            CustomNameIsSuffix = false;
                            CustomName = name;
                            // When the name does not carry the prefix but IsDefaultName accepts
                            // it, Name is reset to the source block's base name. settingName is
                            // still set, so this SetName does not loop back into this method.
                            if(SourceWebBlock != null && !CustomName.IsEmpty() && IsDefaultName(CustomName)) {
                                SetName(SourceWebBlock.GetBaseNameForCalculatedName(this));
                            }
                        }
                    }
                    finally {
                        settingName = false;
                    }
                }
            }

            string IObjectWithCalculatedName.NamePrefix {
                get {
                    return GetNamePrefix();
                }
            }

            /// <summary>
            /// Prefix for this instance, based on its current block, previous value and object
            /// kind.
            /// </summary>
            private string GetNamePrefix() {
                return GetNamePrefix(SourceWebBlock, PreviousSourceWebBlockValue, AbstractObjectKind);
            }

            /// <summary>
            /// Uses the live block's base name for the kind or, when there is no block, the name
            /// used in the remembered reference; null when neither exists. Non-empty results are
            /// passed through FixName with the kind's extended-name flag and length limit, then
            /// trimmed.
            /// </summary>
            private static string GetNamePrefix(global::ServiceStudio.Model.Interfaces.IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind) {
                string fixedName;
                if(nameProvider == null) {
                    fixedName = previousValue == null ? null : previousValue.PreviousNameUsedInReference;
                }
                else {
                    fixedName = nameProvider.GetBaseNameForCalculatedName(kind);
                }
                if(!fixedName.IsEmpty()) {
                    fixedName = fixedName.FixName(kind.HasExtendedName, kind.NameLimit).Trim();
                }
                return fixedName;
            }

            /// <summary>
            /// Only a rename of the source block matters here; the prefix changes, so Name is
            /// rebuilt from it.
            /// </summary>
            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject) {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
                if(referedObject == SourceWebBlock) {
                    RefreshName();
                } 
            }
            #endregion

            #region Refresh 

            /// <summary>
            /// Order matters. Name bookkeeping runs first, then the base refresh, preview
            /// invalidation and argument synchronization. On import or merge, a remembered previous
            /// block is then resolved.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                // Imported instances take their name from the current block and custom parts.
                if(reason == RefreshReason.ImportedObject) {
                    RefreshName();
                }

                // Rebuilds Name after a custom-name change while blocking
                // RefreshNameCacheProperties from rewriting the custom fields. The old flag value
                // is restored rather than cleared, so an outer caller's setting survives.
                if(wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata)) {
                    var wasSettingNameCacheProperties = settingNameCacheProperties;
                    settingNameCacheProperties = true;
                    RefreshName();
                    settingNameCacheProperties = wasSettingNameCacheProperties;
                }

                // A new block means a new prefix, so Name is rebuilt. When the block is cleared,
                // the current Name becomes a plain custom name so the visible name stays the same.
                // Example: "Menu2" with suffix becomes CustomName "Menu2" with suffix false.
                if(wasSet(SourceWebBlockPropertyMetadata)) {
                    if(SourceWebBlock != null) {
                        RefreshName();
                    }
                    else if(!settingName) {
                        settingName = true;
                        try {
                            CustomNameIsSuffix = false;
                            CustomName = Name;
                        }
                        finally {
                            settingName = false;
                        }
                    }
                }

                // A directly set Name is split back into the custom-name fields.
                if(wasSet(NamePropertyMetadata)) {
                    RefreshNameCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Changing the block or design mode changes the rendered content, so previews of
                // this instance and of objects referring to it are regenerated.
                if(wasSet(SourceWebBlockPropertyMetadata) || wasSet(DesignModePropertyMetadata)) {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
                if(wasSet(SourceWebBlockPropertyMetadata)) {
                    // Each argument kind is synchronized with the new block, one call per consumer
                    // interface implemented above.
                    ArgumentUtils.SynchronizeArguments<IInputParameter>(this);
                }
                if(wasSet(SourceWebBlockPropertyMetadata)) {
                    ArgumentUtils.SynchronizeArguments<ICustomEvent>(this);
                }
                if(wasSet(SourceWebBlockPropertyMetadata)) {
                    ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this);
                }
                // After import or merge, a remembered block reference is resolved. A valid current
                // block makes it unnecessary. Otherwise the descriptor looks the block up from the
                // previous value; on success the reference is cleared, and on failure it is
                // registered with the eSpace so a later rename can rebind it.
                if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    if(PreviousSourceWebBlockValue != null && !IsZombie) {
                        if(SourceWebBlock != null) {
                            if(SourceWebBlockPropertyDescriptor.IsValid(this, SourceWebBlock)) {
                                PreviousSourceWebBlockValue = null;
                            }
                            else {
                                SourceWebBlock = (IClientWebBlock)SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);
                                if(SourceWebBlock == null) {
                                    OwnerESpace.RegisterNamedReference(this, PreviousSourceWebBlockValue);
                                }
                                else {
                                    PreviousSourceWebBlockValue = null;
                                }
                            }
                        }
                        else {
                            SourceWebBlock = (IClientWebBlock)SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);
                            if(SourceWebBlock == null) {
                                OwnerESpace.RegisterNamedReference(this, PreviousSourceWebBlockValue);
                            }
                            else {
                                PreviousSourceWebBlockValue = null;
                            }
                        }
                    }

                }
                if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    // On import or merge, the descriptor coerces SourceWebBlock while keeping the
                    // previous value.
                    SourceWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }

            }

            /// <summary>
            /// Name may be empty; such instances are left out of scope.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional {
                get {
                    return true;
                }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
                get {
                    return NamePropertyDescriptor;
                }
            }

            #endregion

            #region Property Collection
            /// <summary>
            /// Built once for the type; three entries wrap the arguments, placeholder arguments and
            /// custom event handler child collections.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if(specificProperties == null) {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        specificProperties.Add(NamePropertyDescriptor);
                        specificProperties.Add(SourceWebBlockPropertyDescriptor);
                        specificProperties.Add(new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"));
                        specificProperties.Add(DesignModePropertyDescriptor);
                        specificProperties.Add(CustomNamePropertyDescriptor);
                        specificProperties.Add(CustomNameIsSuffixPropertyDescriptor);
                        specificProperties.Add(new ChildrenWrapperPropertyDescriptor(CollectionIndex.PlaceholderArguments, "PlaceholderArguments"));
                        specificProperties.Add(new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomEventHandlers, "CustomEventHandlers"));
                    }
                    return specificProperties;
                }
            }

            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    // Locks on the type object so concurrent first calls build the shared combined
                    // list only once.
                    lock(typeof(WebBlockInstance)) {
                        if(inheritedProperties == null) {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if(propertyCollection == null) {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion

            #region Help Ids
            public override int HelpId {
                get {
                    return 30025;
                }
            }

            /// <summary>
            /// Looked up once per instance and cached even when the lookup yields 0; 0 selects the
            /// fallback constant.
            /// </summary>
            public override int PropertyHelpId {
                get {
                    if(!propertyHelpId.HasValue) {
                        propertyHelpId = WebBlockHelpIdFinder.GetHelpId(this);
                    }
                    if(!propertyHelpId.Equals(0)) {
                        return propertyHelpId.Value;
                    }
                    return 30047;
                }
            }
            #endregion

            #region Plugins's

            IPlaceholderArgumentWidget IWebBlockInstanceWidget.GetCorrespondingPlaceholderArgument(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget widget) {
                // Only client-side placeholders are accepted; MustBe carries the message used for
                // other placeholder types.
                widget.MustBe<IClientPlaceholderWidget>("This method can only be called with client-side placeholders!");

                // Finds the placeholder argument of this instance that belongs to the given
                // placeholder and casts it to the public interface.
                return (IPlaceholderArgumentWidget)ArgumentUtils.GetCorrespondingArgument<IClientPlaceholderWidget>(this, (IClientPlaceholderWidget)widget);
            }

            #endregion

            #region IWebBlockInstanceWidget Members

            /// <summary>
            /// Lazy cast view over Arguments; each element is cast when enumerated.
            /// </summary>
            public IEnumerable<IArgumentWithoutParameter> InputArguments {
                get {
                    return Arguments.Cast<IArgumentWithoutParameter>();
                }
            }

            global::ServiceStudio.Model.Interfaces.IWebBlock IWebBlockInstanceWidget.SourceWebBlock {
                get {
                    return SourceWebBlock;
                }
            }

            DesignMode IWebBlockInstanceWidget.GetDesignMode() {
                return DesignMode;
            }

            #endregion

            public IEnumerable<IPlaceholderArgumentWidget> GetPlaceholderArguments() {
                return PlaceholderArguments.Cast<IPlaceholderArgumentWidget>();
            }

            public void SetPlaceholderArgumentsOrder(IEnumerable<IPlaceholderArgumentWidget> order) {
                // Casts each widget and delegates to the overload below.
                SetPlaceholderArgumentsOrder(order.Cast<IArgument<IClientPlaceholderWidget>>());
            }

            public void SetPlaceholderArgumentsOrder(IEnumerable<IArgument<IClientPlaceholderWidget>> order) {
                // Reorders PlaceholderArguments to follow the given sequence, casting each item to
                // PlaceholderArgument.
                PlaceholderArguments.SetOrderTo(order, arg => (PlaceholderArgument)arg);
            }

            /// <summary>
            /// Only two design modes are offered, Basic first and then Detailed.
            /// </summary>
            IEnumerable<DesignMode> IWidgetWithDesignMode.ModesAllowed {
                get {
                    yield return DesignMode.Basic;
                    yield return DesignMode.Detailed;
                }
            }
        }
    }
}
