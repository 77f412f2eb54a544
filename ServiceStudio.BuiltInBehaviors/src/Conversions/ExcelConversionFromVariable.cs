/*
 * Declares a table of kind-to-kind conversions, one sealed class per pair, grouped by source:
 * CustomActionInput with 12 targets, CustomActionOutput with 19 and GenericInputParameter with 4.
 * No class holds fields or logic of its own. Each overrides three read-only properties of its
 * base: SourceKind and TargetKind return the Instance member of a closed generic kind type, and
 * Order returns a fixed integer. Every class is sealed and passes its own type as the base's type
 * argument. Editing a class changes only the values its getters report.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;

namespace ServiceStudio.Conversions
{
#pragma warning disable CA1707 // Identifiers should not contain underscores

  // ***** FROM Variables.CustomActionInput ***** 


    public sealed class ConversionFromVariables_CustomActionInputToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_JSInputParameter>
    {
        /// <summary>
        /// For this group, SourceKind wraps CustomActionInput.Kind in
        /// AbstractSerializableInputParameterKind. Every class up to the CustomActionOutput section
        /// repeats this exact expression, so a change to how this source is named must be made in
        /// all twelve classes.
        /// </summary>
        public override AbstractObjectKind SourceKind
        {
            // Instance is read on every get instead of being cached in a field. The property
            // therefore has no backing state and returns whatever that static member holds at the
            // time.
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        /// <summary>
        /// TargetKind pairs the source with JSInputParameter.Kind wrapped in
        /// AbstractInputParameterKind. The wrapper type differs from target to target, so the kind
        /// argument alone does not decide which wrapper is used.
        /// </summary>
        public override AbstractObjectKind TargetKind
        {
            get { return AbstractInputParameterKind<JSInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// Order values in the CustomActionInput group span 39 to 56, and 41, 43, 49, 51, 52 and 54
        /// are unused. This class and the JSOutputParameter one hold the two highest values, 55 and
        /// 56.
        /// </summary>
        public override int Order { get { return 55; } }
    }


    /// <summary>
    /// This class has the same source as the one above and targets JSOutputParameter. Like every
    /// class here, it is sealed and supplies itself as the base's type argument.
    /// </summary>
    public sealed class ConversionFromVariables_CustomActionInputToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_JSOutputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The output target uses AbstractOutputParameterKind, while the JS input target uses
            // AbstractInputParameterKind. Swapping the two wrappers would name a different kind.
            get { return AbstractOutputParameterKind<JSOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 56 is one above the JSInputParameter conversion's 55, which keeps the two JS targets
        /// numerically adjacent.
        /// </summary>
        public override int Order { get { return 56; } }
    }


    /// <summary>
    /// LocalVariable is the only target in this file wrapped in
    /// AbstractScopedVariableWithDefaultValueKind.
    /// </summary>
    public sealed class ConversionFromVariables_CustomActionInputToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance; }
        }

        /// <summary>
        /// 42 sits between the URL-serializable input (40) and the serializable output (44),
        /// leaving 41 and 43 free in this group.
        /// </summary>
        public override int Order { get { return 42; } }
    }


    public sealed class ConversionFromVariables_CustomActionInputToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractProcessInputKind<ProcessInput.Kind>.Instance; }
        }

        /// <summary>
        /// ProcessInput (47) and ProcessOutput (48) take consecutive values, just after
        /// SiteProperty (46).
        /// </summary>
        public override int Order { get { return 47; } }
    }


    public sealed class ConversionFromVariables_CustomActionInputToVariables_ProcessOutput : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_ProcessOutput>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractProcessOutputKind<ProcessOutput.Kind>.Instance; }
        }

        public override int Order { get { return 48; } }
    }


    /// <summary>
    /// ScriptTaskOutputParameter.Kind is wrapped in AbstractGenericOutputParameterKind, the same
    /// wrapper the CustomActionOutput group uses for GenericOutputParameter.
    /// </summary>
    public sealed class ConversionFromVariables_CustomActionInputToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_ScriptTaskOutputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGenericOutputParameterKind<ScriptTaskOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 50 is the only value between 48 and 53 that this group uses.
        /// </summary>
        public override int Order { get { return 50; } }
    }


    /// <summary>
    /// Source and target share the wrapper AbstractSerializableInputParameterKind and differ only
    /// in the kind argument: CustomActionInput.Kind versus SerializableInputParameter.Kind.
    /// </summary>
    public sealed class ConversionFromVariables_CustomActionInputToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_SerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 39 is the lowest Order in the CustomActionInput group; URLSerializableInputParameter
        /// follows at 40.
        /// </summary>
        public override int Order { get { return 39; } }
    }


    public sealed class ConversionFromVariables_CustomActionInputToVariables_SerializableOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_SerializableOutputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 44 follows LocalVariable at 42, so the serializable output target comes just before the
        /// session (45) and site (46) targets.
        /// </summary>
        public override int Order { get { return 44; } }
    }


    public sealed class ConversionFromVariables_CustomActionInputToVariables_SessionVariable : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_SessionVariable>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // SessionVariable and SiteProperty both use AbstractGlobalVariableKind as their
            // wrapper, each with its own kind argument. As a result, two conversions in this group
            // exist for that one wrapper.
            get { return AbstractGlobalVariableKind<SessionVariable.Kind>.Instance; }
        }

        public override int Order { get { return 45; } }
    }


    public sealed class ConversionFromVariables_CustomActionInputToVariables_SimpleQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_SimpleQueryParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // SimpleQueryParameter is wrapped in AbstractQueryParameterKind and is this group's
            // only query-parameter target. The CustomActionOutput and GenericInputParameter groups
            // also target AdvancedQueryParameter.
            get { return AbstractQueryParameterKind<SimpleQueryParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 53 sits between ScriptTaskOutputParameter at 50 and JSInputParameter at 55.
        /// </summary>
        public override int Order { get { return 53; } }
    }


    public sealed class ConversionFromVariables_CustomActionInputToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_SiteProperty>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGlobalVariableKind<SiteProperty.Kind>.Instance; }
        }

        /// <summary>
        /// 46 places SiteProperty directly after SessionVariable at 45.
        /// </summary>
        public override int Order { get { return 46; } }
    }


    public sealed class ConversionFromVariables_CustomActionInputToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionInputToVariables_URLSerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableInputParameterKind<CustomActionInput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // URLSerializableInputParameter has its own wrapper,
            // AbstractURLSerializableInputParameterKind, which is distinct from the
            // serializable-input wrapper the source uses.
            get { return AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 40 is the second-lowest value in this group.
        /// </summary>
        public override int Order { get { return 40; } }
    }

  // ***** FROM Variables.CustomActionOutput ***** 


    public sealed class ConversionFromVariables_CustomActionOutputToEntityAttribute : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToEntityAttribute>
    {
        /// <summary>
        /// From here on, the source is CustomActionOutput.Kind wrapped in
        /// AbstractSerializableOutputParameterKind, and all nineteen classes of this group repeat
        /// that expression.
        /// </summary>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // EntityAttribute and StructureAttribute are the two targets outside the variable
            // kinds. This group and the GenericInputParameter group include them; the
            // CustomActionInput group does not.
            get { return AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance; }
        }

        /// <summary>
        /// The CustomActionOutput group's Order values fill 241 through 259 with no gaps, one value
        /// per class. Adding a twentieth class would need a value outside that range, or a shift of
        /// existing values, to keep the numbers unique and gap-free.
        /// </summary>
        public override int Order { get { return 254; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToStructureAttribute : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance; }
        }

        /// <summary>
        /// 255 follows EntityAttribute's 254, keeping the two attribute targets adjacent, just as
        /// 15 and 16 do in the GenericInputParameter group.
        /// </summary>
        public override int Order { get { return 255; } }
    }


    /// <summary>
    /// ActivityOutput.Kind is wrapped in AbstractActivityOutputKind, a wrapper used only for this
    /// target.
    /// </summary>
    public sealed class ConversionFromVariables_CustomActionOutputToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_ActivityOutput>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractActivityOutputKind<ActivityOutput.Kind>.Instance; }
        }

        /// <summary>
        /// 243 places ActivityOutput after GenericOutputParameter (241) and ProcessOutput (242).
        /// </summary>
        public override int Order { get { return 243; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_AdvancedQueryParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 257 sits between SimpleQueryParameter (256) and JSInputParameter (258).
        /// </summary>
        public override int Order { get { return 257; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_ConstantDBInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_ConstantDBInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // ConstantDBInputParameter has its own wrapper, AbstractConstantDBInputParameterKind,
            // and appears in this file only as a target of CustomActionOutput.
            get { return AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 250 lies between URLSerializableInputParameter (249) and SessionVariable (251).
        /// </summary>
        public override int Order { get { return 250; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_GenericInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_GenericInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // GenericInputParameter.Kind wrapped in AbstractGenericInputParameterKind is the same
            // expression the last group uses as its source. That kind therefore appears here as a
            // target and later as a source.
            get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
        }

        public override int Order { get { return 247; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_GenericOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_GenericOutputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 241 is the lowest value in this group, so GenericOutputParameter comes first numerically
        /// among the CustomActionOutput conversions.
        /// </summary>
        public override int Order { get { return 241; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_JSInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_JSInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractInputParameterKind<JSInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 258 and 259 give the two JS targets the highest values in this group, as 55 and 56 do in
        /// the CustomActionInput group.
        /// </summary>
        public override int Order { get { return 258; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_JSOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_JSOutputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractOutputParameterKind<JSOutputParameter.Kind>.Instance; }
        }

        public override int Order { get { return 259; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_LocalVariable : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_LocalVariable>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance; }
        }

        /// <summary>
        /// 246 follows ScriptTaskOutputParameter at 245 and precedes GenericInputParameter at 247.
        /// </summary>
        public override int Order { get { return 246; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_ProcessInput : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_ProcessInput>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractProcessInputKind<ProcessInput.Kind>.Instance; }
        }

        /// <summary>
        /// 253 places ProcessInput far from ProcessOutput at 242, so unlike in the
        /// CustomActionInput group, the two process targets are not consecutive here.
        /// </summary>
        public override int Order { get { return 253; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_ProcessOutput : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_ProcessOutput>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractProcessOutputKind<ProcessOutput.Kind>.Instance; }
        }

        public override int Order { get { return 242; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_ScriptTaskOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_ScriptTaskOutputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // ScriptTaskOutputParameter again uses AbstractGenericOutputParameterKind, the wrapper
            // this group also uses for GenericOutputParameter.
            get { return AbstractGenericOutputParameterKind<ScriptTaskOutputParameter.Kind>.Instance; }
        }

        public override int Order { get { return 245; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_SerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_SerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 248 follows GenericInputParameter at 247.
        /// </summary>
        public override int Order { get { return 248; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_SerializableOutputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_SerializableOutputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // Source and target share AbstractSerializableOutputParameterKind and differ only in
            // the kind argument.
            get { return AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 244 follows ActivityOutput at 243.
        /// </summary>
        public override int Order { get { return 244; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_SessionVariable : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_SessionVariable>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGlobalVariableKind<SessionVariable.Kind>.Instance; }
        }

        /// <summary>
        /// 251 and 252 keep SessionVariable and SiteProperty consecutive, as 45 and 46 do in the
        /// input group.
        /// </summary>
        public override int Order { get { return 251; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_SimpleQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_SimpleQueryParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractQueryParameterKind<SimpleQueryParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 256 follows StructureAttribute at 255.
        /// </summary>
        public override int Order { get { return 256; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_SiteProperty : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_SiteProperty>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGlobalVariableKind<SiteProperty.Kind>.Instance; }
        }

        public override int Order { get { return 252; } }
    }


    public sealed class ConversionFromVariables_CustomActionOutputToVariables_URLSerializableInputParameter : AutoRegistryKindConversion<ConversionFromVariables_CustomActionOutputToVariables_URLSerializableInputParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 249 comes just before ConstantDBInputParameter at 250.
        /// </summary>
        public override int Order { get { return 249; } }
    }


  // ***** FROM Variables.GenericInputParameter ***** 


    public sealed class ConversionFromVariables_GenericInputParameterToEntityAttribute : AutoRegistryKindConversion<ConversionFromVariables_GenericInputParameterToEntityAttribute>
    {
        /// <summary>
        /// The last group's source is GenericInputParameter.Kind in
        /// AbstractGenericInputParameterKind, repeated in each of its four classes.
        /// </summary>
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance; }
        }

        /// <summary>
        /// Order values in this group are 13, 15, 16 and 18, all below both other groups; 14 and 17
        /// are unused.
        /// </summary>
        public override int Order { get { return 15; } }
    }


    public sealed class ConversionFromVariables_GenericInputParameterToStructureAttribute : AutoRegistryKindConversion<ConversionFromVariables_GenericInputParameterToStructureAttribute>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance; }
        }

        public override int Order { get { return 16; } }
    }


    public sealed class ConversionFromVariables_GenericInputParameterToVariables_ActivityOutput : AutoRegistryKindConversion<ConversionFromVariables_GenericInputParameterToVariables_ActivityOutput>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // ActivityOutput is reached through AbstractActivityOutputKind here too, as in the
            // CustomActionOutput group.
            get { return AbstractActivityOutputKind<ActivityOutput.Kind>.Instance; }
        }

        /// <summary>
        /// 13 is the lowest Order in the file.
        /// </summary>
        public override int Order { get { return 13; } }
    }


    public sealed class ConversionFromVariables_GenericInputParameterToVariables_AdvancedQueryParameter : AutoRegistryKindConversion<ConversionFromVariables_GenericInputParameterToVariables_AdvancedQueryParameter>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // AdvancedQueryParameter shares AbstractQueryParameterKind with SimpleQueryParameter,
            // so only the kind argument tells the two targets apart.
            get { return AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance; }
        }

        /// <summary>
        /// 18 is the highest value in this group, two above StructureAttribute's 16.
        /// </summary>
        public override int Order { get { return 18; } }
    }
}
