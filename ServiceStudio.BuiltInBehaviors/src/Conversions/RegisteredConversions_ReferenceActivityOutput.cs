/*
 * Declares nineteen sealed conversion classes whose source is always the ReferenceActivityOutput
 * kind. Each one overrides only SourceKind, TargetKind and Order on a base that is
 * AutoRegistryKindConversion closed over the class itself. The targets include every target of the
 * ProcessOutput conversions, plus EntityAttribute, StructureAttribute and ProcessOutput itself.
 * The Order values cover 436 through 454 with no gaps or repeats, one per class, but they are not
 * assigned in the order the classes are declared.
 */
namespace ServiceStudio.Conversions
{
    using ServiceStudio.Import;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Variables;

    /// <summary>
    /// This class and the StructureAttribute one after it are the only two whose names lack the
    /// Variables_ segment after "To", and the only targets here that are attributes rather than
    /// variables or parameters.
    /// </summary>
    public sealed class ConversionFromVariables_ReferenceActivityOutputToEntityAttribute : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToEntityAttribute>
    {
        /// <summary>
        /// This source expression is repeated unchanged in all nineteen classes; it reads Instance
        /// from the closed wrapper type on every get.
        /// </summary>
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// EntityAttribute is reached through AbstractEntityAttributeKind, a wrapper used by no
        /// other target in this document.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance;
        public override int Order => 449;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToStructureAttribute : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// The StructureAttribute target goes through AbstractReferenceableStructureAttributeKind,
        /// so its kind object is the Instance of that closed type.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance;
        public override int Order => 450;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_ActivityOutput>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// The source and target share the AbstractActivityOutputKind wrapper, so the nested Kind
        /// type argument is all that separates them; replacing ActivityOutput.Kind with
        /// ReferenceActivityOutput.Kind would make both properties read Instance from the same
        /// closed type.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractActivityOutputKind<ActivityOutput.Kind>.Instance;
        /// <summary>
        /// At 436, this is the lowest Order in this file, and it still sits above every
        /// ProcessOutput conversion except the one targeting ProcessInput.
        /// </summary>
        public override int Order => 436;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_AdvancedQueryParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// SimpleQueryParameter, further down at 451, uses the same AbstractQueryParameterKind
        /// wrapper; the two query parameter targets therefore hold the adjacent values 451 and 452.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance;
        public override int Order => 452;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_ConstantDBInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance;
        /// <summary>
        /// ConstantDBInputParameter takes 440 here, between the URLSerializableInputParameter
        /// target at 439 and the LocalVariable target at 441.
        /// </summary>
        public override int Order => 440;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_GenericInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance;
        /// <summary>
        /// 437 comes directly after the ActivityOutput target's 436, making GenericInputParameter
        /// second in the numeric sequence.
        /// </summary>
        public override int Order => 437;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_GenericOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance;
        /// <summary>
        /// The GenericOutputParameter target at 442 shares its wrapper with the
        /// ScriptTaskOutputParameter target, which is numbered 448.
        /// </summary>
        public override int Order => 442;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_JSInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// JSInputParameter and JSOutputParameter hold 453 and 454, the two highest Orders in this
        /// file.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractInputParameterKind<JSInputParameter.Kind>.Instance;
        public override int Order => 453;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_JSOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractOutputParameterKind<JSOutputParameter.Kind>.Instance;
        public override int Order => 454;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance;
        /// <summary>
        /// LocalVariable again goes through AbstractScopedVariableWithDefaultValueKind, the same
        /// target expression used in the ProcessOutput conversions.
        /// </summary>
        public override int Order => 441;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractProcessInputKind<ProcessInput.Kind>.Instance;
        /// <summary>
        /// ProcessInput sits at 447 here, inside the contiguous run rather than far above it as in
        /// the ProcessOutput conversions.
        /// </summary>
        public override int Order => 447;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_ProcessOutput : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_ProcessOutput>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// ProcessOutput appears as a target only in this file; its own source-side conversions use
        /// Orders 383–399 and 793, so none of them collides with this class's 446.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override int Order => 446;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_ScriptTaskOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// This differs from the GenericOutputParameter target only in its
        /// ScriptTaskOutputParameter.Kind type argument; both read Instance from a closed
        /// AbstractGenericOutputParameterKind.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractGenericOutputParameterKind<ScriptTaskOutputParameter.Kind>.Instance;
        public override int Order => 448;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_SerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance;
        public override int Order => 438;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_SerializableOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_SerializableOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance;
        /// <summary>
        /// 443 places SerializableOutputParameter just before the two global variable targets at
        /// 444 and 445.
        /// </summary>
        public override int Order => 443;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_SessionVariable : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_SessionVariable>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        /// <summary>
        /// SessionVariable and SiteProperty both use AbstractGlobalVariableKind and differ only in
        /// the nested Kind type.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractGlobalVariableKind<SessionVariable.Kind>.Instance;
        public override int Order => 444;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_SimpleQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_SimpleQueryParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractQueryParameterKind<SimpleQueryParameter.Kind>.Instance;
        public override int Order => 451;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_SiteProperty>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractGlobalVariableKind<SiteProperty.Kind>.Instance;
        public override int Order => 445;
    }

    public sealed class ConversionFromVariables_ReferenceActivityOutputToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ReferenceActivityOutputToVariables_URLSerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractActivityOutputKind<ReferenceActivityOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance;
        /// <summary>
        /// 439 fills the slot between GenericInputParameter's 437 companions and
        /// ConstantDBInputParameter's 440, so no value from 436 to 454 is left unused.
        /// </summary>
        public override int Order => 439;
    }
}
