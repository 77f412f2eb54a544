using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ProcessInput : AbstractProcessInput, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature
        {
            /// <summary>
            /// This kind describes the editable properties of a process input.
            /// </summary>
            public sealed partial class Kind : AbstractProcessInputKind<Kind>, IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Yields the descriptor and metadata pairs in a fixed order. Property panels and
                /// serialization walk each element in this order, so reordering the lines changes
                /// what they see. The method is an iterator, so each enumeration yields the pairs
                /// again from the start.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.DescriptionPropertyDescriptor, AbstractInputParameter.DescriptionPropertyMetadata);
                    // The first four entries (Name, DefaultValue, Description, Type) use the same
                    // order as the process output kind. Keeping them aligned lets panels and
                    // serializers show the shared properties in one order across kinds.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.TypePropertyDescriptor, AbstractProcessInput.TypePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.RequireAuthorizationPropertyDescriptor, AbstractProcessInput.RequireAuthorizationPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.IsMandatoryPropertyDescriptor, AbstractProcessInput.IsMandatoryPropertyMetadata);
                    // IsHttpBody and IsFileUpload are yielded only by the process input kind.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.IsHttpBodyPropertyDescriptor, AbstractProcessInput.IsHttpBodyPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.IsFileUploadPropertyDescriptor, AbstractProcessInput.IsFileUploadPropertyMetadata);
                    // In the five audit properties (CreatedBy, LastModifiedBy, LastModifiedDate,
                    // LastMergedBy, LastMergedDate), each descriptor comes from
                    // AbstractProcessInput, but its metadata comes from Variables.ProcessInput.
                    // That lets this kind carry its own metadata against a shared descriptor.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.CreatedByPropertyDescriptor, Variables.ProcessInput.CreatedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastModifiedByPropertyDescriptor, Variables.ProcessInput.LastModifiedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastModifiedDatePropertyDescriptor, Variables.ProcessInput.LastModifiedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastMergedByPropertyDescriptor, Variables.ProcessInput.LastMergedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastMergedDatePropertyDescriptor, Variables.ProcessInput.LastMergedDatePropertyMetadata);
                }

            }

        }

        public sealed partial class ProcessOutput : AbstractProcessOutput, BridaNia.Model.IOutputParameter, BridaNia.Model.IOutputParameterSignature
        {
            /// <summary>
            /// This kind describes the editable properties and the one child collection of a
            /// process output.
            /// </summary>
            public sealed partial class Kind : AbstractProcessOutputKind<Kind>, IHasSiblingCreationCommandKind
            {

            }

        }

        public sealed partial class ReferenceActivityOutput : AbstractActivityOutput, BridaNia.Model.Processes.IActivityOutputParameterSignature
        {
            /// <summary>
            /// This kind describes an activity output that refers to another element and carries an
            /// OriginalKey.
            /// </summary>
            public sealed partial class Kind : AbstractActivityOutputKind<Kind>
            {

            }

        }

        public sealed partial class ReferenceGenericInputParameter : AbstractGenericInputParameter, BridaNia.Model.IInputParameterSignature, IInputParameterWithTestValue
        {
            /// <summary>
            /// This kind describes a generic extension input parameter with a test value and test
            /// attribute values.
            /// </summary>
            public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>
            {

            }

        }

    }

}
