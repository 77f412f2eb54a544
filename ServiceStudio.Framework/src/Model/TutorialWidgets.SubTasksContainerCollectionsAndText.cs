/*
 * Two tutorial widgets are defined here: SubTasksContainer, a top-level widget that owns an
 * ordered, change-tracked sequence of SubTask children and renders as a div, and Text, a top-level
 * widget holding a string Value and a TutorialStyle. SubTasksContainer takes child adds, removals
 * and updates through its explicit IParent<SubTask> members. These wrap each mutation in a
 * scope-cache-aware model change and then raise collection updates, which come back through
 * InnerOnAfterCollectionUpdate and OnAfterCollectionUpdate. The sequence is rebuilt during XML
 * load, written by Serialize and SaveChildren, and read back by the undo-deserializer constructor.
 * Static getter and setter delegates let Operations.CreateChangeField record the old sequence
 * before it is replaced.
 */
using System;
using C5;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using static ServiceStudio.Model.ESpace;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
    public sealed partial class SubTasksContainer : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, IParent<TutorialWidgets.SubTask>
    {
    /// <summary>
    /// Starts as the shared empty sequence, a placeholder. AddChild and
    /// InitializeCollectionDuringLoad swap it for a real sequence owned by this container.
    /// </summary>
    private ISSSequence<SubTask> _subTasks = Collections.EmptySequence<SubTask>();
    /// <summary>
    /// These two delegates give change tracking read and write access to the private _subTasks
    /// field. They are assigned once in the static constructor.
    /// </summary>
    private static readonly Func<SubTasksContainer, ISSSequence<SubTask>> _subTasksGetter;
    private static readonly Action<SubTasksContainer, ISSSequence<SubTask>> _subTasksSetter;
    /// <summary>
    /// Identifies the SubTasks collection in notifications, serialization and scope code; the
    /// update handlers below compare against it by reference.
    /// </summary>
    public static readonly CollectionMetadata SubTasksCollectionMetadata;
    /// <summary>
    /// These three lists are static, so one lazily built copy is shared by every SubTasksContainer
    /// instance.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    [DebuggerNonUserCode]
protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
    {
        // Dispatches to the visitor's OnExit overload for this exact type, so a RecursiveVisitor
        // can react to leaving a SubTasksContainer specifically.
        visitor.OnExit(this);
    }
    [DebuggerNonUserCode]
public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType< Type >() {
             if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Assignment))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
             {
                // Intermediate objects can also sit in the Metadata collection inherited from
                // AbstractNonReferenceWidget, so that collection is reported before SubTasks.
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Pointer))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Validate))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.SubTask))
             {
                yield return SubTasksCollectionMetadata;
             }
             else
             {
                // For a type not listed, this check may throw before the empty result ends. Since
                // the method is lazy, the throw happens only when a caller starts enumerating.
                CheckIfTypeIsInTypesForESpaceElementSelector(
                    typeof(Type)); // Throws an exception if the type is one of the types chosen for object selectors in e-space.
                yield break;
             }
            }
    [DebuggerNonUserCode]
