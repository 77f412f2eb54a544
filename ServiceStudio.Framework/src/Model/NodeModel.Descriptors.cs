/*
 * Declares the static metadata that the rest of EmailScreen relies on for its Description, Subject
 * and InputParameters members. Accessor delegates read and write the private backing fields
 * directly. The metadata objects identify each property and collection to serialization, merge and
 * change events. The descriptors tie each property to its metadata for the property list and for
 * verification. SubjectPropertyDescriptor is built with CollectionIndex.Subject and
 * SubjectPropertyMetadata, which is how TryGetChildCollection, GetExpression and AddExpression
 * recognise a subject expression. SubjectPropertyDescriptor reads through the Subject property,
 * and DescriptionPropertyDescriptor reads and writes through Description.
 */
using System;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using PropertyKind = BridaNia.MetaModel.Enumerations.PropertyType;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{    
    public static partial class NRNodes
    {
        /// <summary>
        /// A Web content node
        /// </summary>
        /// <qualifier>visible</qualifier>
            public sealed partial class EmailScreen : PluginAPI.Model.UI.IEmailScreen
            {
                /// <summary>
                /// Static accessors reach the private backing fields without reflection.
                /// </summary>
                private static readonly Func<EmailScreen, string> _descriptionGetter = obj => obj._description;

                /// <summary>
                /// Assigns the field directly, unlike DescriptionPropertyDescriptor, which writes
                /// through the Description property.
                /// </summary>
                private static readonly Action<EmailScreen, string> _descriptionSetter = (obj, val) => obj._description = val;

                /// <summary>
                /// The Description Property Metadata
                /// </summary>
                public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

                /// <summary>
                /// The Subject Property Metadata
                /// </summary>
                public static readonly PropertyMetadata SubjectPropertyMetadata = new PropertyMetadata("Subject", "Subject", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                /// <summary>
                /// Works on the same field that InitializeCollectionDuringLoad and AddChild replace
                /// with a new sequence. It stores the reference it is given, so the screen then
                /// holds that exact sequence object.
                /// </summary>
                private static readonly Action<EmailScreen, ISSSequence<Variables.SerializableInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;

                /// <summary>
                /// The setter replaces the whole sequence, so callers can swap the shared empty
                /// placeholder for a real collection.
                /// </summary>
                private static readonly Func<EmailScreen, ISSSequence<Variables.SerializableInputParameter>> _inputParametersGetter = obj => obj._inputParameters;

                /// <summary>
                /// The Input Parameters Collection Metadata
                /// </summary>
                public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.SerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);

                /// <summary>
                /// Returns the raw field, so it yields null when no subject has been set, the same
                /// value as Subject.
                /// </summary>
                private static readonly Func<EmailScreen, Expressions.AbstractExpression> _subjectGetter = obj => obj._subject;

                /// <summary>
                /// Stores the expression reference directly. It skips the checks in AddExpression
                /// and RemoveExpression, which require the slot to be empty before adding and set
                /// before removing.
                /// </summary>
                private static readonly Action<EmailScreen, Expressions.AbstractExpression> _subjectSetter = (obj, val) => obj._subject = val;

                /// <summary>
                /// The Subject Collection Metadata
                /// </summary>
                public static readonly CollectionMetadata SubjectCollectionMetadata = new CollectionMetadata(CollectionIndex.Subject, "Subject", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                /// <summary>
                /// The Description Property Descriptor
                /// </summary>
                public static readonly DescriptionPropertyDescriptor<EmailScreen> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<EmailScreen>(new PropertyDescriptorInfo(PropertyKind.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => DescriptionPropertyMetadata,
                    obj => obj.Description, (obj, val) => obj.Description = val);

                /// <summary>
                /// The Subject Property Descriptor
                /// </summary>
                public static readonly ExpressionPropertyDescriptor<EmailScreen> SubjectPropertyDescriptor = new ExpressionPropertyDescriptor<EmailScreen>(new PropertyDescriptorInfo(PropertyKind.ptSubject, "Subject", "Subject", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => SubjectPropertyMetadata, 
                    obj => obj.Subject, null, null,  CollectionIndex.Subject, SubjectPropertyMetadata, false);

            }
}
}
