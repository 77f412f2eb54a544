/*
 * Builds the full list of properties for the custom entity kind, each property descriptor paired
 * with its metadata, as a lazily produced sequence of 27 pairs. Properties inherited from the
 * abstract type, named-record, entity and referenceable-entity layers come first. The three
 * properties declared on the custom entity itself come last. A single private iterator method
 * holds all of this and keeps no state of its own; it only reads static descriptor and metadata
 * members.
 */
using System.Collections;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ICommandTarget = ServiceStudio.Commands.ICommandTarget;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public partial class CustomEntity : AbstractReferenceableEntity, ICustomObject
    {
        public partial class Kind : AbstractReferenceableEntityKind<Kind>, ICustomObjectKind
        {
            /// <summary>
            /// As an iterator, this method does no work when called. Each enumeration starts again
            /// at the top and builds new pairs from the static members as they are at that moment,
            /// so walking it twice gives two separate sets of pairs in the same fixed order. To add
            /// a property, add one yield in its group, taking the descriptor and the metadata from
            /// the same declaring type.
            /// </summary>
            IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors()
            {
                //base properties
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                // Description is paired with a metadata member whose name ends in Default, as is
                // ShowTenantIdentifier below. The other pairs use a member named without that
                // suffix, so keep these two pairings exactly as written when editing or
                // reordering.
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsStaticEntityPropertyDescriptor, AbstractEntity.IsStaticEntityPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UpdateBehaviorPropertyDescriptor, AbstractEntity.UpdateBehaviorPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeProcessEventsPropertyDescriptor, AbstractEntity.ExposeProcessEventsPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsMultitenantPropertyDescriptor, AbstractEntity.IsMultitenantPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ShowTenantIdentifierPropertyDescriptor, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UseTranslationsPropertyDescriptor, AbstractEntity.UseTranslationsPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePropertyDescriptor, AbstractEntity.PrettyNamePropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePluralPropertyDescriptor, AbstractEntity.PrettyNamePluralPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsClientEntityPropertyDescriptor, AbstractEntity.IsClientEntityPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsRestrictedInQueriesPropertyDescriptor, AbstractEntity.IsRestrictedInQueriesPropertyMetadata);
                // Public is the only referenceable-entity property in this first run. After the
                // gap, ExposeReadOnly comes from the entity layer even though it sits among the
                // referenceable-entity properties, so the order is not strictly grouped by
                // declaring type.
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.PublicPropertyDescriptor, AbstractReferenceableEntity.PublicPropertyMetadata);

                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeReadOnlyPropertyDescriptor, AbstractEntity.ExposeReadOnlyPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.IdentifierPropertyDescriptor, AbstractReferenceableEntity.IdentifierPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LabelPropertyDescriptor, AbstractReferenceableEntity.LabelPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.OrderByPropertyDescriptor, AbstractReferenceableEntity.OrderByPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.IsActivePropertyDescriptor, AbstractReferenceableEntity.IsActivePropertyMetadata);
                // CreatedBy, LastModifiedBy with LastModifiedDate, and LastMergedBy with
                // LastMergedDate come in this order. Of these, only CreatedBy has no date property
                // next to it in this list.
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.CreatedByPropertyDescriptor, AbstractReferenceableEntity.CreatedByPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastModifiedByPropertyDescriptor, AbstractReferenceableEntity.LastModifiedByPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastModifiedDatePropertyDescriptor, AbstractReferenceableEntity.LastModifiedDatePropertyMetadata);                
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastMergedByPropertyDescriptor, AbstractReferenceableEntity.LastMergedByPropertyMetadata);
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastMergedDatePropertyDescriptor, AbstractReferenceableEntity.LastMergedDatePropertyMetadata);

                //properties defined in this entity
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(CustomEntity.NamePropertyDescriptor, CustomEntity.NamePropertyMetadata);
                // The custom entity's own properties follow every inherited one. Name is the 25th
                // pair and CustomObjectImplKey the 26th.
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(CustomEntity.CustomObjectImplKeyPropertyDescriptor, CustomEntity.CustomObjectImplKeyPropertyMetadata);
                // Folder is the 27th and last pair, so a new own property added below it will not
                // shift the position of any existing pair.
                yield return new Pair<PropertyDescriptor, PropertyMetadata>(CustomEntity.FolderPropertyDescriptor, CustomEntity.FolderPropertyMetadata);
            }
        }
    }
}
