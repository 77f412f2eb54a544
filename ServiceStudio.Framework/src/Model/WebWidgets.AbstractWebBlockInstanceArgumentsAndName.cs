/*
 * Persists, merges and keeps in sync the state of a web block instance widget: its reference to a
 * source web block, the remembered name of a lost reference, a design mode, a custom name with a
 * suffix flag, and three argument collections. Load and save go through backing fields directly.
 * After load, the displayed Name is rebuilt from the custom name fields and the block-derived
 * prefix. InnerRefreshState is the hub after any change: it keeps Name and the custom name fields
 * consistent, bumps preview generations, resynchronizes the argument collections against the
 * source block, and after import or merge tries to rebind a lost block from its previous value.
 * Three reentrancy flags stop the Name and custom name updates from recursing into each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Common;
using ServiceStudio.Undo;
using StringUtils = BridaNia.RuntimeCommon.StringUtils;
using System.Runtime.Versioning;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {

    public static partial class WebWidgets {

        public abstract partial class AbstractWebBlockInstance : AbstractTopLevelWidget, IAbstractWebBlockInstance, IArgumentParametersConsumer<IReferenceParameter>, IArgumentParametersConsumer<IServerPlaceholderWidget>, IInputParametersConsumer {
            /// <summary>
            /// Set by InnerRefreshState while it recalculates Name after CustomName or
            /// CustomNameIsSuffix changed. While it is set, RefreshNameCacheProperties does
            /// nothing, so the name just produced is not split back into the fields that produced
            /// it.
            /// </summary>
            private bool settingNameCacheProperties;
            /// <summary>
            /// Set while RefreshNameCacheProperties or the source-block-cleared branch of
            /// InnerRefreshState writes the custom name fields. RefreshName and
            /// TryCalculateNameWhileLoading return early while it is set, which breaks the Name to
            /// custom name to Name cycle.
            /// </summary>
            private bool settingName;
            /// <summary>
            /// Checked by RefreshName and TryCalculateNameWhileLoading, and reset in a finally
            /// block so an exception from SetName cannot leave it stuck on.
            /// </summary>
            private bool refreshingName; // set while the name is being refreshed
            /// <summary>
            /// Static, so the descriptor list is built once and shared by every instance; filled
            /// lazily by SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;

            /// <summary>
            /// Reads the backing fields directly, so no setters, events or name refresh run during
            /// load. Name itself is not read here; OnAfterLoad recomputes it from the custom name
            /// fields.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _sourceWebBlock = loader.LoadReference<IServerWebBlock>(this, SourceWebBlockPropertyMetadata);
                _previousSourceWebBlockValue = loader.GetPreviousValue(PreviousSourceWebBlockValuePropertyMetadata);
                _designMode = loader.GetEnum<DesignMode>(DesignModePropertyMetadata);
                _customName = loader.GetString(CustomNamePropertyMetadata);
                _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                // Name is written only for a saver that reports IsDocSaver. Otherwise it is not
                // stored, because OnAfterLoad rebuilds it from CustomName, CustomNameIsSuffix and
                // the prefix.
                if (saver.IsDocSaver)
                {
                    saver.AddAttribute(NamePropertyMetadata, Name);
                }
                if (saver.ShouldSave(this, SourceWebBlockPropertyMetadata)) {
                    // The reference is saved together with its previous-value metadata; an unbound
                    // block is passed as null rather than dereferenced.
                    saver.SaveReference(this, SourceWebBlockPropertyMetadata, PreviousSourceWebBlockValuePropertyMetadata, _sourceWebBlock == null ? null : _sourceWebBlock.AsAbstractObject);
                }
                if (saver.ShouldSave(this, PreviousSourceWebBlockValuePropertyMetadata)) {
                    // The remembered name is written only when there is no live reference, so a
                    // bound block and a stale name are never both persisted.
                    if (_previousSourceWebBlockValue != null && _sourceWebBlock == null) {
                        saver.AddAttribute(PreviousSourceWebBlockValuePropertyMetadata, _previousSourceWebBlockValue);
                    }
                }
                if (saver.ShouldSave(this, DesignModePropertyMetadata)) {
                    saver.AddAttribute(DesignModePropertyMetadata, _designMode);
                }
                if (saver.ShouldSave(this, CustomNamePropertyMetadata)) {
                    saver.AddAttribute(CustomNamePropertyMetadata, _customName);
                }
                if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata)) {
                    saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
                }
            }

            /// <summary>
            /// Each of the three argument collections is loaded only when the loader asks for it,
            /// into the collection slot matching its metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ArgumentsCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Arguments);
                }
                if (loader.ShouldLoad(PlaceholderArgumentsCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.PlaceholderArguments);
                }
                if (loader.ShouldLoad(ReferenceParameterArgumentsCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceParameterArguments);
                }
            }

            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
                    // Arguments and ReferenceParameterArguments are written ordered by Key, so the
                    // output does not depend on in-memory order. PlaceholderArguments are written
                    // in their collection order.
                    saver.SaveChildren<Argument>(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }
                if (saver.ShouldSave(this, PlaceholderArgumentsCollectionMetadata)) {
                    saver.SaveChildren<PlaceholderArgument>(this, PlaceholderArgumentsCollectionMetadata, PlaceholderArguments, PlaceholderArguments.Count);
                }
                if (saver.ShouldSave(this, ReferenceParameterArgumentsCollectionMetadata)) {
                    saver.SaveChildren<ReferenceParameterArgument>(this, ReferenceParameterArgumentsCollectionMetadata, ReferenceParameterArguments.OrderBy(o => o.Key), ReferenceParameterArguments.Count);
                }
            }

            /// <summary>
            /// Only a replacement of the current source block matters here. If newObject is not an
            /// IServerWebBlock, the as-cast yields null and the reference is set to null through
            /// SetSourceWebBlock.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                if (_sourceWebBlock != null && ReferenceEquals(previousObject, _sourceWebBlock.AsAbstractObject)) {
                    IServerWebBlock newValueType = newObject as IServerWebBlock;
                    SetSourceWebBlock(newValueType, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);

                // Asserts that change tracking is off, because the field below is cleared
                // directly, bypassing the setter and any undo or notification it would produce.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_sourceWebBlock != null && ReferenceEquals(previousObject, _sourceWebBlock.AsAbstractObject)) {
                    _sourceWebBlock = null;
                }
            }

            /// <summary>
            /// Yields the base references first, then the source block when one is bound; an
            /// unbound instance adds nothing.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (AbstractObject o in base.ReferedObjects) {
                        yield return o;
                    }
                    if (_sourceWebBlock != null) {
                        yield return _sourceWebBlock.AsAbstractObject;
                    }
                }
            }

            #region IArgumentParametersConsumer<IInputParameter>

            /// <summary>
            /// The three consumer implementations in these regions differ only in which argument
            /// collection they expose and which argument type they create. All of them use
            /// SourceWebBlock as provider and share its descriptor and previous value. The before
            /// and after hooks return null and do nothing, so synchronization carries no state
            /// between them.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {

            }

            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments {
                get {
                    // Exposes the same Arguments collection that SaveChildren writes, viewed
                    // through the argument interface.
                    return Arguments.Cast<IArgument<IInputParameter>>();
                }
            }

            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider {
                get {
                    return SourceWebBlock;
                }
            }

            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor {
                get {
                    return SourceWebBlockPropertyDescriptor;
                }
            }

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue {
                get {
                    return PreviousSourceWebBlockValue;
                }
            }

            /// <summary>
            /// Creates a fresh argument owned by this instance for a parameter the provider has and
            /// the collection lacks.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() {
                return new Argument(this);
            }

            #endregion

            #region IArgumentParametersConsumer<IReferenceParameter>

            object IArgumentParametersConsumer<IReferenceParameter>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void IArgumentParametersConsumer<IReferenceParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {

            }

            IEnumerable<IArgument<IReferenceParameter>> IArgumentParametersConsumer<IReferenceParameter>.Arguments {
                get {
                    return ReferenceParameterArguments.Cast<IArgument<IReferenceParameter>>();
                }
            }

            IArgumentParametersProvider<IReferenceParameter> IArgumentParametersConsumer<IReferenceParameter>.ParametersProvider {
                get {
                    // An explicit cast: a null SourceWebBlock passes through as null, while a
                    // bound block must implement the reference-parameter provider interface.
                    return (IArgumentParametersProvider<IReferenceParameter>)SourceWebBlock;
                }
            }

            PropertyDescriptor IArgumentParametersConsumer<IReferenceParameter>.ParametersProviderPropertyDescriptor {
                get {
                    return SourceWebBlockPropertyDescriptor;
                }
            }

            PreviousValue IArgumentParametersConsumer<IReferenceParameter>.PreviousParametersProviderValue {
                get {
                    return PreviousSourceWebBlockValue;
                }
            }

            IArgument<IReferenceParameter> IArgumentParametersConsumer<IReferenceParameter>.CreateNewArgument() {
                return new ReferenceParameterArgument(this);
            }

            #endregion

            #region IArgumentParametersConsumer<IServerPlaceholderWidget>

            object IArgumentParametersConsumer<IServerPlaceholderWidget>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void IArgumentParametersConsumer<IServerPlaceholderWidget>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {

            }

            IEnumerable<IArgument<IServerPlaceholderWidget>> IArgumentParametersConsumer<IServerPlaceholderWidget>.Arguments {
                get {
                    return PlaceholderArguments.Cast<IArgument<IServerPlaceholderWidget>>();
                }
            }

            IArgumentParametersProvider<IServerPlaceholderWidget> IArgumentParametersConsumer<IServerPlaceholderWidget>.ParametersProvider {
                get {
                    // Same cast rule as for reference parameters: null stays null, and a bound
                    // block must implement the placeholder provider interface.
                    return (IArgumentParametersProvider<IServerPlaceholderWidget>)SourceWebBlock;
                }
            }

            PropertyDescriptor IArgumentParametersConsumer<IServerPlaceholderWidget>.ParametersProviderPropertyDescriptor {
                get {
                    return SourceWebBlockPropertyDescriptor;
                }
            }

            PreviousValue IArgumentParametersConsumer<IServerPlaceholderWidget>.PreviousParametersProviderValue {
                get {
                    return PreviousSourceWebBlockValue;
                }
            }

            IArgument<IServerPlaceholderWidget> IArgumentParametersConsumer<IServerPlaceholderWidget>.CreateNewArgument() {
                return new PlaceholderArgument(this);
            }

            #endregion

            /// <summary>
            /// The input-parameter provider is the source block itself, with no cast; null when
            /// unbound.
            /// </summary>
            IInputParametersProvider IInputParametersConsumer.ParametersProvider {
                get {
                    return SourceWebBlock;
                }
            }

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
                return Rebind(renamedObj);
            }

            /// <summary>
            /// Called when some referable object is renamed. It only acts when the object's simple
            /// name matches the stored previous name, ignoring case. The object must then be an
            /// IServerWebBlock, its name used in reference must match the stored one, and both
            /// validity checks must pass. On success the reference is bound and the previous value
            /// cleared. Example: previous name "Header" and a renamed web block called "header"
            /// with a matching reference name gives a bound SourceWebBlock and true. A name match
            /// that cannot bind returns false; an unrelated object returns true.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj) {
                bool matchesAll = true;
                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjSimpleName = renamedObj.AsAbstractObject.Name;

                if (PreviousSourceWebBlockValue != null && StringUtils.EqualsIgnoreCase(renamedObjSimpleName, PreviousSourceWebBlockValue.PreviousName)) {
                    IServerWebBlock newValueType = renamedObj as IServerWebBlock;
                    if (newValueType == null) {
                        matchesAll = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousSourceWebBlockValue.PreviousNameUsedInReference) && SourceWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceWebBlockPropertyDescriptor, renamedObj)) {
                        SourceWebBlock = newValueType;
                        PreviousSourceWebBlockValue = null;
                    }
                    else {
                        matchesAll = false;
                    }
                }
                return matchesAll;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    return UnboundReferencesNames;
                }
            }

            /// <summary>
            /// Yields at most one name: the remembered block name while the reference is
            /// unresolved; nothing when the block is bound or no previous value exists.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames {
                get {
                    if (PreviousSourceWebBlockValue != null) {
                        yield return PreviousSourceWebBlockValue.PreviousName;
                    }
                }
            }

            /// <summary>
            /// Always renders as a div, regardless of the source block or design mode.
            /// </summary>
            public string HtmlTag {
                get {
                    return "div";
                }
            }

            /// <summary>
            /// Empty virtual hooks: this type contributes no CSS of its own, and subclasses may
            /// override them.
            /// </summary>
            public virtual void GetCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary) {

            }

            public virtual void GetInheritedCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary) {
                
            }

            /// <summary>
            /// Only changes to PlaceholderArguments raise the widget-collection update; the other
            /// two argument collections do not.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == PlaceholderArgumentsCollectionMetadata) {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// After a merge, each of these properties that the merge actually set raises one
            /// property update, so listeners see merged values exactly as with ordinary edits.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(SourceWebBlockPropertyMetadata)) {
                    OnPropertyUpdate(SourceWebBlockPropertyMetadata);
                }
                if (wasSet(PreviousSourceWebBlockValuePropertyMetadata)) {
                    OnPropertyUpdate(PreviousSourceWebBlockValuePropertyMetadata);
                }
                if (wasSet(DesignModePropertyMetadata)) {
                    OnPropertyUpdate(DesignModePropertyMetadata);
                }
                if (wasSet(CustomNamePropertyMetadata)) {
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                if (wasSet(CustomNameIsSuffixPropertyMetadata)) {
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
            }

            /// <summary>
            /// Copies each property from the matched foreign object unless the match says to skip
            /// it; skipped properties are added to skippedProperties for the caller. The previous
            /// value is merged before the source block on purpose, so that the source-block branch
            /// can overwrite it when the block cannot be mapped locally.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);

                // The cast assumes the match pairs this instance with a foreign object of the same
                // type.
                AbstractWebBlockInstance sourceWebBlockInstance = (AbstractWebBlockInstance)Match.ForeignObject;

                if (Match.SkipProperty(PreviousSourceWebBlockValuePropertyMetadata)) {
                    skippedProperties.Add(PreviousSourceWebBlockValuePropertyMetadata);
                }
                else {
                    SetPreviousSourceWebBlockValue(sourceWebBlockInstance.PreviousSourceWebBlockValue, SetReason.Merge);
                }
                if (Match.SkipProperty(NamePropertyMetadata)) {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else {
                    SetName(sourceWebBlockInstance.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(SourceWebBlockPropertyMetadata)) {
                    skippedProperties.Add(SourceWebBlockPropertyMetadata);
                }
                else {
                    IServerWebBlock sourceValue = sourceWebBlockInstance.SourceWebBlock;
                    // The foreign block is mapped to its local counterpart. A local object marked
                    // as zombie counts as missing.
                    IServerWebBlock value = (sourceValue == null ? null : (IServerWebBlock)MatchTree.ForeignToLocal(sourceValue.AsAbstractObject));
                    if (value != null && ((IObject)value).AsAbstractObject.IsZombie) {
                        value = null;
                    }
                    // The foreign instance had a block that has no live local counterpart, so its
                    // name is remembered as a previous value and a later rebind by name can
                    // restore the link.
                    if (value == null && sourceValue != null) {
                        IReferedByName oldFeatureValue = sourceValue;
                        PreviousSourceWebBlockValue = new PreviousValue(this, oldFeatureValue);
                    }
                    SetSourceWebBlock(value, SetReason.Merge);
                }
                if (Match.SkipProperty(DesignModePropertyMetadata)) {
                    skippedProperties.Add(DesignModePropertyMetadata);
                }
                else {
                    SetDesignMode(sourceWebBlockInstance.DesignMode, SetReason.Merge);
                }
                if (Match.SkipProperty(CustomNamePropertyMetadata)) {
                    skippedProperties.Add(CustomNamePropertyMetadata);
                }
                else {
                    SetCustomName(sourceWebBlockInstance.CustomName, SetReason.Merge);
                }
                if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata)) {
                    skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
                }
                else {
                    SetCustomNameIsSuffix(sourceWebBlockInstance.CustomNameIsSuffix, SetReason.Merge);
                }
            }

            #region Name Calculation

            /// <summary>
            /// Sets _name directly instead of through SetName, so finishing a load does not
            /// register a name change.
            /// </summary>
            internal override void OnAfterLoad() {
                base.OnAfterLoad();
                _name = CalculateName();
            }

            /// <summary>
            /// Recomputes Name from the current custom name fields and the current prefix, through
            /// SetName.
            /// </summary>
            internal void RefreshName() {
                this.RefreshName(CustomName, CustomNameIsSuffix);
            }

            private void RefreshName(string customName, bool customNameIsSuffix) {
                // Skips the refresh while the custom name fields are being derived from Name, or
                // while a refresh is already running.
                if (!settingName && !refreshingName) { //Prevent infinite loop
                    refreshingName = true;
                    try {
                        if (customNameIsSuffix) {
                            // Example: prefix "Header", CustomName "1", suffix true gives Name
                            // "Header1".
                            SetName(this.GetNamePrefix() + customName);
                        }
                        else {
                            SetName(customName);
                        }
                    }
                    finally {
                        refreshingName = false;
                    }
                }
            }

            // Always call this method to get the value for Name, it does not perform any state changes.
            private string CalculateName() { 
                // If CustomNameIsSuffix is false, the CustomName equals the name, if it's true, the name will be the prefix + CustomName.
                if (!CustomNameIsSuffix) {
                    // Pure read of the custom name fields; unlike RefreshName it changes no state.
                    return CustomName;
                }
                // A null prefix concatenates as an empty string, so an unbound instance without a
                // previous value gets Name equal to CustomName.
                return this.GetNamePrefix() + CustomName;
            }

            /// <summary>
            /// Writes _name directly, without SetName, and only during load. It returns false when
            /// a name update is already in progress, when not loading, or when the FeaturesProvider
            /// value checked here is off; otherwise it returns whether a non-null name resulted.
            /// </summary>
            private bool TryCalculateNameWhileLoading() {
                if (settingName || refreshingName || !OwnerESpace.IsLoading || !ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) {
                    return false;
                }
                _name = CalculateName();
                return _name != null;
            }

            /// <summary>
            /// The inverse of CalculateName: it splits _name back into CustomName and
            /// CustomNameIsSuffix. It does nothing while settingName or settingNameCacheProperties
            /// is set, and it sets settingName itself so the property writes below do not trigger
            /// RefreshName again.
            /// </summary>
            private void RefreshNameCacheProperties() {
                if (!settingName && !settingNameCacheProperties) {
                    settingName = true;
                    try {
                        string nameProvider = this.GetNamePrefix();
                        // We are only interested in updating custom name, and custom name is sufix when source webblock exists
                        if (!StringUtils.IsEmpty(nameProvider) && !StringUtils.IsEmpty(_name) && _name.StartsWith(nameProvider)) {
                            CustomNameIsSuffix = true;
                            CustomName = _name.Substring(nameProvider.Length);
                        }
                        else {
                            CustomNameIsSuffix = false;
                            CustomName = _name;
                            // A bound block plus a name that IsDefaultName accepts resets Name to
                            // the block's base name. settingName is still set at this point, so
                            // this SetName cannot start a nested refresh.
                            if (SourceWebBlock != null && !StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName)) {
                                SetName(SourceWebBlock.GetBaseNameForCalculatedName(this));
                            }
                        }
                    }
                    finally {
                        settingName = false;
                    }
                }
            }

            string IObjectWithCalculatedName.NamePrefix { get { return this.GetNamePrefix(); } }
            /// <summary>
            /// The prefix comes from the bound block when there is one. Otherwise it comes from the
            /// previous value's name used in reference, so an unresolved instance keeps its prefix.
            /// With neither, it is null.
            /// </summary>
            private string GetNamePrefix() {
                return GetNamePrefix(SourceWebBlock, PreviousSourceWebBlockValue, this.AbstractObjectKind);
            }
            private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind) {
                string prefix;
                if (nameProvider != null) {
                    prefix = nameProvider.GetBaseNameForCalculatedName(kind);
                }
                else {
                    prefix = previousValue == null ? null : previousValue.PreviousNameUsedInReference;
                }

                if (!StringUtils.IsEmpty(prefix)) {
                    // The prefix is normalized with the kind's naming rules and length limit, then
                    // trimmed; an empty or null prefix is left as it is.
                    prefix = StringUtils.FixName(prefix, kind.HasExtendedName, kind.NameLimit).Trim();
                }
                return prefix;
            }

            /// <summary>
            /// Renaming the bound source block changes the prefix, so Name is recomputed to follow
            /// it.
            /// </summary>
            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject) {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
                if (ReferenceEquals(referedObject, SourceWebBlock)) { //Refered from name
                    RefreshName();
                }
            }

            /// <summary>
            /// The order matters. Name and the custom name fields are reconciled first. Then the
            /// base refresh runs, followed by preview invalidation and argument synchronization.
            /// Last, after import or merge only, a lost block is resolved from its previous value.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                if (reason == RefreshReason.ImportedObject) {
                    RefreshName();
                }
                //Recalculate the name if one of the custom name properties changes
                if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata)) {
                    // The flag is saved and restored instead of just cleared, so a refresh nested
                    // inside another keeps the outer setting. It is not restored in a finally
                    // block.
                    bool oldValue = settingNameCacheProperties; //Avoid caching the custom name while refreshing the name
                    settingNameCacheProperties = true;
                    RefreshName();
                    settingNameCacheProperties = oldValue;
                }
                //Recalculate the name and the custom name if the webblock is changed
                if (wasSet(SourceWebBlockPropertyMetadata)) {
                    // With a block bound, Name is recomputed with its prefix. When the block is
                    // cleared, the current Name is frozen as a plain custom name, so "Header1"
                    // becomes CustomName "Header1" with suffix false instead of losing its prefix.
                    if(SourceWebBlock != null)
                    {
                        RefreshName();
                    }
                    else if(!settingName)
                    {
                        settingName = true;
                        try {
                            CustomNameIsSuffix = false;
                            CustomName = this.Name;
                        }
                        finally {
                            settingName = false;
                        }
                    }

                }
                //Update cache properties if name was changed (normally, it is a caused by an update to Name property, but it can also be caused by an update to CustomName or CustomNameIsSuffix with SourceWebBlock set)
                if (wasSet(NamePropertyMetadata)) {
                    // Any Name change, including one made by the RefreshName calls above, is split
                    // back into the custom name fields, unless one of the guard flags blocks it.
                    RefreshNameCacheProperties();
                }
                #endregion
                // The base refresh runs only after the name fields are consistent.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);


                // Changing the block or the design mode changes what is rendered, so this
                // instance's preview and those of objects referring to it are invalidated.
                if (wasSet(SourceWebBlockPropertyMetadata) || wasSet(DesignModePropertyMetadata)) {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                if (wasSet(SourceWebBlockPropertyMetadata)) {
                    // A new or cleared source block changes the expected parameters, so each of
                    // the three argument collections is resynchronized with the block's input
                    // parameters, reference parameters and placeholders.
                    this.SynchronizeArguments<IInputParameter>();
                }
                if (wasSet(SourceWebBlockPropertyMetadata)) {
                    this.SynchronizeArguments<IReferenceParameter>();
                }
                if (wasSet(SourceWebBlockPropertyMetadata)) {
                    this.SynchronizeArguments<IServerPlaceholderWidget>();
                }
                // Imported or merged objects may carry a previous value. A bound block that passes
                // validation makes it redundant. Otherwise the descriptor looks up a block by the
                // previous value: a hit binds it and clears the previous value, while a miss
                // registers a named reference with the eSpace so a later rename or addition can
                // rebind through Rebind. Zombie instances are skipped.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    if (PreviousSourceWebBlockValue != null && !IsZombie) {
                        if (SourceWebBlock != null) {
                            if (SourceWebBlockPropertyDescriptor.IsValid(this, this.SourceWebBlock)) {
                                PreviousSourceWebBlockValue = null;
                            }
                            else {
                                SourceWebBlock = SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);
                                if (SourceWebBlock == null) {
                                    OwnerESpace.RegisterNamedReference(this, PreviousSourceWebBlockValue);
                                }
                                else {
                                    PreviousSourceWebBlockValue = null;
                                }
                            }
                        }
                        else {
                            SourceWebBlock = SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);
                            if (SourceWebBlock == null) {
                                OwnerESpace.RegisterNamedReference(this, PreviousSourceWebBlockValue);
                            }
                            else {
                                PreviousSourceWebBlockValue = null;
                            }
                        }
                    }
                }
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    // After import or merge, the descriptor coerces the current value, keeping the
                    // previous value where it applies.
                    SourceWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #region IObjectWithWritableName

            /// <summary>
            /// An empty name is accepted for this widget.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional {
                get {
                    return true;
                }
            }

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
                get {
                    return NamePropertyDescriptor;
                }
            }
            #endregion

            /// <summary>
            /// Descriptor order here is the order in which the properties are listed. The list is
            /// shared by all instances because the static field is set on first access.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor>() {
                            NamePropertyDescriptor,
                            SourceWebBlockPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments"),
                            DesignModePropertyDescriptor,
                            CustomNamePropertyDescriptor,
                            CustomNameIsSuffixPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.PlaceholderArguments, "PlaceholderArguments"),
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ReferenceParameterArguments, "ReferenceParameterArguments")
                        };
                    }
                    return specificProperties;
                }
            }
        }
    }
}
