/*
 * Implements property metadata, construction, binary and XML persistence, reference tracking,
 * rename rebinding and merging for a widget that instantiates a referenced block. The widget holds
 * a source block reference, a PreviousValue record paired with that reference, a DesignMode enum,
 * and two child collections: arguments and placeholder arguments. The type initializer builds
 * descriptors that wrap getters and setters, so generic property code can reach these values,
 * while the metadata objects tell serializers and the merge code which values to handle. When a
 * reference cannot be kept, a PreviousValue keeps the block's name so Rebind can reattach it later
 * by name. Serialize writes values in the same order that the deserialization constructor reads
 * them.
 */
using System.Linq;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// Implements the Web Block Instance widget, which treats the instantiation of a Web Block.
        /// </summary>
        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance, ServiceStudio.Model.Interfaces.IPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IClientPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>
        {
            /// <summary>
            /// Descriptor for the source block, built in the static constructor; it carries both
            /// the block's accessors and the previous-value accessors, pairing the two values.
            /// </summary>
            public static readonly PropertyDescriptors.ReferedByNamePropertyDescriptor<ReferenceWebBlockInstance, Interfaces.IClientWebBlock> SourceWebBlockPropertyDescriptor;
            /// <summary>
            /// Descriptor for the stored previous value of the source block reference, linked to
            /// SourceWebBlockPropertyDescriptor.
            /// </summary>
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<ReferenceWebBlockInstance> PreviousSourceWebBlockValuePropertyDescriptor;
            /// <summary>
            /// Enumeration descriptor for DesignMode, whose default-value function reads
            /// DesignModeDefaultValue from the instance.
            /// </summary>
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor;
            /// <summary>
            /// Reads and writes the backing field directly, unlike the property-based lambdas built
            /// in the static constructor.
            /// </summary>
            private static readonly System.Func<ReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IClientWebBlock> _sourceWebBlockGetter = (ReferenceWebBlockInstance obj) => obj._sourceWebBlock;
            private static readonly System.Action<ReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IClientWebBlock> _sourceWebBlockSetter = (ReferenceWebBlockInstance obj, ServiceStudio.Model.Interfaces.IClientWebBlock val) => obj._sourceWebBlock = val;
            
            /// <summary>
            /// Direct backing-field accessors for the previous value of the source block reference.
            /// </summary>
            private static readonly System.Func<ReferenceWebBlockInstance, PreviousValue> _previousSourceWebBlockValueGetter = (ReferenceWebBlockInstance obj) => obj._previousSourceWebBlockValue;
            private static readonly System.Action<ReferenceWebBlockInstance, PreviousValue> _previousSourceWebBlockValueSetter = (ReferenceWebBlockInstance obj, PreviousValue val) => obj._previousSourceWebBlockValue = val;

            /// <summary>
            /// Direct backing-field accessors for the design mode.
            /// </summary>
            private static readonly System.Func<ReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter = (ReferenceWebBlockInstance obj) => obj._designMode;
            private static readonly System.Action<ReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter = (ReferenceWebBlockInstance obj, BridaNia.Model.Implementation.Enumerations.DesignMode val) => obj._designMode = val;
            
            /// <summary>
            /// Metadata key checked by ShouldSerialize, ShouldSave, SkipProperty and wasSet in the
            /// methods below; the boolean flags are positional and are passed as given.
            /// </summary>
            public static readonly PropertyMetadata SourceWebBlockPropertyMetadata = new PropertyMetadata("SourceWebBlock", "SourceWebBlock", false, string.Empty, true, true, false, true, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Previous-value metadata; SaveReference receives it together with the source block
            /// metadata, and it is also added as a separate attribute when no block is bound.
            /// </summary>
            public static readonly PropertyMetadata PreviousSourceWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousSourceWebBlockValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            /// <summary>
            /// Metadata for the design mode; it gates binary writing, XML saving and merging of
            /// _designMode.
            /// </summary>
            public static readonly PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// Direct accessors for the arguments collection backing field.
            /// </summary>
            private static readonly System.Func<ReferenceWebBlockInstance, ISSCollection<ReferenceArgument>> _argumentsGetter = obj => obj._arguments;
            private static readonly System.Action<ReferenceWebBlockInstance, ISSCollection<ReferenceArgument>> _argumentsSetter = (obj, val) => obj._arguments = val;
            
            /// <summary>
            /// Direct accessors for the placeholder arguments sequence backing field.
            /// </summary>
            private static readonly System.Func<ReferenceWebBlockInstance, ISSSequence<ReferencePlaceholderArgument>> _placeholderArgumentsGetter = obj => obj._placeholderArguments;
            private static readonly System.Action<ReferenceWebBlockInstance, ISSSequence<ReferencePlaceholderArgument>> _placeholderArgumentsSetter = (obj, val) => obj._placeholderArguments = val;


            /// <summary>
            /// Metadata for the arguments collection; its Index tells the XML loader which
            /// collection loaded children belong to.
            /// </summary>
            public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Arguments, null, false, false, false, false, false, false, false, null, "All", false, typeof(ReferenceArgument.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Metadata for the placeholder arguments sequence; InnerOnAfterCollectionUpdate
            /// compares against this instance to detect changes to placeholder arguments.
            /// </summary>
            public static readonly CollectionMetadata PlaceholderArgumentsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.PlaceholderArguments, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferencePlaceholderArgument.Kind), false, false, false, false, false, false, true, false, false, false);

            /// <summary>
            /// SourceWebBlockPropertyDescriptor is assigned before
            /// PreviousSourceWebBlockValuePropertyDescriptor because the latter takes it as a
            /// constructor argument; swapping the two would pass null.
            /// </summary>
            static ReferenceWebBlockInstance()
            {
                // These lambdas go through the public properties rather than the fields, so
                // descriptor reads and writes run whatever logic those properties contain.
                System.Func<ReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IClientWebBlock> sourceWebBlockGetter = (ReferenceWebBlockInstance obj) => obj.SourceWebBlock;
                System.Action<ReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IClientWebBlock> sourceWebBlockSetter = (ReferenceWebBlockInstance obj, ServiceStudio.Model.Interfaces.IClientWebBlock val) => obj.SourceWebBlock = val;
                
                System.Func<ReferenceWebBlockInstance, PreviousValue> previousSourceWebBlockValueGetter = (ReferenceWebBlockInstance obj) => obj.PreviousSourceWebBlockValue;
                System.Action<ReferenceWebBlockInstance, PreviousValue> previousSourceWebBlockValueSetter = (ReferenceWebBlockInstance obj, PreviousValue val) => obj.PreviousSourceWebBlockValue = val;

                System.Func<ReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> designModeGetter = (ReferenceWebBlockInstance obj) => obj.DesignMode;
                System.Action<ReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> designModeSetter = (ReferenceWebBlockInstance obj, BridaNia.Model.Implementation.Enumerations.DesignMode val) => obj.DesignMode = val;

                // Display name "Source Block", with a default-value function that returns null;
                // the previous-value getter and setter are passed so the descriptor handles both
                // halves of the reference together.
                SourceWebBlockPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<ReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IClientWebBlock>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferedByNameWithLocalization, "SourceWebBlock", "Source Block", (string)null, (string)null, false, false, false, true, false, false, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)((ServiceStudio.Model.Interfaces.IObject obj) => null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
                    (ReferenceWebBlockInstance o) => SourceWebBlockPropertyMetadata,
                    sourceWebBlockGetter, sourceWebBlockSetter,
                    previousSourceWebBlockValueGetter, previousSourceWebBlockValueSetter);

                // Only a getter is supplied for the previous value; the descriptor also receives
                // the source block descriptor it belongs to.
                PreviousSourceWebBlockValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ReferenceWebBlockInstance>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferedByName, "PreviousSourceWebBlockValue", "PreviousSourceWebBlockValue", (string)null, (string)null, true, false, false, false, false, false, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>)((ServiceStudio.Model.Interfaces.IObject obj) => null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
                    (ReferenceWebBlockInstance o) => PreviousSourceWebBlockValuePropertyMetadata,
                    previousSourceWebBlockValueGetter,
                    SourceWebBlockPropertyDescriptor);
                // The default-value lambda casts its argument to ReferenceWebBlockInstance, so
                // calling it with any other IObject throws InvalidCastException.
                DesignModePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumerationWithLocalization, "DesignMode", "Design Mode", (string)null, (string)null, false, false, false, false, false, false, false, (System.Func<ServiceStudio.Model.Interfaces.IObject, object>) ((ServiceStudio.Model.Interfaces.IObject obj) => ((ReferenceWebBlockInstance)obj).DesignModeDefaultValue), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
                    (ReferenceWebBlockInstance o) => DesignModePropertyMetadata,
                    designModeGetter, designModeSetter);

            }

            /// <summary>
            /// Replaces an unset design mode with the instance default. The check cannot tell an
            /// explicitly chosen zero value from an unset one, so a DesignMode equal to
            /// default(DesignMode) is always replaced.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (DesignMode == default)
                    DesignMode = DesignModeDefaultValue;
            }

            /// <summary>
            /// Creates a ReferenceWebBlockInstance with its parent being a Reference view creation.
            /// </summary>
            public ReferenceWebBlockInstance(NewRuntime.ReferenceWebBlock parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

            /// <summary>
            /// Creates a ReferenceWebBlockInstance with its parent being a custom placeholder from another referenced block.
            /// </summary>
            public ReferenceWebBlockInstance(ReferenceCustomPlaceholderWidget parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

            /// <summary>
            /// Creates a ReferenceWebBlockInstance with its parent being a Reference Block Instance placeholder.
            /// </summary>
            public ReferenceWebBlockInstance(ReferencePlaceholder parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

            /// <summary>
            /// Creates a ReferenceWebBlockInstance with its parent being a ReferencePlaceholderArgument
            /// </summary>
            public ReferenceWebBlockInstance(ReferencePlaceholderArgument parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }

            
            /// <summary>
            /// Creates a ReferenceWebBlockInstance with its parent being a reference IF branch.
            /// </summary>
            public ReferenceWebBlockInstance(ReferenceIfBranch parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent)
            { }
            
            /// <summary>
            /// Creates a ReferenceWebBlockInstance with the specified parent.
            /// </summary>
            public ReferenceWebBlockInstance(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
                : base(parent)
            {
                // Both collections start as empty, non-null instances so later enumeration and
                // Count calls need no null checks.
                _arguments = Collections.EmptyCollection<ReferenceArgument>();
                _placeholderArguments = Collections.EmptySequence<ReferencePlaceholderArgument>();
                // The write lock is held while defaults are applied and OnAfterInit runs; the
                // finally block releases it even if either call throws.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-only constructor skips the lock, InitializeDefaultValues and OnAfterInit, so
            /// DesignMode keeps its default value here.
            /// </summary>
            private ReferenceWebBlockInstance(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                _arguments = Collections.EmptyCollection<ReferenceArgument>();
                _placeholderArguments = Collections.EmptySequence<ReferencePlaceholderArgument>();
            }

            /// <summary>
            /// Constructor that is compatible with Model API.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceWebBlockInstance(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent, key)
            {
                // Same setup as the parent-only constructor, but the object key is passed to the
                // base instead of being created by it.
                _arguments = Collections.EmptyCollection<ReferenceArgument>();
                _placeholderArguments = Collections.EmptySequence<ReferencePlaceholderArgument>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
#region Deserializer
            /// <summary>
            /// Deserialization constructor.
            /// </summary>
            public ReferenceWebBlockInstance(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                // The empty defaults ensure the fields are non-null even before the reader
                // supplies values.
                _arguments = Collections.EmptyCollection<ReferenceArgument>();
                _placeholderArguments = Collections.EmptySequence<ReferencePlaceholderArgument>();
                // Reads follow the write order in Serialize: source block, previous value, design
                // mode, arguments, then placeholder arguments. Reordering either side breaks the
                // stream.
                reader.Read(out _sourceWebBlock);
                
                reader.Read(out _previousSourceWebBlockValue);

                reader.Read(out _designMode);

                reader.Read(out _arguments);
                // A null collection from the reader is replaced with an empty one to keep the
                // non-null invariant.
                if (_arguments == null)
                    _arguments = Collections.EmptyCollection<ReferenceArgument>();
                
                // Same null replacement for the placeholder arguments sequence.
                reader.Read(out _placeholderArguments);
                if (_placeholderArguments == null)
                    _placeholderArguments = Collections.EmptySequence<ReferencePlaceholderArgument>();
            }

            /// <summary>
            /// Writes the base data first, then each value in the order the deserialization
            /// constructor reads them, gated by the writer's ShouldSerialize for that metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(SourceWebBlockPropertyMetadata))
                    writer.Write(_sourceWebBlock);
                
                if (writer.ShouldSerialize(PreviousSourceWebBlockValuePropertyMetadata))
                    writer.Write(_previousSourceWebBlockValue);

                if (writer.ShouldSerialize(DesignModePropertyMetadata))
                    writer.Write(_designMode);

                // The collections are written through the Arguments and PlaceholderArguments
                // properties, not the backing fields.
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                    writer.Write(Arguments);
                
                if (writer.ShouldSerialize(PlaceholderArgumentsCollectionMetadata))
                    writer.Write(PlaceholderArguments);
            }
#endregion
#region XmlSerializer
            /// <summary>
            /// XML attribute load: the base attributes come first, then the source block reference
            /// resolved by the loader, the previous value and the enum.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                
                // LoadReference resolves the stored reference against the model and casts the
                // result to IClientWebBlock.
                _sourceWebBlock = (ServiceStudio.Model.Interfaces.IClientWebBlock)loader.LoadReference<ServiceStudio.Model.Interfaces.IClientWebBlock>(this, SourceWebBlockPropertyMetadata);
                _previousSourceWebBlockValue = loader.GetPreviousValue(PreviousSourceWebBlockValuePropertyMetadata);

                _designMode = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(DesignModePropertyMetadata);
            }

            /// <summary>
            /// XML attribute save, after the base attributes have been written.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The reference is saved together with the previous-value metadata; null is passed
                // when no block is bound.
                if (saver.ShouldSave(this, SourceWebBlockPropertyMetadata))
                    saver.SaveReference(this, SourceWebBlockPropertyMetadata, PreviousSourceWebBlockValuePropertyMetadata, _sourceWebBlock == null ? null : _sourceWebBlock.AsAbstractObject);
                
                // The previous value is written as its own attribute only when it exists and no
                // live block is bound, so a bound reference and a stale name are not both written
                // by this branch.
                if (saver.ShouldSave(this, PreviousSourceWebBlockValuePropertyMetadata) && _previousSourceWebBlockValue != null && _sourceWebBlock == null)
                    saver.AddAttribute(PreviousSourceWebBlockValuePropertyMetadata, _previousSourceWebBlockValue);

                if (saver.ShouldSave(this, DesignModePropertyMetadata))
                    saver.AddAttribute(DesignModePropertyMetadata, _designMode);
            }
            
            /// <summary>
            /// Loads child elements into the collection whose index matches, when the loader allows
            /// that collection.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ArgumentsCollectionMetadata))
                    loader.LoadChildren(this, ArgumentsCollectionMetadata.Index);
                

                if (loader.ShouldLoad(PlaceholderArgumentsCollectionMetadata))
                    loader.LoadChildren(this, PlaceholderArgumentsCollectionMetadata.Index);
                
            }

            /// <summary>
            /// Saves the collections after the base children, gated by ShouldSave.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Arguments are sorted by ParameterName, so the saved order does not depend on
                // insertion order. For example, arguments "b" and "a" are always written as "a"
                // then "b".
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.ParameterName), Arguments.Count);
                
                // Placeholder arguments are saved in their existing sequence order, without
                // sorting.
                if (saver.ShouldSave(this, PlaceholderArgumentsCollectionMetadata))
                    saver.SaveChildren(this, PlaceholderArgumentsCollectionMetadata, PlaceholderArguments, PlaceholderArguments.Count);
            }
