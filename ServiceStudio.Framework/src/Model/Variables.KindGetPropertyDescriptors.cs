/*
 * Three nested Kind classes declare which properties their variable types expose: the output
 * parameter, the session variable and the site property. Each one overrides GetPropertyDescriptors
 * to yield pairs of a property descriptor and its metadata in a fixed order. The session variable
 * and site property kinds also override GetCollectionsMetadata, and each yields one collection
 * entry. Descriptors and metadata are static members of the owning class or of its abstract bases,
 * so a property found on several kinds refers to the same shared objects.
 */
#region Imports

using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using BridaNia.Model.Data;
using ServiceStudio.Model.PropertyDescriptors;

#endregion

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        //////////////////////////////////////////////////////////////////////
        #region Output Parameter

        public sealed partial class SerializableOutputParameter : AbstractSerializableOutputParameter
        {
            public sealed partial class Kind : AbstractSerializableOutputParameterKind<Kind>, global::ServiceStudio.Model.Interfaces.IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// An iterator, so none of the yields run until a caller enumerates the result, and
                /// each new enumeration walks the list again from the top. It yields nine pairs,
                /// with the name, default value, description and type first, followed by the audit
                /// fields.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors ()
                {
                    // The explicit type arguments fix each element as Pair<PropertyDescriptor,
                    // PropertyMetadata>, matching the declared element type of the sequence rather
                    // than whatever more specific types inference would pick from the static
                    // members. All three kinds pair the name with NamePropertyMetadataDefault.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    // The default value comes from the scoped-variable base, whereas the two
                    // global kinds below take theirs from AbstractGlobalVariable.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractOutputParameter.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSerializableOutputParameter.TypePropertyDescriptor, AbstractSerializableOutputParameter.TypePropertyMetadata);
                    // The five audit properties are read through SerializableOutputParameter. The
                    // global kinds read the same set through AbstractGlobalVariable.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SerializableOutputParameter.CreatedByPropertyDescriptor, SerializableOutputParameter.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SerializableOutputParameter.LastModifiedByPropertyDescriptor, SerializableOutputParameter.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SerializableOutputParameter.LastModifiedDatePropertyDescriptor, SerializableOutputParameter.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SerializableOutputParameter.LastMergedByPropertyDescriptor, SerializableOutputParameter.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SerializableOutputParameter.LastMergedDatePropertyDescriptor, SerializableOutputParameter.LastMergedDatePropertyMetadata);
                }
            }
        }
        #endregion
    
        //////////////////////////////////////////////////////////////////////
        #region Session Variable

        public sealed partial class SessionVariable : AbstractGlobalVariable
        {
            public sealed partial class Kind : AbstractGlobalVariableKind<Kind>
            {
                /// <summary>
                /// Yields eleven pairs: the name, the description, the five audit fields, then the
                /// read-only flag, type, default value and folder. The site property list below
                /// starts the same way, and the only read-only flag is named for each kind.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors ()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.DescriptionPropertyDescriptor, AbstractGlobalVariable.DescriptionPropertyMetadata);
                    // The five audit entries keep the same order in both global kinds: created by,
                    // last modified by, last modified date, last merged by, last merged date.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.CreatedByPropertyDescriptor, AbstractGlobalVariable.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastModifiedByPropertyDescriptor, AbstractGlobalVariable.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastModifiedDatePropertyDescriptor, AbstractGlobalVariable.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastMergedByPropertyDescriptor, AbstractGlobalVariable.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastMergedDatePropertyDescriptor, AbstractGlobalVariable.LastMergedDatePropertyMetadata);
                    // The read-only flag comes from SessionVariable itself, not from the shared
                    // base. The site property kind has its own IsReadOnlySiteProperty descriptor
                    // in the same slot.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SessionVariable.IsReadOnlySessionVariablePropertyDescriptor, SessionVariable.IsReadOnlySessionVariablePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SessionVariable.TypePropertyDescriptor, SessionVariable.TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.DefaultValuePropertyDescriptor, AbstractGlobalVariable.DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SessionVariable.FolderPropertyDescriptor, SessionVariable.FolderPropertyMetadata);
                }

                /// <summary>
                /// Yields one entry, the collection metadata defined on AbstractGlobalVariable. The
                /// site property kind returns the same object.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractGlobalVariable.MetadataCollectionMetadata;
                }
            }
        }

        #endregion

        //////////////////////////////////////////////////////////////////////
        #region Site Property

        public sealed partial class SiteProperty : AbstractGlobalVariable, ISiteProperty
        {
            public sealed partial class Kind : AbstractGlobalVariableKind<Kind>
            {
                /// <summary>
                /// Yields thirteen pairs. This is the session variable sequence with IsSecret added
                /// between Type and DefaultValue, IsMultitenant added between DefaultValue and
                /// Folder, and the read-only flag swapped for the site-property one. Counting: 11
                /// session entries + 2 = 13.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.DescriptionPropertyDescriptor, AbstractGlobalVariable.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.CreatedByPropertyDescriptor, AbstractGlobalVariable.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastModifiedByPropertyDescriptor, AbstractGlobalVariable.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastModifiedDatePropertyDescriptor, AbstractGlobalVariable.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastMergedByPropertyDescriptor, AbstractGlobalVariable.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.LastMergedDatePropertyDescriptor, AbstractGlobalVariable.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SiteProperty.IsReadOnlySitePropertyPropertyDescriptor, SiteProperty.IsReadOnlySitePropertyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SiteProperty.TypePropertyDescriptor, SiteProperty.TypePropertyMetadata);
                    // The secret flag appears only in this kind's list. It comes directly after
                    // the type and before the default value.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SiteProperty.IsSecretPropertyDescriptor, SiteProperty.IsSecretPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGlobalVariable.DefaultValuePropertyDescriptor, AbstractGlobalVariable.DefaultValuePropertyMetadata);
                    // The multitenant flag is also specific to site properties. It sits just
                    // before the folder, which closes the list in both global kinds.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SiteProperty.IsMultitenantPropertyDescriptor, SiteProperty.IsMultitenantPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SiteProperty.FolderPropertyDescriptor, SiteProperty.FolderPropertyMetadata);
                }

                /// <summary>
                /// This is identical to the session variable override. Both global kinds report the
                /// single metadata collection from their common base.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractGlobalVariable.MetadataCollectionMetadata;
                }
            }
        }

        #endregion
    }
}
