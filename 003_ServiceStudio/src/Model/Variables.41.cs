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
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractOutputParameter.DescriptionPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessOutput.TypePropertyDescriptor, AbstractProcessOutput.TypePropertyMetadata);
                    // The audit descriptors here are reached through ProcessOutput, while the
                    // process input kind reaches its audit descriptors through
                    // AbstractProcessInput. In both kinds the metadata comes from the concrete
                    // class.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ProcessOutput.CreatedByPropertyDescriptor, Variables.ProcessOutput.CreatedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastModifiedByPropertyDescriptor, Variables.ProcessOutput.LastModifiedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastModifiedDatePropertyDescriptor, Variables.ProcessOutput.LastModifiedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastMergedByPropertyDescriptor, Variables.ProcessOutput.LastMergedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastMergedDatePropertyDescriptor, Variables.ProcessOutput.LastMergedDatePropertyMetadata);
                }

                /// <summary>
                /// The process output kind lists one child collection, and the process input kind
                /// overrides none. Walkers that build panels or serialize children see only what is
                /// yielded here.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return ProcessOutput.MetadataCollectionMetadata;
                }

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
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractOutputParameter.DescriptionPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActivityOutput.TypePropertyDescriptor, AbstractActivityOutput.TypePropertyMetadata);
                    // ActivityInput is the one property this kind adds on top of the shared Name,
                    // DefaultValue, Description and Type run.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActivityOutput.ActivityInputPropertyDescriptor, AbstractActivityOutput.ActivityInputPropertyMetadata);
                    // OriginalKey is taken from ReferenceActivityOutput, not from
                    // AbstractActivityOutput, so it belongs to this reference kind only and comes
                    // last in its list.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceActivityOutput.OriginalKeyPropertyDescriptor, ReferenceActivityOutput.OriginalKeyPropertyMetadata);
                }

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
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    // LambdaParameterType is yielded only for generic input parameters, and it
                    // sits between Name and Description.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.LambdaParameterTypePropertyDescriptor, AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                    // This pairs the description descriptor with
                    // DescriptionPropertyMetadataDefault, not with a kind-specific metadata field
                    // like the other kinds use.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractGenericInputParameter.DescriptionPropertyDescriptor, AbstractGenericInputParameter.DescriptionPropertyMetadataDefault);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractGenericInputParameter.TypePropertyDescriptor, AbstractGenericInputParameter.TypePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.IsMandatoryPropertyDescriptor, AbstractInputParameter.IsMandatoryPropertyMetadata);
                    // DefaultValue comes after IsMandatory here, while the process input, process
                    // output and activity output kinds yield it second, right after Name.
                    // Consumers that walk the sequence in order see a different position for this
                    // element, so each kind's order has to be kept separately.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceGenericInputParameter.IndexPropertyDescriptor, ReferenceGenericInputParameter.IndexPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceGenericInputParameter.TestValuePropertyDescriptor, ReferenceGenericInputParameter.TestValuePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceGenericInputParameter.OriginalKeyPropertyDescriptor, ReferenceGenericInputParameter.OriginalKeyPropertyMetadata);
                }

                /// <summary>
                /// Only the test attribute values collection is listed for generic input
                /// parameters. Their other data goes through the property pairs above, so adding a
                /// child collection means yielding it here as well.
                /// </summary>
                public override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return ReferenceGenericInputParameter.TestAttributeValuesCollectionMetadata;
                }

            }

        }

    }

}
