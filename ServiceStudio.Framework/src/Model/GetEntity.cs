/*
 * Defines the Get Entity action, its metadata kind and its scope helpers. Kind supplies fixed
 * names and flags, builds a GetEntity from an ObjectKey whether the object is being loaded or
 * merged, and lists no properties of its own, only three child collections. The scope cache and
 * scope entry classes cast their owner back to GetEntity and otherwise defer to their base
 * classes.
 */
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public static partial class EntityActions {
        public sealed partial class GetEntity : AbstractEntityAction, IEntityAction {
            public sealed partial class Kind : AbstractEntityActionKind<GetEntity.Kind> {
                public override string TagName {
                    get { return "EntityActions.GetEntity"; }
                }

                public override string DisplayName {
                    get { return "Get Entity"; }
                }

                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }

                /// <summary>
                /// The loader and merge paths build the same plain GetEntity from the key, so an
                /// instance starts out identical whichever path creates it.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new GetEntity(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new GetEntity(key);
                }

                public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue)288; } }

                public override string DocName { get { return "GetEntity"; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.EntityActions_DeleteEntity; } }

                /// <summary>
                /// This kind declares no property descriptors of its own, so its content lies in
                /// the child collections.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        return Enumerable.Empty<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>();
                    }
                }
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// The collections are yielded lazily in a fixed order: input parameters, output
                /// parameters, then metadata; each enumeration yields all three again.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            private class GetEntityScopeCache : AbstractEntityActionScopeCache {
                /// <summary>
                /// The cast holds because the constructor accepts only a GetEntity as owner.
                /// </summary>
                private GetEntity Owner { get { return (GetEntity)owner; } }
                public GetEntityScopeCache(GetEntity owner)
                    : base(owner) { }

                /// <summary>
                /// This override adds nothing beyond the base entries, so the scope for this action
                /// comes entirely from the base class.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class GetEntityScopeEntry : AbstractEntityActionScopeEntry {
                /// <summary>
                /// The cast assumes OwnerObject returns the GetEntity owner passed to the
                /// constructor.
                /// </summary>
                private GetEntity Owner { get { return (GetEntity)OwnerObject; } }
                public GetEntityScopeEntry(ServiceStudio.Scope.ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context, GetEntity owner)
                    : base(parent, context, owner) { }
            }
        }
    }
}
