/*
 * Defines two test-flow model elements: a test case held inside a test case folder, and a test
 * stub that points at a testable action. The test case's public and keyed constructors run
 * OnAfterInit under the object's write lock. Its overrides say which child collections it owns,
 * which of them may directly hold a given element type, and how it builds scope entries and
 * caches. The stub keeps three reference fields: action, previous action value and folder. Each
 * setter takes the write lock, records an undo change, updates referer or named-reference
 * registration and raises a property update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

using ModelApi = ServiceStudio.Model;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {

        public sealed partial class TestCaseInsideFolder : AbstractTestCase
        {

            /// <summary>
            /// Builds a test case with a known key under a parent that accepts this type.
            /// OnAfterInit runs while the write lock is held, and the finally block releases the
            /// lock even if initialization throws.
            /// </summary>
            [ModelAPIConstructor]
            internal TestCaseInsideFolder(IParent<TestCaseInsideFolder> parent, ObjectKey key, String name)
                : base(parent.AsAbstractObject, key, name)
            {
                EnterWriteLock();
                try
                {
                    //IMPORTANT: when changing/adding/removing Events, Properties, Collections or CrossReferences
                    //adjust these methods accordingly:
                    //- private TestCaseInsideFolder(ObjectKey key)
                    //- protected override ScopeCache CreateTopLevelScopeEntriesCache()
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Convenience overload for a folder parent: it casts the folder to the parent
            /// interface and forwards, so it follows the same locked initialization path.
            /// </summary>
            public TestCaseInsideFolder(TestCaseFolder parent, String name)
                : this((IParent<TestCaseInsideFolder>)parent, name) { ;}

            /// <summary>
            /// Same as the keyed constructor, but uses the base overload that takes no key.
            /// Initialization still runs inside the write lock.
            /// </summary>
            public TestCaseInsideFolder(IParent<TestCaseInsideFolder> parent, String name)
                : base(parent.AsAbstractObject, name)
            {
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
            /// Key-only constructor. Unlike the public ones, it neither takes the write lock nor
            /// calls OnAfterInit; it only passes the key to the base.
            /// </summary>
            private TestCaseInsideFolder(ObjectKey key)
                : base(key)
            {
                //IMPORTANT: when changing/adding/removing Events, Properties, Collections or CrossReferences
                //adjust these methods accordingly:
                //- private TestCaseInsideFolder(ObjectKey key)
                //- protected override ScopeCache CreateTopLevelScopeEntriesCache()
            }

            /// <summary>
            /// Rebuilds the object from an undo stream through the base constructor. No OnAfterInit
            /// runs here, so initialization that the other constructors do is not repeated on
            /// restore.
            /// </summary>
            public TestCaseInsideFolder(IUndoDeserializer reader)
                : base(reader)
            {
                //IMPORTANT when changing/adding/removing Events, Properties Collections or CrossReferences
                //adjust these methods accordingly:
                //- private TestCaseInsideFolder(ObjectKey key)
                //- protected override ScopeCache CreateTopLevelScopeEntriesCache()
            }

            /// <summary>
            /// Maps a requested element type to the child collections that may hold it directly.
            /// The generic parameter is named Type, so typeof(Type) here means the argument type,
            /// not System.Type. Matching is by exact type equality, not inheritance. For example,
            /// Nodes.Assign yields only the not-shown nodes collection, IAction yields Setup and
            /// TearDown, and IObjectWithChangeTracking yields five collections. A type that is not
            /// listed yields nothing and is passed to CheckIfTypeIsInTypesForESpaceElementSelector.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                var queryType = typeof(Type);
                if (queryType == typeof(Nodes.AbstractContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AbstractDataSet)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AbstractExecuteAction)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AbstractGoToDestinationNode)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AbstractQuery)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AbstractSMSContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AbstractWebContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.AdvancedQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.Assign)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.Comment)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.DataSet)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.End)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.ErrorHandler)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.ExcelToRecordList)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.ForEach)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.If)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.JSONDeserialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.JSONSerialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.QueueBulkSMS)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.QueueInteractiveSMS)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.RaiseError)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.RecordListToExcel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.SimpleQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.Start)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Nodes.Switch)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(TestNodes.DataAssert)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(TestNodes.ExecuteQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.AbstractVariable)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IAction)) { yield return TestFlows.AbstractTestCase.SetupCollectionMetadata; yield return TestFlows.AbstractTestCase.TearDownCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IDestination)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IDownloadAndOpenTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IInputParametersConsumer)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IInputParametersProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IIntermediateObject)) { yield return AbstractFlow.MetadataCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.INodeWithFlowInNameUsedInReference)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithCalculatedName)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithChangeTracking)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestFlows.AbstractTestCase.SetupCollectionMetadata; yield return TestFlows.AbstractTestCase.TearDownCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithDefaultValue)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithDestinationProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithLicensedCache)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithMetadata)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestFlows.AbstractTestCase.SetupCollectionMetadata; yield return TestFlows.AbstractTestCase.TearDownCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithTypeProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithWritableLabel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IObjectWithWritableName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IRefreshQueryTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.ITestableObject)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.ITypeSuggestionsProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (queryType == typeof(Model.Interfaces.IWatchable)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; }
                else if (queryType == typeof(AbstractNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else { AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }

            /// <summary>
            /// Enumerates the seven collections this test case owns, in a fixed order: text
            /// resources, setup, teardown, local variables, shown nodes, not-shown nodes and
            /// metadata. The sequence is rebuilt on each enumeration because it is an iterator.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                [DebuggerNonUserCode]
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return TestFlows.AbstractTestCase.SetupCollectionMetadata;
                    yield return TestFlows.AbstractTestCase.TearDownCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns a new scope entry on every call, tying this test case to the given parent
            /// entry and lookup context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new TestCaseInsideFolderScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Creates the scope cache for the test case's top-level entries. The constructor
            /// comments require this method to change whenever events, properties, collections or
            /// cross references are added or removed.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TestCaseInsideFolderScopeCache(this);
            }

            public override String GetDisplayNameUsedInReference(AbstractObject referer)
            {
                // Prefixes the base reference name with the parent's display name and a backslash.
                // For a parent shown as "Login" and a base name "ValidUser", the result is
                // "Login\ValidUser".
                return Parent.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            }
        }

        public sealed partial class TestStub : AbstractTestFlow, ITestableAction
        {
            /// <summary>
            /// The action this stub stands in for. SetAction keeps it registered as a referer of
            /// this stub.
            /// </summary>
            private INonStubTestableAction _action;
            /// <summary>
            /// Record of a removed action's name, created by SetAction when the action reference is
            /// replaced by null. It is registered as a named reference in the owning space while
            /// set.
            /// </summary>
            private PreviousValue _previousActionValue;
            /// <summary>
            /// Folder this stub is filed under. While set, this stub is registered as one of its
            /// referers.
            /// </summary>
            private AbstractModelFolder _folder;
            /// <summary>
            /// Lazily built array of property descriptors, filled on first read of Properties and
            /// reused after that.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Returns the shared kind instance for this type rather than allocating one per call.
            /// </summary>
            public sealed override AbstractTestFlowKind AbstractTestFlowKind
            {
                get { return AbstractTestFlowKind<Kind>.Instance; }
            }

            /// <summary>
            /// Central setter for the action. The undo change is recorded before the field is
            /// overwritten. The new target gains this stub as a referer before the old target loses
            /// it. If the action is cleared because its reference was replaced, and this stub is
            /// not a zombie, the old action's name is kept in a PreviousValue. Any non-null action
            /// clears the previous value. Clearing with PropertyChanged leaves the previous value
            /// unchanged.
            /// </summary>
            void SetAction(INonStubTestableAction value, SetReason reason)
            {
                // Reference equality short-circuit: assigning the same action takes no lock,
                // records no undo and raises no update.
                if (_action != value)
                {
                    EnterWriteLock();
                    try
                    {
                        var oldValue = _action;
                        Undo.Operations.CreateChangeField(this, _actionGetter, _actionSetter, ActionPropertyDescriptor.PropertyCSharpType);
                        _action = value;
                        if (_action != null)
                        {
                            _action.AsAbstractObject.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.AsAbstractObject.RemoveReferer(this);
                        }
                        if (value == null)
                        {
                            // Example: the referenced action is deleted, so this runs with null
                            // and ReferenceReplaced. The old action becomes a PreviousValue, and
                            // DisplayName keeps showing the old name instead of falling back to
                            // the base name.
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                //automatically create a PreviousValue value and assign it to _previousActionValue
                                IReferedByName referedOldValue = oldValue;
                                PreviousActionValue = new PreviousValue(this, referedOldValue);
                            }
                        }
                        else
                        {
                            // A real action supersedes any remembered name, so the stale previous
                            // value is dropped. Its named-reference registration is removed
                            // through SetPreviousActionValue.
                            PreviousActionValue = null;
                        }
                        // Raised after the field, referers and previous value are all updated, so
                        // listeners see a consistent state.
                        OnPropertyUpdate(ActionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Public access to the action. Its setter always passes PropertyChanged, so assigning
            /// null here never creates a PreviousValue.
            /// </summary>
            public ModelApi.Interfaces.INonStubTestableAction Action
            {
                get
                {
                    return _action;
                }
                set
                {
                    SetAction(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Swaps the remembered previous action value. The old value is unregistered as a named
            /// reference before the undo record and assignment, and the new one is registered
            /// after. The owning space therefore tracks only the current value. Equal values skip
            /// everything.
            /// </summary>
            void SetPreviousActionValue(PreviousValue value, SetReason reason)
            {
                if (_previousActionValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousActionValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference(this, _previousActionValue);
                        }
                        Undo.Operations.CreateChangeField(this, _previousActionValueGetter, _previousActionValueSetter, PreviousActionValuePropertyDescriptor.PropertyCSharpType);
                        _previousActionValue = value;
                        if (_previousActionValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousActionValue);
                        }
                        OnPropertyUpdate(PreviousActionValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The setter is private, so within this code the previous value changes only through
            /// SetAction.
            /// </summary>
            public PreviousValue PreviousActionValue
            {
                get
                {
                    return _previousActionValue;
                }
                private set
                {
                    SetPreviousActionValue(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Central setter for the folder. The equality check runs before validation. Only
            /// PropertyChanged requests go through ValidateFolderChange, which receives the value
            /// by ref and may replace it before it is stored. Referer bookkeeping follows the same
            /// add-new-then-remove-old order as SetAction.
            /// </summary>
            void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                if (_folder != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Other reasons, such as reference replacement, store the value without
                        // validation.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }
                        var oldValue = _folder;
                        Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        _folder = value;
                        if (_folder != null)
                        {
                            _folder.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Public folder access. Assignments always go through validation because they use
            /// PropertyChanged.
            /// </summary>
            public AbstractModelFolder Folder
            {
                get
                {
                    return _folder;
                }
                set
                {
                    SetFolder(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Chooses the shown name in order: the current action's reference name as seen from
            /// this stub, then the remembered previous name, then the base display name.
            /// </summary>
            public sealed override String DisplayName
            {
                get
                {
                    if (Action != null) { return Action.AsAbstractObject.GetDisplayNameUsedInReference(this); }
                    if (PreviousActionValue != null) { return PreviousActionValue.PreviousNameUsedInReference; }
                    return base.DisplayName;
                }
            }

            /// <summary>
            /// Double dispatch: the visitor's overload for the stub type is selected at compile
            /// time here.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Lets a recursive visitor see this stub on entry; the returned result is handed back
            /// to the base traversal.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Matching exit callback for the recursive visitor, called after OnEnter.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Casts the generic parent to a space. A parent of another type makes the cast throw.
            /// </summary>
            public ModelApi.ESpace Parent => (ModelApi.ESpace)GetParent();

            /// <summary>
            /// Runs the parent-dependent action with the space parent and this stub.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Declares the action descriptor as the property whose changes affect the display
            /// name.
            /// </summary>
            public sealed override IEnumerable<ModelApi.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    yield return ActionPropertyDescriptor;
                }
            }

            /// <summary>
            /// First read concatenates the base properties with the action, previous value and
            /// folder descriptors and snapshots them into an array. Later reads return the cached
            /// array, so changes to the base list after that are not seen.
            /// </summary>
            public override IEnumerable<ModelApi.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new ModelApi.PropertyDescriptors.PropertyDescriptor[] {
                            ActionPropertyDescriptor,
                            PreviousActionValuePropertyDescriptor,
                            FolderPropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// The three stub descriptors are checked by name before the base lookup, so they take
            /// precedence over any base descriptor with the same name.
            /// </summary>
            public override ModelApi.PropertyDescriptors.PropertyDescriptor GetPropertyByName(String name)
            {
                if (name == ActionPropertyDescriptor.Name) { return ActionPropertyDescriptor; }
                if (name == PreviousActionValuePropertyDescriptor.Name) { return PreviousActionValuePropertyDescriptor; }
                if (name == FolderPropertyDescriptor.Name) { return FolderPropertyDescriptor; }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs the base checks first, then reports a message if the mandatory action is not
            /// set.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                ActionPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
        }
    }
}
