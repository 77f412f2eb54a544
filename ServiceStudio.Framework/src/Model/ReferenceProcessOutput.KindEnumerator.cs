/*
 * Supplies the descriptor and metadata pairs for a reference process output's Kind. An iterator
 * yields them one at a time, so each enumeration reruns the method body from the start.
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
        public sealed partial class ReferenceProcessOutput : AbstractProcessOutput, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement {

#nullable enable

            public sealed partial class Kind
                : AbstractProcessOutputKind<Kind> {

                /// <summary>
                /// Produces five pairs, from name through original key. The sequence is rebuilt on
                /// every walk, so it holds no state between callers. Each descriptor and metadata
                /// field is read only when its pair is reached during iteration.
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