#endregion
#region ReferenceReplacement
            /// <summary>
            /// References are compared by identity. If newObject is not an IClientWebBlock, the
            /// as-cast yields null and the source block is cleared through SetSourceWebBlock with
            /// ReferenceReplaced.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if ((_sourceWebBlock != null) && (ReferenceEquals(previousObject, _sourceWebBlock.AsAbstractObject)))
                {
                    var newReferencedObject = newObject as ServiceStudio.Model.Interfaces.IClientWebBlock;
                    SetSourceWebBlock(newReferencedObject, SetReason.ReferenceReplaced);
                }
                
            }

            /// <summary>
            /// Drops the source block when it is the object being cleaned up, writing the field
            /// directly instead of going through SetSourceWebBlock or the property setter.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // Debug-time check that change tracking is off in the owning eSpace while cleanup
                // runs.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

                if ((_sourceWebBlock != null) && (ReferenceEquals(previousObject, _sourceWebBlock.AsAbstractObject)))
                {
                    _sourceWebBlock = null;
                }
                
            }

            /// <summary>
            /// Lazily yields the base class's referenced objects first, then the source block if
            /// one is bound.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var referedObject in base.ReferedObjects)
                        yield return referedObject;
                    
                    if (_sourceWebBlock != null)
                        yield return _sourceWebBlock.AsAbstractObject;
                    
                }
            }
            
