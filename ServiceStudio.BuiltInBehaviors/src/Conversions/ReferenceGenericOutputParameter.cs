/*
 * Declares fourteen sealed kind conversions whose source kind is always
 * ReferenceGenericOutputParameter, each pairing it with one target kind and a fixed Order number,
 * in the same self-typed AutoRegistryKindConversion shape as the ReferenceGenericInputParameter
 * conversions. The Order values all lie between 185 and 203, well above that file's 19 to 37, so
 * the two sets never overlap. Within this file every value is distinct, but 186, 193, 195, 196 and
 * 200 go unused. Compared with the input-parameter source, this file has no conversion to
 * SerializableOutputParameter, SessionVariable, SimpleQueryParameter, SiteProperty or
 * URLSerializableInputParameter.
 */
using ServiceStudio.Common;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Targets AdvancedQueryParameter with Order 201, the lowest of the three values above the
    /// unused 200.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_AdvancedQueryParameter>
    {
        /// <summary>
        /// As in the other file, the kind getters read Kind.Instance on each access and keep no
        /// field, so instances carry no state.
        /// </summary>
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AdvancedQueryParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                // 201 ranks twelfth of fourteen here; only JSInputParameter (202) and
                // JSOutputParameter (203) rank above it.
                return 201;
            }
        }
    }
    /// <summary>
    /// Targets ConstantDBInputParameter with Order 194, after SerializableInputParameter (192) and
    /// skipping the unused 193.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ConstantDBInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ConstantDBInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 194;
            }
        }
    }
    /// <summary>
    /// Targets GenericInputParameter with Order 191; unlike the input-parameter file, where
    /// GenericInputParameter ranks first, here five output-side and local targets rank ahead of it.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_GenericInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return GenericInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 191;
            }
        }
    }
    /// <summary>
    /// Targets GenericOutputParameter with Order 185, the lowest value in this file, so it comes
    /// first when these conversions are sorted by Order.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_GenericOutputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return GenericOutputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 185;
            }
        }
    }
    /// <summary>
    /// Targets JSInputParameter with Order 202, second highest here.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_JSInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return JSInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 202;
            }
        }
    }
    /// <summary>
    /// Targets JSOutputParameter with Order 203, the highest in this file, matching its last place
    /// in the input-parameter file.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_JSOutputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return JSOutputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 203;
            }
        }
    }
    /// <summary>
    /// Targets LocalVariable with Order 190, between ScriptTaskOutputParameter (189) and
    /// GenericInputParameter (191).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return LocalVariable.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 190;
            }
        }
    }
    /// <summary>
    /// Targets StructureAttribute with Order 199, directly after EntityAttribute at 198, so the two
    /// attribute targets stay adjacent as in the other file.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToStructureAttribute : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return StructureAttribute.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 199;
            }
        }
    }
    /// <summary>
    /// Targets ProcessInput with Order 197, after the unused 195 and 196, so it is no longer next
    /// to ProcessOutput, which ranks at 187.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ProcessInput.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 197;
            }
        }
    }
    /// <summary>
    /// Targets ProcessOutput with Order 187, second lowest here; 186 is unused, so any value from
    /// 186 down to 185 would need care to avoid tying GenericOutputParameter.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ProcessOutput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ProcessOutput>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ProcessOutput.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 187;
            }
        }
    }
    /// <summary>
    /// Targets ScriptTaskOutputParameter with Order 189, between ActivityOutput (188) and
    /// LocalVariable (190).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ScriptTaskOutputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ScriptTaskOutputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 189;
            }
        }
    }
    /// <summary>
    /// Targets SerializableInputParameter with Order 192, the last value before the unused 193.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_SerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return SerializableInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 192;
            }
        }
    }
    /// <summary>
    /// Targets ActivityOutput with Order 188, right after ProcessOutput (187), the same neighbour
    /// pairing as 29 and 30 in the input-parameter file.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToVariables_ActivityOutput>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ActivityOutput.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 188;
            }
        }
    }
    /// <summary>
    /// Targets EntityAttribute with Order 198, though declared last it ranks tenth of fourteen,
    /// between ProcessInput (197) and StructureAttribute (199).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericOutputParameterToEntityAttribute : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericOutputParameterToEntityAttribute>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericOutputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return EntityAttribute.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 198;
            }
        }
    }
}
