/*
 * Describes the weakly typed system record type to the model framework through a nested Kind. The
 * Kind gives it a tag name, a display name and flags, lets it sit only under an ESpace, and builds
 * instances for both loading and merging from an object key. It exposes just two stored properties
 * and one child collection, with no runtime properties. A private scope cache and scope entry hook
 * the record into scope lookup, but add nothing to what their base classes provide.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model;

public static partial class BasicTypes
{
    public sealed partial class UnknownRecord : AbstractURLSerializableType, IRecordType
    {
        public sealed partial class Kind : AbstractURLSerializableTypeKind<Kind>
        {
            /// <summary>
            /// Persisted tag for this kind; it differs from DisplayName, so renaming either one
            /// leaves the other untouched.
            /// </summary>
            public override string TagName
            {
                get { return "BasicTypes.UnknownRecord"; }
            }

            public override string DisplayName
            {
                get
                {
                    return "Record";
                }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Loading and merging both build a plain UnknownRecord from the key, so a merged
            /// instance starts in the same state as a loaded one.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new UnknownRecord(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new UnknownRecord(key);
            }

            /// <summary>
            /// Both checks must pass: the base rules and a parent that is the single ESpace kind
            /// instance, compared by reference. Any other parent, such as a module element or
            /// another type, is rejected.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                       parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            public override bool IsBasicType
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Marks the type as weakly typed, in line with IsBasicType and IsSystemObject, which
            /// are also fixed to true for this kind.
            /// </summary>
            public override bool IsWeaklyTyped
            {
                get
                {
                    return true;
                }
            }

            public override bool IsSystemObject
            {
                get
                {
                    return true;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.EDeveloperCustomTypeUnknownRecord;
                }
            }

            /// <summary>
            /// Only the unique id and disabled flag are described, in that order; the type carries
            /// no other editable properties.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                }
            }

            /// <summary>
            /// An empty sequence rather than null, so callers can enumerate runtime properties
            /// without a null check.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// The metadata collection is the only child collection this kind declares.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Casts the base owner to UnknownRecord; the constructor only accepts an UnknownRecord, so
        /// the cast holds.
        /// </summary>
        private class UnknownRecordScopeCache : AbstractURLSerializableTypeScopeCache
        {
            private UnknownRecord Owner
            {
                get {return (UnknownRecord) owner;}
            }

            public UnknownRecordScopeCache(UnknownRecord owner) : base(owner)
            {

            }

            /// <summary>
            /// Adds no entries of its own, so the scope holds only what the base cache registers.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Holds the parent entry, the context object and the owning record for scope lookup,
        /// adding no children beyond the base entry's.
        /// </summary>
        private class UnknownRecordScopeEntry : AbstractURLSerializableTypeScopeEntry
        {
            private UnknownRecord Owner
            {
                get { return (UnknownRecord) OwnerObject; }
            }

            public UnknownRecordScopeEntry(ScopeEntry parent, AbstractObject context, UnknownRecord owner) : base(parent, context, owner)
            {
            }
        }
    }
}