#endregion
#region IArgumentParametersConsumer<IClientPlaceholderWidget>
            /// <summary>
            /// No state needs to carry across a synchronization, so the before-hook returns null
            /// and the after-hook ignores it.
            /// </summary>
            object ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.OnBeforeSynchronizeArguments() {
                return null;
            }
            
            void ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {
            }

            /// <summary>
            /// Exposes the placeholder arguments, not the regular Arguments collection, to argument
            /// synchronization; Cast is lazy and throws when enumerated if an element lacks the
            /// interface.
            /// </summary>
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.Arguments => PlaceholderArguments.Cast<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>>();

            /// <summary>
            /// The bound source block acts as the parameters provider; a null block yields null,
            /// and a non-null block without the interface throws InvalidCastException.
            /// </summary>
            ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.ParametersProvider => (ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>)SourceWebBlock;

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.ParametersProviderPropertyDescriptor => SourceWebBlockPropertyDescriptor;

            /// <summary>
            /// Hands synchronization the stored previous value of the source block reference.
            /// </summary>
            PreviousValue ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.PreviousParametersProviderValue => PreviousSourceWebBlockValue;

            /// <summary>
            /// New placeholder arguments created by synchronization are parented to this instance.
            /// </summary>
            ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.CreateNewArgument() => new ReferencePlaceholderArgument(this);
            #endregion
