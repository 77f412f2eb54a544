/*
 * Pairs each property descriptor of a reference serializable output parameter's Kind with its
 * metadata. An iterator method hands the pairs out one at a time in a fixed order.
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
        public sealed partial class ReferenceSerializableOutputParameter : AbstractSerializableOutputParameter, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement, IReferenceElementWithUsage {

#nullable enable

            public sealed partial class Kind
                : AbstractSerializableOutputParameterKind<Kind> {

                /// <summary>
                /// Yields five pairs: name with its default metadata, then default value,
                /// description, type and original key. Because the method is an iterator, each pair
                /// is built on demand and no list is kept. Enumerating the result twice therefore
                /// repeats all the work.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }
            }

        }

    }

}
