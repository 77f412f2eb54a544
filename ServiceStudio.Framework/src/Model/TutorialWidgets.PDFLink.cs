/*
 * Describes the PDF link tutorial widget's kind to the model. It names the metadata collection and
 * lists three properties, each a descriptor paired with its metadata, in a fixed order that
 * enumeration follows.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public static partial class TutorialWidgets {
        public sealed partial class PDFLink : AbstractLink {
            public sealed partial class Kind : AbstractLinkKind<Kind> {
                /// <summary>
                /// Only the metadata collection is yielded for this kind.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollections() {
                    yield return MetadataCollectionMetadata;
                }

                /// <summary>
                /// Custom style comes first, then the link value, both qualified through their
                /// shared bases. The resource-name pair is resolved from this kind's scope and
                /// comes last, and callers see the pairs in that order.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetDescriptors() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractLink.ValuePropertyDescriptor, AbstractLink.ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ResourceNamePropertyDescriptor, ResourceNamePropertyMetadata);
                }
            }
        }
    }
}
