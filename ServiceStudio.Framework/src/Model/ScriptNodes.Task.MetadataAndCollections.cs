/*
 * Implements load-time collection setup, child bookkeeping, construction and property plumbing for
 * the Task script node. A task owns two child sequences (output parameters and top-level widgets)
 * and three single-child slots (preparation, task validations and interaction script). Each add or
 * remove goes through an explicit IParent<T> implementation, which makes the change inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raises child and collection notifications
 * keyed by the matching CollectionMetadata. Construction installs empty sequences, applies boolean
 * defaults under the write lock and then builds an InteractionScript for the task. A static
 * constructor wires the field-level delegates and the property descriptors for the four scalar
 * properties.
 */
using C5;
using GoldParser;
using Newtonsoft.Json;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;

using ServiceStudio.Common.FeatureManagement;
using Nodes = ServiceStudio.Model.Nodes;
using Variables = ServiceStudio.Model.Variables;
using NRNodes = ServiceStudio.Model.NRNodes;
using PropertyMetadata = ServiceStudio.Model.PropertyMetadata;
using ServiceStudio.Common;
using BridaNia.Model;
using BridaNia.Model.Implementation;


namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        public sealed partial class Task :
            Nodes.AbstractContentNode,
            ITopLevelTutorialWidgetParent,
            IObjectWithTaskValidations,
            ITaskNode,
            IObjectWithPreparation, ServiceStudio.Model.Interfaces.IParent<InteractionScript>, ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskPreparation>, ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskValidations>, ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>, ServiceStudio.Model.Interfaces.IParent<Variables.ScriptTaskOutputParameter>
        {
            /// <summary>
            /// These field-level accessors for the scalar properties are assigned once, in the
            /// static constructor. They read and write the backing fields directly instead of going
            /// through the public properties.
            /// </summary>
            private static readonly Func<Task, string> _titleGetter;
            private static readonly Func<Task, bool> _autoAdvanceGetter;
            private static readonly Func<Task, bool> _showInTaskListGetter;
            private static readonly Func<Task, bool> _showAsInfoTaskGetter;
            private static readonly Action<Task, string> _titleSetter;
            private static readonly Action<Task, bool> _autoAdvanceSetter;
            private static readonly Action<Task, bool> _showInTaskListSetter;
            private static readonly Action<Task, bool> _showAsInfoTaskSetter;
            /// <summary>
            /// These descriptors expose Title and the three flags for editing. Unlike the field
            /// delegates above, they get and set values through the public properties.
            /// </summary>
            public static readonly StringPropertyDescriptor<Task> TitlePropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<Task> AutoAdvancePropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<Task> ShowInTaskListPropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<Task> ShowAsInfoTaskPropertyDescriptor;
            /// <summary>
            /// Prepares a child collection before loading fills it, where capacity is the number of
            /// items about to be loaded. Only OutputParameters and Widgets are handled here; every
            /// other index goes to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.OutputParameters:
                        // With the feature flag on, a field that is no longer read-only is
                        // accepted only for an index that MayContainSystemObjects allows. With the
                        // flag off, the field must still be read-only when loading begins.
                        if(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                        }
                        // An empty field is replaced by a new sequence owned by this task, sized
                        // exactly for the load.
                        if(Collections.IsEmpty(_outputParameters))
                        {
                            _outputParameters = Collections.CreateSSSequence<Variables.ScriptTaskOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // A non-empty field may hold only system-structure items at this
                            // point. Those items are carried into the new sequence, whose capacity
                            // covers both them and the load.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
                            var oldCollection = _outputParameters;
                            // For example, 2 existing items and a capacity of 5 give a new
                            // sequence of capacity 7 that starts with those 2 items.
                            _outputParameters = Collections.CreateSSSequence<Variables.ScriptTaskOutputParameter>(this, OutputParametersCollectionMetadata, capacity + oldCollection.Count);
                            _outputParameters.AddAll(oldCollection);
                        }
                        break;
                    // Widgets follow the same steps as output parameters: the read-only check,
                    // then a fresh sequence or a copy of the system items.
                    case CollectionIndex.Widgets:
                        if(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_widgets.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_widgets.IsReadOnly);
                        }
                        if(Collections.IsEmpty(_widgets))
                        {
                            _widgets = Collections.CreateSSSequence<TutorialWidgets.AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_widgets.All(x => x.FromSystemStructure));
                            var oldCollection = _widgets;
                            _widgets = Collections.CreateSSSequence<TutorialWidgets.AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, capacity + oldCollection.Count);
                            _widgets.AddAll(oldCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Each slot is answered by its own rule. Sequences are checked for emptiness, and the
            /// three single-child slots count as empty exactly when their property is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.OutputParameters:
                        return Collections.IsEmpty(this.OutputParameters);
                    case CollectionIndex.Preparation:
                        return this.Preparation == null;
                    case CollectionIndex.TaskValidations:
                        return this.TaskValidations == null;
                    // Widgets pass a lambda over the backing field instead of reading the Widgets
                    // property. The result is negated because CacheableCollectionHasChildren
                    // reports whether children exist.
                    case CollectionIndex.Widgets:
                        return !this.CacheableCollectionHasChildren(
                            () => this._widgets,
                            CollectionIndex.Widgets);
                    case CollectionIndex.InteractionScript:
                        return InteractionScript == null;
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region IWriteableParent<Variables.ScriptTaskOutputParameter>
            /// <summary>
            /// Adds an output parameter. The caller's isLazyLoading flag is forwarded to the
            /// scope-cache wrapper, and the collection is initialized and appended inside that
            /// wrapper. The added and collection-updated notifications run only after the wrapped
            /// change has finished.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.ScriptTaskOutputParameter>.AddChild(Variables.ScriptTaskOutputParameter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        // The result of Initialize is assigned back before Add, so the append goes
                        // to the collection Initialize returned rather than to the one first read.
                        OutputParameters = Collections.Initialize(OutputParameters, this, OutputParametersCollectionMetadata);
                        // Add's return value is passed through AndCheckResult instead of being
                        // ignored, so a failed append is reported by that check.
                        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(OutputParameters.Add(child));
                    });
                OnAfterChildAdded(child);
                // The per-child hook runs before the collection-level ChildCreated notification.
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<Variables.ScriptTaskOutputParameter>.RemoveChild(Variables.ScriptTaskOutputParameter child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs it
                // afterwards, and it can no longer be looked up once the item is gone. The lookup
                // result also goes through AndCheckResult.
                var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(OutputParameters.IndexOf(child));
                // Removal always passes false as the lazy-loading flag, whereas AddChild forwards
                // its caller's value.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => OutputParameters.RemoveAt(indexInParent));
                // On removal the collection notification is raised before OnAfterChildRemoved,
                // which is the reverse of the order used when adding.
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards a child's change as ChildUpdated on the output-parameters collection,
            /// passing the original metadata, its owner and the tracking flag through unchanged,
            /// then runs the per-child hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.ScriptTaskOutputParameter>.OnChildUpdate(Variables.ScriptTaskOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every output parameter maps to the same metadata; the child argument is not
            /// consulted.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Variables.ScriptTaskOutputParameter>.GetChildCollectionMetadata(Variables.ScriptTaskOutputParameter child)
            {
                return OutputParametersCollectionMetadata;
            }

            /// <summary>
            /// Likewise returns the whole OutputParameters sequence whichever child is passed.
            /// </summary>
            ISSCollection<Variables.ScriptTaskOutputParameter> ServiceStudio.Model.Interfaces.IParent<Variables.ScriptTaskOutputParameter>.GetChildCollection(Variables.ScriptTaskOutputParameter child)
            {
                return OutputParameters;
            }

            #endregion
            #region IWriteableParent<ScriptFlows.TaskPreparation>
            /// <summary>
            /// Preparation is a single slot. MustNotBeSet checks that it is still empty before the
            /// child is stored, so a second add is caught rather than quietly replacing the first.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskPreparation>.AddChild(ScriptFlows.TaskPreparation child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Preparation);
                        Preparation = child;
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskPreparation>.RemoveChild(ScriptFlows.TaskPreparation child)
            {
                // A single slot has no position, so -1 is handed to OnAfterChildRemoved as the
                // index.
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                    {
                        // MustBeSet checks that the slot is filled before clearing it; the child
                        // argument is not compared with the stored one.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Preparation);
                        Preparation = null;
                    });
                // As with the sequences, the collection notification comes before the removal
                // hook.
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskPreparation>.OnChildUpdate(ScriptFlows.TaskPreparation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskPreparation>.GetChildCollectionMetadata(ScriptFlows.TaskPreparation child)
            {
                return PreparationCollectionMetadata;
            }

            ISSCollection<ScriptFlows.TaskPreparation> ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskPreparation>.GetChildCollection(ScriptFlows.TaskPreparation child)
            {
                // The single child is wrapped by ToSSSequence, so callers get the same collection
                // type as for the sequence-backed children.
                return Collections.ToSSSequence(Preparation);
            }

            #endregion
            #region IWriteableParent<ScriptFlows.TaskValidations>
            /// <summary>
            /// TaskValidations uses the same single-slot pattern as Preparation, with its own
            /// metadata.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskValidations>.AddChild(ScriptFlows.TaskValidations child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(TaskValidations);
                        TaskValidations = child;
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(TaskValidationsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskValidations>.RemoveChild(ScriptFlows.TaskValidations child)
            {
                // -1 again stands for the absence of a position within a single slot.
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(TaskValidations);
                        TaskValidations = null;
                    });
                OnCollectionUpdate(TaskValidationsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskValidations>.OnChildUpdate(ScriptFlows.TaskValidations child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(TaskValidationsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskValidations>.GetChildCollectionMetadata(ScriptFlows.TaskValidations child)
            {
                return TaskValidationsCollectionMetadata;
            }

            /// <summary>
            /// Wrapped the same way as Preparation, so callers can treat the slot as a collection.
            /// </summary>
            ISSCollection<ScriptFlows.TaskValidations> ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TaskValidations>.GetChildCollection(ScriptFlows.TaskValidations child)
            {
                return Collections.ToSSSequence(TaskValidations);
            }

            #endregion
            #region IWriteableParent<TutorialWidgets.AbstractTopLevelWidget>
            /// <summary>
            /// Follows the same append pattern as output parameters, with one extra step: when
            /// SetModelFieldIsLoadedOnAdd is on, the widgets loaded marker is set during the add.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>.AddChild(TutorialWidgets.AbstractTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        Widgets = Collections.Initialize(Widgets, this, WidgetsCollectionMetadata);
                        if(FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                        {
                            // The marker is set inside the scope-cache wrapper, after Initialize
                            // and before the child is appended.
                            _widgetsIsLoaded = true;
                        }
                        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Widgets.Add(child));
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>.RemoveChild(TutorialWidgets.AbstractTopLevelWidget child)
            {
                // As with output parameters, the position is captured first so the removal hook
                // still receives it.
                var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Widgets.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Widgets.RemoveAt(indexInParent));
                OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>.OnChildUpdate(TutorialWidgets.AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>.GetChildCollectionMetadata(TutorialWidgets.AbstractTopLevelWidget child)
            {
                return WidgetsCollectionMetadata;
            }

            /// <summary>
            /// Returns the Widgets property, whereas ChildCollectionIsEmpty works from the backing
            /// field.
            /// </summary>
            ISSCollection<TutorialWidgets.AbstractTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>.GetChildCollection(TutorialWidgets.AbstractTopLevelWidget child)
            {
                return Widgets;
            }

            #endregion
            #region IWriteableParent<InteractionScript>
            /// <summary>
            /// The same single-slot pattern applies to the interaction script, so MustNotBeSet
            /// flags an attempt to give a task a second script through this path.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<InteractionScript>.AddChild(InteractionScript child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(InteractionScript);
                        this.InteractionScript = child;
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(InteractionScriptCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<InteractionScript>.RemoveChild(InteractionScript child)
            {
                // -1 again, because the script slot has no index.
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(InteractionScript);
                        this.InteractionScript = null;
                    });
                OnCollectionUpdate(InteractionScriptCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<InteractionScript>.OnChildUpdate(InteractionScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(InteractionScriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<InteractionScript>.GetChildCollectionMetadata(InteractionScript child)
            {
                return InteractionScriptCollectionMetadata;
            }

            /// <summary>
            /// The single script, or its absence, is wrapped as a sequence for uniform callers.
            /// </summary>
            ISSCollection<InteractionScript> ServiceStudio.Model.Interfaces.IParent<InteractionScript>.GetChildCollection(InteractionScript child)
            {
                return Collections.ToSSSequence(InteractionScript);
            }

            #endregion
            /// <summary>
            /// Maps a child kind to the metadata of the collection that stores it. Four checks
            /// compare against one singleton kind instance, but widgets use a type test, so any
            /// AbstractTopLevelWidgetKind subtype maps to Widgets. Unmatched kinds fall through to
            /// the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if(kind == Variables.AbstractGenericOutputParameterKind<Variables.ScriptTaskOutputParameter.Kind>.Instance)
                {
                    return OutputParametersCollectionMetadata;
                }
                if(kind == ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.TaskPreparation.Kind>.Instance)
                {
                    return PreparationCollectionMetadata;
                }
                if(kind == ScriptFlows.AbstractTaskValidationsKind<ScriptFlows.TaskValidations.Kind>.Instance)
                {
                    return TaskValidationsCollectionMetadata;
                }
                if(kind is TutorialWidgets.AbstractTopLevelWidgetKind)
                {
                    return WidgetsCollectionMetadata;
                }
                if(kind == AbstractObjectKind<InteractionScript.Kind>.Instance)
                {
                    return InteractionScriptCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Create an instance of a Task script node.
            /// </summary>
            public Task(Model.Interfaces.IParent<AbstractNode> parent, string name)
                : base(parent, name)
            {
                // Both sequences get empty placeholders before anything else runs, so
                // InitializeDefaultValues and OnAfterInit never see null sequence fields.
                _outputParameters = Collections.EmptySequence<Variables.ScriptTaskOutputParameter>();
                _widgets = Collections.EmptySequence<TutorialWidgets.AbstractTopLevelWidget>();
                // Defaults and the post-init hook run under the write lock. The finally block
                // releases the lock even if either of them throws.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Create an instance of a Task script node.
            /// </summary>
            public Task(AbstractEntity parent, string name) : this((Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// Create an instance of a Task script node.
            /// </summary>
            public Task(AbstractFlow parent, string name) : this((Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }
            
            /// <summary>
            /// Create an instance of a Task script node.
            /// </summary>
            public Task(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }
            
            /// <summary>
            /// The base hook runs first. Then an InteractionScript is constructed with this task as
            /// its parent; no reference to it is kept here.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new InteractionScript(this);
            }

            #region Default Values

            /// <summary>
            /// The defaults are true for AutoAdvance and ShowInTaskList and false for
            /// ShowAsInfoTask. The descriptors' default lambdas read these properties, and the
            /// PropertyMetadata default strings below carry the same values.
            /// </summary>
            public bool AutoAdvanceDefaultValue
            {
                get
                {
                    return true;
                }
            }

            public bool ShowInTaskListDefaultValue
            {
                get
                {
                    return true;
                }
            }

            public bool ShowAsInfoTaskDefaultValue
            {
                get
                {
                    return false;
                }
            }
            #endregion

            /// <summary>
            /// Each flag is written only when it currently reads false, so a value that is already
            /// true is kept. Starting from false fields, AutoAdvance and ShowInTaskList become true
            /// and ShowAsInfoTask stays false.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if(!AutoAdvance) AutoAdvance = AutoAdvanceDefaultValue;
                if(!ShowInTaskList) ShowInTaskList = ShowInTaskListDefaultValue;
                if(!ShowAsInfoTask) ShowAsInfoTask = ShowAsInfoTaskDefaultValue;
            }

            #region Accessors

            /// <summary>
            /// Static field initializers run before this body, so the PropertyMetadata and
            /// CollectionMetadata fields below are already set when it runs. The descriptors also
            /// reach their metadata through lambdas, which are evaluated only when called.
            /// </summary>
            static Task()
            {
                _titleGetter = (obj) => obj._title;
                _titleSetter = (obj, val) => obj._title = val;
                _autoAdvanceGetter = (obj) => obj._autoAdvance;
                _autoAdvanceSetter = (obj, val) => obj._autoAdvance = val;
                _showInTaskListGetter = (obj) => obj._showInTaskList;
                _showInTaskListSetter = (obj, val) => obj._showInTaskList = val;
                _showAsInfoTaskGetter = (obj) => obj._showAsInfoTask;
                _showAsInfoTaskSetter = (obj, val) => obj._showAsInfoTask = val;

                // The child-slot accessors use the same direct-field pattern as the scalar ones,
                // bypassing the properties and any notification they raise.
                _outputParametersGetter = (obj) => obj._outputParameters;
                _outputParametersSetter = (obj, val) => obj._outputParameters = val;
                _preparationGetter = (obj) => obj._preparation;
                _preparationSetter = (obj, val) => obj._preparation = val;
                _taskValidationsGetter = (obj) => obj._taskValidations;
                _taskValidationsSetter = (obj, val) => obj._taskValidations = val;
                _widgetsGetter = (obj) => obj._widgets;
                _widgetsSetter = (obj, val) => obj._widgets = val;
                _interactionScriptGetter = (obj) => obj._interactionScript;
                _interactionScriptSetter = (obj, val) => obj._interactionScript = val;

                // Title's default-value lambda returns null. Each boolean descriptor instead casts
                // its object to Task and returns the matching DefaultValue property.
                TitlePropertyDescriptor = new StringPropertyDescriptor<Task>(
                    new PropertyDescriptorInfo(PropertyType.Text, "Title", "Title", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => TitlePropertyMetadata,
                    obj => obj.Title,
                    (obj, val) => obj.Title = val,
                    false);
                // Boolean descriptors get and set through the public properties, so any logic in
                // those setters also runs for edits made through a descriptor.
                AutoAdvancePropertyDescriptor = new BooleanPropertyDescriptor<Task>(
                    new PropertyDescriptorInfo(PropertyType.Boolean, "AutoAdvance", "Auto Advance", null, null, false, false, false, true, true, false, false, obj => ((Task)obj).AutoAdvanceDefaultValue, null),
                    o => AutoAdvancePropertyMetadata,
                    obj => obj.AutoAdvance,
                    (obj, val) => obj.AutoAdvance = val);
                ShowInTaskListPropertyDescriptor = new BooleanPropertyDescriptor<Task>(
                    new PropertyDescriptorInfo(PropertyType.Boolean, "ShowInTaskList", "Show in Task List", null, null, false, false, false, true, true, false, false, obj => ((Task)obj).ShowInTaskListDefaultValue, null),
                    o => ShowInTaskListPropertyMetadata,
                    obj => obj.ShowInTaskList,
                    (obj, val) => obj.ShowInTaskList = val);
                ShowAsInfoTaskPropertyDescriptor = new BooleanPropertyDescriptor<Task>(
                    new PropertyDescriptorInfo(PropertyType.Boolean, "ShowAsInfoTask", "Show as Information Task", null, null, false, false, false, true, true, false, false, obj => ((Task)obj).ShowAsInfoTaskDefaultValue, null),
                    o => ShowAsInfoTaskPropertyMetadata,
                    obj => obj.ShowAsInfoTask,
                    (obj, val) => obj.ShowAsInfoTask = val);
            }
            /// <summary>
            /// The default strings here ("false", "true", "true" and "" for Title) mirror the
            /// DefaultValue properties; changing only one side makes the two disagree.
            /// </summary>
            public static readonly PropertyMetadata ShowAsInfoTaskPropertyMetadata = new PropertyMetadata("ShowAsInfoTask", null, false, "false", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata ShowInTaskListPropertyMetadata = new PropertyMetadata("ShowInTaskList", null, false, "true", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata AutoAdvancePropertyMetadata = new PropertyMetadata("AutoAdvance", null, false, "true", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                        
            public static readonly PropertyMetadata TitlePropertyMetadata = new PropertyMetadata("Title", null, false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            #endregion
            #region Metadata

            #endregion

             #region Child Collections' Accessors And Metadata

            /// <summary>
            /// These are declared here but assigned in the static constructor, and being readonly
            /// they cannot be reassigned afterwards.
            /// </summary>
            private static readonly Func<Task, ISSSequence<Variables.ScriptTaskOutputParameter>> _outputParametersGetter;
            private static readonly Action<Task, ISSSequence<Variables.ScriptTaskOutputParameter>> _outputParametersSetter;
            private static readonly Func<Task, ScriptFlows.TaskPreparation> _preparationGetter;
            private static readonly Action<Task, ScriptFlows.TaskPreparation> _preparationSetter;
            private static readonly Func<Task, ScriptFlows.TaskValidations> _taskValidationsGetter;
            private static readonly Action<Task, ScriptFlows.TaskValidations> _taskValidationsSetter;
            private static readonly Func<Task, ISSSequence<TutorialWidgets.AbstractTopLevelWidget>> _widgetsGetter;
            private static readonly Action<Task, ISSSequence<TutorialWidgets.AbstractTopLevelWidget>> _widgetsSetter;
            private static readonly Func<Task, InteractionScript> _interactionScriptGetter;
            private static readonly Action<Task, InteractionScript> _interactionScriptSetter;

            /// <summary>
            /// Metadata for output parameters, carrying CollectionIndex.OutputParameters and the
            /// output-parameter kind type. This same instance is returned by the kind lookup and by
            /// GetChildCollectionMetadata, and it keys every output-parameter notification.
            /// </summary>
            public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(
                CollectionIndex.OutputParameters,
                null,
                false, false, true, false, true, true, false,
                null,
                "All",
                false,
                typeof(Variables.ScriptTaskOutputParameter.Kind),
                true, false, false, true, false, true, false, false, false, false);

            /// <summary>
            /// Metadata for the preparation slot. Its name argument is "Preparation", whereas the
            /// output-parameter and validations entries pass null.
            /// </summary>
            public static readonly CollectionMetadata PreparationCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Preparation,
                "Preparation",
                false, false, true, true, true, true, false,
                null,
                "Tutorials",
                false,
                typeof(ScriptFlows.TaskPreparation.Kind),
                false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Metadata for the validations slot, used by that slot's add, remove and update
            /// notifications and by the kind lookup.
            /// </summary>
            public static readonly CollectionMetadata TaskValidationsCollectionMetadata = new CollectionMetadata(
                CollectionIndex.TaskValidations,
                null,
                false, false, true, true, true, true, false,
                null,
                "Tutorials",
                false,
                typeof(ScriptFlows.TaskValidations.Kind),
                false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Widgets metadata uses the abstract widget kind type, which lines up with the type
            /// test in GetChildCollectionMetadataForKind.
            /// </summary>
            public static readonly CollectionMetadata WidgetsCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Widgets,
                "Widgets",
                false, true, true, false, false, true, false,
                null,
                "All",
                false,
                typeof(TutorialWidgets.AbstractTopLevelWidgetKind),
                false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Metadata for the interaction script slot, returned for scripts by the kind lookup
            /// and used by the single-slot add and remove notifications.
            /// </summary>
            public static readonly CollectionMetadata InteractionScriptCollectionMetadata = new CollectionMetadata(
                CollectionIndex.InteractionScript,
                null,
                false, false, true, true, false, true, false,
                null,
                "Tutorials",
                false,
                typeof(InteractionScript.Kind),
                false, false, false, false, false, false, false, false, false, false);
            #endregion
        }
    }
}
