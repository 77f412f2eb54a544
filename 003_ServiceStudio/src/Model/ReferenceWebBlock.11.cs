using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public sealed partial class ReferenceWebBlock: AbstractReferenceWebBlock {
        /// <summary>
        /// Property table for the reference web block kind: each entry pairs a descriptor with the
        /// metadata that goes with it.
        /// </summary>
        public sealed partial class Kind: AbstractReferenceWebBlockKind<Kind> {
            [NotNull]
            [ItemNotNull]
            public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                // This is an iterator, so every enumeration produces the pairs again in the same
                // fixed order. Anything that depends on position, such as display order or
                // index-based lookup, must be updated if an entry is moved, added or removed.
                get {
                    // Each pair must combine a descriptor with the metadata of the same property.
                    // Pairing a descriptor with another property's metadata compiles without
                    // error, because both halves share the base types.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    // The explicit type arguments widen each specific descriptor and metadata to
                    // the base types. This lets every yield match the IEnumerable element type.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CachePropertyDescriptor, CachePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HasValidationBehaviorPropertyDescriptor,
                        HasValidationBehaviorPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CallsNotifyWidgetPropertyDescriptor,
                        CallsNotifyWidgetPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ContainsInvalidEmailWidgetsPropertyDescriptor,
                        ContainsInvalidEmailWidgetsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HiddenPropertyDescriptor, HiddenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsNotAjaxSelfRefreshablePropertyDescriptor,
                        IsNotAjaxSelfRefreshablePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IncludeRuntimeJavascriptPropertyDescriptor,
                        IncludeRuntimeJavascriptPropertyMetadata);
                    // From this point on, the entries hold authorship, modification and merge
                    // history, original identity and signature hashes, rather than block behaviour
                    // flags.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor,
                        LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor,
                        LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor,
                        LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor,
                        LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor,
                        OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor,
                        OriginalNamePropertyMetadata);
                    // The two signature hashes are listed last, full hash first and then
                    // compatibility hash. Keep them together when reordering.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor,
                        FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyMetadata);
                }
            }
        }
    }
}
