/*
 * Describes the tear-down test flow to the model framework. Its nested Kind supplies the tag,
 * names, icon, documentation setting, properties, child collections and allowed parents, and
 * builds TearDown instances when objects are loaded or merged. The Setup part adds nothing here.
 * TearDownScopeCache ties a scope cache to a TearDown and keeps only the shared test-flow entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class Setup : AbstractTestFlow
        {
        }

        public sealed partial class TearDown : AbstractTestFlow
        {
            public sealed new partial class Kind : AbstractTestFlowKind<Kind>
            {
                /// <summary>
                /// Set once by the static constructor, so every Kind returns the same icon object.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName { get { return "TestFlows.TearDown"; } }
                public override string DisplayName { get { return "Tear Down"; } }
                public override Icon Icon { get { return _icon; } }
                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loading and merging both build a plain TearDown from the key, so the object is
                /// the same whichever path created it.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new TearDown(key); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new TearDown(key); }
                /// <summary>
                /// Both conditions must hold: the base rule, and a parent that is exactly the test
                /// case folder kind or any test case kind. A parent of another kind is refused even
                /// when the base rule allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) { return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractObjectKind<TestCaseFolder.Kind>.Instance || parentKind is AbstractTestCaseKind); }

                static Kind() {
                    _icon = "ServiceStudio.Framework/Images/Action.ico".ToIcon();
                }

                public override string DocName
                {
                    get
                    {
                        return "TearDown";
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.TestFlows_TearDown; } }
                /// <summary>
                /// Yielded lazily in a fixed order of seven pairs. Each enumeration builds new
                /// pairs from the shared descriptors and metadata.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    }
                }
                /// <summary>
                /// A tear-down flow has no runtime properties, so callers get an empty sequence
                /// rather than null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

                /// <summary>
                /// Four child collections are yielded in this order: nodes shown in the tree, nodes
                /// not shown, metadata and local variables.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                    }
                }
            }

            private class TearDownScopeCache : AbstractTestFlowScopeCache
            {
                /// <summary>
                /// The cast holds because the only constructor accepts a TearDown.
                /// </summary>
                private TearDown Owner
                {
                    get { return (TearDown)owner; }
                }

                public TearDownScopeCache(TearDown owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Only the base test-flow entries are added; a tear-down flow contributes none of
                /// its own.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
        }
    }
}
