/*
 * Two model node types for script flows. ExecuteScriptAction points at a script action target and
 * derives its Name from that target. The name is the target's base name used as a prefix plus a
 * custom suffix, or a plain custom name. Name and the cached pair CustomName/CustomNameIsSuffix
 * are kept in step in both directions, and three flags stop those updates from feeding back into
 * each other. On merge or import, a target that can't be mapped locally is kept as a
 * PreviousValue, and the refresh later tries to rebind it by name. ExecuteTutorialBlock points at
 * a TutorialBlock through undoable, write-locked setters that keep referer and named-reference
 * bookkeeping, and it owns a Metadata child sequence.
 */
#pragma warning disable 1591

using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {
	public static partial class ScriptNodes {
		public sealed partial class ExecuteScriptAction : AbstractNode, global::ServiceStudio.Model.Interfaces.IReferedInScope, global::ServiceStudio.Model.Interfaces.IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::BridaNia.Model.IObjectSignature, global::ServiceStudio.Model.Interfaces.IObjectWithWritableName, global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, global::ServiceStudio.Model.Interfaces.IReferer {
			/// <summary>
			/// Raised by InnerRefreshState around RefreshName after CustomName or
			/// CustomNameIsSuffix changed. While it is set, RefreshNameCacheProperties returns at
			/// once, so the Name just rebuilt from the pair is not split back into the pair.
			/// </summary>
			private bool settingNameCacheProperties;
			/// <summary>
			/// True while RefreshNameCacheProperties or InnerRefreshState writes
			/// CustomName/CustomNameIsSuffix. RefreshName and TryCalculateNameWhileLoading do
			/// nothing while it is set, which stops a cache write from rebuilding Name in the
			/// middle of the split.
			/// </summary>
			private bool settingName;
			/// <summary>
			/// Static descriptor lists shared by every ExecuteScriptAction and built on first read;
			/// they are never rebuilt afterwards.
			/// </summary>
			private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			private bool refreshingName; // set while the name is being refreshed
			/// <summary>
			/// Raises a property update, after the base events, for each of the five properties
			/// that the wasSet predicate reports as written by the merge.
			/// </summary>
			protected override void CallEventsForMergedProperties(global::System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata))
					OnPropertyUpdate(NamePropertyMetadata);
				if (wasSet(ScriptActionPropertyMetadata))
					OnPropertyUpdate(ScriptActionPropertyMetadata);
				if (wasSet(PreviousScriptActionValuePropertyMetadata))
					OnPropertyUpdate(PreviousScriptActionValuePropertyMetadata);
				if (wasSet(CustomNamePropertyMetadata))
					OnPropertyUpdate(CustomNamePropertyMetadata);
				if (wasSet(CustomNameIsSuffixPropertyMetadata))
					OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
			}
			#pragma warning disable
			/// <summary>
			/// Copies each property from the matched foreign object unless Match.SkipProperty
			/// excludes it, and skipped ones are added to skippedProperties.
			/// PreviousScriptActionValue is copied before ScriptAction, so a PreviousValue created
			/// below for an unmappable target overwrites the copied one.
			/// </summary>
			internal override void MergeRegularProperties(global::System.Collections.Generic.HashSet<global::ServiceStudio.Model.PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				ExecuteScriptAction foreign = (ExecuteScriptAction)Match.ForeignObject;
				if (Match.SkipProperty(PreviousScriptActionValuePropertyMetadata))
					skippedProperties.Add(PreviousScriptActionValuePropertyMetadata);
				else
					SetPreviousScriptActionValue(foreign.PreviousScriptActionValue, SetReason.Merge);
				if (Match.SkipProperty(NamePropertyMetadata))
					skippedProperties.Add(NamePropertyMetadata);
				else
					SetName(foreign.Name, SetReason.Merge);
				if (Match.SkipProperty(ScriptActionPropertyMetadata))
					skippedProperties.Add(ScriptActionPropertyMetadata);
				else {
					// Foreign references can't be stored directly: the target is translated to its
					// local counterpart through MatchTree, and a null foreign target stays null.
					global::ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget foreignValue = foreign.ScriptAction;
					global::ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget localValue = (foreignValue == null) ? null : (global::ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget)MatchTree.ForeignToLocal(foreignValue.AsAbstractObject);
					// A local counterpart that is a zombie counts as unmapped, so the node never
					// points at a dead object.
					if ((localValue != null) && localValue.AsAbstractObject.IsZombie)
						localValue = null;
					// The foreign target exists but has no live local match. It is remembered as a
					// PreviousValue so the merge refresh in InnerRefreshState can try to rebind it
					// by name.
					if ((localValue == null) && (foreignValue != null)) {
						PreviousValue previousValue = new PreviousValue(this, foreignValue);
						PreviousScriptActionValue = previousValue;
					}
					// May set null here. The lost target then lives only in
					// PreviousScriptActionValue.
					SetScriptAction(localValue, SetReason.Merge);
				}
				if (Match.SkipProperty(CustomNamePropertyMetadata))
					skippedProperties.Add(CustomNamePropertyMetadata);
				else
					SetCustomName(foreign.CustomName, SetReason.Merge);
				if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
					skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
				else
					SetCustomNameIsSuffix(foreign.CustomNameIsSuffix, SetReason.Merge);
			}
			protected sealed override bool InnerExcludeFromScope(global::ServiceStudio.Model.AbstractObject context, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition) {
				return false;
			}
			public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context) {
				return new ExecuteScriptActionScopeEntry(parent, context, this);
			}
			protected override global::ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new ExecuteScriptActionScopeCache(this);
			}
			/// <summary>
			/// Writes _name straight from the cached pair and the current prefix instead of calling
			/// SetName, so loading raises no name update. The result may be null when
			/// CustomNameIsSuffix is false and CustomName is null.
			/// </summary>
			internal override void OnAfterLoad() {
				base.OnAfterLoad();
				_name = CalculateName();
			}
			internal void RefreshName() {
				RefreshName(CustomName, CustomNameIsSuffix);
			}
			/// <summary>
			/// Rebuilds Name from the cached pair through SetName. It is skipped while settingName
			/// or refreshingName is set, so it can't recurse or undo a split in progress. Example:
			/// prefix "GetUser", customName "2", suffix true gives "GetUser2". The flag is cleared
			/// in finally even if SetName throws.
			/// </summary>
			private void RefreshName(global::System.String customName, global::System.Boolean customNameIsSuffix) {
				if ((settingName == false) && (refreshingName == false)) {
					refreshingName = true;
					try {
						if (customNameIsSuffix)
							SetName(this.GetNamePrefix() + customName);
						else
							SetName(customName);
					} finally {
						refreshingName = false;
					}
				}
			}
			/// <summary>
			/// Returns null if the name cannot be calculated.
			/// </summary>
			private global::System.String CalculateName() {
				// On the suffix path, string concatenation treats a null part as empty. Prefix
				// null and CustomName "X" give "X", so that path never yields null.
				if (CustomNameIsSuffix == false)
					return CustomName;
				else
					return this.GetNamePrefix() + CustomName;
			}
			private global::System.Boolean TryCalculateNameWhileLoading() {
				// Only applies while the owning eSpace is loading with the feature flag on and no
				// name update in progress. It writes the field directly and returns whether a
				// non-null name came out.
				if ((settingName == false) && (refreshingName == false) && OwnerESpace.IsLoading && global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) {
					_name = CalculateName();
					return _name != null;
				}
				return false;
			}
			/// <summary>
			/// The reverse of RefreshName: it splits Name into the cached pair. With prefix
			/// "GetUser", "GetUser2" becomes suffix true, CustomName "2", while "Other" becomes
			/// suffix false, CustomName "Other". An empty prefix or an empty name always takes the
			/// non-suffix branch.
			/// </summary>
			private void RefreshNameCacheProperties() {
				if ((settingName == false) && (settingNameCacheProperties == false)) {
					settingName = true;
					try {
						global::System.String prefix = this.GetNamePrefix();
						if (!global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(prefix) && !global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(_name) && _name.StartsWith(prefix)) {
							CustomNameIsSuffix = true;
							CustomName = _name.Substring(prefix.Length);
						}
						else {
							CustomNameIsSuffix = false;
							CustomName = _name;
							// An unprefixed name that IsDefaultName accepts is replaced by the
							// current target's base name. settingName is still true here, so the
							// RefreshName triggered by that SetName does nothing.
							if ((ScriptAction != null) && !global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName))
								SetName( ((global::ServiceStudio.Model.Interfaces.IObject)ScriptAction ).GetBaseNameForCalculatedName(this));
						}
					} finally {
						settingName = false;
					}
				}
			}
			global::System.String global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName.NamePrefix {
				get {
					return this.GetNamePrefix();
				}
			}
			private global::System.String GetNamePrefix() {
				return GetNamePrefix( ((global::ServiceStudio.Model.Interfaces.IObject)ScriptAction ), PreviousScriptActionValue, AbstractObjectKind );
			}
			/// <summary>
			/// Takes the prefix from the live target's base name for this kind. Without a target,
			/// it uses the name recorded in the PreviousValue, and otherwise null. A non-empty
			/// prefix is normalised by FixName with the kind's extended-name flag and length limit,
			/// then trimmed. An empty or null prefix is returned unchanged.
			/// </summary>
			private static global::System.String GetNamePrefix(global::ServiceStudio.Model.Interfaces.IObject nameProvider, PreviousValue previousValue, global::ServiceStudio.Model.AbstractObjectKind kind) {
				global::System.String prefix;
				if (nameProvider != null)
					prefix = nameProvider.GetBaseNameForCalculatedName(kind);
				else
					prefix = ((previousValue == null)? null : previousValue.PreviousNameUsedInReference);
				if (!global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(prefix))
					prefix = global::BridaNia.RuntimeCommon.StringUtils.FixName(prefix, kind.HasExtendedName, kind.NameLimit).Trim();
				return prefix;
			}
			/// <summary>
			/// When the target is renamed, Name is rebuilt so a suffix-style name follows the new
			/// prefix while its custom part stays.
			/// </summary>
			internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject) {
				base.OnReferedObjectNameChangeWhenLoaded(referedObject);
				if (referedObject == ScriptAction)
					RefreshName();
			}
			/// <summary>
			/// The order matters. Cache-pair changes rebuild Name before target changes adjust it,
			/// and the Name split runs last. Argument sync and rebinding come after the base
			/// refresh.
			/// </summary>
			protected override void InnerRefreshState(global::ServiceStudio.Model.RefreshReason reason, global::System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet, global::System.Func<global::System.String, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				if (reason == RefreshReason.ImportedObject)
					RefreshName();
				if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata)) {
					// The outer flag value is saved and restored, not forced to false, so a nested
					// refresh keeps suppressing the split. The restore is not in a finally block.
					global::System.Boolean previous = settingNameCacheProperties;
					settingNameCacheProperties = true;
					RefreshName();
					settingNameCacheProperties = previous;
				}
				if (wasSet(ScriptActionPropertyMetadata)) {
					if (ScriptAction != null) {
						global::System.Boolean update;
						// Only a plain name that is empty or default is replaced by the new
						// target's base name. A suffix name is rebuilt with the new prefix
						// instead, so prefix "A" to "B" with CustomName "2" gives "B2". A plain
						// custom name is rewritten unchanged by RefreshName.
						if (CustomNameIsSuffix == false)
							update = (global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(CustomName) || IsDefaultName(CustomName));
						else
							update = false;
						if (update)
							SetName( ((global::ServiceStudio.Model.Interfaces.IObject)ScriptAction ).GetBaseNameForCalculatedName(this));
						else
							RefreshName();
					}
					else if (settingName == false) {
						// The target was cleared. The visible Name is frozen as a plain custom
						// name so it no longer depends on a prefix. settingName keeps these writes
						// from rebuilding Name.
						settingName = true;
						try {
							CustomNameIsSuffix = false;
							CustomName = Name;
						} finally {
							settingName = false;
						}
					}
				}
				if (wasSet(NamePropertyMetadata))
					RefreshNameCacheProperties();
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// Runs after the base refresh and only when the target changed, bringing this
				// node's input-parameter arguments into line with the new target.
				if (wasSet(ScriptActionPropertyMetadata))
					ArgumentUtils.SynchronizeArguments<global::ServiceStudio.Model.Interfaces.IInputParameter>(this);
				// After import or merge, a leftover PreviousValue on a live node is resolved. An
				// invalid target, or a missing one, is looked up again by the previous value. A
				// hit clears the previous value, and a miss registers it with the eSpace as a
				// named reference. A valid existing target just clears it.
				if ((reason == RefreshReason.ImportedObject)||(reason == RefreshReason.MergedObject)) {
					if ((PreviousScriptActionValue != null) && !IsZombie) {
						if (ScriptAction != null) {
							if (!ScriptActionPropertyDescriptor.IsValid(this, ScriptAction))
							{
								ScriptAction = ScriptActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousScriptActionValue);
								if (ScriptAction == null)
									OwnerESpace.RegisterNamedReference(this, PreviousScriptActionValue);
								else
									PreviousScriptActionValue = null;
							} else {
								PreviousScriptActionValue = null;
							}
						}
						else {
							ScriptAction = ScriptActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousScriptActionValue);
							if (ScriptAction == null)
								OwnerESpace.RegisterNamedReference(this, PreviousScriptActionValue);
							else
								PreviousScriptActionValue = null;
						}
					}
				}
				// Runs after the rebinding step above, so it sees the target chosen there.
				if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject)) {
					ScriptActionPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}
			/// <summary>
			/// The name is mandatory for this node type.
			/// </summary>
			global::System.Boolean global::ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional {
				get {
					return false;
				}
			}
			global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor global::ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor {
				get {
					return NamePropertyDescriptor;
				}
			}
			/// <summary>
			/// Descriptor order here is the order used when building PropertyCollection. The three
			/// wrapper descriptors pair collection indices with the Arguments, Callback and
			/// Metadata child collections.
			/// </summary>
			protected override global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
				get {
					#pragma warning disable
					if (specificProperties == null) {
							specificProperties = new global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>{NamePropertyDescriptor
			,
				ScriptActionPropertyDescriptor
			,
				new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)80, "Arguments")
			,
				CustomNamePropertyDescriptor
			,
				CustomNameIsSuffixPropertyDescriptor
			,
				new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)149, "Callback")
			,
				new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)398, "Metadata")
			}	;
				}
					return specificProperties;
				}
			}
			protected override global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
				get {
					// Built once under a lock on the type and shared by all instances. Inherited
					// descriptors come first, then the specific ones, and CustomizePropertiesOrder
					// may reorder them.
					lock (typeof(ExecuteScriptAction)) {
						if (inheritedProperties == null)
							inheritedProperties = new global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						if (propertyCollection == null) {
							propertyCollection = new global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			protected override void InnerAddModelFeaturesUsages(global::System.Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage) {
				base.InnerAddModelFeaturesUsages(addUsage);
				// Usage is added with a null descriptor as soon as any metadata child's kind has a
				// ModelFeature that is null or other than ElementsMetadata. With one such child
				// and others matching, it is still added once.
				if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null) || (c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)))
					addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
			public new global::ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow Parent {
				get {
					return (global::ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow)GetParent();
				}
			}
			protected override void InnerVerifyNode(global::System.Action<global::ServiceStudio.Verify.VerifyMessage> addMessage) {
				base.InnerVerifyNode(addMessage);
				// Flags a target that has validations when the parent flow's kind doesn't support
				// validations.
				if ((ScriptAction != null) && !Parent.AbstractScriptActionFlowKind.SupportsValidations && ScriptAction.HasValidations)
					addMessage(new global::ServiceStudio.Verify.VerifyMessage(this, ScriptActionPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.ValidationsNotSupported, global::System.Array.Empty<string>()));
			}
			/// <summary>
			/// Shows the target's icon when one is set, otherwise the default icon.
			/// </summary>
			public override global::ServiceStudio.Model.Icon Icon {
				get {
					if (ScriptAction != null)
						return ScriptAction.AsAbstractObject.Icon;
					return base.Icon;
				}
			}
			/// <summary>
			/// With no context the node is always in scope. With a context, it is excluded when
			/// there is no target or the target has no output parameters to expose.
			/// </summary>
			public override global::System.Boolean ExcludeFromScope(global::ServiceStudio.Model.AbstractObject context, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition) {
				if (context == null)
					return false;
				return (ScriptAction == null) || ScriptAction.OutputParameters.IsEmpty();
			}
			/// <summary>
			/// Yields only the target's output parameters that are AbstractGenericOutputParameter,
			/// and an empty sequence without a target.
			/// </summary>
			public global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.Variables.AbstractGenericOutputParameter> GetOutputParameters() {
				if (ScriptAction != null)
					return ScriptAction.OutputParameters.OfType<global::ServiceStudio.Model.Variables.AbstractGenericOutputParameter>();
				return Enumerable.Empty<global::ServiceStudio.Model.Variables.AbstractGenericOutputParameter>();
			}
			/// <summary>
			/// Keeps the Callback child consistent with the target. It is deleted when there is no
			/// target or the target's CallbackPredicateName is empty. A ScriptActionCallback is
			/// constructed for this node only when a predicate name exists and no callback does
			/// yet.
			/// </summary>
			public void RefreshCallback() {
				if (ScriptAction == null) {
					if (Callback != null) {
						Callback.Delete();
					}
				}
				else if (global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(ScriptAction.CallbackPredicateName)) {
					if (Callback != null)
					{
						Callback.Delete();
					}
				}
				else {
					if (Callback == null)
						new global::ServiceStudio.Model.ScriptActionCallback(this);
				}
			}
			/// <summary>
			/// After the base refresh, a target change re-runs name-change handling, refreshes the
			/// callback and clears the parent's cached validation state. The callback step runs
			/// even when the target was cleared, so a stale callback is removed.
			/// </summary>
			internal override void RefreshState(global::ServiceStudio.Model.RefreshReason reason, global::System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet, global::System.Func<global::System.String, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(ScriptActionPropertyMetadata)) {
					if (ScriptAction != null) {
						OnAfterNameChange();
					}
					RefreshCallback();
					InvalidateDependentCaches();
				}
			}
			private void InvalidateDependentCaches() {
				// Only UserScriptAction and AbstractTaskValidations parents hold a HasValidations
				// cache that this node affects. Other parents are left alone.
				if (Parent is ScriptFlows.UserScriptAction userScriptAction) {
					userScriptAction.InvalidateHasValidations();
				} else if (Parent is ScriptFlows.AbstractTaskValidations taskValidation) {
					taskValidation.InvalidateHasValidations();
				}
			}

			protected override void OnStartingToDelete() {
				base.OnStartingToDelete();
				
				// Deleting the node changes what the parent's validation cache should report, so
				// it is invalidated here too.
				InvalidateDependentCaches();
			}

			private void __Deleteback() {
				((global::ServiceStudio.Model.Interfaces.IObject)Callback).MustBeSet();
				Callback = null;
			}
		}
		public sealed partial class ExecuteTutorialBlock : AbstractNode, global::ServiceStudio.Model.Interfaces.ITaskNode, global::ServiceStudio.Model.Interfaces.INode, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::BridaNia.Model.IObjectSignature, global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, global::ServiceStudio.Model.Interfaces.IReferer {
			/// <summary>
			/// Per-instance cache of Properties, filled on first read.
			/// </summary>
			private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// Starts as a shared empty sequence. InitializeCollectionDuringLoad replaces it with a
			/// real sequence owned by this node.
			/// </summary>
			private global::ServiceStudio.Model.ISSSequence<global::ServiceStudio.Model.AbstractMetadata> _metadata = Collections.EmptySequence<global::ServiceStudio.Model.AbstractMetadata>();
			private ScriptFlows.TutorialBlock _tutorialBlock;
			/// <summary>
			/// Holds the name of a block this node lost, so DisplayName and named-reference lookup
			/// still work without the block.
			/// </summary>
			private PreviousValue _previousTutorialBlockValue;
			public sealed override global::ServiceStudio.Model.AbstractNodeKind AbstractNodeKind {
				get {
					return ServiceStudio.Model.AbstractNodeKind<global::ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock.Kind>.Instance;
				}
			}
			/// <summary>
			/// No-op when the value is unchanged. Under the write lock it records an undo step,
			/// swaps the field, registers this node with the new block and then removes it from the
			/// old one. Only a clear with ReferenceReplaced on a live node keeps the old block as a
			/// PreviousValue, while any non-null value drops it. The update event is raised last.
			/// </summary>
			private void SetTutorialBlock(global::ServiceStudio.Model.ScriptFlows.TutorialBlock value, SetReason reason) {
				if (_tutorialBlock != value) {
					EnterWriteLock();
					try {
						global::ServiceStudio.Model.ScriptFlows.TutorialBlock oldValue = _tutorialBlock;
						global::ServiceStudio.Undo.Operations.CreateChangeField<global::ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock, global::ServiceStudio.Model.ScriptFlows.TutorialBlock>(this, _tutorialBlockGetter, _tutorialBlockSetter, TutorialBlockPropertyDescriptor.PropertyCSharpType);
						_tutorialBlock = value;
						if (_tutorialBlock != null)
							_tutorialBlock.AddReferer(this);
						if (oldValue != null)
							oldValue.RemoveReferer(this);
						if (value == null) {
							if ((reason == SetReason.ReferenceReplaced) && !IsZombie) {
								PreviousValue previousValue = new PreviousValue(this, oldValue);
								PreviousTutorialBlockValue = previousValue;
							}
						}
						else
							PreviousTutorialBlockValue = null;
						OnPropertyUpdate(TutorialBlockPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Unregisters the old named reference before recording undo and registers the new one
			/// afterwards. That way the eSpace tracks exactly one lost-reference entry per node.
			/// </summary>
			private void SetPreviousTutorialBlockValue(global::ServiceStudio.Model.PreviousValue value, SetReason reason) {
				if (_previousTutorialBlockValue != value) {
					EnterWriteLock();
					try {
						if (_previousTutorialBlockValue != null)
							OwnerESpace.UnregisterNamedReference(this, _previousTutorialBlockValue);
						global::ServiceStudio.Undo.Operations.CreateChangeField<global::ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock, global::ServiceStudio.Model.PreviousValue>(this, _previousTutorialBlockValueGetter, _previousTutorialBlockValueSetter, PreviousTutorialBlockValuePropertyDescriptor.PropertyCSharpType);
						_previousTutorialBlockValue = value;
						if (_previousTutorialBlockValue != null)
							OwnerESpace.RegisterNamedReference(this, _previousTutorialBlockValue);
						OnPropertyUpdate(PreviousTutorialBlockValuePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}
			public global::ServiceStudio.Model.ScriptFlows.TutorialBlock TutorialBlock {
				get {
					return _tutorialBlock;
				}
				set {
					SetTutorialBlock(value, SetReason.PropertyChanged);
				}
			}
			public global::ServiceStudio.Model.PreviousValue PreviousTutorialBlockValue {
				get {
					return _previousTutorialBlockValue;
				}
				private set {
					SetPreviousTutorialBlockValue(value, SetReason.PropertyChanged);
				}
			}
			public override global::System.Boolean IsMetaObject {
				get {
					return true;
				}
			}
			/// <summary>
			/// Falls back from the live block's reference name to the recorded previous name, then
			/// to the base display name.
			/// </summary>
			public sealed override global::System.String DisplayName {
				get {
					if (TutorialBlock != null)
						return TutorialBlock.GetDisplayNameUsedInReference(this);
					else if (PreviousTutorialBlockValue != null)
						return PreviousTutorialBlockValue.PreviousNameUsedInReference;
					return base.DisplayName;
				}
			}
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(global::ServiceStudio.Model.Visitor visitor) {
				visitor.Visit(this);
			}
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override global::ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
			public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName {
				get {
					yield return TutorialBlockPropertyDescriptor;
				}
			}
			public override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
				get {
					// Base descriptors followed by the two tutorial-block descriptors,
					// concatenated once and cached per instance.
					return properties ?? (properties = ((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[])base.Properties.Concat(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {TutorialBlockPropertyDescriptor, PreviousTutorialBlockValuePropertyDescriptor}).ToArray()));
				}
			}
			public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(global::System.String name) {
				if (name == TutorialBlockPropertyDescriptor.Name)
					return TutorialBlockPropertyDescriptor;
				if (name == PreviousTutorialBlockValuePropertyDescriptor.Name)
					return PreviousTutorialBlockValuePropertyDescriptor;
				return base.GetPropertyByName(name);
			}
			protected override void ValidateProperties(global::System.Action<global::ServiceStudio.Verify.VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				// Reports a message when TutorialBlock is not set.
				TutorialBlockPropertyDescriptor.ValidateMandatory(this, addMessage);
			}
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			public global::ServiceStudio.Model.ISSSequence<global::ServiceStudio.Model.AbstractMetadata> Metadata {
				get {
					return _metadata;
				}
				private set {
					if (_metadata != value) {
						// Records an undo step before the sequence is replaced.
						global::ServiceStudio.Undo.Operations.CreateChangeField<global::ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock, global::ServiceStudio.Model.ISSSequence<global::ServiceStudio.Model.AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}
			internal override void MergeSequencesOrder() {
				base.MergeSequencesOrder();
				ExecuteTutorialBlock foreign = (ExecuteTutorialBlock)Match.ForeignObject;
				// Reorders metadata to match the foreign object unless the merge skips that
				// collection. A ChildMoved update is raised only when MergeOrderWith reports an
				// actual change.
				if (!Match.SkipProperty((global::BridaNia.Model.Implementation.CollectionIndex)398) && (Metadata != null) && Metadata.MergeOrderWith(foreign.Metadata))
					OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}
			public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> ChildCollections {
				get {
					yield return global::ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock.MetadataCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
				}
			}
			public override global::System.Boolean AcceptsKindInCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, global::ServiceStudio.Model.AbstractObjectKind childKind) {
				// The metadata collection accepts only metadata kinds whose IsAllowedIn approves
				// this node.
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)398)
					return (childKind is global::ServiceStudio.Model.AbstractMetadataKind) && childKind.IsAllowedIn(this);
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, global::System.Boolean skipUnloadedObjects) {
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)398)
					return _metadata;
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			internal override void InitializeCollectionDuringLoad(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, global::System.Int32 capacity) {
				// Loading requires the current metadata to be the read-only placeholder, or, with
				// the feature flag on, a collection that may contain system objects. An empty one
				// is replaced by a fresh sequence of the given capacity. Otherwise every existing
				// item must come from the system structure, and those items are copied first into
				// a larger sequence. Example: 2 existing items and capacity 5 give capacity 7.
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)398) {
					#pragma warning disable
					((global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)?( _metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex) ): _metadata.IsReadOnly).MustBeTrue();
					if (_metadata.IsEmpty())
						_metadata = global::ServiceStudio.Model.Collections.CreateSSSequence<global::ServiceStudio.Model.AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
					else {
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();
						global::ServiceStudio.Model.ISSSequence<global::ServiceStudio.Model.AbstractMetadata> existingAndMandatory = _metadata;
						_metadata = global::ServiceStudio.Model.Collections.CreateSSSequence<global::ServiceStudio.Model.AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingAndMandatory.Count);
						_metadata.AddAll(existingAndMandatory);
					}
				} else
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			public override global::System.Boolean ChildCollectionIsEmpty(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)398)
					return Metadata.IsEmpty();
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}
	}
}

#pragma warning restore 1591
