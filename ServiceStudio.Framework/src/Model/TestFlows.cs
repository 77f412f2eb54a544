/*
 * Defines the members of test cases and tear-down flows that let the model edit and query them. A
 * test case keeps a link to a model folder. Setting that link validates the new value, records an
 * undo change, moves the test case between the folders' referer lists and raises a property
 * update, all under the object's write lock. The test case also adds a Folder descriptor to its
 * inherited property list and dispatches visitors and parent-dependent actions with its own
 * concrete type. A tear-down flow answers which of its child collections may directly hold a given
 * model type, and lists all of those collections. It can be built from a parent, a parent and key,
 * a key alone or undo data, and it creates its own scope entries and top-level scope cache.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    /// <summary>
    /// Container for the test-case and tear-down flow types; it holds only nested types and no
    /// state of its own.
    /// </summary>
    public static partial class TestFlows {

        public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder {
            /// <summary>
            /// Backing field for Folder, where null means the test case is filed in no folder.
            /// SetFolder writes it and keeps the referer lists of the old and new folder in step
            /// with it, so writing the field directly would leave those lists stale.
            /// </summary>
            private AbstractModelFolder _folder;
            /// <summary>
            /// Lazily built cache for Properties. It stays null until the first read fills it, and
            /// it is never cleared afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// Every instance reports the single shared kind object for TestCase.Kind, so kinds can
            /// be compared by reference.
            /// </summary>
            public sealed override AbstractTestCaseKind AbstractTestCaseKind {
                get {
                    return TestFlows.AbstractTestCaseKind<TestFlows.TestCase.Kind>.Instance;
                }
            }

            /// <summary>
            /// The reason decides whether validation runs. A call with SetReason.PropertyChanged,
            /// as the Folder setter makes, goes through ValidateFolderChange, while any other
            /// reason stores the value as passed in. When the value equals the current folder,
            /// nothing below runs at all.
            /// </summary>
            private void SetFolder(AbstractModelFolder value, SetReason reason) {
                // Returns early when the folder is unchanged, so assigning the same folder takes
                // no lock, records no undo change and raises no property update.
                if (_folder != value) {
                    // The write lock spans validation, the undo record, the field write, both
                    // referer updates and the notification, so together they form one step for
                    // other lock users.
                    EnterWriteLock();
                    try {
                        if (reason == SetReason.PropertyChanged) {
                            // Only a change made through the Folder property is validated;
                            // validation may replace the value, so the equality check above was
                            // made against the value as passed in, not the validated one.
                            ValidateFolderChange(ref value);
                        }
                        // The old folder is kept because _folder is overwritten below and the old
                        // folder must still be told to drop this test case afterwards.
                        AbstractModelFolder temp = _folder;
                        // The change is recorded before the field is overwritten, so the getter
                        // and setter captured here still see the old folder and undo can restore
                        // it.
                        Operations.CreateChangeField<TestFlows.TestCase, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        // Written only after the change record, so the record captures the
                        // previous folder. Moving this line above the record would make undo
                        // restore the new value instead.
                        _folder = value;
                        // The new folder learns of this test case first and the old one forgets it
                        // afterwards. A null folder means the test case is filed in no folder, so
                        // there is no referer to add or remove.
                        if (_folder != null) {
                            // Example: moving from folder A to folder B adds this test case to B's
                            // referers here, and then removes it from A's referers below.
                            _folder.AddReferer(this);
                        }
                        if (temp != null) {
                            // Skipped when the test case had no folder before, as when a first
                            // folder is assigned.
                            temp.RemoveReferer(this);
                        }
                        // The update is raised inside the write lock, after the field and both
                        // referer lists agree, so listeners see a consistent state.
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally {
                        // Released in finally so a failure in validation, change tracking or
                        // referer bookkeeping never leaves the write lock held.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The getter reads the field without taking the lock. The setter never bypasses
            /// SetFolder, so every assignment pays for validation and undo tracking.
            /// </summary>
            public AbstractModelFolder Folder {
                get { return _folder; }
                // Assigning the property always goes through validation, because it passes
                // SetReason.PropertyChanged.
                set { SetFolder(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// The cast throws if the parent is not an ESpace; a test case is expected to sit
            /// directly under an ESpace.
            /// </summary>
            public new ESpace Parent {
                // Hides the base Parent with a typed version. Code that reaches this object
                // through a base-class reference still gets the base property, not this cast.
                get { return (ESpace)GetParent(); }
            }

            /// <summary>
            /// Reading Parent here runs the ESpace cast first. A test case whose parent is not an
            /// ESpace therefore throws before the action sees it.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) {
                // Dispatches with the concrete type and the typed parent, so the action can
                // resolve its overload for TestCase.
                action.Execute<TestFlows.TestCase>(Parent, this);
            }

            /// <summary>
            /// DebuggerNonUserCode makes the debugger step over this one-line forward. Inside the
            /// method the static type of this is TestCase, so overload resolution picks the
            /// visitor's TestCase member.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// The visitor's result is returned unchanged, so the caller decides how to continue
            /// from what OnEnter answers for this TestCase.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// The exit counterpart of the method above. Both pass the concrete type, so a
            /// recursive visitor gets a matching TestCase call on entry and on exit.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The array is a snapshot taken on first read. If base.Properties yielded a different
            /// set later, this list would not reflect it, so every read returns the same cached
            /// array.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                // Built once on first access and cached. Folder is appended after the inherited
                // descriptors, so it is listed last.
                get { return properties ?? (properties = base.Properties.Concat(FolderPropertyDescriptor).ToArray()); }
            }

            /// <summary>
            /// The name is compared with string ==, which is ordinal and case-sensitive. A name
            /// that differs from the Folder descriptor's name only in letter case is therefore not
            /// matched here and is passed to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                PropertyDescriptor result;
                // Folder is matched here before falling back to the base lookup, which keeps it in
                // step with the Properties list above.
                if (name == TestFlows.TestCase.FolderPropertyDescriptor.Name)
                    result = TestFlows.TestCase.FolderPropertyDescriptor;
                else
                    result = base.GetPropertyByName(name);
                return result;
            }

            /// <summary>
            /// An override that only chains to the base still lets TestCase add checks later
            /// without changing callers.
            /// </summary>
            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                // The base validation is kept so that checks on inherited properties still run.
                base.ValidateProperties(addMessage);
                // No properties to validate
            }
        }

        public sealed partial class TearDown : AbstractTestFlow {

            /// <summary>
            /// DebuggerNonUserCode lets the debugger step over this long lookup. The method is
            /// sealed, so no further subclass of TearDown can change which collections a type maps
            /// to.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // Inside this method typeof(Type) names the generic parameter, not System.Type.
                // The tests compare exact types, so a type derived from a listed type does not
                // match its base's branch. It falls to the final else unless it is listed itself.
                // Each type is tested once, so the order of the branches does not change any
                // answer. Because this is an iterator, none of the checks run until the caller
                // enumerates the result.
                var childType = typeof(Type);
                // Each branch yields every collection that may hold that type directly and then
                // stops. Node interfaces that are also implemented by variables list
                // LocalVariables as well; IIntermediateObject maps only to the metadata
                // collection.
                if (childType == typeof(ServiceStudio.Model.AbstractNode)) {
                    // Example: asking for AbstractNode yields the shown-in-tree collection and
                    // then the not-shown collection, in that order, and nothing else.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.AbstractVariable)) {
                    // Variables are looked up only among local variables. The metadata object is
                    // the one defined on AbstractStandaloneActionFlow, the same one
                    // ChildCollections lists.
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    // Destinations are answered with the not-shown node collection only, so
                    // callers never search the shown-in-tree nodes for them.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // The metadata collection is reachable from this one type only; no other
                    // branch yields it.
                    yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // Change-tracked objects may sit in either node collection or among local
                    // variables, so all three are yielded.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    // Example: IObjectWithTypeProperty yields the not-shown node collection
                    // followed by local variables, two entries in all.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
                    // Content node types map to the shown-in-tree collection alone. The same holds
                    // for the SMS, web and interactive web content nodes below.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractQuery)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)) {
                    // Concrete node types are answered separately from their abstract bases. For
                    // example, AbstractQuery yields both node collections, while AdvancedQuery and
                    // SimpleQuery yield only the not-shown one.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.Assign)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.Comment)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.DataSet)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.End)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.ErrorHandler)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.ForEach)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.If)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.JSONSerialize)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)) {
                    // QueueBulkSMS maps to the shown-in-tree collection, while QueueInteractiveSMS
                    // just below maps to the not-shown one. The two SMS node types are placed
                    // differently.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.RaiseError)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.SimpleQuery)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.Start)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (childType == typeof(ServiceStudio.Model.Nodes.Switch)) {
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else {
                    // Reached for any type not listed above. This branch yields nothing itself, so
                    // if the check returns normally the caller receives an empty sequence. The
                    // check runs only when the result is first enumerated, not when the method is
                    // called.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(childType);
                }
            }

            /// <summary>
            /// Lists every child collection of a tear-down flow. The per-type answers above should
            /// draw only on these collections.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                // An iterator getter, so each read starts a fresh enumeration of the same five
                // collections, always in this order: text resources, local variables, shown nodes,
                // not-shown nodes, metadata.
                get {
                    yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Typed overloads that forward through the IParent cast, so that all public
            /// construction shares one path.
            /// </summary>
            public TearDown(TestCaseFolder parent) : this((IParent<TestFlows.TearDown>)parent) {
            }

            /// <summary>
            /// An explicit interface cast like this one compiles for any argument but throws
            /// InvalidCastException at run time if the given object does not implement
            /// IParent&lt;TearDown&gt;.
            /// </summary>
            public TearDown(TestFlows.AbstractTestCase parent) : this((IParent<TestFlows.TearDown>)parent) {
            }

            /// <summary>
            /// OnAfterInit runs under the write lock, so the new object is not seen
            /// half-initialised. The lock is released in finally even if initialisation throws.
            /// </summary>
            public TearDown(IParent<TestFlows.TearDown> parent) : base(((IObject)parent).AsAbstractObject) {
                // The base constructor has already attached the object to its parent before this
                // body takes the lock, so only OnAfterInit is covered by it.
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds an object from a key without a parent and without running OnAfterInit.
            /// </summary>
            private TearDown(ObjectKey key) : base(key) {
            }

            /// <summary>
            /// An internal variant of the parent constructor that also passes a caller-supplied key
            /// to the base. Its body repeats the lock-guarded OnAfterInit sequence.
            /// </summary>
            [ModelAPIConstructor]
            internal TearDown(IParent<TestFlows.TearDown> parent, ObjectKey key) : base(((IObject)parent).AsAbstractObject, key) {
                // Kept identical to the public parent constructor, so objects built with an
                // explicit key are initialised the same way as those built without one.
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the flow from undo data without running OnAfterInit, since the state is
            /// restored from the reader.
            /// </summary>
            public TearDown(IUndoDeserializer reader) : base(reader) {
            }

            /// <summary>
            /// The flow passes itself as the owner along with the given parent entry and context.
            /// Two calls therefore return two distinct entries, even for the same arguments.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                // A new scope entry is created on every call; nothing is cached here.
                return new TestFlows.TearDown.TearDownScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                // Called to create the cache, so each tear-down flow owns its own top-level scope
                // cache.
                return new TestFlows.TearDown.TearDownScopeCache(this);
            }
        }
    }
}
