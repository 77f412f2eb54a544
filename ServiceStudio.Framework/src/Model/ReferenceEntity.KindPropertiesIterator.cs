/*
 * Lists every property that the ReferenceEntity kind exposes, as a fixed sequence of 34 pairs,
 * each matching a property descriptor with its metadata. The nested Kind class builds the sequence
 * in a private static iterator. Entries run from the most general owner to the most specific:
 * AbstractType first, then AbstractNamedRecord, then AbstractEntity, and last the properties
 * declared on ReferenceEntity itself. The method keeps no state of its own, and it reads only
 * static descriptor and metadata members.
 */
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {

    public sealed partial class ReferenceEntity : AbstractEntity {

        #region Kind

        public sealed partial class Kind : AbstractEntityKind<Kind> {

            /// <summary>
            /// Because this is an iterator, nothing is built when the method is called. Each
            /// enumeration starts again at the first yield and reads the static members at that
            /// moment. Any code that depends on the position of a property gets the order written
            /// below, so adding or moving an entry changes that order for every caller. Each pair
            /// is created with explicit type arguments so that it matches the declared element type
            /// whatever the concrete types of the static fields are.
            /// </summary>
            private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesIterator() {
                // The two AbstractType entries open the sequence, and the unique id is the very
                // first pair yielded.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);

                // Description comes with AbstractNamedRecord's default metadata variant rather
                // than a metadata member that lacks the Default suffix.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);

                // From here to the IsRestrictedInQueries entry, eleven properties come from
                // AbstractEntity, and each uses AbstractEntity's own metadata.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsStaticEntityPropertyDescriptor, AbstractEntity.IsStaticEntityPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UpdateBehaviorPropertyDescriptor, AbstractEntity.UpdateBehaviorPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeProcessEventsPropertyDescriptor, AbstractEntity.ExposeProcessEventsPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsMultitenantPropertyDescriptor, AbstractEntity.IsMultitenantPropertyMetadata);

                // ShowTenantIdentifier is one of the only two entries paired with a metadata
                // member ending in Default. The other is Description. ReferenceEntity does not
                // define its own metadata for this property.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ShowTenantIdentifierPropertyDescriptor, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UseTranslationsPropertyDescriptor, AbstractEntity.UseTranslationsPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeReadOnlyPropertyDescriptor, AbstractEntity.ExposeReadOnlyPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePropertyDescriptor, AbstractEntity.PrettyNamePropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePluralPropertyDescriptor, AbstractEntity.PrettyNamePluralPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsClientEntityPropertyDescriptor, AbstractEntity.IsClientEntityPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsRestrictedInQueriesPropertyDescriptor, AbstractEntity.IsRestrictedInQueriesPropertyMetadata);

                // From here on, the twenty entries use descriptors and metadata declared on
                // ReferenceEntity. They begin with the name, identifier and label properties.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.NamePropertyDescriptor, ReferenceEntity.NamePropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.IdentifierPropertyDescriptor, ReferenceEntity.IdentifierPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.LabelPropertyDescriptor, ReferenceEntity.LabelPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.OrderByPropertyDescriptor, ReferenceEntity.OrderByPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.IsActivePropertyDescriptor, ReferenceEntity.IsActivePropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.HiddenPropertyDescriptor, ReferenceEntity.HiddenPropertyMetadata);

                // This separate ReferenceEntity descriptor sits apart from the inherited
                // ShowTenantIdentifier entry above. Both properties appear in the sequence.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.OriginalShowTenantIdentifierPropertyDescriptor, ReferenceEntity.OriginalShowTenantIdentifierPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.LogicalDatabasePropertyDescriptor, ReferenceEntity.LogicalDatabasePropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.SupportsNullsPropertyDescriptor, ReferenceEntity.SupportsNullsPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.SourceCodeExcludedPropertyDescriptor, ReferenceEntity.SourceCodeExcludedPropertyMetadata);

                // The created-by, last-modified and last-merged properties are yielded together as
                // one consecutive run of five entries.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.CreatedByPropertyDescriptor, ReferenceEntity.CreatedByPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.LastModifiedByPropertyDescriptor, ReferenceEntity.LastModifiedByPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.LastModifiedDatePropertyDescriptor, ReferenceEntity.LastModifiedDatePropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.LastMergedByPropertyDescriptor, ReferenceEntity.LastMergedByPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.LastMergedDatePropertyDescriptor, ReferenceEntity.LastMergedDatePropertyMetadata);

                // OriginalKey and OriginalName follow the audit run as a pair.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.OriginalKeyPropertyDescriptor, ReferenceEntity.OriginalKeyPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.OriginalNamePropertyDescriptor, ReferenceEntity.OriginalNamePropertyMetadata);

                // The full and compatibility signature hashes are two separate properties, yielded
                // one after the other.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.FullSignatureHashPropertyDescriptor, ReferenceEntity.FullSignatureHashPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.CompatibilitySignatureHashPropertyDescriptor, ReferenceEntity.CompatibilitySignatureHashPropertyMetadata);

                // Folder is the last pair. When it has been yielded the iterator ends, so a new
                // entry placed after this line becomes the final element.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceEntity.FolderPropertyDescriptor, ReferenceEntity.FolderPropertyMetadata);
            }
        }

        #endregion

    }
}
