/*
 * Supplies the descriptive metadata for five basic data type kinds: a display name, a
 * documentation text read from resources, for three of them an icon resource path, and the child
 * property descriptors and metadata collections each kind exposes. Names come from the kind's Id,
 * from a literal, or from a resource string passed through GetBaseId. ChildPropertyDescriptors and
 * Collections are iterators, so each enumeration yields the entries afresh rather than returning a
 * stored list. Every member here is an override, so the base kind classes decide when these values
 * are read.
 */
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Types;
using ServiceStudio.Model.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {
        public sealed partial class TextEntityIdentifier : AbstractConstantDBType, IEntityReferenceType
        {
            public sealed partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                /// <summary>
                /// The display name is the kind's Id, so the name and the identifier always match
                /// and no resource lookup is involved.
                /// </summary>
                public override string Name
                {
                    get
                    {
                        return Id;
                    }
                }

                public override string Documentation
                {
                    get
                    {
                        // The description is fetched by resource key on every read; nothing is
                        // cached in this property.
                        return Resources.Get("DataModel_TextEntityIdentifier_Description");
                    }
                }

                /// <summary>
                /// Yields exactly two pairs in a fixed order, unique id first and disabled flag
                /// second, both reusing the shared descriptor and metadata instances declared on
                /// AbstractType; consumers see them in this order.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> ChildPropertyDescriptors
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                /// <summary>
                /// Exposes a single collection, the metadata collection declared on
                /// AbstractDatabaseType, the same one Time uses below.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections { get { yield return AbstractDatabaseType.MetadataCollectionMetadata; } }
            }
        }

        public sealed partial class Time : AbstractConstantDBType
        {
            public sealed partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                public override string Name
                {
                    get
                    {
                        // Unlike the other kinds in this file, the name is a fixed literal rather
                        // than Id or a resource lookup, so it does not change with the resource
                        // text.
                        return "Time";
                    }
                }

                public override string Documentation
                {
                    get
                    {
                        return Resources.Get("DataModel_Time_Description");
                    }
                }

                protected override string IconURL
                {
                    get
                    {
                        // Only Time, UnknownList and UnknownRecord override the icon path here;
                        // the value is a resource-style path string, not a file name.
                        return "Resources.PrimitiveTime";
                    }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> ChildPropertyDescriptors
                {
                    get
                    {
                        // Same two pairs in the same order as TextEntityIdentifier, so both
                        // constant database types expose identical child properties.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                public override IEnumerable<CollectionMetadata> Collections { get { yield return AbstractDatabaseType.MetadataCollectionMetadata; } }
            }
        }

        public sealed partial class UnknownList : AbstractURLSerializableType, IRecordListType, ISignatureVisibleReferenceElement
        {
            public sealed partial class Kind : AbstractURLSerializableTypeKind<Kind>
            {
                public override string Name
                {
                    get
                    {
                        // The resource text is not returned as is: it goes through GetBaseId
                        // first, so the name is derived from the looked-up string.
                        return GetBaseId(Resources.Get("DataModel_UnknownList_Name"));
                    }
                }

                public override string Documentation
                {
                    get
                    {
                        return Resources.Get("DataModel_UnknownList_Description");
                    }
                }

                protected override string IconURL
                {
                    get
                    {
                        return "Resources.StructureRecordList";
                    }
                }

                /// <summary>
                /// Although this kind derives from a different base kind class, it yields the same
                /// unique id and disabled pairs as the database types.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> ChildPropertyDescriptors
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                /// <summary>
                /// Unlike the database types above, the collection comes from UnknownList's own
                /// metadata collection rather than AbstractDatabaseType's.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections { get { yield return UnknownList.MetadataCollectionMetadata; } }
            }
        }

        public sealed partial class UnknownRecord : AbstractURLSerializableType, IRecordType
        {
            public sealed partial class Kind : AbstractURLSerializableTypeKind<Kind>
            {
                public override string Name
                {
                    get
                    {
                        // Same derivation as UnknownList's name, using the structure name key
                        // passed through GetBaseId.
                        return GetBaseId(Resources.Get("DataModel_UnknownStructure_Name"));
                    }
                }

                public override string Documentation
                {
                    get
                    {
                        return Resources.Get("DataModel_UnknownStructure_Description");
                    }
                }

                protected override string IconURL
                {
                    get
                    {
                        return "Resources.StructureRecord";
                    }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> ChildPropertyDescriptors
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields UnknownRecord's own metadata collection, mirroring UnknownList.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections { get { yield return UnknownRecord.MetadataCollectionMetadata; } }
            }
        }

        public sealed partial class UnknownRecordList : AbstractSerializableType, IRecordListType, ISignatureVisibleReferenceElement
        {
            public sealed partial class Kind : AbstractSerializableTypeKind<Kind>
            {
                public override string Name
                {
                    get
                    {
                        // Like TextEntityIdentifier, the name is simply the Id.
                        return Id;
                    }
                }

                public override string Documentation
                {
                    get
                    {
                        // This key uses a different prefix from the other documentation keys in
                        // this file, so renaming resources must account for both groups.
                        return Resources.Get("StructureEditor_UnknownRecordList_Documentation");
                    }
                }

                /// <summary>
                /// yield break produces an empty sequence: this kind exposes no child properties at
                /// all, not even the unique id and disabled flag that every other kind here lists.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> ChildPropertyDescriptors { get { yield break; } }
                /// <summary>
                /// Still exposes one collection, UnknownRecordList's own metadata collection, even
                /// though it has no child properties.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections { get { yield return UnknownRecordList.MetadataCollectionMetadata; } }
            }
        }
    }
}