public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
             if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
             {
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
             {
                yield return SubTasksCollectionMetadata;
             }
             else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.SubTask))
             {
                yield return SubTasksCollectionMetadata;
             }
             else
             {
                CheckIfTypeIsInTypesForESpaceElementSelector(
                    typeof(Type)); // Throws an exception if the type is one of the types chosen for object selectors in e-space.
                yield break;
             }
            }

        /// <summary>
        /// The private setter does nothing when the new sequence is the same reference. Only a real
        /// swap records an undoable field change before the field is overwritten.
        /// </summary>
        public ISSSequence<ServiceStudio.Model.TutorialWidgets.SubTask> SubTasks
        {
            get => _subTasks;
            private set
            {
                if (_subTasks != value)
                {
                    // The change must be recorded while _subTasks still holds the old sequence, so
                    // that undo can restore it.
                    Operations.CreateChangeField(this, _subTasksGetter, _subTasksSetter);
                    _subTasks = value;
                }
            }
        }

        /// <summary>
        /// Merge step: after the base merge, the local SubTasks are reordered to match the matched
        /// foreign container. The cast assumes the foreign object is also a SubTasksContainer. The
        /// ChildMoved update is raised only when the SubTasks property isn't skipped and
        /// MergeOrderWith reports that it actually changed the order.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            TutorialWidgets.SubTasksContainer matchObject = (TutorialWidgets.SubTasksContainer)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.SubTasks) && SubTasks != null && SubTasks.MergeOrderWith(matchObject.SubTasks))
            {
                OnCollectionUpdate(SubTasksCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // The three child collections are always reported in this fixed order: TextResources,
            // then SubTasks, then Metadata.
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return SubTasksCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// The SubTasks collection accepts a kind only if it is the SubTask kind singleton,
        /// compared by reference, and that kind also allows itself inside this container. Any other
        /// collection index is left to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.SubTasks)
            {
                return (object)childKind == AbstractTutorialWidgetKind<TutorialWidgets.SubTask.Kind>.Instance && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field itself, which may still be the empty placeholder if nothing has been
        /// added or loaded yet.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.SubTasks)
            {
                return _subTasks;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares SubTasks before children are read from XML, with capacity as the expected child
        /// count. The assertions require the current sequence to be the read-only placeholder. When
        /// the feature flag lets collections holding system objects stay writable, the collection
        /// index may instead be one that can contain system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.SubTasks)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _subTasks.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_subTasks.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                // The common case: with nothing present, a fresh sequence is allocated with
                // exactly the loader's capacity.
                if (_subTasks.IsEmpty<TutorialWidgets.SubTask>())
                {
                    _subTasks = Collections.CreateSSSequence<TutorialWidgets.SubTask>(this, SubTasksCollectionMetadata, capacity);
                    return;
                }
                // Any items already present must all come from the system structure. They are
                // copied into a larger sequence so they keep the front positions; for example, 2
                // existing items and capacity 5 give a new sequence of capacity 7 holding those 2
                // first.
                _subTasks.All<TutorialWidgets.SubTask>((TutorialWidgets.SubTask x) => x.FromSystemStructure).MustBeTrue();
                ISSSequence<TutorialWidgets.SubTask> subTasks = _subTasks;
                _subTasks = Collections.CreateSSSequence<TutorialWidgets.SubTask>(this, SubTasksCollectionMetadata, capacity + subTasks.Count);
                _subTasks.AddAll<TutorialWidgets.SubTask>(subTasks);
                return;
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Works even on the empty placeholder, so callers need not know whether the sequence
            // was ever initialized.
            if (collectionIndex == CollectionIndex.SubTasks)
            {
                return SubTasks.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Adding a SubTask happens inside DoModelChangeAffectingScopeCaches, so scope caches learn
        /// of the change; isLazyLoading is passed through to it. Initialize is assigned back
        /// through the tracked setter, which may replace the placeholder. The add's result is then
        /// checked. OnAfterChildAdded runs before the ChildCreated collection update is raised.
        /// </summary>
        void IParent<TutorialWidgets.SubTask>.AddChild(TutorialWidgets.SubTask child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                SubTasks = SubTasks.Initialize(this, SubTasksCollectionMetadata);
                            SubTasks.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(SubTasksCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// The index is looked up before removal because the child can't be found once it is gone,
        /// and OnAfterChildRemoved still needs its old position. The lookup result is checked, so
        /// removing a child that isn't in SubTasks fails there. Note the order is the reverse of
        /// AddChild: the ChildDeleted update is raised first, then the after-removal hook.
        /// </summary>
        void IParent<TutorialWidgets.SubTask>.RemoveChild(TutorialWidgets.SubTask child)
        {
            int indexInParent = SubTasks.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                SubTasks.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(SubTasksCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A child's change is forwarded upward as a ChildUpdated collection update. The original
        /// metadata, its owner and the change-tracking flag are passed along unchanged, so
        /// ancestors see where the change started.
        /// </summary>
        void IParent<TutorialWidgets.SubTask>.OnChildUpdate(TutorialWidgets.SubTask child,
            Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SubTasksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner,
                ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// There is only one SubTask collection, so the child is used only for the null assertion
        /// and the answer never depends on which child is passed.
        /// </summary>
        CollectionMetadata IParent<TutorialWidgets.SubTask>.GetChildCollectionMetadata(TutorialWidgets.SubTask child)
        {
            Debug.Assert(child != null);
            return SubTasksCollectionMetadata;
        }

        ISSCollection<TutorialWidgets.SubTask> IParent<TutorialWidgets.SubTask>.GetChildCollection(TutorialWidgets.SubTask child)
        {
            // Returns the live sequence, which may be the empty placeholder if no child has been
            // added yet.
            Debug.Assert(child != null);
            return SubTasks;
        }

        /// <summary>
        /// Only the SubTask kind singleton, compared by reference, maps to SubTasks; every other
        /// kind is resolved by the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if ((object)kind == AbstractTutorialWidgetKind<TutorialWidgets.SubTask.Kind>.Instance)
            {
                return SubTasksCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        /// <summary>
        /// Runs once per type, before any instance or static member is used, so the delegates and
        /// metadata are always set when constructors and tracking code need them. The metadata ties
        /// CollectionIndex.SubTasks to the SubTask kind type; its remaining arguments are passed to
        /// CollectionMetadata as given.
        /// </summary>
        static SubTasksContainer()
        {
            _subTasksGetter = (TutorialWidgets.SubTasksContainer obj) => obj._subTasks;
            _subTasksSetter = (TutorialWidgets.SubTasksContainer obj, ISSSequence<TutorialWidgets.SubTask> val) => obj._subTasks = val;
            SubTasksCollectionMetadata = new CollectionMetadata(CollectionIndex.SubTasks, null, false, false, true, false, true, true, false, null, "All", false, typeof(TutorialWidgets.SubTask.Kind), false, false, false, false, false, false, false, false, false, false);
        }
        /// <summary>
        /// Each typed-parent constructor casts its parent to IParent&lt;AbstractTopLevelWidget&gt;
        /// and delegates to the general constructor, so every parent kind gets the same
        /// initialization.
        /// </summary>
        public SubTasksContainer(ScriptNodes.Task parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) { }
        public SubTasksContainer(ServiceStudio.Model.TutorialWidgets.IfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) { }
        public SubTasksContainer(ServiceStudio.Model.TutorialWidgets.SubTask parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) { }
        public SubTasksContainer(ServiceStudio.Model.TutorialWidgets.ListItem parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) { }
        public SubTasksContainer(ServiceStudio.Model.TutorialWidgets.AbstractContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent) { }
        /// <summary>
        /// Normal creation under a parent. The placeholder is set first so OnAfterInit never sees a
        /// null collection. OnAfterInit runs under the write lock, and the finally block releases
        /// the lock even if OnAfterInit throws.
        /// </summary>
        public SubTasksContainer(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent) : base(parent)
        {
            _subTasks = Collections.EmptySequence<TutorialWidgets.SubTask>();

            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only construction sets the placeholder but, unlike the parent constructors, takes no
        /// lock and doesn't call OnAfterInit.
        /// </summary>
        private SubTasksContainer(ObjectKey key) : base(key)
        {
            _subTasks = Collections.EmptySequence<TutorialWidgets.SubTask>();
        }

        /// <summary>
        /// Same sequence as the parent-only constructor, but with a caller-supplied ObjectKey
        /// passed to the base.
        /// </summary>
        [ModelAPIConstructor]
        internal SubTasksContainer(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent, ObjectKey key) : base(parent, key)
        {
            _subTasks = Collections.EmptySequence<TutorialWidgets.SubTask>();

            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Rebuilds the object from undo data: the base state is read first, then the SubTasks
        /// sequence. A null read falls back to the placeholder, so later code can rely on _subTasks
        /// never being null.
        /// </summary>
        public SubTasksContainer(IUndoDeserializer reader) : base((IUndoDeserializer)reader)
        {
            _subTasks = Collections.EmptySequence<TutorialWidgets.SubTask>();
            reader.Read(out _subTasks);
            if (_subTasks == null)
            {
                _subTasks = Collections.EmptySequence<TutorialWidgets.SubTask>();
            }
        }

        /// <summary>
        /// Writes the base state, then SubTasks when the writer asks for that collection. This is
        /// the same order in which the IUndoDeserializer constructor reads them back.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize((IBinarySerializer)writer);
            if (writer.ShouldSerialize(SubTasksCollectionMetadata))
            {
                writer.Write<TutorialWidgets.SubTask>(SubTasks);
            }
        }

        /// <summary>
        /// The base children load first; SubTasks children load only if the loader selects this
        /// collection, and go through InitializeCollectionDuringLoad for CollectionIndex.SubTasks.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren((IXmlDeserializer)loader);
            if (loader.ShouldLoad(SubTasksCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.SubTasks);
            }
        }

        /// <summary>
        /// The count is passed along with the sequence. Saving is skipped entirely when the saver
        /// declines this collection for this container.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren((IXmlSerializer)saver);
            if (saver.ShouldSave(this, SubTasksCollectionMetadata))
            {
                saver.SaveChildren<TutorialWidgets.SubTask>(this, SubTasksCollectionMetadata, SubTasks, SubTasks.Count);
            }
        }
        [DebuggerNonUserCode]
        public sealed override void Accept(WidgetVisitor visitor)
        {
            // Double dispatch: the visitor's Visit overload for SubTasksContainer is chosen here.
            visitor.Visit(this);
        }

          protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
    {
        // The visitor's result is returned unchanged; the RecursiveWidgetVisitor uses it to decide
        // how traversal goes on below this widget.
        return visitor.OnEnter(this);
    }

    protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
    {
        visitor.OnExit(this);
    }


        /// <summary>
        /// The container renders as a plain div element with no CSS classes of its own.
        /// </summary>
        [DebuggerNonUserCode]
        public string HtmlTag { [DebuggerNonUserCode] get => "div"; }

        [DebuggerNonUserCode]
        public string[] CssClasses { [DebuggerNonUserCode] get => EmptyArray<string>.Instance; }

        
         /// <summary>
         /// Both CSS hooks are empty, so this widget adds no direct or inherited CSS properties to
         /// the dictionary.
         /// </summary>
         public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
                {

                }

        public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
                {

                }
    

        /// <summary>
        /// After base handling, widget-level collection handling runs only for SubTasks changes;
        /// updates in the other child collections stop at the base.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            if (collection == SubTasksCollectionMetadata)
            {
                this.OnWidgetCollectionUpdated(reason);
            }
        }


        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call creates a new scope entry wrapping this container under the given parent
            // and context.
            return new TutorialWidgets.SubTasksContainer.SubTasksContainerScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The top-level scope cache is created through this factory and is specific to
            // SubTasksContainer.
            return new TutorialWidgets.SubTasksContainer.SubTasksContainerScopeCache(this);
        }
        
        /// <summary>
        /// Built lazily without a lock. It holds one descriptor that exposes the SubTasks children
        /// under the property name "SubTasks".
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get
            {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.SubTasks, nameof(SubTasks))
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // Built once under a lock on the type object and then shared. Since
                // inheritedProperties starts empty here, the combined list holds only the SubTasks
                // descriptor, after CustomizePropertiesOrder has been applied.
                lock (typeof(TutorialWidgets.SubTasksContainer)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();

                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange((List<IPropertyDescriptor>)SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        
        /// <summary>
        /// Structural changes to SubTasks (any reason other than ChildUpdated, such as created,
        /// deleted or moved) bump the parent's child-collections view generation. Edits inside an
        /// existing SubTask don't bump it.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            if (collection == SubTasksCollectionMetadata && reason != UpdateReason.ChildUpdated)
            {
                this.GetParent().IncreaseChildCollectionsViewGeneration();
            }
        }
    }

    public sealed partial class Text : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.ITextWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IWidgetWithEditableText
    {
                    /// <summary>
                    /// Backing field for Value; SetValue normalizes it before storing.
                    /// </summary>
                    private string _value;
                    /// <summary>
                    /// Per-instance cache for the Properties list, filled on first read. Unlike
                    /// SubTasksContainer's static lists, it isn't shared.
                    /// </summary>
                    private IEnumerable<PropertyDescriptor> properties;
            
                    /// <summary>
                    /// Each Text reports the same Text kind singleton.
                    /// </summary>
                    public sealed override TutorialWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind  => TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.Text.Kind>.Instance;
                    
                    
            

			/// <summary>
			/// The input is normalized before the comparison, so a value that normalizes to the
			/// stored string records no change and raises no update. A real change records the old
			/// value, stores the new one and raises the Value property update, all under the write
			/// lock.
			/// </summary>
			private void SetValue(string value, SetReason reason) 
			{
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				if (_value != value) 
				{
					EnterWriteLock();
					try 
					{
						// The change must be recorded before _value is overwritten, so undo
						// captures the previous string.
						Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
						_value = value;
						
                    OnPropertyUpdate(ValuePropertyMetadata);
					} 
					finally 
					{
						ExitWriteLock();
					}
				}
			}
		
			/// <summary>
			/// Same pattern as SetValue but without normalization. Equality uses TutorialStyle's !=
			/// operator, so assigning an equal style is a no-op.
			/// </summary>
			private void SetStyle(TutorialStyle value, SetReason reason) 
			{
				if (_style != value) 
				{
					EnterWriteLock();
					try 
					{
						Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
						_style = value;
						
                    OnPropertyUpdate(StylePropertyMetadata);
					} 
					finally 
					{
						ExitWriteLock();
					}
				}
			}
		
		/// <summary>
		/// Text set through the ITextWidget interface goes through Value, so it gets the same
		/// normalization and change tracking.
		/// </summary>
		string ServiceStudio.Model.Interfaces.ITextWidget.Text { get { return Value; } set { Value = value; } }

		public string Value 
		{ 
			get => _value;
			set
			{
				SetValue(value, SetReason.PropertyChanged);
			}
		}
		public TutorialStyle Style 
		{ 
			get => _style;
			set
			{
				SetStyle(value, SetReason.PropertyChanged);
			}
		}
		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{
			// Double dispatch to the visitor's Visit overload for Text.
			visitor.Visit(this);
		}
		[DebuggerNonUserCode]
				protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			// The visitor's result is returned unchanged, letting the visitor steer traversal at
			// this node.
			return visitor.OnEnter(this);
		}

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			// Dispatches to the visitor's OnExit overload for Text.
			visitor.OnExit(this);
		}
		
		/// <summary>
		/// The base properties are concatenated with the Value and Style descriptors and stored as
		/// an array on first read. Later reads return that same array, even if the base list would
		/// change.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties 
		{
     		get 
     		{
       			if (properties == null) 
       			{
                 properties = base.Properties.Concat(
					ValuePropertyDescriptor,
					StylePropertyDescriptor
				                ).ToArray();
       			}
       			return properties;
     		}
     	}
     	
     	/// <summary>
     	/// Value and Style are matched by name before the base lookup, so these two descriptors
     	/// take precedence over any base property with the same name.
     	/// </summary>
     	public override PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == ValuePropertyDescriptor.Name)
			{
				return ValuePropertyDescriptor;
			}
			if (name == StylePropertyDescriptor.Name)
			{
				return StylePropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}
    }
    }
}
