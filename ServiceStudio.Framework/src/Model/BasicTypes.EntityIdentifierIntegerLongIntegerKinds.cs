/*
 * Describes three basic database constant types for the model and declares an empty Email type.
 * Each nested Kind gives a tag name and display name, flags the type as a basic system type,
 * builds instances from an ObjectKey, and lists the property descriptors and child collections the
 * framework reads. A kind is accepted under a parent only when the base check passes and the
 * parent is the ESpace kind singleton. The scope cache and scope entry classes add no behaviour
 * and only pass their owner to the AbstractConstantDBType bases. LongInteger's Kind sets only its
 * names here, and Email has no members here.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections.Generic;
using System.Linq;
namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {
        #region EntityIdentifier

        public sealed partial class EntityIdentifier : AbstractConstantDBType, IEntityReferenceType
        {
            /// <summary>
            /// Kind metadata for EntityIdentifier, shown to users as "Integer Identifier". It
            /// matches Integer's Kind except that it also reports IsWeaklyTyped and has no boxing
            /// structure name.
            /// </summary>
            public sealed class Kind : AbstractConstantDBTypeKind<Kind>
            {
                public override string TagName
                {
                    get
                    {
                        return "BasicTypes.EntityIdentifier";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Integer Identifier";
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
                /// The loader and merge factories build the object the same way from the key, so a
                /// loaded identifier and a merged one start out alike.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new EntityIdentifier(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new EntityIdentifier(key);
                }

                /// <summary>
                /// Both checks must pass: BaseIsAllowedInKind, and a parent that is exactly the
                /// ESpace.Kind.Instance singleton. Any other parent kind is rejected, even one the
                /// base check accepts.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return (BaseIsAllowedInKind(parentKind)) && (parentKind == ESpace.Kind.Instance);
                }

                public override bool IsBasicType
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Only this kind overrides IsWeaklyTyped to true; Integer's Kind keeps whatever
                /// its base returns.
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

                public override bool DocSummary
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
                        return SoftwareUnitClass.EntityIdentifier;
                    }
                }

                /// <summary>
                /// Yields two pairs on each enumeration, in order: unique id, then the disabled
                /// flag. Both come from the shared descriptors and metadata on Model.AbstractType,
                /// so no property is specific to this type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)Model.AbstractType.UniqueIdPropertyDescriptor, Model.AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Model.AbstractType.IsDisabledPropertyDescriptor, Model.AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // No runtime properties; callers get an empty sequence, never null.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get
                    { 
                        // The only child collection is the metadata collection defined on
                        // AbstractDatabaseType.
                        yield return AbstractDatabaseType.MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// AddEntries calls only the base, so this cache holds the same entries that
            /// AbstractConstantDBTypeScopeCache adds.
            /// </summary>
            private class EntityIdentifierScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache
            {
                /// <summary>
                /// Casts the inherited owner field. The constructor accepts only an
                /// EntityIdentifier, so the cast matches what was passed in.
                /// </summary>
                private EntityIdentifier Owner { get { return ((EntityIdentifier)owner); } }

                public EntityIdentifierScopeCache(EntityIdentifier owner) : base(owner) { }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry that passes parent, context and owner to the base constructor without
            /// doing anything else.
            /// </summary>
            private class EntityIdentifierScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry
            {
                private EntityIdentifier Owner { get { return ((EntityIdentifier)OwnerObject); } }
                public EntityIdentifierScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, EntityIdentifier owner) : base(parent, context, owner)
                {
                }
            }
        }
        #endregion

        #region Integer
        public sealed partial class Integer : AbstractConstantDBType
        {
            /// <summary>
            /// Kind metadata for the plain Integer type, with the same flags, factories, properties
            /// and children as EntityIdentifier's Kind, plus a boxing structure name.
            /// </summary>
            public sealed class Kind : AbstractConstantDBTypeKind<Kind>
            {
                public override string TagName
                {
                    get
                    {
                        return "BasicTypes.Integer";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Integer";
                    }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Integer(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Integer(key);
                }

                /// <summary>
                /// Same placement rule as EntityIdentifier: the base check must pass and the parent
                /// must be the ESpace kind singleton.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return (BaseIsAllowedInKind(parentKind)) && (parentKind == ESpace.Kind.Instance);
                }

                /// <summary>
                /// Integer sets a boxing structure name, here equal to its display name;
                /// EntityIdentifier's Kind does not override this property.
                /// </summary>
                public override string BoxingStructureName
                {
                    get
                    {
                        return "Integer";
                    }
                }

                public override bool IsBasicType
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

                public override bool DocSummary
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
                        return SoftwareUnitClass.Integer;
                    }
                }

                /// <summary>
                /// Same two shared properties as EntityIdentifier, unique id then disabled, yielded
                /// afresh on each enumeration.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)Model.AbstractType.UniqueIdPropertyDescriptor, Model.AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Model.AbstractType.IsDisabledPropertyDescriptor, Model.AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // An empty sequence, so Integer declares no runtime properties.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // A single child collection: the database metadata collection shared with
                        // the other constant types.
                        yield return AbstractDatabaseType.MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Cache whose AddEntries adds nothing beyond the base entries; Owner casts the
            /// inherited owner to Integer.
            /// </summary>
            private class IntegerScopeCache : AbstractConstantDBType.AbstractConstantDBTypeScopeCache
            {
                private Integer Owner { get { return ((Integer)owner); } }

                public IntegerScopeCache(Integer owner) : base(owner) { }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for Integer that only forwards its arguments to the base constructor.
            /// </summary>
            private class IntegerScopeEntry : AbstractConstantDBType.AbstractConstantDBTypeScopeEntry
            {
                private Integer Owner { get { return ((Integer)OwnerObject); } }
                public IntegerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Integer owner) : base(parent, context, owner)
                {
                }
            }
        }
        #endregion

        #region LongInteger
        public sealed partial class LongInteger : AbstractConstantDBType
        {
            public sealed partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                /// <summary>
                /// LongInteger's Kind sets only the tag name and the "Long Integer" display name
                /// here; every other member comes from AbstractConstantDBTypeKind.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "BasicTypes.LongInteger";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Long Integer";
                    }
                }
            }
        }
        #endregion

        #region Email

        public sealed partial class Email : AbstractConstantDBType
        {
        }

        #endregion
    }
}
