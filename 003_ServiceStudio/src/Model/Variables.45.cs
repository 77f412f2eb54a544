namespace ServiceStudio.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using static ServiceStudio.Model.Collections;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.Internal.Db;
    using System.Reactive.Subjects;
    
    public static partial class Variables
    {
        /// <summary>
        /// Represents the Generic Input Parameter that originates from a Web Reference.
        /// </summary>
        [NotSerializedAttribute()]
        public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, ServiceStudio.Model.Interfaces.IObjectWithOriginalName
        {
            /// <summary>
            /// Represents the Kind, which is the static object that serves as an extension
            /// point for defining the meta-model specifications for the modeled type.
            /// </summary>
            [System.SerializableAttribute()]
            public sealed partial class Kind : AbstractGenericInputParameterKind<Variables.WebReferenceGenericInputParameter.Kind>
            {
                /// <inheritdoc />
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    {
                        // Properties are yielded in a fixed order, and any consumer that lists or
                        // edits them in sequence sees this order, so inserting or moving a line
                        // changes what comes first. Each pair couples a descriptor with the
                        // metadata used for it on this kind; the descriptor may be declared on a
                        // base class while the metadata chosen here decides how it behaves for
                        // this kind.
                        yield return Pair.Create((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        // The lambda parameter type comes from the input parameter base and sits
                        // right after the name, before the description, so it is listed ahead of
                        // the generic parameter's own properties.
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractInputParameter.LambdaParameterTypePropertyDescriptor, Variables.AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                        // Description and Type are taken from the generic input parameter base,
                        // while Name is taken from the variable base, so each entry names the
                        // class that declares its descriptor.
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractGenericInputParameter.DescriptionPropertyDescriptor, Variables.AbstractGenericInputParameter.DescriptionPropertyMetadataDefault);
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractGenericInputParameter.TypePropertyDescriptor, Variables.AbstractGenericInputParameter.TypePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractInputParameter.IsMandatoryPropertyDescriptor, Variables.AbstractInputParameter.IsMandatoryPropertyMetadata);
                        // The test value is declared on this web reference class rather than on a
                        // base, so it exists only for parameters imported from a web reference.
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.TestValuePropertyDescriptor, Variables.WebReferenceGenericInputParameter.TestValuePropertyMetadata);
                        // The original name is listed because this class implements
                        // IObjectWithOriginalName; the Original* entries hold what the web
                        // reference declared, next to the values that can be edited.
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.OriginalNamePropertyDescriptor, Variables.WebReferenceGenericInputParameter.OriginalNamePropertyMetadata);
                        // The default value descriptor belongs to the scoped variable base, and
                        // the default value behavior that follows is specific to this class, so
                        // the two stay next to each other.
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.DefaultValueBehaviorPropertyDescriptor, Variables.WebReferenceGenericInputParameter.DefaultValueBehaviorPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.OriginalDescriptionPropertyDescriptor, Variables.WebReferenceGenericInputParameter.OriginalDescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.OriginalDefaultValuePropertyDescriptor, Variables.WebReferenceGenericInputParameter.OriginalDefaultValuePropertyMetadata);
                        // MinOccurs, MaxOccurs and Nillable are listed as a group in the same
                        // relative order for both the input and output web reference parameters.
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.MinOccursPropertyDescriptor, Variables.WebReferenceGenericInputParameter.MinOccursPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.MaxOccursPropertyDescriptor, Variables.WebReferenceGenericInputParameter.MaxOccursPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.NillablePropertyDescriptor, Variables.WebReferenceGenericInputParameter.NillablePropertyMetadata);
                        // The original namespace is always the last entry for both web reference
                        // parameter kinds.
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericInputParameter.OriginalNameSpacePropertyDescriptor, Variables.WebReferenceGenericInputParameter.OriginalNameSpacePropertyMetadata);
                    }
                }
            }
            
        }
        
        /// <summary>
        /// Represents the Generic Output Parameter that originates from a Web Reference.
        /// </summary>
        [NotSerializedAttribute()]
        public sealed partial class WebReferenceGenericOutputParameter : AbstractGenericOutputParameter, ServiceStudio.Model.Interfaces.IObjectWithOriginalName
        {
            /// <summary>
            /// Represents the Kind, which is the static object that serves as an extension
            /// point for defining the meta-model specifications for the modeled type.
            /// </summary>
            [System.SerializableAttribute()]
            public sealed partial class Kind : AbstractGenericOutputParameterKind<Variables.WebReferenceGenericOutputParameter.Kind>
            {
                
                /// <inheritdoc />
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    {
                        // Unlike the input kind, there is no lambda parameter type, mandatory
                        // flag, test value or default value behavior here; the description comes
                        // from the output parameter base rather than the generic one.
                        yield return Pair.Create((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractGenericOutputParameter.TypePropertyDescriptor, Variables.AbstractGenericOutputParameter.TypePropertyMetadata);
                        // The original name is listed before the default value, matching the
                        // position it has relative to the default value in the input kind.
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.OriginalNamePropertyDescriptor, Variables.WebReferenceGenericOutputParameter.OriginalNamePropertyMetadata);
                        // The default value descriptor is shared with the input kind through the
                        // scoped variable base.
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.OriginalDescriptionPropertyDescriptor, Variables.WebReferenceGenericOutputParameter.OriginalDescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.MinOccursPropertyDescriptor, Variables.WebReferenceGenericOutputParameter.MinOccursPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.MaxOccursPropertyDescriptor, Variables.WebReferenceGenericOutputParameter.MaxOccursPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.NillablePropertyDescriptor, Variables.WebReferenceGenericOutputParameter.NillablePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.OriginalNameSpacePropertyDescriptor, Variables.WebReferenceGenericOutputParameter.OriginalNameSpacePropertyMetadata);
                    }
                }
            }
            
        }
        
        /// <summary>
        /// Represents a custom Property for the Data Model
        /// </summary>
        [NotSerializedAttribute()]
        public sealed partial class CustomRuntimeProperty : AbstractCustomRuntimeProperty
        {
            /// <summary>
            /// Represents the Kind, which is the static object that serves as an extension
            /// point for defining the meta-model specifications for the modeled type.
            /// </summary>
            [System.SerializableAttribute()]
            public sealed partial class Kind : AbstractCustomRuntimePropertyKind<Variables.CustomRuntimeProperty.Kind>
            {
                
                /// <inheritdoc />
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    {
                        // Description comes from the base for variables without storage and Type
                        // from the non-builtin runtime property base, so these two entries are not
                        // declared on this class.
                        yield return Pair.Create((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractVariableWithoutStorage.DescriptionPropertyDescriptor, Variables.AbstractVariableWithoutStorage.DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.AbstractNonBuiltinRuntimeProperty.TypePropertyDescriptor, Variables.AbstractNonBuiltinRuntimeProperty.TypePropertyMetadata);
                        // Variable, and the audit entries after it, are declared on this class and
                        // are listed after the inherited entries.
                        yield return Pair.Create((PropertyDescriptor)Variables.CustomRuntimeProperty.VariablePropertyDescriptor, Variables.CustomRuntimeProperty.VariablePropertyMetadata);
                        // The creation, modification and merge entries are listed as who-then-when
                        // pairs, with the modified pair before the merged pair; there is no date
                        // entry next to CreatedBy.
                        yield return Pair.Create((PropertyDescriptor)Variables.CustomRuntimeProperty.CreatedByPropertyDescriptor, Variables.CustomRuntimeProperty.CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.CustomRuntimeProperty.LastModifiedByPropertyDescriptor, Variables.CustomRuntimeProperty.LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.CustomRuntimeProperty.LastModifiedDatePropertyDescriptor, Variables.CustomRuntimeProperty.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.CustomRuntimeProperty.LastMergedByPropertyDescriptor, Variables.CustomRuntimeProperty.LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)Variables.CustomRuntimeProperty.LastMergedDatePropertyDescriptor, Variables.CustomRuntimeProperty.LastMergedDatePropertyMetadata);
                    }
                }
            }
            
        }
    }
}
