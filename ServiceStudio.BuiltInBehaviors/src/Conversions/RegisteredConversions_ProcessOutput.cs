/*
 * Declares sixteen sealed conversion classes. Each one names the ProcessOutput kind as its source,
 * one target kind, and an integer Order. Every class inherits from AutoRegistryKindConversion with
 * itself as the type argument and supplies only these three property overrides, with no fields or
 * logic of its own. Each kind object comes from the static Instance property of a generic wrapper
 * type closed over a nested Kind type. The Order values are all distinct: fifteen lie between 383
 * and 399, and the ProcessInput target uses 793.
 */
namespace ServiceStudio.Conversions
{
    using ServiceStudio.Import;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Variables;

    /// <summary>
    /// Passing the class itself as the base's type argument gives every conversion its own closed
    /// base type, so any static member of the base exists once per conversion rather than once for
    /// all of them.
    /// </summary>
    public sealed class ConversionFromVariables_ProcessOutputToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_ActivityOutput>
    {
        /// <summary>
        /// Every class in this file returns this same source expression; being expression-bodied,
        /// it reads Instance again on each get rather than caching it in a field.
        /// </summary>
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// The wrapper type and the type argument together pick the target kind, so changing either
        /// one points the conversion at a different kind.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractActivityOutputKind<ActivityOutput.Kind>.Instance;
        /// <summary>
        /// No two classes in this file share an Order value, so a new conversion added here keeps
        /// that property only if it takes an unused number.
        /// </summary>
        public override int Order => 392;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_AdvancedQueryParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// SimpleQueryParameter further down uses the same AbstractQueryParameterKind wrapper, so
        /// only the type argument tells these two targets apart.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance;
        public override int Order => 397;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_ConstantDBInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance;
        /// <summary>
        /// 389 sits in the middle of the 383–399 band used by the other conversions in this file.
        /// </summary>
        public override int Order => 389;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_GenericInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// GenericInputParameter has its own wrapper type here, unlike the JS parameters below,
        /// which use the plainer AbstractInputParameterKind and AbstractOutputParameterKind.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance;
        public override int Order => 386;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_GenericOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance;
        /// <summary>
        /// At 383, this is the lowest Order among the ProcessOutput conversions.
        /// </summary>
        public override int Order => 383;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_JSInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// JSInputParameter is the only target in this file built on AbstractInputParameterKind.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractInputParameterKind<JSInputParameter.Kind>.Instance;
        public override int Order => 398;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_JSOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractOutputParameterKind<JSOutputParameter.Kind>.Instance;
        /// <summary>
        /// At 399, this is the top of the 383–399 band; only the ProcessInput conversion is higher.
        /// </summary>
        public override int Order => 399;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// LocalVariable is reached through AbstractScopedVariableWithDefaultValueKind, not through
        /// a wrapper named after local variables.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance;
        public override int Order => 385;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractProcessInputKind<ProcessInput.Kind>.Instance;
        /// <summary>
        /// 793 lies far above the band used by the other fifteen classes here, and above every
        /// Order in the ReferenceActivityOutput conversions, whose highest is 454.
        /// </summary>
        public override int Order => 793;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_ScriptTaskOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// ScriptTaskOutputParameter shares AbstractGenericOutputParameterKind with the
        /// GenericOutputParameter target, so the two differ only in the nested Kind type.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractGenericOutputParameterKind<ScriptTaskOutputParameter.Kind>.Instance;
        public override int Order => 393;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_SerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance;
        public override int Order => 387;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_SerializableOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_SerializableOutputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance;
        public override int Order => 384;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_SessionVariable : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_SessionVariable>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        /// <summary>
        /// SessionVariable and SiteProperty both go through AbstractGlobalVariableKind, with 390
        /// and 391 as their adjacent Orders.
        /// </summary>
        public override AbstractObjectKind TargetKind => AbstractGlobalVariableKind<SessionVariable.Kind>.Instance;
        public override int Order => 390;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_SimpleQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_SimpleQueryParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractQueryParameterKind<SimpleQueryParameter.Kind>.Instance;
        public override int Order => 396;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_SiteProperty>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractGlobalVariableKind<SiteProperty.Kind>.Instance;
        public override int Order => 391;
    }

    public sealed class ConversionFromVariables_ProcessOutputToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_ProcessOutputToVariables_URLSerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind => AbstractProcessOutputKind<ProcessOutput.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance;
        /// <summary>
        /// 388 completes the run; the distinct values here are 383 through 393, 396 through 399,
        /// and 793.
        /// </summary>
        public override int Order => 388;
    }
}
