/*
 * Describes a JavaScript input parameter in two ways. On the element, two generic overrides choose
 * which metadata collections apply for a requested type parameter; only IIntermediateObject gets
 * the metadata collection. On its kind, the code exposes that same collection and eleven
 * descriptor-and-metadata pairs, including a Folder entry.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class JSInputParameter : AbstractInputParameter
        {

            /// <summary>
            /// When TType is IIntermediateObject, the method yields the single metadata collection.
            /// For any other type it yields nothing and passes the type to
            /// CheckIfTypeIsInTypesForESpaceElementSelector. Because the method is an iterator,
            /// neither branch runs until the result is enumerated, so a caller that never
            /// enumerates it never triggers the check.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> OperationalAndValueOrReferenceCollectionMetadata<TType>()
            {
                if (typeof(TType) == typeof(IIntermediateObject)) yield return MetadataCollectionMetadata;
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TType));
            }

            /// <summary>
            /// Uses the same rule as the method above, this time for the operational tree:
            /// IIntermediateObject yields the metadata collection, and any other type only runs the
            /// check.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> OperationalTreeCollectionMetadata<TType>()
            {
                if (typeof(TType) == typeof(IIntermediateObject)) yield return MetadataCollectionMetadata;
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TType));
            }
            public sealed partial class Kind : AbstractInputParameterKind<JSInputParameter.Kind>, global::ServiceStudio.Model.Interfaces.IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Yields exactly one collection, the same MetadataCollectionMetadata that the
                /// element's overrides return for IIntermediateObject.
                /// </summary>
                public override IEnumerable<CollectionMetadata> MetadataCollections {
                    get {
                        yield return Variables.JSInputParameter.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Yields eleven pairs in a fixed order, ending with Folder. Name uses its default
                /// metadata, and each pair is upcast to the base types so they share one Pair type.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetLocalMetadataProperties() {
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, (PropertyMetadata)NamePropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, (PropertyMetadata)DefaultValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsMandatoryPropertyDescriptor, (PropertyMetadata)IsMandatoryPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LambdaParameterTypePropertyDescriptor, (PropertyMetadata)LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, (PropertyMetadata)TypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, (PropertyMetadata)CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, (PropertyMetadata)LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, (PropertyMetadata)LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, (PropertyMetadata)LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, (PropertyMetadata)LastMergedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor, (PropertyMetadata)FolderPropertyMetadata);
                }
            }
        }
    }
}