#region IObjectWithPropertiesReferedByName

            /// <summary>
            /// Returns true when there is nothing to rebind, meaning no previous value or a name
            /// that does not match. For example, with a previous name "Header" and a renamed object
            /// now called "header", the case-insensitive match proceeds. The object must then be an
            /// IClientWebBlock, its reference name must match the stored one, and both validity
            /// checks must pass. Only then is the block bound and the previous value cleared;
            /// otherwise the result is false.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                var result = true;
                // The name as written in a reference from this object, which can differ from the
                // plain Name read on the next line.
                var unsanitizedNewObjRef = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var newObjAfterRename = renamedObj.AsAbstractObject.Name;
                
                if ((PreviousSourceWebBlockValue != null) && (BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(newObjAfterRename, PreviousSourceWebBlockValue.PreviousName)))
                {
                    if (!(renamedObj is ServiceStudio.Model.Interfaces.IClientWebBlock newObj))
                    {
                        result = false;
                    }
                    else if 
                    (
                    (BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(unsanitizedNewObjRef, PreviousSourceWebBlockValue.PreviousNameUsedInReference) 
                        && SourceWebBlockPropertyDescriptor.IsValid(this, renamedObj)) && IsValidValueForPropertyRebind(SourceWebBlockPropertyDescriptor, renamedObj))
                    {
                        SourceWebBlock = newObj;
                        PreviousSourceWebBlockValue = null;
                    
                    }
                    else 
                    {
                        result = false;
                    }
                }

                return result;
            }

            /// <summary>
            /// Yields at most one name: the stored previous name of the source block while the
            /// reference is unbound.
            /// </summary>
            System.Collections.Generic.IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousSourceWebBlockValue != null)
                        yield return PreviousSourceWebBlockValue.PreviousName;
                }
            }

            #endregion
            /// <summary>
            /// The cast to IWebBlockInstance selects the visitor overload for this widget kind.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                visitor.Visit((ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance)this);
            }
        
            /// <summary>
            /// Recursive visitors get the same IWebBlockInstance view on entry and on exit.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance)this);
            }

            #region IHtmlElementWidget

            /// <summary>
            /// The HTML tag is a single space, and both CSS methods leave the dictionary unchanged.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public string HtmlTag => " ";
            public void GetCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary) { }
            public void GetInheritedCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary) { }

            #endregion

            /// <summary>
            /// Only changes to placeholder arguments raise OnWidgetCollectionUpdated; changes to
            /// Arguments reach only the base handling.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == PlaceholderArgumentsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// After a merge, raises a property update for each of the three values the merge
            /// actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(SourceWebBlockPropertyMetadata))
                    OnPropertyUpdate(SourceWebBlockPropertyMetadata);
                
                if (wasSet(PreviousSourceWebBlockValuePropertyMetadata))
                    OnPropertyUpdate(PreviousSourceWebBlockValuePropertyMetadata);

                if (wasSet(DesignModePropertyMetadata))
                    OnPropertyUpdate(DesignModePropertyMetadata);
            }
            
            #region MergeMethods
            /// <summary>
            /// Copies values from the matched foreign object unless the match says to skip them;
            /// skipped metadata is collected for the caller. The previous value is merged before
            /// the source block because the source block step may overwrite it.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The foreign object of the match is cast to this type, so the match must pair two
                // instances of this widget.
                var reference = ((ReferenceWebBlockInstance)Match.ForeignObject);
                if (Match.SkipProperty(PreviousSourceWebBlockValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousSourceWebBlockValuePropertyMetadata);
                }
                else
                {
                    SetPreviousSourceWebBlockValue(reference.PreviousSourceWebBlockValue, SetReason.Merge);
                }
            
                if (Match.SkipProperty(SourceWebBlockPropertyMetadata))
                {
                    skippedProperties.Add(SourceWebBlockPropertyMetadata);
                }
                else
                {
                    var foreignRef = reference.SourceWebBlock;
                    // Maps the foreign block to its local counterpart; a local object that
                    // IsZombie is treated as having no counterpart.
                    var localValue = foreignRef == null ? null : ((ServiceStudio.Model.Interfaces.IClientWebBlock)MatchTree.ForeignToLocal(foreignRef.AsAbstractObject));
                    if (localValue != null && localValue.AsAbstractObject.IsZombie)
                    {
                        localValue = null;
                    }
                    // Suppose the foreign side is bound to a block that has no live local
                    // counterpart. A PreviousValue is then built from the foreign block's name and
                    // the local reference is set to null, so a later Rebind by name can reattach
                    // it.
                    if (localValue == null && foreignRef != null)
                    {
                        ServiceStudio.Model.Interfaces.IReferedByName referedByNameObject = foreignRef;
                        {
                            PreviousSourceWebBlockValue = new PreviousValue(this, referedByNameObject);
                        }
                    }
                    SetSourceWebBlock(localValue, SetReason.Merge);
                }

                if (Match.SkipProperty(DesignModePropertyMetadata))
                {
                    skippedProperties.Add(DesignModePropertyMetadata);
                }
                else
                {
                    // The design mode is copied as-is from the foreign object.
                    SetDesignMode(reference.DesignMode, SetReason.Merge);
                }
            }
            #endregion

            /// <summary>
            /// Scope entries for this widget are built with ReferenceWebBlockInstanceScopeEntry
            /// around the given parent and context.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceWebBlockInstanceScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope cache is a ReferenceWebBlockInstanceScopeCache bound to this
            /// instance.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceWebBlockInstanceScopeCache(this);
            }

        }
    }
}
