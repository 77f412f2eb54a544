/*
 * Builds the reflection-style metadata that the Kind classes of five basic types report. Each Kind
 * yields one collection, MetadataCollectionMetadata, and two property entries, UniqueId then
 * IsDisabled, both reused from the shared AbstractType descriptors. Every member is an iterator
 * getter, so each enumeration re-runs the yields and creates new Pair objects instead of returning
 * a stored list. Object also overrides its instance Children with that same collection. Object's
 * Kind derives from AbstractTypeKind, while the other four derive from AbstractConstantDBTypeKind.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using static ServiceStudio.Model.Visitor;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Commands;

namespace ServiceStudio.Model
{
    #region Basic Types
    public static partial class BasicTypes
    {
        #region Generated from Basic Type Meta Data
        #region Class
        public sealed partial class LongInteger : AbstractConstantDBType
        {
            public sealed partial class Kind : AbstractConstantDBTypeKind<LongInteger.Kind>
            {
                #region Public Properties
                /// <summary>
                /// Yields exactly one entry, so callers that walk collections see a single
                /// MetadataCollectionMetadata for LongInteger. The lazy iterator runs again on
                /// every foreach.
                /// </summary>
                public override IEnumerable<CollectionMetadata> __CollectionsMetadata { get { yield return MetadataCollectionMetadata; } }

                /// <summary>
                /// Pairs each descriptor with its metadata in a fixed order: UniqueId first,
                /// IsDisabled second. Code that relies on position gets index 0 for UniqueId and
                /// index 1 for IsDisabled.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> __PropertiesMetadata
                {
                    get
                    {
                        // The cast pins Pair.Create's first type argument to the base
                        // PropertyDescriptor. This makes the created pair match the declared
                        // element type Pair<PropertyDescriptor, PropertyMetadata>, instead of a
                        // pair typed on the field's own descriptor type.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        // Ends the sequence after two pairs. A property added to these types would
                        // need its own yield here to appear in the metadata.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                #endregion
            }
        }
        #endregion

        #region Class
        public sealed partial class LongIntegerEntityIdentifier : AbstractConstantDBType
        {
            public sealed partial class Kind : AbstractConstantDBTypeKind<LongIntegerEntityIdentifier.Kind>
            {
                #region Public Properties
                /// <summary>
                /// The collection list is identical to LongInteger's. LongIntegerEntityIdentifier
                /// adds no collection of its own.
                /// </summary>
                public override IEnumerable<CollectionMetadata> __CollectionsMetadata { get { yield return MetadataCollectionMetadata; } }

                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> __PropertiesMetadata
                {
                    get
                    {
                        // The same two shared AbstractType pairs, in the same order, as every
                        // other Kind in this region.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                #endregion
            }
        }
        #endregion

        #region Class
        public sealed partial class Object : AbstractType
        {
            /// <see cref="AbstractObject.Children"/>
            public override IEnumerable<CollectionMetadata> Children
            {
                // Each read of Children starts a new enumeration, so a caller iterating twice gets
                // the single entry twice, not a drained iterator.
                get
                {
                    // The instance-level Children list mirrors the Kind's __CollectionsMetadata.
                    // Both yield only MetadataCollectionMetadata.
                    yield return MetadataCollectionMetadata;
                }
            }
            public sealed partial class Kind : AbstractTypeKind<Object.Kind>
            {
                #region Public Properties
                /// <summary>
                /// Same single collection as the instance Children above. Changing one without the
                /// other would make the type and its Kind disagree.
                /// </summary>
                public override IEnumerable<CollectionMetadata> __CollectionsMetadata { get { yield return MetadataCollectionMetadata; } }

                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> __PropertiesMetadata
                {
                    get
                    {
                        // Although Object uses AbstractTypeKind rather than the constant DB base,
                        // its property entries are the same UniqueId and IsDisabled pairs.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                #endregion
            }
        }
        #endregion

        #region Class
        public sealed partial class PhoneNumber : AbstractConstantDBType
        {
            public sealed partial class Kind : AbstractConstantDBTypeKind<PhoneNumber.Kind>
            {
                #region Public Properties
                /// <summary>
                /// PhoneNumber reports only the shared metadata collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> __CollectionsMetadata { get { yield return MetadataCollectionMetadata; } }

                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> __PropertiesMetadata
                {
                    get
                    {
                        // Reuses the static AbstractType descriptor objects, so the PhoneNumber
                        // and Text entries refer to the same descriptor instances.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                #endregion
            }
        }
        #endregion

        #region Class
        public sealed partial class Text : AbstractConstantDBType
        {
            public sealed partial class Kind : AbstractConstantDBTypeKind<Text.Kind>
            {
                #region Public Properties
                /// <summary>
                /// Text, the last type here, keeps the one-collection pattern.
                /// </summary>
                public override IEnumerable<CollectionMetadata> __CollectionsMetadata { get { yield return MetadataCollectionMetadata; } }

                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> __PropertiesMetadata
                {
                    get
                    {
                        // The two pairs, UniqueId then IsDisabled, complete Text's property
                        // metadata. No type-specific property is listed.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }
                #endregion
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
