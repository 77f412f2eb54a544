/*
 * Holds the stored state of an abstract client action flow: its name, description, function flag,
 * icon bytes, async flags, public flag, and its input and output parameter collections. Static
 * metadata objects describe each property and collection, and static getter/setter delegate pairs
 * give typed access to each field. The fields are written and read along three paths: the binary
 * undo stream (Serialize and the IUndoDeserializer constructor, whose orders must match), XML
 * attributes and elements, and XML child collections. Output parameters are handled as children
 * through the IParent implementation, which turns removals and updates into collection
 * notifications on this flow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using BridaNia.Internal.Db;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

using ServiceStudio.PluginAPI;
using System.Xml;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public abstract partial class AbstractClientActionFlow : IParent<Variables.GenericOutputParameter>
        {
            private Icon icon; // cached effective icon (see GetEffectiveIcon)
            #region IParent<GenericOutputParameter> implementation (for OutputParameters)

            /// <summary>
            /// Removes an output parameter and notifies listeners in a fixed order: collection
            /// update first, then the child-removed hook. The index is looked up before the removal
            /// so that OnAfterChildRemoved receives the position the child held. For example,
            /// removing the second of three parameters passes index 1 to the hook.
            /// </summary>
            void IParent<Variables.GenericOutputParameter>.RemoveChild(Variables.GenericOutputParameter child)
            {
                // IndexOf goes through the typed C5 list view of OutputParameters, and its result
                // passes through AndCheckResult before it is used as the removal index.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<Variables.GenericOutputParameter>)OutputParameters).IndexOf(child));
                // The RemoveAt runs inside the delegate given to
                // DoModelChangeAffectingScopeCaches, so the owning eSpace wraps the actual list
                // mutation.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate { ((C5.IList<Variables.GenericOutputParameter>)OutputParameters).RemoveAt(indexInParent); });
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false); // Do just after removal because if OnAfterChildRemoved triggers a validation, the child must already have been removed
                OnAfterChildRemoved(child, indexInParent);
            }


            /// <summary>
            /// Forwards a change inside one output parameter to this flow as a ChildUpdated
            /// collection update. The originating metadata, its owner and the change-tracking flag
            /// are passed on unchanged, so listeners still see which property of which object
            /// changed.
            /// </summary>
            void IParent<Variables.GenericOutputParameter>.OnChildUpdate(Variables.GenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The collection notification comes before the per-child hook, the same order
                // RemoveChild uses.
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }


            /// <summary>
            /// The child argument is not inspected: this IParent implementation covers only output
            /// parameters, so every child maps to the output parameter collection.
            /// </summary>
            CollectionMetadata IParent<Variables.GenericOutputParameter>.GetChildCollectionMetadata(Variables.GenericOutputParameter child)
            {
                return OutputParametersCollectionMetadata;
            }


            /// <summary>
            /// Returns the live OutputParameters collection regardless of which child is asked
            /// about.
            /// </summary>
            ISSCollection<Variables.GenericOutputParameter> IParent<Variables.GenericOutputParameter>.GetChildCollection(Variables.GenericOutputParameter child)
            {
                return OutputParameters;
            }

            /// <summary>
            /// Maps a child kind to the collection that holds children of that kind. The kind
            /// instances are singletons, so reference comparison is enough. For example, the
            /// generic input parameter kind returns InputParametersCollectionMetadata. Any other
            /// kind falls through to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance))
                    return InputParametersCollectionMetadata;
                if (ReferenceEquals(kind, Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance))
                    return OutputParametersCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion
            #region Property Accessors

            /// <summary>
            /// The constant value used as the default for IsAsyncOverride, both by
            /// InitializeDefaultValues and by the IsAsyncOverride descriptor's default-value
            /// callback.
            /// </summary>
            public BooleanWithInheritance IsAsyncOverrideDefaultValue
            {
                get { return BooleanWithInheritance.Default; }
            }

            #endregion
            #region Properties metadata

            /// <summary>
            /// The delegate pairs below read and write the backing fields directly. The descriptor
            /// delegates further down go through the public properties and SetName instead.
            /// </summary>
            private static readonly Func<AbstractClientActionFlow, string> _nameGetter = obj => obj._name;
            private static readonly Action<AbstractClientActionFlow, string> _nameSetter = (obj, val) => obj._name = val;

            private static readonly Func<AbstractClientActionFlow, string> _descriptionGetter = obj => obj._description;
            private static readonly Action<AbstractClientActionFlow, string> _descriptionSetter = (obj, val) => obj._description = val;

            private static readonly Func<AbstractClientActionFlow, bool> _isFunctionGetter = obj => obj._isFunction;
            private static readonly Action<AbstractClientActionFlow, bool> _isFunctionSetter = (obj, val) => obj._isFunction = val;

            private static readonly Func<AbstractClientActionFlow, byte[]> _imageGetter = obj => obj._image;
            private static readonly Action<AbstractClientActionFlow, byte[]> _imageSetter = (obj, val) => obj._image = val;

            private static readonly Func<AbstractClientActionFlow, bool> _isAsyncGetter = obj => obj._isAsync;
            private static readonly Action<AbstractClientActionFlow, bool> _isAsyncSetter = (obj, val) => obj._isAsync = val;

            private static readonly Func<AbstractClientActionFlow, BooleanWithInheritance> _isAsyncOverrideGetter = obj => obj._isAsyncOverride;
            private static readonly Action<AbstractClientActionFlow, BooleanWithInheritance> _isAsyncOverrideSetter = (obj, val) => obj._isAsyncOverride = val;

            private static readonly Func<AbstractClientActionFlow, bool> _publicGetter = obj => obj._public;
            private static readonly Action<AbstractClientActionFlow, bool> _publicSetter = (obj, val) => obj._public = val;


            /// <summary>
            /// The Name property's metadata. Its first argument is the stored name and the second
            /// is the display label. The positional flags have no named parameters in this code, so
            /// compare them only against the same positions in the sibling declarations.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name",
                            true,
                            "",
                            false,
                            false,
                            false,
                            false,
                            false,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            true,
                            false,
                            false);

            /// <summary>
            /// Description shares Name's label pattern but differs from it in several of the
            /// positional flags.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description",
                            true,
                            "",
                            true,
                            false,
                            false,
                            false,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false);

            /// <summary>
            /// The stored name "IsFunction" is shown to users as "Function".
            /// </summary>
            public static readonly PropertyMetadata IsFunctionPropertyMetadata = new PropertyMetadata("IsFunction", "Function",
                            true,
                            "",
                            true,
                            true,
                            true,
                            false,
                            false,
                            true,
                            false,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false);

            /// <summary>
            /// The image bytes are shown as "Icon". They are saved as an XML element rather than as
            /// an attribute; see SavePropertyElements.
            /// </summary>
            public static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "Icon",
                            false,
                            "",
                            false,
                            false,
                            false,
                            false,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false);

            /// <summary>
            /// IsAsync has an empty display label. Its flags differ from IsAsyncOverride's in the
            /// later positions.
            /// </summary>
            public static readonly PropertyMetadata IsAsyncPropertyMetadata = new PropertyMetadata("IsAsync", "",
                            false,
                            "",
                            true,
                            false,
                            false,
                            false,
                            false,
                            true,
                            false,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            true);

            /// <summary>
            /// This metadata has a null label and no backing field. It names the marker attribute
            /// that SavePropertyAttributes writes when IsAsync is not saved, and
            /// LoadPropertyAttributes reads it to set _isAsyncValueIsValid.
            /// </summary>
            public static readonly PropertyMetadata IsAsyncWasSkippedPropertyMetadata = new PropertyMetadata("IsAsyncWasSkipped", null,
                            false,
                            "",
                            false,
                            false,
                            false,
                            false,
                            true,
                            false,
                            true,
                            false,
                            true,
                            true,
                            false,
                            true,
                            false,
                            true);

            /// <summary>
            /// Metadata for the tri-state override of IsAsync, stored as a BooleanWithInheritance
            /// enum value.
            /// </summary>
            public static readonly PropertyMetadata IsAsyncOverridePropertyMetadata = new PropertyMetadata("IsAsyncOverride", "",
                            false,
                            "",
                            true,
                            false,
                            false,
                            false,
                            false,
                            true,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            true,
                            true);

            /// <summary>
            /// Metadata for the public flag. Its descriptor below is the only one in this file that
            /// also declares a model feature.
            /// </summary>
            public static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata("Public", "Public",
                            true,
                            "",
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false);

            /// <summary>
            /// Direct accessors for the two parameter sequences, matching the property delegate
            /// pairs above.
            /// </summary>
            private static readonly Func<AbstractClientActionFlow, ISSSequence<Variables.GenericInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
            private static readonly Action<AbstractClientActionFlow, ISSSequence<Variables.GenericInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
            private static readonly Func<AbstractClientActionFlow, ISSSequence<Variables.GenericOutputParameter>> _outputParametersGetter = obj => obj._outputParameters;
            private static readonly Action<AbstractClientActionFlow, ISSSequence<Variables.GenericOutputParameter>> _outputParametersSetter = (obj, val) => obj._outputParameters = val;
            // The collection indexes of the generic input and output parameters, as their
            // collection metadata below declare them.
            private const CollectionIndex GenericInputParametersIndex = CollectionIndex.InputParameters;
            private const CollectionIndex GenericOutputParametersIndex = CollectionIndex.OutputParameters;
            /// <summary>
            /// Describes the input parameter collection. The two collection metadata objects differ
            /// only in index, name, child kind and saveChildrenOrderInXml. Input parameters are
            /// saved without their order, while output parameters keep it.
            /// </summary>
            public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters,
                            "InputParameters", /*shouldPersist*/ true, /*hasChangedPropertiesFeature*/ false, /*Countable*/ true, /*deprecated*/ false,
                            /*undoRedoOperationsForThisCollectionAreIgnored*/ true, /*autoGenerateKeyOnDeserializationIfKeyIsEmpty*/ true,
                            /*validatesParent*/ false, null, /*validatesChildren*/ "All", /*shouldSerializeInUndoForNonUndoableAssets*/ false,
                            /*kind*/ typeof(Variables.GenericInputParameter.Kind), /*saveChildrenOrderInXml*/ false,
                            /*areChildrenVersioned*/ false, /* producesChangesForVersioning */ false, /* hasIdentity */ true,
                            /* needsSubscribersUpdates */ false, /* shouldPersistChildrenValueWhenClean */ true, /* writePropertyCollectionChangeMessagesForMergeDebug */false, /* needsCyclicReferencesValidation */ false,
                            /* keepAssetPathInUndoableObjectCache */ false, /* delayedValidationNotifications */false);
            /// <summary>
            /// Output parameter metadata. GetChildCollectionMetadata and
            /// GetChildCollectionMetadataForKind return this object, and Serialize and
            /// InnerLoadChildren check it.
            /// </summary>
            public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters,
                            "OutputParameters", /*shouldPersist*/ true, /*hasChangedPropertiesFeature*/ false, /*Countable*/ true, /*deprecated*/ false,
                            /*undoRedoOperationsForThisCollectionAreIgnored*/ true, /*autoGenerateKeyOnDeserializationIfKeyIsEmpty*/ true,
                            /*validatesParent*/ false, null, /*validatesChildren*/ "All", /*shouldSerializeInUndoForNonUndoableAssets*/ false,
                            /*kind*/ typeof(Variables.GenericOutputParameter.Kind), /*saveChildrenOrderInXml*/ true,
                            /*areChildrenVersioned*/ false, /* producesChangesForVersioning */ false, /* hasIdentity */ true,
                            /* needsSubscribersUpdates */ false, /* shouldPersistChildrenValueWhenClean */ true, /* writePropertyCollectionChangeMessagesForMergeDebug */false, /* needsCyclicReferencesValidation */ false,
                            /* keepAssetPathInUndoableObjectCache */ false, /* delayedValidationNotifications */false);


            #endregion
            #region Fields

            /// <summary>
            /// Backing field for Name. The constructors that take a name set it through SetName,
            /// while loading and undo write it directly.
            /// </summary>
            private string _name;

            private string _description;

            private bool _isFunction;

            /// <summary>
            /// Raw icon bytes, saved as an XML element rather than an attribute.
            /// </summary>
            private byte[] _image;

            private bool _isAsync;

            /// <summary>
            /// Records whether _isAsync holds a stored value. It becomes false when the XML marks
            /// IsAsync as skipped, and it is written to the binary stream only for undo.
            /// </summary>
            [Cached]
            private bool _isAsyncValueIsValid;

            /// <summary>
            /// Compared against BooleanWithInheritance.Default by InitializeDefaultValues.
            /// </summary>
            private BooleanWithInheritance _isAsyncOverride;

            private bool _public;



            /// <summary>
            /// Both sequences start empty. Every constructor assigns them again, and the undo path
            /// replaces a null read with an empty sequence, so they are not left null.
            /// </summary>
            private ISSSequence<Variables.GenericInputParameter> _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            private ISSSequence<Variables.GenericOutputParameter> _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
            #endregion

            #region Constructors

            /// <summary>
            /// Direct accessors for the cached validity flag, in the same style as the property
            /// delegate pairs above.
            /// </summary>
            private static readonly Func<AbstractClientActionFlow, bool> _isAsyncValueIsValidGetter = obj => obj._isAsyncValueIsValid;
            private static readonly Action<AbstractClientActionFlow, bool> _isAsyncValueIsValidSetter = (obj, val) => obj._isAsyncValueIsValid = val;

            #endregion

            #region PropertyDescriptor class implementations
            /// <summary>
            /// Name is written through SetName rather than a property setter, the same call the
            /// constructors use.
            /// </summary>
            private static readonly Func<AbstractClientActionFlow, string> NameGetter = obj => obj.Name;
            private static readonly Action<AbstractClientActionFlow, string> NameSetter = (obj, val) => obj.SetName(val);
            /// <summary>
            /// Binds Name to the property grid with filter and optionalInReport on and multi-value
            /// edit off. The default-value callback returns null.
            /// </summary>
            public static readonly NamePropertyDescriptor<AbstractClientActionFlow> NamePropertyDescriptor =
            new NamePropertyDescriptor<AbstractClientActionFlow>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null,
                        /* supportsMultipleValuesEdit */ false, /* badge */ false, /* highlight */false, /* filter */ true, /* optionalInReport */ true, /* shareable */false, /* isDataSensitive */false,
                        o => null),
                o => NamePropertyMetadata,
                NameGetter, NameSetter);

            private static readonly Func<AbstractClientActionFlow, string> DescriptionGetter = obj => obj.Description;
            private static readonly Action<AbstractClientActionFlow, string> DescriptionSetter = (obj, val) => obj.Description = val;
            /// <summary>
            /// Description is the only descriptor in this file marked shareable.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<AbstractClientActionFlow> DescriptionPropertyDescriptor =
            new DescriptionPropertyDescriptor<AbstractClientActionFlow>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null,
                        /* supportsMultipleValuesEdit */ false, /* badge */ false, /* highlight */false, /* filter */ true, /* optionalInReport */ true, /* shareable */ true, /* isDataSensitive */ false,
                        o => null),
                o => DescriptionPropertyMetadata,
                DescriptionGetter, DescriptionSetter);

            private static readonly Func<AbstractClientActionFlow, bool> IsFunctionGetter = obj => obj.IsFunction;
            private static readonly Action<AbstractClientActionFlow, bool> IsFunctionSetter = (obj, val) => obj.IsFunction = val;
            /// <summary>
            /// Uses the action-specific IsFunction descriptor. Its default value is false.
            /// </summary>
            public static readonly ActionIsFunctionPropertyDescriptor<AbstractClientActionFlow> IsFunctionPropertyDescriptor =
            new ActionIsFunctionPropertyDescriptor<AbstractClientActionFlow>(
                new PropertyDescriptorInfo(PropertyType.ActionIsFunction, "IsFunction", "Function", null, null,
                        /* supportsMultipleValuesEdit */ false, /* badge */ false, /* highlight */false, /* filter */ true, /* optionalInReport */ true, /* shareable */ false, /* isDataSensitive */ false,
                        o => false),
                o => IsFunctionPropertyMetadata,
                IsFunctionGetter, IsFunctionSetter);

            private static readonly Func<AbstractClientActionFlow, byte[]> ImageGetter = obj => obj.Image;
            private static readonly Action<AbstractClientActionFlow, byte[]> ImageSetter = (obj, val) => obj.Image = val;
            /// <summary>
            /// The two trailing strings label the icon choices "Default Icon" and "Custom Icon".
            /// </summary>
            public static readonly IconPropertyDescriptor<AbstractClientActionFlow> ImagePropertyDescriptor =
            new IconPropertyDescriptor<AbstractClientActionFlow>(
                new PropertyDescriptorInfo(PropertyType.Icon, "Image", "Icon", null, null,
                        /* supportsMultipleValuesEdit */ false, /* badge */ false, /* highlight */false, /* filter */ true, /* optionalInReport */ true, /* shareable */false, /* isDataSensitive */false,
                        o => null),
                o => ImagePropertyMetadata,
                ImageGetter, ImageSetter, "Default Icon", "Custom Icon");

            /// <summary>
            /// The base hook runs first. After that, every cache property on this object is
            /// invalidated, and that includes the [Cached] _isAsyncValueIsValid field.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                this.InvalidateAllCacheProperties();
            }

            private static readonly Func<AbstractClientActionFlow, bool> IsAsyncGetter = obj => obj.IsAsync;
            /// <summary>
            /// IsAsync is exposed read-only here because its setter is null. It is the only
            /// descriptor in this file that allows multi-value edit and highlighting, and filter
            /// and report are off.
            /// </summary>
            public static readonly BooleanPropertyDescriptor<AbstractClientActionFlow> IsAsyncPropertyDescriptor =
            new BooleanPropertyDescriptor<AbstractClientActionFlow>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "IsAsync", "Is Async", null, null,
                        /* supportsMultipleValuesEdit */ true, /* badge */ false, /* highlight */true, /* filter */ false, /* optionalInReport */ false, /* shareable */ false, /* isDataSensitive */ false,
                        o => false),
                o => IsAsyncPropertyMetadata,
                IsAsyncGetter, null);

            /// <summary>
            /// The override's descriptor gets its default from IsAsyncOverrideDefaultValue by
            /// casting the object back to this type.
            /// </summary>
            private static readonly Func<AbstractClientActionFlow, BooleanWithInheritance> IsAsyncOverrideGetter = obj => obj.IsAsyncOverride;
            private static readonly Action<AbstractClientActionFlow, BooleanWithInheritance> IsAsyncOverrideSetter = (obj, val) => obj.IsAsyncOverride = val;
            public static readonly EnumPropertyDescriptor<AbstractClientActionFlow, BooleanWithInheritance> IsAsyncOverridePropertyDescriptor =
            new EnumPropertyDescriptor<AbstractClientActionFlow, BooleanWithInheritance>(
                new PropertyDescriptorInfo(PropertyType.BooleanWithInheritance, "IsAsyncOverride", "Is Async Override", null, null,
                        /* supportsMultipleValuesEdit */ false, /* badge */ false, /* highlight */false, /* filter */ false, /* optionalInReport */ false, /* shareable */false, /* isDataSensitive */false,
                        o => ((AbstractClientActionFlow)o).IsAsyncOverrideDefaultValue),
                o => IsAsyncOverridePropertyMetadata,
                IsAsyncOverrideGetter,
                IsAsyncOverrideSetter);

            private static readonly Func<AbstractClientActionFlow, bool> PublicGetter = obj => obj.Public;
            private static readonly Action<AbstractClientActionFlow, bool> PublicSetter = (obj, val) => obj.Public = val;
            /// <summary>
            /// Besides the usual flags, Public passes ModelFeatures.StrongDependency to its
            /// descriptor info.
            /// </summary>
            public static readonly BooleanPropertyDescriptor<AbstractClientActionFlow> PublicPropertyDescriptor =
            new BooleanPropertyDescriptor<AbstractClientActionFlow>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "Public", "Public", null, null,
                        /* supportsMultipleValuesEdit */ false, /* badge */ false, /* highlight */false, /* filter */ true, /* optionalInReport */ true, /* shareable */ false, /* isDataSensitive */ false,
                        o => false, ModelFeatures.ModelFeatures.StrongDependency),
                o => PublicPropertyMetadata,
                PublicGetter, PublicSetter);

            #endregion
            #region Constructors

            /// <summary>
            /// Replaces an override still at BooleanWithInheritance.Default with
            /// IsAsyncOverrideDefaultValue. The constructors that take a name call it after SetName
            /// while they hold the write lock.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (this.IsAsyncOverride == BooleanWithInheritance.Default)
                    this.IsAsyncOverride = this.IsAsyncOverrideDefaultValue;
            }

            /// <summary>
            /// Creates a flow under a parent with a given name. The collections and icon are set
            /// before the lock is taken. The name and default values are then set under the write
            /// lock.
            /// </summary>
            protected AbstractClientActionFlow(AbstractObject parent, string name)
                : base(parent)
            {
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                this.icon = Icon.Empty;
                // The try/finally releases the write lock even if SetName or
                // InitializeDefaultValues throws.
                this.EnterWriteLock();
                try
                {
                    //Properties Initialization
                    SetName(name);
                    InitializeDefaultValues();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// A key-only constructor: it sets only the empty collections and the empty icon. No
            /// name is set, no lock is taken, and InitializeDefaultValues is not called.
            /// </summary>
            protected AbstractClientActionFlow(ObjectKey key)
                : base(key)
            {
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                this.icon = Icon.Empty;
            }

            /// <summary>
            /// Same steps as the parent-and-name constructor, but the object's key is passed to the
            /// base.
            /// </summary>
            protected internal AbstractClientActionFlow(AbstractObject parent, ObjectKey key, string name)
                : base(parent, key)
            {
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                this.icon = Icon.Empty;
                this.EnterWriteLock();
                try
                {
                    //Properties Initialization
                    SetName(name);
                    InitializeDefaultValues();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the flow from an undo stream. Fields are read in exactly the order
            /// Serialize writes them, with _isAsyncValueIsValid read right after _isAsync, so
            /// adding or moving a field here requires the same change in Serialize.
            /// </summary>
            protected AbstractClientActionFlow(IUndoDeserializer reader)
                : base(reader)
            {
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                this.icon = Icon.Empty;
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _isFunction);
                reader.Read(out _image);
                reader.Read(out _isAsync);
                reader.Read(out _isAsyncValueIsValid);
                reader.Read(out _isAsyncOverride);
                reader.Read(out _public);
                // A null sequence read from the stream is replaced with an empty one, so later
                // code can enumerate the collections without null checks.
                reader.Read(out _inputParameters);
                if (_inputParameters == null)
                    _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                reader.Read(out _outputParameters);
                if (_outputParameters == null)
                    _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
            }

            #endregion

            #region ISSSerializable

            /// <summary>
            /// Writes the base data, then each field in a fixed order, each one gated by
            /// ShouldSerialize on its metadata. The order must match the IUndoDeserializer
            /// constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) writer.Write(_description);
                if (writer.ShouldSerialize(IsFunctionPropertyMetadata)) writer.Write(_isFunction);
                if (writer.ShouldSerialize(ImagePropertyMetadata)) writer.Write(_image);
                // _isAsyncValueIsValid has no metadata of its own. It is written only together
                // with _isAsync and only for undo streams, immediately after it.
                if (writer.ShouldSerialize(IsAsyncPropertyMetadata))
                {
                    writer.Write(_isAsync);
                    if (writer.ForUndo)
                        writer.Write(_isAsyncValueIsValid);
                }
                if (writer.ShouldSerialize(IsAsyncOverridePropertyMetadata)) writer.Write(_isAsyncOverride);
                if (writer.ShouldSerialize(PublicPropertyMetadata)) writer.Write(_public);
                // The sequences are cast to ISSCollection before being written.
                if (writer.ShouldSerialize(InputParametersCollectionMetadata)) writer.Write((ISSCollection<Variables.GenericInputParameter>)InputParameters);
                if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) writer.Write((ISSCollection<Variables.GenericOutputParameter>)OutputParameters);
            }

            #endregion
            #region IXmlSerializable changes

            #region Save (XmlWriter)

            /// <summary>
            /// Reads the attribute-stored properties after the base ones. The image is not read
            /// here because it is an element; see LoadPropertyElements.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                this._name = loader.GetString(NamePropertyMetadata);
                this._description = loader.GetString(DescriptionPropertyMetadata);
                this._isFunction = loader.GetBoolean(IsFunctionPropertyMetadata);
                this._isAsync = loader.GetBoolean(IsAsyncPropertyMetadata);
                // The validity flag is the negation of the skip marker. For example, a file saved
                // with IsAsyncWasSkipped = true loads with _isAsyncValueIsValid = false.
                _isAsyncValueIsValid = !loader.GetBoolean(IsAsyncWasSkippedPropertyMetadata);
                this._isAsyncOverride = loader.GetEnum<BooleanWithInheritance>(IsAsyncOverridePropertyMetadata);
                this._public = loader.GetBoolean(PublicPropertyMetadata);
            }

            /// <summary>
            /// Writes each property as an attribute only if ShouldSave allows it for this object.
            /// IsAsync is the exception described below.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) saver.AddAttribute(DescriptionPropertyMetadata, _description);
                if (saver.ShouldSave(this, IsFunctionPropertyMetadata)) saver.AddAttribute(IsFunctionPropertyMetadata, _isFunction);
                // When IsAsync is not saved, the IsAsyncWasSkipped marker is written in its place
                // so that loading can tell a missing value from a stored one.
                if (saver.ShouldSave(this, IsAsyncPropertyMetadata))
                {
                    saver.AddAttribute(IsAsyncPropertyMetadata, _isAsync);
                }
                else
                {
                    saver.AddAttribute(IsAsyncWasSkippedPropertyMetadata, true);
                }
                if (saver.ShouldSave(this, IsAsyncOverridePropertyMetadata))
                    saver.AddAttribute(IsAsyncOverridePropertyMetadata, _isAsyncOverride);
                if (saver.ShouldSave(this, PublicPropertyMetadata)) saver.AddAttribute(PublicPropertyMetadata, _public);

            }

            /// <summary>
            /// The image is the only property loaded as an element, read as binary after the base
            /// elements.
            /// </summary>
            public override void LoadPropertyElements(IObjectAttributeReader loader)
            {
                base.LoadPropertyElements(loader);
                this._image = loader.GetElementBinary(ImagePropertyMetadata);
            }

            /// <summary>
            /// The image is written as an element only when ShouldSave permits it, so the loader
            /// can pair it with LoadPropertyElements.
            /// </summary>
            public override void SavePropertyElements(IXmlSerializer saver)
            {
                base.SavePropertyElements(saver);
                if (saver.ShouldSave(this, ImagePropertyMetadata)) saver.AddElement(ImagePropertyMetadata, _image);
            }

            #endregion

            #region Parsing & Load

            /// <summary>
            /// Loads child collections after the base children, input parameters before output
            /// parameters. Each collection is gated by ShouldLoad on its metadata and loaded by its
            /// CollectionIndex.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(InputParametersCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.InputParameters);
                if (loader.ShouldLoad(OutputParametersCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.OutputParameters);
            }
            #endregion
            #endregion
        }
    }
}
