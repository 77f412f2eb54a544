/*
 * Describes the properties exposed by a reference process input's Kind as a lazily produced
 * sequence of descriptor and metadata pairs. Nothing runs until the result of GetEnumerator is
 * iterated. A caller that stops early never reaches the later pairs, so it never reads the fields
 * behind them.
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
        public sealed partial class ReferenceProcessInput : AbstractProcessInput, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement {

#nullable enable

            public sealed partial class Kind
                : AbstractProcessInputKind<Kind> {

                /// <summary>
                /// Seven pairs come out in the written order: name, default value, mandatory flag,
                /// lambda parameter type, description, type, then original key. Name is paired with
                /// its default metadata rather than with a field named after it, unlike every other
                /// entry here.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }
            }

        }

    }

}
