/*
 * Holds the stored state of a web service method and the plumbing around it: a name, a
 * description, and sequences of input and output parameters. Each value has a backing field,
 * static accessor delegates and a metadata object. The metadata objects are the keys that binary
 * serialization, XML save and load, merging and change notification all use to decide which values
 * they handle. The static constructor builds the name and description descriptors, which are
 * joined by two child-collection wrappers to form the lazily cached property list used for
 * editing. Renaming the method invalidates hashes of its child nodes. Moving an input parameter
 * rebinds the expressions that refer to this method.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using ServiceStudio;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Hashes;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.Exceptions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;

    #pragma warning disable 1591

    public static partial class Flows
    {
        public sealed partial class WebServiceMethod : Flows.AbstractStandaloneActionFlow, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            /// <summary>
            /// Built once in the static constructor; the writable-name interface exposes this
            /// descriptor.
            /// </summary>
            public static readonly NamePropertyDescriptor<WebServiceMethod> NamePropertyDescriptor;
            public static readonly DescriptionPropertyDescriptor<WebServiceMethod> DescriptionPropertyDescriptor;
            /// <summary>
            /// The three lists below are static and built on first use, so every instance shares
            /// the same descriptor lists.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            private string _name;

            /// <summary>
            /// This pair reads and writes the field directly. The descriptor accessors built in the
            /// static constructor go through Name and SetName instead.
            /// </summary>
            private static readonly global::System.Func<global::ServiceStudio.Model.Flows.WebServiceMethod, string> _nameGetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj) => obj._name;

            private static readonly global::System.Action<global::ServiceStudio.Model.Flows.WebServiceMethod, string> _nameSetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj, global::System.String val) => obj._name = val;

            /// <summary>
            /// Metadata key for the name, with an empty string as its default. Serialize,
            /// SavePropertyAttributes, LoadPropertyAttributes, merge and rename invalidation all
            /// compare against this instance.
            /// </summary>
            internal static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);

            private string _description;

            private static readonly global::System.Func<global::ServiceStudio.Model.Flows.WebServiceMethod, string> _descriptionGetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj) => obj._description;

            private static readonly global::System.Action<global::ServiceStudio.Model.Flows.WebServiceMethod, string> _descriptionSetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj, global::System.String val) => obj._description = val;

            /// <summary>
            /// Metadata key for the description, used the same way as the name key.
            /// </summary>
            internal static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Starts as an empty sequence rather than null, so Count and enumeration work on a
            /// freshly created object.
            /// </summary>
            private ISSSequence<Variables.SerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();

            private static readonly global::System.Func<global::ServiceStudio.Model.Flows.WebServiceMethod, ISSSequence<Variables.SerializableInputParameter>> _inputParametersGetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj) => obj._inputParameters;

            private static readonly global::System.Action<global::ServiceStudio.Model.Flows.WebServiceMethod, ISSSequence<Variables.SerializableInputParameter>> _inputParametersSetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj, ISSSequence<Variables.SerializableInputParameter> val) => obj._inputParameters = val;

            /// <summary>
            /// Ties the input collection to CollectionIndex.InputParameters and to the serializable
            /// input parameter kind. XML loading and saving use it to find and write these
            /// children.
            /// </summary>
            internal static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(Variables.SerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);

            private ISSSequence<Variables.SerializableOutputParameter> _outputParameters = Collections.EmptySequence<Variables.SerializableOutputParameter>();

            private static readonly global::System.Func<global::ServiceStudio.Model.Flows.WebServiceMethod, ISSSequence<Variables.SerializableOutputParameter>> _outputParametersGetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj) => obj._outputParameters;

            private static readonly global::System.Action<global::ServiceStudio.Model.Flows.WebServiceMethod, ISSSequence<Variables.SerializableOutputParameter>> _outputParametersSetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj, ISSSequence<Variables.SerializableOutputParameter> val) => obj._outputParameters = val;

            /// <summary>
            /// Same setup as the input collection, for CollectionIndex.OutputParameters and the
            /// serializable output parameter kind.
            /// </summary>
            internal static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(Variables.SerializableOutputParameter.Kind), false, false, false, true, false, true, false, false, false, false);

            /// <summary>
            /// Static field initializers, the metadata among them, run before this body. For the
            /// name and description descriptors, the metadata callback returns the same static
            /// metadata object whatever object it is given. Their setters call SetName and the
            /// Description property, so edits made through the descriptors follow the normal setter
            /// path.
            /// </summary>
            static WebServiceMethod()
            {
                global::System.Func<global::ServiceStudio.Model.Flows.WebServiceMethod, string> nameGetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj) => obj.Name;
                global::System.Action<global::ServiceStudio.Model.Flows.WebServiceMethod, string> nameSetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj, string val) => obj.SetName(val);
                global::System.Func<global::ServiceStudio.Model.Flows.WebServiceMethod, string> descriptionGetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj) => obj.Description;
                global::System.Action<global::ServiceStudio.Model.Flows.WebServiceMethod, string> descriptionSetter = (global::ServiceStudio.Model.Flows.WebServiceMethod obj, string val) => obj.Description = val;
                ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<global::ServiceStudio.Model.Flows.WebServiceMethod> namePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<global::ServiceStudio.Model.Flows.WebServiceMethod>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), o => NamePropertyMetadata, nameGetter, nameSetter);
                NamePropertyDescriptor = namePropertyDescriptor;
                ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<global::ServiceStudio.Model.Flows.WebServiceMethod> descriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<global::ServiceStudio.Model.Flows.WebServiceMethod>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), o => DescriptionPropertyMetadata, descriptionGetter, descriptionSetter);
                DescriptionPropertyDescriptor = descriptionPropertyDescriptor;
            }

            /// <summary>
            /// Forwards to the general constructor by viewing the web service as the parent
            /// interface.
            /// </summary>
            public WebServiceMethod(WebService parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Flows.WebServiceMethod>)parent, name)
            {
            }

            /// <summary>
            /// The base receives the parent's AbstractObject view. The name is set and OnAfterInit
            /// runs while the write lock is held. The finally block releases the lock even if
            /// SetName or OnAfterInit throws.
            /// </summary>
            public WebServiceMethod(ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Flows.WebServiceMethod> parent, string name) : base(parent.AsAbstractObject)
            {
                _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.SerializableOutputParameter>();
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Used when only a key is available. Name and description stay null until they are
            /// loaded.
            /// </summary>
            private WebServiceMethod(ObjectKey key) : base(key)
            {
                _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.SerializableOutputParameter>();
            }

            /// <summary>
            /// Values are read in the order Serialize writes them: name, description, inputs,
            /// outputs. A null sequence from the stream is replaced by an empty one, so the
            /// collections are never null afterwards.
            /// </summary>
            public WebServiceMethod(IUndoDeserializer reader) : base(reader)
            {
                _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.SerializableOutputParameter>();
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read<ISSSequence<Variables.SerializableInputParameter>>(out _inputParameters!);
                if (_inputParameters == null) _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                reader.Read<ISSSequence<Variables.SerializableOutputParameter>>(out _outputParameters!);
                if (_outputParameters == null) _outputParameters = Collections.EmptySequence<Variables.SerializableOutputParameter>();
            }

            public override void Serialize(IBinarySerializer writer)
            {
                // Base state is written first, and each value after it is written only when the
                // writer asks for its metadata.
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                {
                    writer.Write(InputParameters);
                }
                if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
                {
                    writer.Write(OutputParameters);
                }
                // Only when the stream feeds a compilation hash, the parent's name is added.
                // Renaming the parent web service therefore changes this method's compilation hash
                // even though none of the method's own fields changed.
                if (writer.ForCompilationHash)
                {
                    writer.Write(GetParent().Name);
                }
            }

            /// <summary>
            /// Both attributes are read without a ShouldLoad check, so a missing attribute gets
            /// whatever GetString returns for it.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
            }

            /// <summary>
            /// Each attribute is written only if the saver agrees for this object and metadata, so
            /// skipped values never reach the XML.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
            }

            /// <summary>
            /// Children are loaded per collection index, and only for collections the loader
            /// accepts.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.InputParameters);
                }
                if (loader.ShouldLoad(OutputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OutputParameters);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                {
                    // The current count is passed along with the sequence.
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
                if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
                }
            }

            /// <summary>
            /// The cast is applied lazily as the caller enumerates the input parameters.
            /// </summary>
            IEnumerable<Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersProvider<Interfaces.IInputParameter>.Parameters
            {
                get
                {
                    return InputParameters.Cast<ServiceStudio.Model.Interfaces.IInputParameter>();
                }
            }

            /// <summary>
            /// A read-only method never accepts new parameters. Otherwise this method's kind
            /// decides whether a serializable input parameter may be imported into it, with a
            /// tag-name resolver that always returns null.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.MayAddNewParameter
            {
                get
                {
                    if (IsReadOnly)
                    {                        
                        return false;
                    }
                    return this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance, (string tagName) => { return null; });
                }
            }

            AbstractObjectKind ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersKind
            {
                get
                {
                    return Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance;
                }
            }

            /// <summary>
            /// Repeats the MayAddNewParameter check and throws InvalidOperationException when it
            /// fails. The new parameter is built with this method as its parent. Because the type
            /// is converted with "as", a type that is not an AbstractSerializableType leaves Type
            /// null instead of throwing.
            /// </summary>
            ServiceStudio.Model.Interfaces.IInputParameter ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                if (!((Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>)this).MayAddNewParameter)
                {
                    throw new System.InvalidOperationException("Cannot add parameters because the object is readonly");
                }
                return new Variables.SerializableInputParameter(this, name)
                {
                    Type = type as AbstractSerializableType
                };
            }

            /// <summary>
            /// Only a child move within the input collection triggers the rebind; moves among
            /// output parameters and other update reasons do nothing extra here.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                {
                    // Every ParsedExpression that refers to this method is rebound, so it is
                    // resolved again against the reordered input parameters.
                    this.ReferersOfType<ParsedExpression>().Apply((ParsedExpression expr) => expr.Rebind(null));
                }
            }

            /// <summary>
            /// After a merge, update events are raised only for the properties that wasSet reports
            /// as actually written, so merged-but-skipped values raise nothing.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(DescriptionPropertyMetadata))
                {
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
            }

            /// <summary>
            /// Match.ForeignObject is cast to this type, and a mismatch throws. A property the
            /// match says to skip is added to skippedProperties for the caller. Any other property
            /// takes the foreign value through its setter with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                ServiceStudio.Model.Flows.WebServiceMethod foreignObject = (ServiceStudio.Model.Flows.WebServiceMethod)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(foreignObject.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(foreignObject.Description, SetReason.Merge);
                }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new WebServiceMethodScopeEntry(parent, context, this);
            }

            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WebServiceMethodScopeCache(this);
            }

            /// <summary>
            /// A web service method must always have a name.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional => false;

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

            /// <summary>
            /// The complete description is the plain Description, with nothing added.
            /// </summary>
            string ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription => Description;

            /// <summary>
            /// Built on first access without a lock. The order is name, description, then wrappers
            /// for the input and output child collections.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(){NamePropertyDescriptor, DescriptionPropertyDescriptor, new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters"), new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OutputParameters, "OutputParameters")};
                    }
                    return specificProperties;
                }
            }
            /// <summary>
            /// A lock on the type object guards the lazy build of the shared lists.
            /// inheritedProperties is created empty here, so the combined list is the specific
            /// descriptors reordered by CustomizePropertiesOrder. After the first build, the same
            /// list is returned to every caller.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ServiceStudio.Model.Flows.WebServiceMethod))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection!.AddRange(inheritedProperties!);
                            propertyCollection!.AddRange(SpecificPropertyCollection);
                            this.CustomizePropertiesOrder(propertyCollection!);
                        }
                        return propertyCollection!;
                    }
                }
            }
            /// <summary>
            /// Only a name change does extra work. Hashes of direct children are invalidated by
            /// node type. Content nodes of both node families lose their Compilation, Debugger and
            /// CompilationInterface hashes. Web screens and web blocks lose only Compilation and
            /// Debugger. Process activities lose only CompilationInterface.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(ServiceStudio.Model.Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (Object.ReferenceEquals(metadata, NamePropertyMetadata))
                {
                    this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
                    this.GetDirectChildrenOfType<ServiceStudio.Model.ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                }
            }
        }
    }
}
#pragma warning restore 1591
