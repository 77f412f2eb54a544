/*
 * Enumerates the property descriptors of a reference serializable input parameter's Kind together
 * with their metadata. The work happens lazily inside an iterator: a pair is created only when the
 * caller asks for the next element. A fresh enumeration starts again at the name pair, and nothing
 * is cached between walks.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model {
    public static partial class Variables {
        public sealed partial class ReferenceSerializableInputParameter : AbstractSerializableInputParameter, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement {

#nullable enable

            public sealed partial class Kind
                : AbstractSerializableInputParameterKind<Kind> {

                /// <summary>
                /// Eight pairs are yielded in a fixed order. The lambda parameter type comes before
                /// description and type, and the mandatory and hidden flags come after them. Only
                /// the name entry uses default metadata; each other entry uses the metadata field
                /// that matches its descriptor.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    // The hidden flag is placed just before original key, which keeps original key
                    // as the last pair of the sequence.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HiddenPropertyDescriptor, HiddenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }
            }

        }

    }

}
