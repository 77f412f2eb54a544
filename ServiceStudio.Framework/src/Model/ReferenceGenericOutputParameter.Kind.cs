/*
 * Lists the properties carried by the Kind of a reference generic output parameter, each property
 * descriptor paired with its metadata. GetEnumerator is an iterator, so no pair is built until a
 * caller walks the sequence. Each step of the walk produces one pair in the order written, and
 * each new walk starts again from the name pair.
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
        public sealed partial class ReferenceGenericOutputParameter : AbstractGenericOutputParameter, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement, IExtensionReferenceParameter {

#nullable enable

            public sealed partial class Kind
                : AbstractGenericOutputParameterKind<Kind> {

                /// <summary>
                /// Yields six pairs. The name pair uses the default name metadata, while the other
                /// five use the metadata field matching their descriptor. Moving or removing a line
                /// changes which pairs callers see and in what order they see them.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IndexPropertyDescriptor, IndexPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }
            }

        }

    }

}
