/*
 * Defines the model object for an input parameter that can be serialized and is tracked for
 * changes, with its scope classes, its kind descriptor and a conversion to its reference form. The
 * Kind class creates instances for loading, merging and the "add sibling" command, limits which
 * parent kinds may hold the parameter, and lists its properties, including the created, modified
 * and merged audit fields that go with IObjectWithChangeTracking. It writes itself under the name
 * "InputParameter" while its TagName keeps the full "Variables.SerializableInputParameter". The
 * conversion class links this kind to ReferenceSerializableInputParameter so a referenceable
 * parameter can be turned into its reference counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Model;
using System.IO;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        [Kind]
        [SoftwareUnitClassSerialization(global::BridaNia.Model.Implementation.SoftwareUnitClass.InputParameter)]
        public sealed partial class SerializableInputParameter : AbstractSerializableInputParameter, IObjectWithChangeTracking
        {
            #region Scope

            /// <summary>
            /// Scope cache that adds exactly the base input-parameter entries.
            /// </summary>
            private class SerializableInputParameterScopeCache : AbstractSerializableInputParameterScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to this type; this holds because the constructor
                /// only accepts a SerializableInputParameter.
                /// </summary>
                private SerializableInputParameter Owner { get { return (SerializableInputParameter)owner; } }

                public SerializableInputParameterScopeCache(SerializableInputParameter owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// This class behaves like the base class..
            /// </summary>
            private class SerializableInputParameterScopeEntry : AbstractSerializableInputParameterScopeEntry
            {
                private SerializableInputParameter Owner { get { return (SerializableInputParameter)OwnerObject; } }

                /// <summary>
                /// Adds no overrides, so read-only status and every other scope rule come from the
                /// base entry.
                /// </summary>
                public SerializableInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, SerializableInputParameter owner) : base(parent, context, owner) { }
            }

            #endregion

            #region Kind

            /// <summary>
            /// This serializes as type "InputParameter" instead of "Variables.InputParameter" (just a legacy quirk, the ASD changed and there is no perceived harm in keeping it this way)
            /// </summary>
            [Kind("InputParameter")]
            [DocVisibility(DocMode.ForModelWithDoc)][DocPropertyOrder(0, DocMode.ForModelWithDoc)]
            public new sealed partial class Kind : AbstractSerializableInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Three names are in play: TagName "Variables.SerializableInputParameter", the
                /// Kind attribute "InputParameter" used in serialization, and DocName
                /// "InputParameter" used in documentation.
                /// </summary>
                public override String TagName { get { return "Variables.SerializableInputParameter"; } }

                public override String DisplayName { get { return "Input Parameter"; } }
                /// <summary>
                /// Builds a new input parameter under the same parent as obj, so the two sit side
                /// by side in the same collection.
                /// </summary>
                public AbstractObject CreateSibling(AbstractObject obj) 
                {
                    // Precondition: obj must be of this exact kind, or the debug check fails.
                    DebugExtensions.MustBe(obj.AbstractObjectKind, this);
                    // The parent must implement IParent of SerializableInputParameter, or the cast
                    // throws InvalidCastException; the second constructor argument is passed as
                    // null.
                    SerializableInputParameter sibling = new SerializableInputParameter((ServiceStudio.Model.Interfaces.IParent<Variables.SerializableInputParameter>)obj.GetParent(), null);
                    // Runs the kind's post-creation hook on the new sibling before it is returned
                    // to the caller.
                    OnAfterCreateSibling(sibling);
                    return sibling;
                }

                /// <summary>
                /// Loading and merging both create a bare instance from the key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new SerializableInputParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new SerializableInputParameter(key);
                }

                /// <summary>
                /// Two kinds of test are combined: WebServiceMethod, WaitForMessage and EmailScreen
                /// must match exactly, while the `is` checks accept any subclass of the service API
                /// method, web interactive content and SMS content kind families; for example, a
                /// kind derived from AbstractSMSContentNodeKind passes, provided the base checks
                /// pass too.
                /// </summary>
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && (
                            parentKind == Flows.WebServiceMethod.Kind.Instance ||
                            parentKind is Flows.AbstractServiceAPIMethodKind ||
                            parentKind is Nodes.AbstractWebInteractiveContentNodeKind ||
                            parentKind is Nodes.AbstractSMSContentNodeKind ||
                            parentKind == Nodes.WaitForMessage.Kind.Instance ||
                            parentKind is NRNodes.AbstractWebInteractiveContentNodeKind ||
                            parentKind == NRNodes.EmailScreen.Kind.Instance);

                }

                public override String DocName { get { return "InputParameter"; } }

                /// <summary>
                /// Asks the framework to count objects that refer to this parameter.
                /// </summary>
                public override Boolean CountReferers { get { return true; } }

                /// <summary>
                /// Turns on the sibling creation command, which is carried out by CreateSibling
                /// above.
                /// </summary>
                public override Boolean HasSiblingCreationCommand { get { return true; } }

                public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return global::BridaNia.Model.Implementation.SoftwareUnitClass.InputParameter; } }

                /// <summary>
                /// Property order is the order consumers receive; compared with a plain parameter
                /// it adds LambdaParameterType and IsMandatory, then ends with the five audit
                /// properties: created by, last modified by and date, last merged by and date.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties, so the sequence is always empty.
                /// </summary>
                public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<String, Boolean, String>>(); //No ota properties
                    }
                }

                /// <summary>
                /// Metadata is the only child collection this kind declares.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Registers the conversion from this parameter kind to
            /// ReferenceSerializableInputParameter; how the conversion runs comes from the generic
            /// base class, and this class only supplies the source and target kinds.
            /// </summary>
            public sealed class FromSerializableInputParameterToReferenceSerializableInputParameterConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromSerializableInputParameterToReferenceSerializableInputParameterConversion>
            {
                /// <summary>
                /// Both kinds are taken from the Instance member of the generic kind base, each
                /// closed over the concrete Kind class.
                /// </summary>
                public override AbstractObjectKind SourceKind { get { return AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance; } }
            }

            #endregion

            #region CreatedBy

            #endregion
        }
    }
}
