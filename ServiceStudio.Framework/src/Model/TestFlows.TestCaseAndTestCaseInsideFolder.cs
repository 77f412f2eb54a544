/*
 * Defines part of the TestCase test flow and the TestCaseInsideFolder variant. TestCase gets a
 * Folder reference property backed by `_folder`, with static metadata and descriptor objects. Its
 * binary, XML, merge, reference-replacement and refresh paths all key on `FolderPropertyMetadata`.
 * It also maps a requested element type to the child collections that may hold such elements
 * directly, and it builds its property list lazily in shared static lists. TestCaseInsideFolder is
 * a test case whose parent is read as a TestCaseFolder; it forwards parent-dependent actions and
 * visitor calls to overloads typed for itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.TestNodes;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

#nullable restore
namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestCase : TestFlows.AbstractTestCase, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IReferer
        {
            /// <summary>
            /// Reads `_folder` directly, bypassing the public Folder property; it is assigned in
            /// the static constructor.
            /// </summary>
            private static readonly Func<TestCase, AbstractModelFolder> _folderGetter;
            /// <summary>
            /// Writes `_folder` directly, so none of the logic in the Folder property setter runs.
            /// </summary>
            private static readonly Action<TestCase, AbstractModelFolder> _folderSetter;
            /// <summary>
            /// Shared key for the Folder property. It is used to decide serialization and saving,
            /// to skip or report merged values, and to name the property to the XML loader and
            /// saver.
            /// </summary>
            public static readonly PropertyMetadata FolderPropertyMetadata;
            /// <summary>
            /// Descriptor that reads and writes through the public Folder property rather than the
            /// raw field; refresh uses it to coerce the folder.
            /// </summary>
            public static readonly ModelObjectPropertyDescriptor<TestCase, AbstractModelFolder> FolderPropertyDescriptor;
            /// <summary>
            /// Lazily built by SpecificPropertyCollection and shared by every TestCase instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Descriptors taken from base types; filled once inside PropertyCollection under the
            /// type lock.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined, ordered list handed to every caller of PropertyCollection; once built it
            /// is never rebuilt.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<T>()
            {
                // Nodes may sit in either node collection, so both are offered.
                if (typeof(T) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables are only looked for among the local variables.
                if (typeof(T) == typeof(AbstractVariable))
                {
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Actions are only expected in the setup and teardown collections.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return TestFlows.AbstractTestCase.SetupCollectionMetadata;
                    yield return TestFlows.AbstractTestCase.TearDownCollectionMetadata;
                    yield break;
                }
                // Destinations are searched only among nodes not shown in the tree.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Intermediate objects live only in the metadata collection, the one collection no
                // other branch returns.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Yields every child collection except text resources and metadata.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return TestFlows.AbstractTestCase.SetupCollectionMetadata;
                    yield return TestFlows.AbstractTestCase.TearDownCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same five collections as the change-tracking branch above.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return TestFlows.AbstractTestCase.SetupCollectionMetadata;
                    yield return TestFlows.AbstractTestCase.TearDownCollectionMetadata;
                    yield break;
                }
                // Node collections plus local variables, without setup or teardown.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // The shown-node collection is left out here, unlike the writable-name branch
                // below.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Content-node types are searched only in the shown-node collection, as are the
                // SMS and web content variants that follow.
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Each concrete node type from here down maps to exactly one node collection.
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS is looked for among shown nodes, while QueueInteractiveSMS below is
                // looked for among nodes not shown.
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Test-specific node types are searched only among nodes not shown in the tree.
                if (typeof(T) == typeof(global::ServiceStudio.Model.TestNodes.DataAssert))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(T) == typeof(global::ServiceStudio.Model.TestNodes.ExecuteQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when T matched no branch. The type is passed to the base check, and
                // then the sequence ends empty; T = string, for instance, yields nothing.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
                yield break;
            }

            /// <summary>
            /// Builds a new seven-element array on every access. Text resources appear here
            /// although no branch of the type lookup above returns that collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections => new CollectionMetadata[]
            {
                AbstractObject.TextResourcesCollectionMetadata, 
                TestFlows.AbstractTestCase.SetupCollectionMetadata, 
                TestFlows.AbstractTestCase.TearDownCollectionMetadata, 
                ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata, 
                AbstractFlow.NodesShownInESpaceTreeCollectionMetadata, 
                AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata, 
                AbstractFlow.MetadataCollectionMetadata
            };

            /// <summary>
            /// Sets up the Folder accessors, metadata and descriptor once per type before any
            /// TestCase is used.
            /// </summary>
            static TestCase()
            {
                // The raw field accessors are kept apart from the property-based accessors built
                // at the next steps.
                TestCase._folderGetter = ((TestFlows.TestCase obj) => obj._folder);
                TestCase._folderSetter = delegate(TestFlows.TestCase obj, AbstractModelFolder val)
                {
                    obj._folder = val;
                };
                // Metadata is assigned before the descriptor is built; the descriptor's metadata
                // lambda reads this field later, when it is called.
                TestCase.FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                // Unlike `_folderGetter` and `_folderSetter`, these go through the Folder
                // property, so descriptor writes run the property setter.
                Func<TestFlows.TestCase, AbstractModelFolder> funcToGet = (TestFlows.TestCase obj) => obj.Folder;
                Action<TestFlows.TestCase, AbstractModelFolder> action = delegate(TestFlows.TestCase obj, AbstractModelFolder val)
                {
                    obj.Folder = val;
                };
                // The object-level lambda in the descriptor info returns null for any object
                // passed to it.
                TestCase.FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<TestFlows.TestCase, AbstractModelFolder>(new PropertyDescriptorInfo(PropertyType.AbstractModelFolder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (TestFlows.TestCase o) => TestCase.FolderPropertyMetadata, funcToGet, action);
            }

            /// <summary>
            /// Forwards an ESpace parent to the IParent&lt;TestCase&gt; overload below.
            /// </summary>
            public TestCase(ESpace parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<TestFlows.TestCase>)parent, name)
            {
            }

            /// <summary>
            /// Runs OnAfterInit inside the write lock; the finally block releases the lock even if
            /// OnAfterInit throws.
            /// </summary>
            public TestCase(ServiceStudio.Model.Interfaces.IParent<TestFlows.TestCase> parent, string name) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, name)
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
            /// Creates an instance from a key alone. It neither runs OnAfterInit nor takes the
            /// lock.
            /// </summary>
            private TestCase(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Same sequence as the public constructor, but with an explicit object key passed to
            /// the base.
            /// </summary>
            [ModelAPIConstructor]
            internal TestCase(ServiceStudio.Model.Interfaces.IParent<TestFlows.TestCase> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key, name)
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
            /// Restores state from an undo stream. The folder is read right after the base state,
            /// the same position where Serialize writes it.
            /// </summary>
            public TestCase(IUndoDeserializer reader) : base(reader)
            {
                ((IBinaryDeserializer)reader).Read<AbstractModelFolder>(out this._folder);
            }

            /// <summary>
            /// Base state is written first, then the folder only when the writer asks for this
            /// property.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(TestFlows.TestCase.FolderPropertyMetadata))
                {
                    writer.Write((ISSSerializable)this._folder);
                }
            }

            /// <summary>
            /// The folder is loaded as a reference keyed by `FolderPropertyMetadata` after the base
            /// attributes, and it is stored straight into the field.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._folder = loader.LoadReference<AbstractModelFolder>(this, TestFlows.TestCase.FolderPropertyMetadata);
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes: base first, then the folder reference only when the
            /// saver reports it should be saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, TestFlows.TestCase.FolderPropertyMetadata))
                {
                    saver.SaveReference(this, TestFlows.TestCase.FolderPropertyMetadata, null, this._folder);
                }
            }

            /// <summary>
            /// When the replaced object is the current folder, the new object goes through
            /// SetFolder with reason ReferenceReplaced. The `as` cast turns a non-folder
            /// replacement into null, so replacing folder A with a non-folder B clears the folder.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (this._folder != null && object.ReferenceEquals(previousObject, this._folder))
                {
                    this.SetFolder(newObject as AbstractModelFolder, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Clears the folder when it is the object being removed. The field is written
            /// directly, not through SetFolder.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Asserts that the owning eSpace is not tracking changes at this point; callers
                // must meet that precondition.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if (this._folder != null && object.ReferenceEquals(previousObject, this._folder))
                {
                    this._folder = null;
                }
            }

            /// <summary>
            /// Lazily yields every object referenced by the base type first and then the folder, if
            /// one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    using (IEnumerator<AbstractObject> enumerator = base.ReferedObjects.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            AbstractObject abstractObject = enumerator.Current;
                            yield return abstractObject;
                        }
                    }
                    if (this._folder != null)
                    {
                        yield return this._folder;
                    }
                    yield break;
                }
            }

            /// <summary>
            /// Raises the property update for Folder only when the merge reports that it set this
            /// property.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(TestFlows.TestCase.FolderPropertyMetadata))
                {
                    OnPropertyUpdate(TestFlows.TestCase.FolderPropertyMetadata);
                }
            }

            /// <summary>
            /// Runs the base merge first and then merges the folder from the matched foreign
            /// TestCase.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                TestFlows.TestCase testCase = (TestFlows.TestCase)base.Match.ForeignObject;
                // When the match says to skip Folder, the property is recorded as skipped and the
                // local folder stays as it is.
                if (base.Match.SkipProperty(TestFlows.TestCase.FolderPropertyMetadata))
                {
                    skippedProperties.Add(TestFlows.TestCase.FolderPropertyMetadata);
                    return;
                }
                AbstractModelFolder abstractModelFolder = testCase.Folder;
                // Maps the foreign folder to its local counterpart; a null foreign folder stays
                // null.
                AbstractModelFolder abstractModelFolder2 = (abstractModelFolder != null) ? ((AbstractModelFolder)base.MatchTree.ForeignToLocal(abstractModelFolder)) : null;
                // A local counterpart that is a zombie is dropped. For example, foreign folder F
                // maps to local L; if L.IsZombie is true, the folder is set to null.
                if (abstractModelFolder2 != null && abstractModelFolder2.IsZombie)
                {
                    abstractModelFolder2 = null;
                }
                // Applied through SetFolder with reason Merge, even when the result is null.
                this.SetFolder(abstractModelFolder2, SetReason.Merge);
            }

            /// <summary>
            /// Scope lookups for this test case go through its own scope entry type.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new TestCase.TestCaseScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope entries are cached in a TestCase-specific cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TestCase.TestCaseScopeCache(this);
            }

            /// <summary>
            /// After the base refresh, the folder is coerced only for imported or merged objects;
            /// other refresh reasons leave it untouched.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    TestFlows.TestCase.FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// Exposes the same static metadata through the folder interface.
            /// </summary>
            BridaNia.MetaModel.IPropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithModelFolder.FolderPropertyMetadata => TestFlows.TestCase.FolderPropertyMetadata;

            /// <summary>
            /// The folder acts as the view parent; when no folder is set this is null.
            /// </summary>
            public sealed override AbstractObject CustomViewParent => this.Folder;

            /// <summary>
            /// Prefixes the base reference name with the folder's display name and a backslash.
            /// With folder "Checks" and base name "LoginTest" the result is "Checks\LoginTest";
            /// without a folder only the base name is returned.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                if (this.Folder != null)
                {
                    return this.Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
                }
                return base.GetDisplayNameUsedInReference(referer);
            }

            /// <summary>
            /// Builds a one-element list holding the Folder descriptor on first access. There is no
            /// lock here; PropertyCollection calls this while holding its own lock.
            /// </summary>
            protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (TestFlows.TestCase.specificProperties == null)
                    {
                        List<IPropertyDescriptor> list = new List<IPropertyDescriptor>();
                        list.Add(TestFlows.TestCase.FolderPropertyDescriptor);
                        TestFlows.TestCase.specificProperties = list;
                    }
                    return TestFlows.TestCase.specificProperties;
                }
            }

            /// <summary>
            /// Builds the full list once under a lock on the TestCase type object and returns the
            /// same shared instance to every caller.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    List<IPropertyDescriptor> result;
                    lock (typeof(TestFlows.TestCase))
                    {
                        if (TestFlows.TestCase.inheritedProperties == null)
                        {
                            // Inherited descriptors go first, Description and then Name.
                            List<IPropertyDescriptor> list = new List<IPropertyDescriptor>();
                            list.Add(TestFlows.AbstractTestFlow.DescriptionPropertyDescriptor);
                            list.Add(TestFlows.AbstractTestCase.NamePropertyDescriptor);
                            TestFlows.TestCase.inheritedProperties = list;
                        }
                        if (TestFlows.TestCase.propertyCollection == null)
                        {
                            TestFlows.TestCase.propertyCollection = new List<IPropertyDescriptor>();
                            // The combined list is inherited properties followed by Folder;
                            // CustomizePropertiesOrder may then reorder it in place.
                            TestFlows.TestCase.propertyCollection.AddRange(TestFlows.TestCase.inheritedProperties);
                            TestFlows.TestCase.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            base.CustomizePropertiesOrder(TestFlows.TestCase.propertyCollection);
                        }
                        result = TestFlows.TestCase.propertyCollection;
                    }
                    return result;
                }
            }
        }

        public sealed partial class TestCaseInsideFolder : TestFlows.AbstractTestCase
        {
            /// <summary>
            /// Every instance reports the same kind singleton.
            /// </summary>
            public sealed override TestFlows.AbstractTestCaseKind AbstractTestCaseKind => TestFlows.AbstractTestCaseKind<TestFlows.TestCaseInsideFolder.Kind>.Instance;

            /// <summary>
            /// Casts the generic parent to TestCaseFolder. A null parent gives null, and a parent
            /// of another type throws InvalidCastException.
            /// </summary>
            public TestCaseFolder Parent => (TestCaseFolder)base.GetParent();

            /// <summary>
            /// Runs the action with the typed folder parent and this test case.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute<TestFlows.TestCaseInsideFolder>(this.Parent, this);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
#nullable disable
