/*
 * Defines the metadata of the test case kind and its scope types. The kind lists its editable
 * properties as descriptor and metadata pairs, reports no runtime properties, and names the child
 * collections a test case holds. Local variables reuse the collection metadata of the standalone
 * action flow type rather than a test case specific one. The scope cache and scope entry add no
 * behavior of their own. They pass their arguments to the abstract test case scope types and
 * expose the owner typed as a test case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Commands;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;

using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Plugins;

using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using Action = System.Action;
using ServiceStudio.CrashAPI;


namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {

        public sealed partial class TestCase : AbstractTestCase
        {

            public new sealed partial class Kind : AbstractTestCaseKind<Kind>
            {
                /// <summary>
                /// Built lazily with yield return, so each enumeration walks the same ten pairs in
                /// the same fixed order. Each descriptor is cast to the base PropertyDescriptor so
                /// that every pair has the same element type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create
                            (((PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor),
                                (UserReadOnlySessionsInScreensPropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)CreatedByPropertyDescriptor),
                                (CreatedByPropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)LastModifiedByPropertyDescriptor),
                                (LastModifiedByPropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)LastModifiedDatePropertyDescriptor),
                                (LastModifiedDatePropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)LastMergedByPropertyDescriptor),
                                (LastMergedByPropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)LastMergedDatePropertyDescriptor),
                                (LastMergedDatePropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)DescriptionPropertyDescriptor),
                                (DescriptionPropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)NamePropertyDescriptor),
                                (NamePropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)TransitiveClosureCompilationHashPropertyDescriptor),
                                (TransitiveClosureCompilationHashPropertyMetadata));
                        yield return Pair.Create
                            (((PropertyDescriptor)FolderPropertyDescriptor),
                                (FolderPropertyMetadata));
                    }
                }
                /// <summary>
                /// A test case kind declares no runtime properties, so callers get an empty
                /// sequence rather than null.
                /// </summary>
                public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<String, bool, String>>();
                    }
                }
                /// <summary>
                /// Yields six collections in a fixed order. Two of them split nodes by whether they
                /// appear in the eSpace tree, and setup and tear down come last.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ((CollectionMetadata)NodesShownInESpaceTreeCollectionMetadata);
                        yield return ((CollectionMetadata)NodesNotShownInESpaceTreeCollectionMetadata);
                        yield return ((CollectionMetadata)MetadataCollectionMetadata);
                        // Local variables take their metadata from the standalone action flow
                        // type, so a test case holds them the same way an action flow does.
                        yield return ((CollectionMetadata)Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata);
                        yield return ((CollectionMetadata)SetupCollectionMetadata);
                        yield return ((CollectionMetadata)TearDownCollectionMetadata);
                    }
                }
            }

            private partial class TestCaseScopeCache : AbstractTestCase.AbstractTestCaseScopeCache
            {
                /// <summary>
                /// Casts the base owner to TestCase, which relies on the constructor having been
                /// given a TestCase.
                /// </summary>
                private TestCase Owner { get { return (TestCase)owner; } }

                public TestCaseScopeCache(TestCase owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Only delegates to the base, so this cache holds exactly the entries the abstract
                /// test case cache adds. Entries specific to test cases would be added after the
                /// base call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class TestCaseScopeEntry : AbstractTestCase.AbstractTestCaseScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject back to TestCase, which relies on the constructor having
                /// passed a TestCase to the base.
                /// </summary>
                private TestCase Owner { get { return (TestCase)OwnerObject; } }

                /// <summary>
                /// Forwards the parent entry, context object and owning test case unchanged to the
                /// abstract scope entry.
                /// </summary>
                public TestCaseScopeEntry(ScopeEntry parent, AbstractObject context, TestCase owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
