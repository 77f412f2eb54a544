/*
 * Declares nineteen sealed kind conversions whose source kind is always
 * ReferenceGenericInputParameter, each pairing it with one target kind and a fixed Order number.
 * Every class passes itself as the type argument of AutoRegistryKindConversion and overrides only
 * SourceKind, TargetKind and Order, so none holds fields and every getter returns the same value
 * on each read. The using static directive on Variables lets bare names such as LocalVariable
 * resolve to types nested in Variables. The Order values run from 19 to 37 with no gaps or
 * repeats, one per class, so sorting these conversions by Order always gives one fixed sequence.
 */
using ServiceStudio.Common;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Targets AdvancedQueryParameter; like every class below, it names itself as the generic
    /// argument of its base, so the base type is distinct for each conversion.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_AdvancedQueryParameter>
    {
        /// <summary>
        /// Both kind getters read Kind.Instance on every access instead of storing it in a field,
        /// which keeps the conversion object free of state of its own.
        /// </summary>
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AdvancedQueryParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                // 35 is third from the top of this file's 19 to 37 range; only the
                // JSInputParameter (36) and JSOutputParameter (37) conversions rank above it, and
                // SimpleQueryParameter (34) sits just below.
                return 35;
            }
        }
    }
    /// <summary>
    /// Targets ConstantDBInputParameter with Order 22, directly after GenericInputParameter (19),
    /// SerializableInputParameter (20) and URLSerializableInputParameter (21), the three lowest
    /// values in this file.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_ConstantDBInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ConstantDBInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                // Reusing a value taken by another conversion here, such as 23 for LocalVariable,
                // would break the one-value-per-class rule this file keeps and leave two
                // conversions from this source tied on Order.
                return 22;
            }
        }
    }
    /// <summary>
    /// Targets EntityAttribute with Order 32, immediately followed by the StructureAttribute
    /// conversion at 33, so the two attribute targets sit next to each other in the Order sequence.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToEntityAttribute : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToEntityAttribute>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return EntityAttribute.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 32;
            }
        }
    }
    /// <summary>
    /// Targets GenericInputParameter with Order 19, the lowest value in this file, so it comes
    /// first whenever these conversions are sorted by Order.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_GenericInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return GenericInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 19;
            }
        }
    }
    /// <summary>
    /// Targets GenericOutputParameter with Order 24, between LocalVariable (23) and
    /// SerializableOutputParameter (25); the declaration order in this file does not follow Order,
    /// so position in the file says nothing about rank.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_GenericOutputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return GenericOutputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 24;
            }
        }
    }
    /// <summary>
    /// Targets JSInputParameter with Order 36, second highest in this file.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_JSInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return JSInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 36;
            }
        }
    }
    /// <summary>
    /// Targets JSOutputParameter with Order 37, the highest value in this file; a new conversion
    /// meant to rank after it would need 38 or more.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_JSOutputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return JSOutputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 37;
            }
        }
    }
    /// <summary>
    /// Targets LocalVariable with Order 23, one above ConstantDBInputParameter (22).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return LocalVariable.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 23;
            }
        }
    }
    /// <summary>
    /// Targets StructureAttribute with Order 33, one above EntityAttribute (32) and one below
    /// SimpleQueryParameter (34).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToStructureAttribute : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return StructureAttribute.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 33;
            }
        }
    }
    /// <summary>
    /// Targets ProcessInput with Order 28, directly before ProcessOutput at 29, so the two process
    /// targets are adjacent in the sequence.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ProcessInput.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 28;
            }
        }
    }
    /// <summary>
    /// Targets ProcessOutput with Order 29, followed by ActivityOutput at 30.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_ProcessOutput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_ProcessOutput>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ProcessOutput.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 29;
            }
        }
    }
    /// <summary>
    /// Targets ScriptTaskOutputParameter with Order 31, between ActivityOutput (30) and
    /// EntityAttribute (32).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_ScriptTaskOutputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ScriptTaskOutputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 31;
            }
        }
    }
    /// <summary>
    /// Targets SerializableInputParameter with Order 20, second lowest here after
    /// GenericInputParameter (19).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_SerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return SerializableInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 20;
            }
        }
    }
    /// <summary>
    /// Targets SerializableOutputParameter with Order 25; the ReferenceGenericOutputParameter file
    /// declares no conversion to this target.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_SerializableOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_SerializableOutputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return SerializableOutputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 25;
            }
        }
    }
    /// <summary>
    /// Targets SessionVariable with Order 26, followed by SiteProperty at 27; neither target has a
    /// matching conversion in the ReferenceGenericOutputParameter file.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_SessionVariable : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_SessionVariable>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return SessionVariable.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 26;
            }
        }
    }
    /// <summary>
    /// Targets SimpleQueryParameter with Order 34, directly below AdvancedQueryParameter at 35.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_SimpleQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_SimpleQueryParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return SimpleQueryParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 34;
            }
        }
    }
    /// <summary>
    /// Targets SiteProperty with Order 27, between SessionVariable (26) and ProcessInput (28).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_SiteProperty>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return SiteProperty.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 27;
            }
        }
    }
    /// <summary>
    /// Targets URLSerializableInputParameter with Order 21, third lowest in this file.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_URLSerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return URLSerializableInputParameter.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 21;
            }
        }
    }
    /// <summary>
    /// Targets ActivityOutput with Order 30; though declared last, it falls in the middle of the 19
    /// to 37 range, between ProcessOutput (29) and ScriptTaskOutputParameter (31).
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceGenericInputParameterToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceGenericInputParameterToVariables_ActivityOutput>
    {
        public override AbstractObjectKind SourceKind { get { return ReferenceGenericInputParameter.Kind.Instance; } }
        public override AbstractObjectKind TargetKind { get { return ActivityOutput.Kind.Instance; } }

        public override int Order
        {
            get
            {
                return 30;
            }
        }
    }
}
