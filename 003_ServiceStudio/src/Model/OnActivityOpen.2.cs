using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class Flows {

        public sealed partial class OnActivityOpen : AbstractProcessCallback {

            /// <summary>
            /// Kind descriptor for OnActivityOpen: supplies tag, names, factories, documentation
            /// flags and the property and child layout the editor uses.
            /// </summary>
            public new sealed partial class Kind : AbstractProcessCallbackKind<Flows.OnActivityOpen.Kind> {

                /// <summary>
                /// Tag name used to identify this kind; changing it affects how stored objects are
                /// matched to this kind.
                /// </summary>
                public override string TagName => "Flows.OnActivityOpen";

                public override string DisplayName => "OnActivityOpen";

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Loading and merging both build a plain instance from the key alone, so neither
                /// path carries extra state.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new OnActivityOpen(key);

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new OnActivityOpen(key);

                /// <summary>
                /// Signature index for this kind; OnActivityReady uses the next value, so the two
                /// must stay distinct.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex => ((BridaNia.ObjectKeys.LocalKeyValue)(308));

                public override string DocName => "OnActivityOpen";

                public override bool DocSummary => true;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.@static;

                /// <summary>
                /// No runtime properties are exposed for this callback.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Editable properties in display order: read-only sessions setting, then the
                /// creation, modification and merge audit fields reused from action flows.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// Child collections: nodes shown and not shown in the tree, plus metadata. Unlike
                /// OnActivityReady there is no local variables collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                    }
                }
            }
        }
    }
}
