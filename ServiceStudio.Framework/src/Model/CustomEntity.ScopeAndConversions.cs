/*
 * Defines how a custom entity behaves in name-resolution scope, how its kind describes it, and how
 * it converts to reference objects. The scope entry lists the base entry's children first, then
 * the entries that the static records make visible. The Kind class gets default and display names
 * from the object's custom object descriptor and falls back to the base kind when the descriptor
 * is missing or returns an empty name. It also fixes the property list, the child collections and
 * the kind flags, and offers one concrete conversion toward a reference entity kind. The
 * conversion classes pair the CustomEntity kind with ReferenceEntity or Reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Data;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.Integration;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public partial class CustomEntity : AbstractReferenceableEntity, ICustomEntity
    {
        #region Scope

        /// <summary>
        /// Scope cache for a custom entity; it adds no entries of its own beyond what the base
        /// cache adds.
        /// </summary>
        private class CustomEntityScopeCache : AbstractReferenceableEntityScopeCache
        {
            private CustomEntity Owner
            {
                // The cast cannot fail for caches built through the constructor below, because
                // that constructor only accepts a CustomEntity.
                get { return (CustomEntity)owner; }
            }

            public CustomEntityScopeCache(CustomEntity owner)
                : base(owner)
            {
            }

            /// <summary>
            /// The override only delegates to the base, so the cache's contents are exactly those
            /// of the abstract referenceable entity cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry whose children extend the base children with the static records of the
        /// owning entity.
        /// </summary>
        private class CustomEntityScopeEntry : AbstractReferenceableEntityScopeEntry
        {
            private CustomEntity Owner
            {
                get { return (CustomEntity)OwnerObject; }
            }

            public CustomEntityScopeEntry(ScopeEntry parent, AbstractObject context, CustomEntity owner)
                : base(parent, context, owner)
            {
            }

            /// <summary>
            /// Order matters for lookups that take the first match: base children are enumerated
            /// before any static record entry. The enumeration is lazy, so static records are read
            /// each time the children are walked.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                // This entry is passed as the parent of the static record entries, and the same
                // context is passed on to them, so those entries resolve against the caller's
                // context.
                return
                    base.GetChildren()
                    .Concat(Owner.StaticRecords.VisibleScopeEntries(this, context))
                    ;
            }
        }

        #endregion

        #region Kind

        public partial class Kind : AbstractReferenceableEntityKind<Kind>, ICustomObjectKind
        {
            /// <summary>
            /// Throws InvalidCastException if obj does not implement ICustomObject. For example, if
            /// the descriptor returns an empty string, StringUtils.IsEmpty is true and the base
            /// kind's default name is used instead.
            /// </summary>
            public override string GetDefaultName(AbstractObject obj)
            {
                string result = null;
                var descriptor = ((Interfaces.ICustomObject)obj).GetCustomObjectDescriptor();
                if (descriptor != null)
                {
                    result = descriptor.GetDefaultName();
                }
                // This check covers both a null descriptor (result still null) and a descriptor
                // that yields an empty name.
                if (StringUtils.IsEmpty(result))
                {
                    result = base.GetDefaultName(obj);
                }
                return result;
            }

            /// <summary>
            /// Same fallback pattern as GetDefaultName, except that the descriptor receives the
            /// object itself, so the display name can depend on the instance.
            /// </summary>
            public override string GetDisplayName(AbstractObject obj)
            {
                string result = null;
                var obj2 = (Interfaces.ICustomObject)obj;
                var descriptor = obj2.GetCustomObjectDescriptor();
                if (descriptor != null)
                {
                    result = descriptor.GetDisplayName(obj2);
                }
                if (StringUtils.IsEmpty(result))
                {
                    result = base.GetDisplayName(obj);
                }
                return result;
            }

            /// <summary>
            /// Marks every custom entity as a software unit; SoftwareUnitClass below gives its
            /// class.
            /// </summary>
            public override bool IsSoftwareUnit
            {
                get { return true; }
            }
            public override bool DocSummary
            {
                get { return true; }
            }

            /// <summary>
            /// No sibling creation command is offered for this kind.
            /// </summary>
            public override bool HasSiblingCreationCommand
            {
                get
                {
                    return false;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.CustomEntity;
                }
            }

            /// <summary>
            /// Yields the properties in this fixed order on every enumeration. Description and
            /// ShowTenantIdentifier use their Default metadata variants, while all the others use
            /// their plain metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsStaticEntityPropertyDescriptor, IsStaticEntityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpdateBehaviorPropertyDescriptor, UpdateBehaviorPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExposeProcessEventsPropertyDescriptor, ExposeProcessEventsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMultitenantPropertyDescriptor, IsMultitenantPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ShowTenantIdentifierPropertyDescriptor, ShowTenantIdentifierPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseTranslationsPropertyDescriptor, UseTranslationsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PrettyNamePropertyDescriptor, PrettyNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PrettyNamePluralPropertyDescriptor, PrettyNamePluralPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsClientEntityPropertyDescriptor, IsClientEntityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsRestrictedInQueriesPropertyDescriptor, IsRestrictedInQueriesPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExposeReadOnlyPropertyDescriptor, ExposeReadOnlyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IdentifierPropertyDescriptor, IdentifierPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OrderByPropertyDescriptor, OrderByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsActivePropertyDescriptor, IsActivePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            /// <summary>
            /// Custom entities declare no runtime properties; an empty sequence is returned rather
            /// than null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Child collections in a fixed order. Static records come last, and they are also the
            /// collection that the scope entry exposes as children.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ViewDataCollectionMetadata;
                    yield return EntityActionsCollectionMetadata;
                    yield return IdentifierTypeCollectionMetadata;
                    yield return EntityIndicesCollectionMetadata;
                    yield return SampleRecordCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return AttributesCollectionMetadata;
                    yield return StaticRecordsCollectionMetadata;
                }
            }

            /// <summary>
            /// Each enumeration creates a new conversion instance. Its source is this kind instance
            /// and its target is ReferenceObjectKind, not the fixed singleton kinds used by the
            /// public conversion class.
            /// </summary>
            public IEnumerable<IKindConversion> ConcreteConversions
            {
                get
                {
                    yield return new Concrete_FromCustomEntityToReferenceEntityConversion(this, ReferenceObjectKind);
                }
            }
        }

        #endregion

        #region FromCustomEntityToReferenceEntity

        /// <summary>
        /// Variant of the custom-entity-to-reference-entity conversion whose source and target
        /// kinds are supplied at construction instead of being the fixed Kind.Instance values.
        /// </summary>
        private class Concrete_FromCustomEntityToReferenceEntityConversion : FromCustomEntityToReferenceEntityConversion
        {
            /// <summary>
            /// Both fields hold whatever the constructor received; the property overrides below
            /// return them unchanged.
            /// </summary>
            internal AbstractObjectKind targetKind;
            internal AbstractObjectKind sourceKind;
            public Concrete_FromCustomEntityToReferenceEntityConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind)
            {
                this.sourceKind = sourceKind;
                this.targetKind = targetKind;
            }

            /// <summary>
            /// Reports false because each instance carries its own kinds, unlike the base
            /// conversion, whose kinds are fixed.
            /// </summary>
            internal override bool IsSingleton
            {
                get { return false; }
            }
            public override AbstractObjectKind SourceKind
            {
                get { return this.sourceKind; }
            }
            public override AbstractObjectKind TargetKind
            {
                get { return this.targetKind; }
            }
        }

        /// <summary>
        /// Converts a custom entity kind to the ReferenceEntity kind, using the singleton kind
        /// instances for both ends.
        /// </summary>
        public class FromCustomEntityToReferenceEntityConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromCustomEntityToReferenceEntityConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return CustomEntity.Kind.Instance; }
            }
            public override AbstractObjectKind TargetKind
            {
                get { return ReferenceEntity.Kind.Instance; }
            }

            /// <summary>
            /// obj is cast to ReferenceEntity, so this method must receive a ReferenceEntity or it
            /// throws InvalidCastException. The original show-tenant-identifier metadata is mapped
            /// to the object's current show-tenant-identifier metadata before the base conversion
            /// runs, so this mapping is already registered on the converter when the base logic
            /// executes.
            /// </summary>
            public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
            {
                converter.MapProperty(ReferenceEntity.OriginalShowTenantIdentifierPropertyMetadata, ((ReferenceEntity)obj).GetShowTenantIdentifierPropertyMetadata());
                base.Convert(obj, converter, sourceAdditionalData, warnings);
            }
        }

        #endregion

        #region FromCustomEntityToReference

        /// <summary>
        /// Converts a custom entity into a plain Reference. It reports ReferenceEntity as the
        /// perceived target kind while its actual TargetKind is Reference.
        /// </summary>
        public sealed class FromCustomEntityToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromCustomEntityToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return CustomEntity.Kind.Instance; }
            }
            public override AbstractObjectKind TargetKind
            {
                get { return Reference.Kind.Instance; }
            }
            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return ReferenceEntity.Kind.Instance; }
            }
        }

        #endregion
    }
}
