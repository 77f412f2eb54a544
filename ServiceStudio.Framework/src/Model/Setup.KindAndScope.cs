/*
 * Describes the Setup test flow to the model. Its Kind supplies the tag, display and doc names,
 * the icon, factory methods for loading and merging, and the parents it may be placed under. It
 * also lists the properties and child collections the kind carries. The nested scope cache and
 * scope entry only narrow their owner to Setup and reuse the test flow scope behaviour unchanged.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model {

    public static partial class TestFlows {
        public sealed partial class Setup : AbstractTestFlow {
            public sealed partial class Kind : AbstractTestFlowKind<Kind> {
                /// <summary>
                /// Initialized once with the Kind type and shared through the Icon property by
                /// every use of this kind.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");
                
                public override string TagName => "TestFlows.Setup";
                public override string DisplayName => "Setup";
                public override Icon Icon => _icon;
                /// <summary>
                /// Setup flows are left out of generated documentation, even though a DocName is
                /// still provided.
                /// </summary>
                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Both the loader path and the merge path build a plain Setup from the given key,
                /// so loaded and merged objects end up with the same type.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new Setup(key);

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new Setup(key);

                /// <summary>
                /// Both conditions must hold: the base check must pass, and the parent must be
                /// either the TestCaseFolder kind or any AbstractTestCaseKind. For example, a
                /// parent of an unrelated kind is rejected even when the base check accepts it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractObjectKind<TestCaseFolder.Kind>.Instance
                        || parentKind is AbstractTestCaseKind);
                }

                public override string DocName => "Setup";

                public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => global::BridaNia.Model.Implementation.SoftwareUnitClass.TestFlow;
                
                /// <summary>
                /// Yields the seven property pairs lazily and in this fixed order. Each read of the
                /// getter starts a fresh sequence.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    }
                }

                /// <summary>
                /// Setup exposes no runtime properties, so this sequence is always empty.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// Four child collections: nodes shown and not shown in the tree, metadata, and
                /// local variables. No parameter collections are listed for this kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                    }
                }
            }

            private class SetupScopeCache : AbstractTestFlowScopeCache {
                private Setup Owner {
                    get {
                        return (Setup)base.owner;
                    }
                }

                /// <summary>
                /// The upcast selects the AbstractTestFlow base constructor; Owner casts back to
                /// Setup when read.
                /// </summary>
                public SetupScopeCache(Setup owner) : base((AbstractTestFlow)owner) {
                }

                /// <summary>
                /// Adds nothing beyond the entries of the test flow cache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class SetupScopeEntry : AbstractTestFlowScopeEntry {
                private Setup Owner => (Setup)OwnerObject;

                public SetupScopeEntry(ScopeEntry parent, AbstractObject context, Setup owner) : base(parent, context, owner) {}
            }
        }
    }

}
