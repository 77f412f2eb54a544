/*
 * Describes the model kind of a referenced generic input parameter: which parent kinds may hold
 * it, which properties and child collections it exposes, and how instances are built on load or
 * merge. The nested Kind answers these metadata queries on its own. The scope cache and scope
 * entry place the parameter in scope lookup, with the entry preferring a custom-event icon and
 * folder when those exist and falling back to the base ones otherwise.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ReferenceGenericInputParameter : AbstractGenericInputParameter
        {
            public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>
            {
                /// <summary>
                /// Both conditions must hold: the base check and one of the two parent cases. For
                /// example, a parent kind that passes the base check but is neither the web-block
                /// custom event kind nor a reference action kind is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Compared by reference with the single Instance of the custom event kind
                    // built for ReferenceWebBlockCustomEvent, so custom event kinds built for any
                    // other type do not match.
                    var isParentCustomEvent = parentKind == AbstractCustomEventKind<ReferenceWebBlockCustomEvent.Kind>.Instance;
                    // A type test rather than an identity check, so any subclass of
                    // AbstractReferenceActionKind qualifies as a parent.
                    var isParendAction = parentKind is AbstractReferenceActionKind;

                    return BaseIsAllowedInKind(parentKind)
                           && (isParentCustomEvent || isParendAction);
                }

                public override string TagName
                {
                    get { return "Variables.ReferenceGenericInputParameter"; }
                }

                public override string DisplayName
                {
                    get { return "Input Parameter"; }
                }

                public override string DocName => "InputParameter";

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceInputParameter;

                /// <summary>
                /// Yields nine descriptor and metadata pairs in a fixed order. Each descriptor is
                /// cast to PropertyDescriptor so that all pairs share one element type. Name and
                /// Description use their Default metadata variants.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor) IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)IndexPropertyDescriptor, IndexPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)TestValuePropertyDescriptor, TestValuePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind declares no runtime properties, and callers get an empty sequence
                /// rather than null.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Test attribute values are the only child collection this kind declares.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return TestAttributeValuesCollectionMetadata;
                    }
                }

                /// <summary>
                /// Loading and merging both build the object from the given key alone, so instances
                /// from the two paths do not differ at construction.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceGenericInputParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceGenericInputParameter(key);
                }

                /// <summary>
                /// Returns false here, while CountReferers below returns true.
                /// </summary>
                public override bool StoresTextResources
                {
                    get { return false; }
                }

                public override bool CountReferers
                {
                    get { return true; }
                }
            }


            /// <summary>
            /// AddEntries only calls the base implementation, so this cache adds no scope entries
            /// of its own.
            /// </summary>
            private class ReferenceGenericInputParameterScopeCache : AbstractGenericInputParameterScopeCache
            {
                /// <summary>
                /// Gives the base owner field its concrete type; the cast holds because the
                /// constructor accepts only a ReferenceGenericInputParameter.
                /// </summary>
                private ReferenceGenericInputParameter Owner { get { return (ReferenceGenericInputParameter)owner; } }

                public ReferenceGenericInputParameterScopeCache(ReferenceGenericInputParameter owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            private class ReferenceGenericInputParameterScopeEntry : AbstractGenericInputParameterScopeEntry
            {
                private ReferenceGenericInputParameter Owner { get { return (ReferenceGenericInputParameter)OwnerObject; } }

                public ReferenceGenericInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceGenericInputParameter owner)
                    : base(parent, context, owner)
                {
                }

                /// <summary>
                /// Any result from GetIconForCustomEvent other than Icon.Empty wins; Icon.Empty
                /// means the base icon is used.
                /// </summary>
                public override Icon Icon
                {
                    get
                    {
                        var icon = GetIconForCustomEvent();
                        return icon != Icon.Empty ? icon : base.Icon;
                    }
                }

                /// <summary>
                /// A null result from the custom-event helper means the base folder is used
                /// instead.
                /// </summary>
                public override string ScopeTreeFolder
                {
                    get
                    {
                        return GetScopeTreeFolderForCustomEvent() ?? base.ScopeTreeFolder;
                    }
                }
            }
        }
    }
}
