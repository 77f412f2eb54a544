/*
 * Defines the model kind of a referenced activity output parameter: the parent kinds it may sit
 * under, its six properties, and how instances are built on load or merge. The kind declares no
 * runtime properties or child collections. The output class separately lists one documentation
 * child collection. Its nested scope cache and scope entry add nothing beyond the base
 * activity-output scope behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {


        public sealed partial class ReferenceActivityOutput : AbstractActivityOutput
        {
            public sealed partial class Kind : AbstractActivityOutputKind<Kind>
            {

                /// <summary>
                /// The parent must pass the base check and be exactly one of three singleton kinds:
                /// the reference activity kind for human activity, for wait activity or for
                /// conditional start. Any other reference activity kind is refused even when the
                /// base check passes.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                        (parentKind == AbstractReferenceActivityKind<ReferenceHumanActivity.Kind>.Instance
                            || parentKind == AbstractReferenceActivityKind<ReferenceWaitActivity.Kind>.Instance
                            || parentKind == AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance
                        );
                }

                public override string TagName
                {
                    get { return "Variables.ReferenceActivityOutput"; }
                }

                public override string DisplayName
                {
                    get { return "Output Parameter"; }
                }

                public override string DocName => "OutputParameter";

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ActivityOutputParameter;

                /// <summary>
                /// Yields six pairs in a fixed order, with Default value second. Unlike the
                /// reference input parameter, Description uses DescriptionPropertyMetadata rather
                /// than its Default variant.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)ActivityInputPropertyDescriptor, ActivityInputPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// Empty sequence, never null.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The kind reports no child collections, while DocChildren below separately yields
                /// the default value collection; the two lists are independent.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        return Enumerable.Empty<CollectionMetadata>();
                    }
                }

                /// <summary>
                /// Loader and merge paths both construct the object from the key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceActivityOutput(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceActivityOutput(key);
                }

                /// <summary>
                /// CountReferers is not overridden here, so the inherited value applies.
                /// </summary>
                public override bool StoresTextResources
                {
                    get { return false; }
                }
            }

            /// <summary>
            /// Static, so the result does not depend on any instance; the default value collection
            /// is its only entry.
            /// </summary>
            public static IEnumerable<CollectionMetadata> DocChildren
            {
                get
                {
                    yield return DefaultValueCollectionMetadata;
                }
            }

            /// <summary>
            /// AddEntries only delegates to the base, so this cache contributes no extra scope
            /// entries.
            /// </summary>
            private class ReferenceActivityOutputScopeCache : AbstractActivityOutputScopeCache
            {
                /// <summary>
                /// The cast to the concrete type holds because the constructor accepts only a
                /// ReferenceActivityOutput.
                /// </summary>
                private ReferenceActivityOutput Owner { get { return (ReferenceActivityOutput)owner; } }

                public ReferenceActivityOutputScopeCache(ReferenceActivityOutput owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Only forwards its constructor arguments; icon and folder come from the base entry
            /// unchanged.
            /// </summary>
            private class ReferenceActivityOutputScopeEntry : AbstractActivityOutputScopeEntry
            {
                private ReferenceActivityOutput Owner { get { return (ReferenceActivityOutput)OwnerObject; } }

                public ReferenceActivityOutputScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceActivityOutput owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
