/*
 * Defines two nested tutorial widget model classes. SubTasksContainer reports its top-level widget
 * kind and dispatches itself to visitors. SubTask is a named widget that owns four child
 * collections: a list of local variables, an optional single preparation flow, a single
 * task-validations flow, and a list of child top-level widgets. Every add or remove goes through
 * OwnerESpace.DoModelChangeAffectingScopeCaches before collection-update notifications are raised.
 * SubTask persists its state in a fixed order (name, local variables, preparation, validations,
 * child widgets) for undo-binary, XML and merge paths, and builds scope lookups from a lazily
 * created cache that includes preparation nodes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class TutorialWidgets
	{
        #region TutorialWidgets.SubTasksContainer


        public sealed partial class SubTasksContainer: TutorialWidgets.AbstractTopLevelWidget,  ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement
        {

            /// <summary>
            /// Returns the shared Instance of the generic kind rather than a new object, so a
            /// single object stands for this widget kind. It is an AbstractTopLevelWidgetKind, so
            /// SubTask.GetChildCollectionMetadataForKind maps it to ChildWidgets.
            /// </summary>
            public sealed override TutorialWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind 
            {
                get 
                { 
                    return TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.SubTasksContainer.Kind>.Instance; 
                }
            }

            
/// <summary>
/// Double dispatch: passing this to visitor.Visit lets overload resolution pick the
/// SubTasksContainer-specific overload on the visitor.
/// </summary>
[DebuggerNonUserCode()]
            
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            
[DebuggerNonUserCode()]
            
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

        }
        #endregion //TutorialWidgets.SubTasksContainer



        #region TutorialWidgets.SubTask


        public sealed partial class SubTask: global::ServiceStudio.Model.AbstractTutorialWidget, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IContentObject, ITopLevelTutorialWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObjectWithPreparation, ServiceStudio.Model.Interfaces.IObjectWithTaskValidations, ServiceStudio.Model.Interfaces.IObjectWithWritableName, IParent<ScriptFlows.TaskPreparation>, IParent<ScriptFlows.TaskValidations>, IParent<TutorialWidgets.AbstractTopLevelWidget>, IParent<Variables.LocalVariable>
        {
            /// <summary>
            /// Preparation-aware scope cache, built on first request by
            /// GetTopLevelScopeEntriesCache. It is reset to null by
            /// InvalidateExtraTopLevelScopeEntriesCaches; null means it must be rebuilt.
            /// </summary>
            private ServiceStudio.Scope.ScopeCacheWithVisiblePreparationNodes topLevelScopeEntriesCacheWithVisiblePreparationNodes;
            /// <summary>
            /// Assigned once in the static constructor, so it exists before any SubTask instance or
            /// property list uses it.
            /// </summary>
            public static readonly NamePropertyDescriptor<SubTask> NamePropertyDescriptor;
            /// <summary>
            /// Built lazily by SpecificPropertyCollection and then shared by all SubTask instances.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created as an empty list inside PropertyCollection; it contributes no entries to the
            /// combined list.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined and reordered descriptor list, built once under a type lock and shared by
            /// all instances.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            




            /// <summary>
            /// The index is looked up before removal because OnAfterChildRemoved needs the child's
            /// old position after the child is gone. The removal runs inside
            /// DoModelChangeAffectingScopeCaches so it happens within that scope-cache-affecting
            /// change.
            /// </summary>
            void IParent<Variables.LocalVariable>.RemoveChild(Variables.LocalVariable child)
            {
                int indexInParent = LocalVariables.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(()=>
                    {
                        LocalVariables.RemoveAt(indexInParent);
                    });

                // Notifications are raised only after the collection has already changed. The
                // ChildDeleted update comes first, then the per-child hook with the old index.
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a local variable is reported as a ChildUpdated change of this
            /// collection. The original metadata, its owner and the change-tracking flag are passed
            /// through so the origin of the change is preserved.
            /// </summary>
            void IParent<Variables.LocalVariable>.OnChildUpdate(Variables.LocalVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The metadata does not depend on which child is passed; every local variable belongs
            /// to the same collection.
            /// </summary>
            CollectionMetadata IParent<Variables.LocalVariable>.GetChildCollectionMetadata(Variables.LocalVariable child) 
            {
                return LocalVariablesCollectionMetadata;
            }

            ISSCollection<Variables.LocalVariable> IParent<Variables.LocalVariable>.GetChildCollection(Variables.LocalVariable child)
            {
                return LocalVariables;
            }

            /// <summary>
            /// Preparation is a single slot rather than a list. MustNotBeSet is called on the
            /// current value before assigning, and isLazyLoading is forwarded to the model-change
            /// call.
            /// </summary>
            void IParent<ScriptFlows.TaskPreparation>.AddChild(ScriptFlows.TaskPreparation child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,()=>
                    {
                        Preparation.MustNotBeSet();
                        Preparation = child;
                    });

                // On add, the per-child hook runs before the collection update; the remove methods
                // use the reverse order.
                OnAfterChildAdded(child);
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<ScriptFlows.TaskPreparation>.RemoveChild(ScriptFlows.TaskPreparation child)
            {
                // A single-value slot has no position, so -1 is reported as the removed child's
                // index.
                int indexInParent = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(()=>
                    {
                        // Checks that a preparation is present before clearing it; after this the
                        // interface Preparation property returns null.
                        Preparation.MustBeSet();
                        Preparation = null;
                    });

                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ScriptFlows.TaskPreparation>.OnChildUpdate(ScriptFlows.TaskPreparation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ScriptFlows.TaskPreparation>.GetChildCollectionMetadata(ScriptFlows.TaskPreparation child) 
            {
                return PreparationCollectionMetadata;
            }

            ISSCollection<ScriptFlows.TaskPreparation> IParent<ScriptFlows.TaskPreparation>.GetChildCollection(ScriptFlows.TaskPreparation child)
            {
                // Wraps the single Preparation value in a sequence so the slot can be served
                // through the collection-based IParent interface.
                return Collections.ToSSSequence(Preparation);
            }

            /// <summary>
            /// Same single-slot pattern as Preparation, applied to TaskValidations.
            /// </summary>
            void IParent<ScriptFlows.TaskValidations>.AddChild(ScriptFlows.TaskValidations child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,()=>
                    {
                        TaskValidations.MustNotBeSet();
                        TaskValidations = child;
                    });

                OnAfterChildAdded(child);
                OnCollectionUpdate(TaskValidationsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<ScriptFlows.TaskValidations>.RemoveChild(ScriptFlows.TaskValidations child)
            {
                // As with Preparation, there is no list position, so -1 is used as the index.
                int indexInParent = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(()=>
                    {
                        TaskValidations.MustBeSet();
                        TaskValidations = null;
                    });

                OnCollectionUpdate(TaskValidationsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ScriptFlows.TaskValidations>.OnChildUpdate(ScriptFlows.TaskValidations child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(TaskValidationsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ScriptFlows.TaskValidations>.GetChildCollectionMetadata(ScriptFlows.TaskValidations child) 
            {
                return TaskValidationsCollectionMetadata;
            }

            ISSCollection<ScriptFlows.TaskValidations> IParent<ScriptFlows.TaskValidations>.GetChildCollection(ScriptFlows.TaskValidations child)
            {
                // Exposes the single TaskValidations value as a one-slot sequence for the
                // collection-based interface.
                return Collections.ToSSSequence(TaskValidations);
            }

            /// <summary>
            /// Every constructor starts ChildWidgets as Collections.EmptySequence. It is therefore
            /// passed through Collections.Initialize with this owner and its metadata, and the
            /// returned value is stored back, before Add is called.
            /// </summary>
            void IParent<TutorialWidgets.AbstractTopLevelWidget>.AddChild(TutorialWidgets.AbstractTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,()=>
                    {
                        ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
                        ChildWidgets.Add(child).AndCheckResult();
                    });

                // After the add, OnAfterChildAdded runs first. Then the ChildCreated update is
                // raised, which reaches InnerOnAfterCollectionUpdate's widget-specific handling.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<TutorialWidgets.AbstractTopLevelWidget>.RemoveChild(TutorialWidgets.AbstractTopLevelWidget child)
            {
                // The position is captured before removal so OnAfterChildRemoved receives where
                // the widget used to be. For example, removing the second of three widgets reports
                // index 1.
                int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(()=>
                    {
                        ChildWidgets.RemoveAt(indexInParent);
                    });

                // A ChildDeleted update on this collection also triggers
                // WidgetExtensions.OnWidgetCollectionUpdated through InnerOnAfterCollectionUpdate.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<TutorialWidgets.AbstractTopLevelWidget>.OnChildUpdate(TutorialWidgets.AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<TutorialWidgets.AbstractTopLevelWidget>.GetChildCollectionMetadata(TutorialWidgets.AbstractTopLevelWidget child) 
            {
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<TutorialWidgets.AbstractTopLevelWidget> IParent<TutorialWidgets.AbstractTopLevelWidget>.GetChildCollection(TutorialWidgets.AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }

            
/// <summary>
/// Maps a child kind to the collection that holds it. The first three checks compare by reference
/// against singleton kind instances, so only those exact kinds match. The widget check is a type
/// test, so any AbstractTopLevelWidgetKind matches; for example, SubTasksContainer's kind maps to
/// ChildWidgets. Kinds matching none of these fall through to the base class.
/// </summary>
public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (((object)kind) == ((object)Variables.AbstractScopedVariableWithDefaultValueKind <Variables.LocalVariable.Kind>.Instance)) {
                    return LocalVariablesCollectionMetadata;
                }

                if (((object)kind) == ((object)ScriptFlows.AbstractScriptActionFlowKind <ScriptFlows.TaskPreparation.Kind>.Instance)) {
                    return PreparationCollectionMetadata;
                }

                if (((object)kind) == ((object)ScriptFlows.AbstractTaskValidationsKind <ScriptFlows.TaskValidations.Kind>.Instance)) {
                    return TaskValidationsCollectionMetadata;
                }

                if (kind is TutorialWidgets.AbstractTopLevelWidgetKind) {
                    return ChildWidgetsCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Static getter/setter pairs read and write the raw backing fields directly. They do
            /// not pass through SetName or raise any update.
            /// </summary>
            private static readonly Func<TutorialWidgets.SubTask, string> _nameGetter = (TutorialWidgets.SubTask obj) => obj._name;

            private static readonly Action<TutorialWidgets.SubTask, string> _nameSetter = (TutorialWidgets.SubTask obj, string val) => {  
                obj._name = val;
            };

            /// <summary>
            /// Metadata for the Name property, with string.Empty as its default value. It is also
            /// the key checked by the binary, XML and merge code below.
            /// </summary>
            public readonly static PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);

            /// <summary>
            /// Raw access to the local-variables sequence field, bypassing the IParent add/remove
            /// paths and their notifications.
            /// </summary>
            private static readonly Func<TutorialWidgets.SubTask, ISSSequence<Variables.LocalVariable>> _localVariablesGetter = (TutorialWidgets.SubTask obj) => obj._localVariables;

            private static readonly Action<TutorialWidgets.SubTask, ISSSequence<Variables.LocalVariable>> _localVariablesSetter = (TutorialWidgets.SubTask obj, ISSSequence<Variables.LocalVariable> val) => {  
                obj._localVariables = val;
            };

            /// <summary>
            /// Raw access to the preparation field; unlike the IParent methods, no MustBeSet or
            /// MustNotBeSet check runs here.
            /// </summary>
            private static readonly Func<TutorialWidgets.SubTask, ScriptFlows.TaskPreparation> _preparationGetter = (TutorialWidgets.SubTask obj) => obj._preparation;

            private static readonly Action<TutorialWidgets.SubTask, ScriptFlows.TaskPreparation> _preparationSetter = (TutorialWidgets.SubTask obj, ScriptFlows.TaskPreparation val) => {  
                obj._preparation = val;
            };

            private static readonly Func<TutorialWidgets.SubTask, ScriptFlows.TaskValidations> _taskValidationsGetter = (TutorialWidgets.SubTask obj) => obj._taskValidations;

            private static readonly Action<TutorialWidgets.SubTask, ScriptFlows.TaskValidations> _taskValidationsSetter = (TutorialWidgets.SubTask obj, ScriptFlows.TaskValidations val) => {  
                obj._taskValidations = val;
            };

            private static readonly Func<TutorialWidgets.SubTask, ISSSequence<TutorialWidgets.AbstractTopLevelWidget>> _childWidgetsGetter = (TutorialWidgets.SubTask obj) => obj._childWidgets;

            private static readonly Action<TutorialWidgets.SubTask, ISSSequence<TutorialWidgets.AbstractTopLevelWidget>> _childWidgetsSetter = (TutorialWidgets.SubTask obj, ISSSequence<TutorialWidgets.AbstractTopLevelWidget> val) => {  
                obj._childWidgets = val;
            };

            /// <summary>
            /// Each collection's metadata ties a CollectionIndex to the kind type its children
            /// have. The same object is used as the key for serialization, XML load/save,
            /// collection updates and kind lookup.
            /// </summary>
            public readonly static CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(CollectionIndex.LocalVariables, null, false, false, true, false, true, true, false, null, "All", false, typeof(Variables.LocalVariable.Kind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Preparation and TaskValidations use the same flag layout as each other, unlike the
            /// two list collections.
            /// </summary>
            public readonly static CollectionMetadata PreparationCollectionMetadata = new CollectionMetadata(CollectionIndex.Preparation, null, false, false, true, true, true, true, false, null, "Tutorials", false, typeof(ScriptFlows.TaskPreparation.Kind), false, false, false, false, false, false, false, false, false, false);

            public readonly static CollectionMetadata TaskValidationsCollectionMetadata = new CollectionMetadata(CollectionIndex.TaskValidations, null, false, false, true, true, true, true, false, null, "Tutorials", false, typeof(ScriptFlows.TaskValidations.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// The child kind is the abstract AbstractTopLevelWidgetKind type, matching the type
            /// test in GetChildCollectionMetadataForKind.
            /// </summary>
            public readonly static CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(TutorialWidgets.AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Builds NamePropertyDescriptor. Its getter reads Name and its setter calls SetName,
            /// so edits made through the descriptor use the normal name-setting path. The extra
            /// delegate in the info returns null for any object.
            /// </summary>
            static SubTask()
            {
                NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<TutorialWidgets.SubTask>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectName, "Name", "Name", null, null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject, object>((ServiceStudio.Model.Interfaces.IObject obj) =>
                {
                    return null;
                }), null), new System.Func<TutorialWidgets.SubTask, PropertyMetadata>((TutorialWidgets.SubTask o) => NamePropertyMetadata), (TutorialWidgets.SubTask obj) => obj.Name, (TutorialWidgets.SubTask obj, string val) => obj.SetName(val));
            }
            
            /// <summary>
            /// Convenience constructor for a container parent. The explicit cast compiles against
            /// the class but throws InvalidCastException at runtime if the container does not
            /// implement IParent&lt;SubTask&gt;.
            /// </summary>
            public SubTask(ServiceStudio.Model.TutorialWidgets.SubTasksContainer parent, string name)
                : this((IParent<TutorialWidgets.SubTask>)parent, name)
            {
            }
            
            /// <summary>
            /// After base initialisation, creates a TaskValidations with this SubTask as its
            /// parent. A SubTask built through the name constructor therefore starts with one.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new ScriptFlows.TaskValidations(this);

            }

            
            /// <summary>
            /// The sequence fields are set to empty sequences before anything else, so later code
            /// can read Count or IsEmpty without null checks. SetName and OnAfterInit run under the
            /// write lock, and the finally block releases the lock even if either throws.
            /// </summary>
            public SubTask(IParent<SubTask> parent, string name) : base(parent.AsAbstractObject)
            {
                _localVariables = Collections.EmptySequence <Variables.LocalVariable>();
                _childWidgets = Collections.EmptySequence <TutorialWidgets.AbstractTopLevelWidget>();
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-based constructor only empties the collections. It does not set a name or
            /// call OnAfterInit, so no TaskValidations is created here.
            /// </summary>
            private SubTask(BridaNia.ObjectKeys.ObjectKey key): base(key)
            {
                _localVariables = Collections.EmptySequence <Variables.LocalVariable>();
                _childWidgets = Collections.EmptySequence <TutorialWidgets.AbstractTopLevelWidget>();
            }

            /// <summary>
            /// Reads fields in the same order Serialize writes them: name, local variables,
            /// preparation, validations, child widgets. Null sequences read back are replaced with
            /// empty ones to keep those fields non-null, as the other constructors do. Preparation
            /// and TaskValidations may remain null.
            /// </summary>
            public SubTask(ServiceStudio.Undo.IUndoDeserializer reader):base(reader)
            {
                _localVariables = Collections.EmptySequence <Variables.LocalVariable>();
                _childWidgets = Collections.EmptySequence <TutorialWidgets.AbstractTopLevelWidget>();
                reader.Read(out _name);
                reader.Read(out _localVariables);
                if (_localVariables == null) {
                    _localVariables = Collections.EmptySequence <Variables.LocalVariable>();
                }

                reader.Read(out _preparation);
                reader.Read(out _taskValidations);
                reader.Read(out _childWidgets);
                if (_childWidgets == null) {
                    _childWidgets = Collections.EmptySequence <TutorialWidgets.AbstractTopLevelWidget>();
                }
            }

            
            /// <summary>
            /// Base state is written first. Each field is then written only if the writer accepts
            /// its metadata, in the order the undo-deserializing constructor reads them.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) {
                    writer.Write(_name);
                }

                if (writer.ShouldSerialize(LocalVariablesCollectionMetadata)) {
                    writer.Write(LocalVariables);
                }

                if (writer.ShouldSerialize(PreparationCollectionMetadata)) {
                    writer.Write(Preparation);
                }

                if (writer.ShouldSerialize(TaskValidationsCollectionMetadata)) {
                    writer.Write(TaskValidations);
                }

                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) {
                    writer.Write(ChildWidgets);
                }
            }

            /// <summary>
            /// Name is read straight into the backing field, bypassing SetName.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
            }

            /// <summary>
            /// The Name attribute is written only when the saver decides this object's Name should
            /// be saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, NamePropertyMetadata)) {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
            }

            
            /// <summary>
            /// After the base children, each collection is loaded by its CollectionIndex in the
            /// same order SaveChildren writes them, and only when the loader accepts that metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(LocalVariablesCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.LocalVariables);
                }

                if (loader.ShouldLoad(PreparationCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.Preparation);
                }

                if (loader.ShouldLoad(TaskValidationsCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.TaskValidations);
                }

                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.ChildWidgets);
                }
            }

            /// <summary>
            /// List collections are saved with their Count; the single-value slots are saved with
            /// SaveChild.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, LocalVariablesCollectionMetadata)) {
                    saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
                }

                if (saver.ShouldSave(this, PreparationCollectionMetadata)) {
                    saver.SaveChild(this, PreparationCollectionMetadata, Preparation);
                }

                if (saver.ShouldSave(this, TaskValidationsCollectionMetadata)) {
                    saver.SaveChild(this, TaskValidationsCollectionMetadata, TaskValidations);
                }

                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) {
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }
            

/// <summary>
/// Double dispatch for widget visitors, selecting the SubTask overload of Visit.
/// </summary>
[DebuggerNonUserCode()]
            
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
            
            /// <summary>
            /// Enter hook for recursive widget traversal; its result is returned to the traversal
            /// unchanged.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            
            /// <summary>
            /// Exit hook, called on the visitor after this widget has been handled.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// A SubTask is rendered as an li list item element.
            /// </summary>
            [DebuggerNonUserCode()]
            public string HtmlTag
            {
                [DebuggerNonUserCode()]
                get 
                { 
                    return "li"; 
                }

            }

            
/// <summary>
/// No CSS classes are emitted; the shared empty array is returned instead of a new array on each
/// call.
/// </summary>
[DebuggerNonUserCode()]
            public string[] CssClasses
            {
                [DebuggerNonUserCode()]
                get 
                { 
                    return EmptyArray<string>.Instance; 
                }

            }

            
			/// <summary>
			/// Adds nothing to the dictionary, so no CSS properties come from this widget's
			/// properties.
			/// </summary>
			public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
			{
			}
			
			/// <summary>
			/// Also adds nothing, so no inherited CSS properties come from this widget.
			/// </summary>
			public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
			{
			}

            /// <summary>
            /// Runs base handling first. Only changes to ChildWidgets are forwarded to
            /// WidgetExtensions.OnWidgetCollectionUpdated with the update reason; changes to the
            /// other three collections are not.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (collection == ChildWidgetsCollectionMetadata)
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }

            }






            /// <summary>
            /// After a merge, a Name property update is raised only when wasSet reports that Name
            /// was set.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet (NamePropertyMetadata)) {
                    OnPropertyUpdate(NamePropertyMetadata);
                }

            }

            /// <summary>
            /// The foreign match is cast to SubTask; if it is another type, the cast throws
            /// InvalidCastException. A skipped Name is recorded in skippedProperties so the caller
            /// can see it. Otherwise the foreign name is applied with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var matchedObject = (TutorialWidgets.SubTask)Match.ForeignObject;

                if (Match.SkipProperty(NamePropertyMetadata)) {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else {
                    SetName(matchedObject.Name, SetReason.Merge);
                }

            }

            /// <summary>
            /// Wraps this SubTask in its own scope-entry type, tied to the given parent entry and
            /// context.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new ServiceStudio.Model.TutorialWidgets.SubTask.SubTaskScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The base top-level cache for a SubTask is its own SubTaskScopeCache type.
            /// GetTopLevelScopeEntriesCacheWithoutPreparationNodes reaches this cache through the
            /// base call.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ServiceStudio.Model.TutorialWidgets.SubTask.SubTaskScopeCache(this);
            }

            /// <summary>
            /// For imported or merged objects only, the validations flow is created before base
            /// refresh runs. An imported or merged SubTask that arrives without one then gets the
            /// same TaskValidations a new SubTask gets in OnAfterInit.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject)) { 
                    if (TaskValidations == null) {
                        new ScriptFlows.TaskValidations(this);
                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }
            
            /// <summary>
            /// Name is mandatory for a SubTask.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional 
            {
                get 
                { 
                    return false; 
                }
            }

            /// <summary>
            /// Exposes the static descriptor through the interface, so callers editing the name use
            /// the SetName-backed setter.
            /// </summary>
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor 
            {
                get 
                { 
                    return NamePropertyDescriptor; 
                }
            }

            /// <summary>
            /// Lazily built once and shared by all instances: Name first, then one wrapper per
            /// collection in the same order as the serializers.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection 
            {
                get {
                    if (specificProperties == null) {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() { NamePropertyDescriptor,
                        new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.LocalVariables, "LocalVariables"),
                        new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Preparation, "Preparation"),
                        new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.TaskValidations, "TaskValidations"),
                        new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets") };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once under a lock on the type object. inheritedProperties is always empty
            /// here, so the combined list is the specific properties, then reordered by
            /// CustomizePropertiesOrder.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection 
            {
                get {
                    lock (typeof(ServiceStudio.Model.TutorialWidgets.SubTask)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }

                        if (propertyCollection == null) {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }
         

            /// <summary>
            /// Custom PARENT for View
            /// </summary>
            public override AbstractObject CustomViewParent 
            {
                // The view treats this SubTask's owner as its parent.
                get 
                { 
                    return Owner.AsAbstractObject;
                }
            }


            /// <summary>
            /// Optional Task Preparation
            /// </summary>
            ServiceStudio.Model.Interfaces.IPreparationFlow ServiceStudio.Model.Interfaces.IObjectWithPreparation.Preparation 
            {
                // Returns Preparation through the interface. It is null when no preparation
                // exists, for example after RemoveChild has cleared it.
                get 
                { 
                    return Preparation;
                }
            }
            

            /// <summary>
            /// Method Create Preparation Object
            /// </summary>
            void ServiceStudio.Model.Interfaces.IObjectWithPreparation.CreatePreparation()
            {
                // Creates a TaskPreparation with this SubTask as its parent.
                new ScriptFlows.TaskPreparation(this);
            }
            

            /// <summary>
            /// Context and property are ignored. The same preparation-aware cache instance is
            /// returned on every call until InvalidateExtraTopLevelScopeEntriesCaches clears it,
            /// after which the next call builds a new one.
            /// </summary>
            internal override ServiceStudio.Scope.ScopeCache GetTopLevelScopeEntriesCache(AbstractObject context, PropertyDescriptor property)
            {
                if (topLevelScopeEntriesCacheWithVisiblePreparationNodes == null) {
                    topLevelScopeEntriesCacheWithVisiblePreparationNodes = new ServiceStudio.Scope.ScopeCacheWithVisiblePreparationNodes(this);
                }

                return topLevelScopeEntriesCacheWithVisiblePreparationNodes;
            }

            /// <summary>
            /// Calls the base implementation directly to bypass the override above. It returns the
            /// cache without preparation nodes for the given context, passing no property.
            /// </summary>
            public ServiceStudio.Scope.ScopeCache GetTopLevelScopeEntriesCacheWithoutPreparationNodes(AbstractObject context)
            {
                return base.GetTopLevelScopeEntriesCache(context, null);
            }

            /// <summary>
            /// Dropping the preparation-aware cache alongside the base caches forces it to be
            /// rebuilt on the next lookup.
            /// </summary>
            protected override void InvalidateExtraTopLevelScopeEntriesCaches()
            {
                base.InvalidateExtraTopLevelScopeEntriesCaches();
                topLevelScopeEntriesCacheWithVisiblePreparationNodes = null;
            }



            /// <summary>
            /// Base verification runs first. A SubTask with no child widgets then gets an
            /// EmptySubTask message; local variables, preparation and validations are not checked
            /// here.
            /// </summary>
            internal override void InnerVerify(System.Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                if (ChildWidgets.IsEmpty()) {
                    addMessage(new VerifyMessage(this, VerifyMessageId.EmptySubTask));
                }

            }
        }
        #endregion TutorialWidgets.SubTask
	}
}
