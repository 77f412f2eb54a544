/*
 * Describes a test case kind that may only sit inside a test case folder. The nested Kind gives
 * its serialization tag and display name and creates instances when loading or merging. It also
 * decides which parent kinds may hold it and lists its properties and child collections. The scope
 * cache and scope entry subclasses reuse the base test case scope behavior and only narrow their
 * Owner to this type.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using ObjectKeys = BridaNia.ObjectKeys;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestCaseInsideFolder : AbstractTestCase
        {
            #region Serialization

            public sealed partial class Kind : AbstractTestCaseKind<Kind>
            {
                /// <summary>
                /// Tag under which objects of this kind are identified when written and read. It
                /// carries the TestFlows prefix and the nested type name.
                /// </summary>
                public override string TagName
                {
                    get { return "TestFlows.TestCaseInsideFolder"; }
                }

                public override string DisplayName
                {
                    get { return "Test Case"; }
                }

                /// <summary>
                /// Returning true keeps this kind out of automatically generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// The load path and the merge path both build a bare instance from the given key.
                /// An object is therefore constructed the same way whichever path creates it.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKeys.ObjectKey key)
                {
                    return new TestCaseInsideFolder(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKeys.ObjectKey key)
                {
                    return new TestCaseInsideFolder(key);
                }

                /// <summary>
                /// Both conditions must hold: the base kind's rules, and a parent that is the
                /// TestCaseFolder kind instance. A test case under any other parent kind is
                /// rejected even when the base check alone would allow it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return (base.IsAllowedInKind(parentKind)
                                && parentKind == AbstractObjectKind<TestCaseFolder.Kind>.Instance);
                }

                /// <summary>
                /// Classifies this kind as server action logic.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.ServerActionLogic; }
                }

                /// <summary>
                /// Nine property descriptors, each paired with its metadata, in this order. The
                /// flow-level UserReadOnlySessionsInScreens setting comes first. Then come the
                /// creation, modification and merge audit fields from AbstractActionFlow. Last are
                /// the description, the name and the transitive closure compilation hash.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTestFlow.DescriptionPropertyDescriptor, AbstractTestFlow.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTestCase.NamePropertyDescriptor, AbstractTestCase.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTestCase.TransitiveClosureCompilationHashPropertyDescriptor, AbstractTestCase.TransitiveClosureCompilationHashPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Six child collections: nodes shown and not shown in the ESpace tree, metadata,
                /// and local variables. The test case's Setup and TearDown collections follow.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return AbstractTestCase.SetupCollectionMetadata;
                        yield return AbstractTestCase.TearDownCollectionMetadata;
                    }
                }

            }

            #endregion

            #region Scopes

            /// <summary>
            /// Scope cache whose entries are those of the base test case cache.
            /// </summary>
            private class TestCaseInsideFolderScopeCache : AbstractTestCase.AbstractTestCaseScopeCache
            {
                private new TestCaseInsideFolder Owner
                {
                    // The cast throws InvalidCastException if the stored owner is not a
                    // TestCaseInsideFolder.
                    get { return (TestCaseInsideFolder)owner; }
                }

                public TestCaseInsideFolderScopeCache(TestCaseInsideFolder owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Adds no entries of its own; everything comes from the base implementation.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class TestCaseInsideFolderScopeEntry : AbstractTestCase.AbstractTestCaseScopeEntry
            {
                private new TestCaseInsideFolder Owner
                {
                    // Narrows OwnerObject to this type. The cast throws InvalidCastException if
                    // the entry's owner object is of another type.
                    get { return (TestCaseInsideFolder)OwnerObject; }
                }

                public TestCaseInsideFolderScopeEntry(ScopeEntry parent, AbstractObject context, TestCaseInsideFolder owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }
    }
}
