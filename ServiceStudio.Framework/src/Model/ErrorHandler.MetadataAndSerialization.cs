/*
 * Defines the stored data and name logic of an error-handler flow node. The node has six
 * properties: a name, a reference to an exception, two flags for aborting the transaction and
 * logging the error, and a custom name that may act as a suffix. It also owns a child collection
 * of metadata objects. Static metadata and property descriptors identify each property to the
 * binary undo writer and reader, the XML loaders and savers, merge, and property editing. The name
 * is derived from the custom name, optionally prefixed by a base name that the referenced
 * exception supplies. RefreshName builds the name from the custom-name parts, and
 * RefreshNameCacheProperties splits a name back into those parts. InnerRefreshState drives both of
 * them, and three guard flags stop them from triggering each other endlessly.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Concurrency;
    using BridaNia.Model.Logic.Nodes;

    using ServiceStudio.Commands;
    using ServiceStudio.Common;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;

    
    using IObject = ServiceStudio.Model.Interfaces.IObject;

    partial class Nodes
    {
        public sealed partial class ErrorHandler : AbstractNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.Logic.Nodes.IActionNode,
            BridaNia.Model.Logic.Nodes.IExceptionHandlerNode,
            ServiceStudio.Model.Interfaces.IServerScreenFlowNode,
            ServiceStudio.Model.Interfaces.IScreenFlowNode,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IWatchable,
            ServiceStudio.Model.Interfaces.IBreakpointable,
            ServiceStudio.Model.Interfaces.IReferedInScope,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IObjectWithCalculatedName,
            ServiceStudio.Model.Interfaces.IReferer, IParent<AbstractMetadata>
        {
            // RefreshName and TryCalculateNameWhileLoading both check this flag. Because
            // RefreshName raises it around its own SetName call, that call cannot start another
            // name refresh.
            private bool refreshingName; // set while the name is being refreshed
            // RefreshNameCacheProperties and the exception-cleared branch of InnerRefreshState
            // raise this flag while they write CustomName and CustomNameIsSuffix. RefreshName and
            // TryCalculateNameWhileLoading skip their work while it is set, so writing the cache
            // properties does not rebuild Name from half-updated parts.
            private bool settingName; // set while the name is being set
            // InnerRefreshState raises this flag around its RefreshName call when a custom-name
            // property changed. RefreshNameCacheProperties checks it, so the name just produced is
            // not split back into the custom-name parts during that call. The previous value is
            // saved and restored rather than cleared, which keeps any outer caller's setting.
            private bool settingNameCacheProperties; // set while the name-dependent cached properties are refreshed
            /********************************************************************
             *         CLASS META-ATTRIBUTES
             * *****************************************************************/
            private static readonly Func<ErrorHandler, string> _nameGetter
                = obj => obj._name;
            // Static delegate pairs that read or assign each backing field directly. They go
            // through no setter and raise no update notification.
            private static readonly Action<ErrorHandler, string> _nameSetter
                = (obj, val) => obj._name = val;

            private static readonly Func<ErrorHandler, AbstractException> _exceptionGetter
                = obj => obj._exception;
            private static readonly Action<ErrorHandler, AbstractException> _exceptionSetter
                = (obj, val) => obj._exception = val;

            private static readonly Func<ErrorHandler, bool> _abortTransactionGetter
                = obj => obj._abortTransaction;
            private static readonly Action<ErrorHandler, bool> _abortTransactionSetter
                = (obj, val) => obj._abortTransaction = val;

            private static readonly Func<ErrorHandler, bool> _logErrorGetter
                = obj => obj._logError;
            private static readonly Action<ErrorHandler, bool> _logErrorSetter
                = (obj, val) => obj._logError = val;

            private static readonly Func<ErrorHandler, string> _customNameGetter
                = obj => obj._customName;
            private static readonly Action<ErrorHandler, string> _customNameSetter
                = (obj, val) => obj._customName = val;

            private static readonly Func<ErrorHandler, bool> _customNameIsSuffixGetter
                = obj => obj._customNameIsSuffix;
            private static readonly Action<ErrorHandler, bool> _customNameIsSuffixSetter
                = (obj, val) => obj._customNameIsSuffix = val;

            // Each property's metadata object is the key that identifies the property across this
            // class. It is passed to ShouldSerialize, ShouldSave, AddAttribute and the loader
            // getters, and it is tested through wasSet in the refresh and merge-event methods and
            // through SkipProperty in MergeRegularProperties.
            public static readonly PropertyMetadata NamePropertyMetadata
                = new PropertyMetadata(
                    "Name",
                    "Name",
                    true,
                    String.Empty,
                    false,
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
                    true,
                    false,
                    false,
                    null
                );

            // Identifies the Exception reference. LoadReference, SaveReference and the merge code
            // all key the reference on this object.
            public static readonly PropertyMetadata ExceptionPropertyMetadata
                = new PropertyMetadata(
                    "Exception",
                    "Exception",
                    false,
                    String.Empty,
                    true,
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
                    null
                );

            // Identifies AbortTransaction. In the argument position where most properties here
            // pass String.Empty, this one passes "true", which is the same value that
            // AbortTransactionDefaultValue returns.
            public static readonly PropertyMetadata AbortTransactionPropertyMetadata
                = new PropertyMetadata(
                    "AbortTransaction",
                    "AbortTransaction",
                    false,
                    "true",
                    true,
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
                    null
                );

            // Identifies LogError. Like AbortTransaction, it carries "true" in the position where
            // most properties pass String.Empty, matching LogErrorDefaultValue.
            public static readonly PropertyMetadata LogErrorPropertyMetadata
                = new PropertyMetadata(
                    "LogError",
                    "LogError",
                    false,
                    "true",
                    true,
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
                    null
                );

            // Identifies CustomName, the part of the name kept apart from any exception-derived
            // prefix. When CustomNameIsSuffix is true, CustomName is the text that follows the
            // prefix; when it is false, CustomName is the whole name.
            public static readonly PropertyMetadata CustomNamePropertyMetadata
                = new PropertyMetadata(
                    "CustomName",
                    "",
                    false,
                    String.Empty,
                    false,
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
                    false,
                    true,
                    null
                );

            // Identifies the flag that tells whether CustomName is appended to the
            // exception-derived prefix. Without it, a stored CustomName could not be turned back
            // into the full name.
            public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata
                = new PropertyMetadata(
                    "CustomNameIsSuffix",
                    "",
                    false,
                    String.Empty,
                    false,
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
                    false,
                    true,
                    null
                );

            // Direct field access for the metadata child sequence. It does not pass through the
            // Metadata property.
            private static readonly Func<ErrorHandler, ISSSequence<AbstractMetadata>> _metadataGetter
                = obj => obj._metadata;
            private static readonly Action<ErrorHandler, ISSSequence<AbstractMetadata>> _metadataSetter
                = (obj, val) => obj._metadata = val;

            // Describes the Metadata child collection. Its element kind is AbstractMetadataKind,
            // so any child whose kind derives from that type belongs here. This object is the
            // collection key used by the IParent members, GetChildCollectionMetadataForKind,
            // Serialize, InnerLoadChildren and SaveChildren.
            public static readonly CollectionMetadata MetadataCollectionMetadata
                = new CollectionMetadata(
                    CollectionIndex.Metadata,
                    null,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    null,
                    "All",
                    false,
                    typeof( AbstractMetadataKind ),
                    false,
                    true,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false
                );

            /********************************************************************
             *          CLASS PROPERTY DESCRIPTORS
             *******************************************************************/
            public static readonly PropertyDescriptor NamePropertyDescriptor
                = new NamePropertyDescriptor<ErrorHandler>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.String,
                        "Name",
                        "Name",
                        null,
                        null,
                        false,
                        false,
                        true,
                        true,
                        true,
                        false,
                        false,
                        ( IObject obj ) => null,
                        null
                    ),
                    ( ErrorHandler o ) => ErrorHandler.NamePropertyMetadata,
                    ( ErrorHandler obj ) => obj.Name,
                    ( ErrorHandler obj, string val ) => obj.SetName( val )
                );

            // Uses a dedicated descriptor type for the Exception property. InnerRefreshState calls
            // its CoerceValueAndKeepPrevious after an import or a merge. Its setter goes through
            // the Exception property rather than writing the field.
            public static readonly ErrorHandlerExceptionPropertyDescriptor ExceptionPropertyDescriptor
                = new ErrorHandlerExceptionPropertyDescriptor(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Exception,
                        "Exception",
                        "Exception",
                        "ServiceStudio.Framework/Images/Exception.ico",
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        ( IObject obj ) => null,
                        null
                    ),
                    ( ErrorHandler o ) => ErrorHandler.ExceptionPropertyMetadata,
                    ( ErrorHandler obj ) => obj.Exception,
                    ( ErrorHandler obj, AbstractException val ) => obj.Exception = val
                );

            // The default-value lambda casts the edited object to ErrorHandler and reads
            // AbortTransactionDefaultValue, so the descriptor reports true as the default.
            public static readonly PropertyDescriptor AbortTransactionPropertyDescriptor
                = new BooleanPropertyDescriptor<ErrorHandler>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
                        "AbortTransaction",
                        "Abort Transaction",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        ( IObject obj ) => ((ErrorHandler) obj).AbortTransactionDefaultValue,
                        null
                    ),
                    ( ErrorHandler o ) => ErrorHandler.AbortTransactionPropertyMetadata,
                    ( ErrorHandler obj ) => obj.AbortTransaction,
                    ( ErrorHandler obj, bool val ) => obj.AbortTransaction = val
                );

            // Same pattern as AbortTransaction. The default comes from LogErrorDefaultValue, which
            // is true.
            public static readonly PropertyDescriptor LogErrorPropertyDescriptor
                = new BooleanPropertyDescriptor<ErrorHandler>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
                        "LogError",
                        "Log Error",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        ( IObject obj ) => ((ErrorHandler) obj).LogErrorDefaultValue,
                        null
                    ),
                    ( ErrorHandler o ) => ErrorHandler.LogErrorPropertyMetadata,
                    ( ErrorHandler obj ) => obj.LogError,
                    ( ErrorHandler obj, bool val ) => obj.LogError = val
                );

            // Registered with PropertyType.Internal and a null default. The editor passes values
            // through the CustomName property setter.
            public static readonly PropertyDescriptor CustomNamePropertyDescriptor
                = new StringPropertyDescriptor<ErrorHandler>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Internal,
                        "CustomName",
                        "CustomName",
                        null,
                        null,
                        false,
                        false,
                        false,
                        false,
                        false,
                        true,
                        false,
                        ( IObject obj ) => null,
                        null
                    ),
                    ( ErrorHandler o ) => ErrorHandler.CustomNamePropertyMetadata,
                    ( ErrorHandler obj ) => obj.CustomName,
                    ( ErrorHandler obj, string val ) => obj.CustomName = val,
                    false
                );

            // The default is the constant false, so when nothing else is set the custom name is
            // treated as the whole name rather than as a suffix.
            public static readonly PropertyDescriptor CustomNameIsSuffixPropertyDescriptor
                = new BooleanPropertyDescriptor<ErrorHandler>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
                        "CustomNameIsSuffix",
                        "CustomNameIsSuffix",
                        null,
                        null,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        ( IObject obj ) => false,
                        null
                    ),
                    ( ErrorHandler o ) => ErrorHandler.CustomNameIsSuffixPropertyMetadata,
                    ( ErrorHandler obj ) => obj.CustomNameIsSuffix,
                    ( ErrorHandler obj, bool val ) => obj.CustomNameIsSuffix = val
                );

            // When a metadata child changes, this reports a ChildUpdated change on the Metadata
            // collection and forwards the original change's metadata, owner and change-tracking
            // flag. The collection-level update runs first, and OnAfterChildUpdated runs only
            // after it.
            void IParent<AbstractMetadata>.OnChildUpdate(
                    AbstractMetadata child,
                    Metadata originalChangeMetadata,
                    AbstractObject originalChangeMetadataOwner,
                    bool ignoreChangeTracking
            )
            {
                this.OnCollectionUpdate(ErrorHandler.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            // Every AbstractMetadata child maps to the single Metadata collection, whatever the
            // child is, because this node has no other collection of that element type.
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return ErrorHandler.MetadataCollectionMetadata;
            }

            // Returns the live Metadata collection for every child. The child argument is not
            // consulted.
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return this.Metadata;
            }

            // A kind derived from AbstractMetadataKind is routed to the Metadata collection. Any
            // other kind falls through to the base class, which handles node-level collections.
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                {
                    return ErrorHandler.MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            // Replaces a false flag with its default. Both defaults are true, so after this runs
            // both flags are true, whatever they held before. A true value is never lowered.
            private void InitializeDefaultValues()
            {
                if (!AbortTransaction)
                    AbortTransaction = AbortTransactionDefaultValue;
                if (!LogError)
                    LogError = LogErrorDefaultValue;
            }

            // Fixed defaults used by InitializeDefaultValues and by the two Boolean descriptors'
            // default-value lambdas.
            public bool AbortTransactionDefaultValue => true;

            public bool LogErrorDefaultValue => true;

            // This and the next two constructors accept specific parent types. Each casts the
            // parent to IParent<AbstractNode> with "as" and forwards it, together with the name,
            // to the main constructor.
            public ErrorHandler(AbstractEntity parent, string name)
                : this(parent as IParent<AbstractNode>, name)
            {
            }

            public ErrorHandler(AbstractFlow parent, string name)
                : this(parent as IParent<AbstractNode>, name)
            {
            }

            public ErrorHandler(NRNodes.AbstractWebInteractiveContentNode parent, string name)
                : this(parent as IParent<AbstractNode>, name)
            {
            }

            // The main creation path for a new node.
            public ErrorHandler(
                    IParent<AbstractNode> parent,
                    string name
            ) : base(parent)
            {
                // The metadata sequence is set to an empty sequence before anything else runs, so
                // Metadata is never null during the steps that follow.
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                // SetName, the default initialization and OnAfterInit all run under the node's
                // write lock.
                this.EnterWriteLock();
                try
                {
                    this.SetName(name);

                    this.InitializeDefaultValues();

                    // OnAfterInit runs last, once the name and the defaults are in place.
                    this.OnAfterInit();
                }
                finally
                {
                    // Releasing the lock in finally frees it even when SetName, the default
                    // initialization or OnAfterInit throws.
                    this.ExitWriteLock();
                }
            }

            // Creates a node from a key only. It sets just the empty metadata sequence; the name
            // and both flags keep their field defaults, and no write lock is taken.
            private ErrorHandler(
                    BridaNia.ObjectKeys.ObjectKey key
            ) : base(key)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            // Same sequence as the public main constructor, but the caller supplies the object key
            // instead of leaving it to the base class.
            [ModelAPIConstructor]
            internal ErrorHandler(
                    IParent<AbstractNode> parent,
                    BridaNia.ObjectKeys.ObjectKey key,
                    string name
            ) : base(parent, key)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                this.EnterWriteLock();
                try
                {
                    this.SetName(name);

                    this.InitializeDefaultValues();

                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            // Rebuilds a node from undo data. Fields are read in exactly the order Serialize
            // writes them: name, exception, abort flag, log flag, custom name, suffix flag, then
            // metadata. Reading in a different order would put values into the wrong fields.
            public ErrorHandler(
                    IUndoDeserializer reader
            ) : base(reader)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                // The name is read straight into the field. SetName is not called and no name
                // recalculation runs.
                reader.Read(out this._name);
                reader.Read<AbstractException>(out this._exception);
                reader.Read(out this._abortTransaction);
                reader.Read(out this._logError);
                reader.Read(out this._customName);
                reader.Read(out this._customNameIsSuffix);
                reader.Read<ISSSequence<AbstractMetadata>>(out this._metadata);

                // A null metadata sequence read from the stream is replaced by an empty one, so
                // the Metadata property never yields null.
                if (this._metadata == null)
                {
                    this._metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            // The writer counterpart of the undo-reader constructor. Any change to the order of
            // writes here must be made to the reads there as well.
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Name is written only for undo. In other binary streams it is not stored, and it
                // can be rebuilt from CustomName, CustomNameIsSuffix and the exception prefix.
                if (writer.ForUndo)
                {
                    writer.Write(this._name);
                }
                // Every other field is written only when the writer accepts that property's
                // metadata. The exception is written as an ISSSerializable reference.
                if (writer.ShouldSerialize(ErrorHandler.ExceptionPropertyMetadata))
                {
                    writer.Write(this._exception as ISSSerializable);
                }
                if (writer.ShouldSerialize(ErrorHandler.AbortTransactionPropertyMetadata))
                {
                    writer.Write(this._abortTransaction);
                }
                if (writer.ShouldSerialize(ErrorHandler.LogErrorPropertyMetadata))
                {
                    writer.Write(this._logError);
                }
                if (writer.ShouldSerialize(ErrorHandler.CustomNamePropertyMetadata))
                {
                    writer.Write(this._customName);
                }
                if (writer.ShouldSerialize(ErrorHandler.CustomNameIsSuffixPropertyMetadata))
                {
                    writer.Write(this._customNameIsSuffix);
                }
                if (writer.ShouldSerialize(ErrorHandler.MetadataCollectionMetadata))
                {
                    writer.Write(this.Metadata);
                }
            }

            // Name is not read here. OnAfterLoad rebuilds it from CustomName, CustomNameIsSuffix
            // and the exception once loading finishes.
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // The exception is loaded as a reference keyed by ExceptionPropertyMetadata rather
                // than as an inline value.
                this._exception = loader.LoadReference<AbstractException>(this, ErrorHandler.ExceptionPropertyMetadata);
                this._abortTransaction = loader.GetBoolean(ErrorHandler.AbortTransactionPropertyMetadata);
                this._logError = loader.GetBoolean(ErrorHandler.LogErrorPropertyMetadata);
                this._customName = loader.GetString(ErrorHandler.CustomNamePropertyMetadata);
                this._customNameIsSuffix = loader.GetBoolean(ErrorHandler.CustomNameIsSuffixPropertyMetadata);
            }

            // Name is saved as an attribute only for a document saver. Other savers store just the
            // custom-name parts, and OnAfterLoad derives the name from those parts.
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.IsDocSaver)
                {
                    // Don't remove manual 'Name' attribute alllowed for non sources serializer
                    saver.AddAttribute(ErrorHandler.NamePropertyMetadata, this.Name);
                }
                // Each remaining property is saved only when the saver's ShouldSave accepts it for
                // this object. The exception is saved through SaveReference.
                if (saver.ShouldSave(this, ErrorHandler.ExceptionPropertyMetadata))
                {
                    saver.SaveReference(this, ErrorHandler.ExceptionPropertyMetadata, null, this._exception == null ? null : this._exception);
                }
                if (saver.ShouldSave(this, ErrorHandler.AbortTransactionPropertyMetadata))
                {
                    saver.AddAttribute(ErrorHandler.AbortTransactionPropertyMetadata, this._abortTransaction);
                }
                if (saver.ShouldSave(this, ErrorHandler.LogErrorPropertyMetadata))
                {
                    saver.AddAttribute(ErrorHandler.LogErrorPropertyMetadata, this._logError);
                }
                if (saver.ShouldSave(this, ErrorHandler.CustomNamePropertyMetadata))
                {
                    saver.AddAttribute(ErrorHandler.CustomNamePropertyMetadata, this._customName);
                }
                if (saver.ShouldSave(this, ErrorHandler.CustomNameIsSuffixPropertyMetadata))
                {
                    saver.AddAttribute(ErrorHandler.CustomNameIsSuffixPropertyMetadata, this._customNameIsSuffix);
                }
            }

            // After the base children are loaded, the metadata children are loaded into the
            // Metadata collection index, but only if the loader accepts that collection.
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ErrorHandler.MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            // Passes the Metadata collection together with its current count to the saver, after
            // the base class has saved its own children.
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ErrorHandler.MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, ErrorHandler.MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
                }
            }

            // Redirects the exception link when the referenced object is replaced.
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // The object casts force a reference-identity comparison, so an overloaded ==
                // operator cannot make two distinct objects match.
                if (this._exception != null && (object) previousObject == (object) this._exception)
                {
                    // A replacement that is not an AbstractException becomes null through "as",
                    // which clears the link. The change goes through SetException with the
                    // ReferenceReplaced reason, not through a direct field write.
                    var value = newObject as AbstractException;
                    this.SetException(value, SetReason.ReferenceReplaced);
                }
            }

            // Drops the exception link when the referenced object goes away. It asserts first that
            // the owning eSpace is not tracking changes.
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if (this._exception != null && (object) previousObject == (object) this._exception)
                {
                    // The field is cleared directly. No setter runs and no property update is
                    // raised.
                    this._exception = null;
                }
            }

            // Lists the objects this node refers to: every object from the base class first, then
            // the exception if one is set. A node with no exception adds nothing.
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    // base
                    foreach (var objRef in base.ReferedObjects)
                    {
                        yield return objRef;
                    }
                    if (this._exception != null)
                        yield return this._exception;
                }
            }
            // After a merge, raises a property update for each property that wasSet reports as
            // written. Properties the merge skipped raise no event.
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(ErrorHandler.NamePropertyMetadata))
                {
                    this.OnPropertyUpdate(ErrorHandler.NamePropertyMetadata);
                }
                if (wasSet(ErrorHandler.ExceptionPropertyMetadata))
                {
                    this.OnPropertyUpdate(ErrorHandler.ExceptionPropertyMetadata);
                }
                if (wasSet(ErrorHandler.AbortTransactionPropertyMetadata))
                {
                    this.OnPropertyUpdate(ErrorHandler.AbortTransactionPropertyMetadata);
                }
                if (wasSet(ErrorHandler.LogErrorPropertyMetadata))
                {
                    this.OnPropertyUpdate(ErrorHandler.LogErrorPropertyMetadata);
                }
                if (wasSet(ErrorHandler.CustomNamePropertyMetadata))
                {
                    this.OnPropertyUpdate(ErrorHandler.CustomNamePropertyMetadata);
                }
                if (wasSet(ErrorHandler.CustomNameIsSuffixPropertyMetadata))
                {
                    this.OnPropertyUpdate(ErrorHandler.CustomNameIsSuffixPropertyMetadata);
                }
            }
            // Copies each property from the matched foreign node, unless the match says to skip
            // it. A skipped property is added to skippedProperties; any other is set with
            // SetReason.Merge. Name is copied before CustomName and CustomNameIsSuffix.
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast assumes the matched foreign object is also an ErrorHandler.
                var foreignObject = (ErrorHandler) this.Match.ForeignObject;
                if (this.Match.SkipProperty(ErrorHandler.NamePropertyMetadata))
                {
                    skippedProperties.Add(ErrorHandler.NamePropertyMetadata);
                    // Nothing to do
                }
                else
                {
                    this.SetName(foreignObject.Name, SetReason.Merge);
                }
                if (this.Match.SkipProperty(ErrorHandler.ExceptionPropertyMetadata))
                {
                    skippedProperties.Add(ErrorHandler.ExceptionPropertyMetadata);
                    // Nothing to do
                }
                else
                {
                    var tempValue = foreignObject.Exception;
                    // The foreign exception belongs to the other model, so it is mapped to its
                    // local counterpart through MatchTree. A null foreign value stays null.
                    var valueToSet = tempValue == null ? null : (AbstractException) this.MatchTree.ForeignToLocal(tempValue);
                    // A local counterpart that is a zombie is replaced by null, so the merged node
                    // ends up with no exception rather than a link to it.
                    if (valueToSet != null && valueToSet.IsZombie)
                    {
                        // cannot link with zombies
                        valueToSet = null;
                    }
                    this.SetException(valueToSet, SetReason.Merge);
                }
                if (this.Match.SkipProperty(ErrorHandler.AbortTransactionPropertyMetadata))
                {
                    skippedProperties.Add(ErrorHandler.AbortTransactionPropertyMetadata);
                    // Nothing to do
                }
                else
                {
                    this.SetAbortTransaction(foreignObject.AbortTransaction, SetReason.Merge);
                }
                if (this.Match.SkipProperty(ErrorHandler.LogErrorPropertyMetadata))
                {
                    skippedProperties.Add(ErrorHandler.LogErrorPropertyMetadata);
                    // Nothing to do
                }
                else
                {
                    this.SetLogError(foreignObject.LogError, SetReason.Merge);
                }
                if (this.Match.SkipProperty(ErrorHandler.CustomNamePropertyMetadata))
                {
                    skippedProperties.Add(ErrorHandler.CustomNamePropertyMetadata);
                    // Nothing to do
                }
                else
                {
                    this.SetCustomName(foreignObject.CustomName, SetReason.Merge);
                }
                if (this.Match.SkipProperty(ErrorHandler.CustomNameIsSuffixPropertyMetadata))
                {
                    skippedProperties.Add(ErrorHandler.CustomNameIsSuffixPropertyMetadata);
                    // Nothing to do
                }
                else
                {
                    this.SetCustomNameIsSuffix(foreignObject.CustomNameIsSuffix, SetReason.Merge);
                }
            }

            // Error handlers are never excluded from scope, whatever the context or the property
            // being edited.
            protected sealed override bool InnerExcludeFromScope(
                AbstractObject context,
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            // Scope lookups wrap this node in an ErrorHandlerScopeEntry under the given parent
            // entry and context.
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(
                ServiceStudio.Scope.ScopeEntry parent,
                AbstractObject context)
            {
                return new ErrorHandlerScopeEntry(parent, context, this);
            }

            // The top-level scope cache is built by ErrorHandlerScopeCache from this node.
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ErrorHandlerScopeCache(this);
            }

            // Once loading ends, the name field is overwritten with the value computed from the
            // loaded custom-name parts. This bypasses SetName, so no update notification is
            // raised.
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                this._name = this.CalculateName();
            }

            // Rebuilds the name from the node's current CustomName and CustomNameIsSuffix values.
            internal void RefreshName()
            {
                this.RefreshName(this.CustomName, this.CustomNameIsSuffix);
            }

            // Does nothing while a name is being set or refreshed, which stops recursion through
            // SetName.
            private void RefreshName(string customName, bool customNameIsSuffix)
            {
                if (!this.settingName && !this.refreshingName)
                {
                    this.refreshingName = true;
                    try
                    {
                        // In suffix mode the prefix is concatenated in front of the custom name.
                        // If the prefix is "Err" and CustomName is "Handler", the name becomes
                        // "ErrHandler". A null prefix concatenates as an empty string, so the
                        // result is just CustomName.
                        if (customNameIsSuffix)
                        {
                            this.SetName(this.GetNamePrefix() + customName);
                        }
                        else
                        {
                            this.SetName(customName);
                        }
                    }
                    finally
                    {
                        // The flag is reset in finally so that a failing SetName cannot leave
                        // refreshes blocked permanently.
                        this.refreshingName = false;
                    }
                }
            }

            // Applies the same formula as RefreshName but returns the value instead of setting it.
            // Outside suffix mode it returns CustomName unchanged, which may be null.
            private string CalculateName()
            {
                if (!this.CustomNameIsSuffix)
                {
                    return this.CustomName;
                }
                else
                {
                    return this.GetNamePrefix() + this.CustomName;
                }
            }

            // Writes a computed name straight into the field, but only if no name operation is in
            // progress, the owning eSpace is loading, and the feature flag is on. It returns true
            // only when the computed name is not null. In every other case it changes nothing and
            // returns false.
            private bool TryCalculateNameWhileLoading()
            {
                if (!this.settingName &&
                    !this.refreshingName &&
                    this.OwnerESpace.IsLoading &&
                    FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
                {
                    this._name = CalculateName();
                    return this._name != null;
                }
                return false;
            }

            // The inverse of RefreshName: it splits the current name into a prefix part and
            // CustomName. It is skipped while a name is being set or while the caller has asked
            // that the cache properties not be derived.
            private void RefreshNameCacheProperties()
            {
                if (!this.settingName && !this.settingNameCacheProperties)
                {
                    // settingName stays raised while CustomName and CustomNameIsSuffix are
                    // written, so RefreshName does not rebuild Name from the parts midway.
                    this.settingName = true;
                    try
                    {
                        var namePrefix = this.GetNamePrefix();
                        // With prefix "Err", the name "ErrFoo" gives suffix mode and CustomName
                        // "Foo". The name "Err" on its own gives suffix mode and an empty
                        // CustomName. An empty prefix never produces suffix mode.
                        if (!namePrefix.IsEmpty() && !this._name.IsEmpty() && this._name.StartsWith(namePrefix))
                        {
                            this.CustomNameIsSuffix = true;
                            this.CustomName = this._name.Substring(namePrefix.Length);
                        }
                        else
                        {
                            // A name that does not start with the prefix is kept whole as
                            // CustomName, with suffix mode off.
                            this.CustomNameIsSuffix = false;
                            this.CustomName = this._name;

                            // If an exception is set and the whole-name CustomName is non-empty
                            // and counts as a default name, the name is replaced by the
                            // exception's base name.
                            if (this.Exception != null && !this.CustomName.IsEmpty() && this.IsDefaultName(this.CustomName))
                            {
                                // Ensure that the exception base name is used instead of
                                // the store default name while the name is not set
                                this.SetName(this.Exception.GetBaseNameForCalculatedName(this));
                            }
                        }
                    }
                    finally
                    {
                        this.settingName = false;
                    }
                }
            }

            // Exposes the same prefix that this node's own name logic uses.
            string IObjectWithCalculatedName.NamePrefix => this.GetNamePrefix();

            // The instance form passes the current exception and this node's kind, with no
            // previous value.
            private string GetNamePrefix()
            {
                // IMPORTANT: When changing this code, make sure to propagate the same changes to
                // the static version below
                return GetNamePrefix(this.Exception, null, this.AbstractObjectKind);
            }

            // Asks the name provider for a base name. With no provider, the prefix is null. A
            // non-empty base name is passed through FixName, using the kind's extended-name flag
            // and name limit, and then trimmed. A null or empty prefix is returned unchanged.
            private static string GetNamePrefix(
                IObject nameProvider,
                PreviousValue previousValue,
                AbstractObjectKind kind)
            {
                string prefix = null;
                if (nameProvider != null)
                {
                    prefix = nameProvider.GetBaseNameForCalculatedName(kind);
                }

                if (!prefix.IsEmpty())
                {
                    prefix = prefix.FixName(kind.HasExtendedName, kind.NameLimit).Trim();
                }

                return prefix;
            }

            // When the referenced exception is renamed, the name is rebuilt so that any prefix
            // follows the new exception name. In whole-name mode RefreshName sets CustomName as it
            // stands, so such a name does not change.
            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
            {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
                if (referedObject == this.Exception)
                {
                    this.RefreshName();
                }
            }

            // The order of steps matters. Imports refresh first. Custom-name changes then rebuild
            // Name, and exception changes adjust it. Name changes re-derive the custom-name parts.
            // Only after all of that do the base refresh and, for imports and merges, the
            // exception coercion run.
            protected override void InnerRefreshState(
                    RefreshReason reason,
                    System.Func<PropertyMetadata, bool> wasSet,
                    System.Func<string, IImportAdditionalData> additionalDataGetter
            )
            {
                // An imported node recomputes its name from the custom-name parts, so the prefix
                // matches the exception in the target model.
                if (reason == RefreshReason.ImportedObject)
                {
                    this.RefreshName();
                }

                // settingNameCacheProperties is raised during this RefreshName so that the name it
                // sets is not split back into the parts that were just changed.
                if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
                {
                    var isSettingNameCacheProperties = this.settingNameCacheProperties;
                    this.settingNameCacheProperties = true;
                    this.RefreshName();
                    this.settingNameCacheProperties = isSettingNameCacheProperties;
                }

                // Reacts to a new or cleared exception reference.
                if (wasSet(ExceptionPropertyMetadata))
                {
                    if (this.Exception != null)
                    {
                        // A name that is not in suffix mode and is empty or a default name takes
                        // the new exception's base name in full. Any other name is rebuilt through
                        // RefreshName, so in suffix mode it takes the new prefix.
                        if (!this.CustomNameIsSuffix && (this.CustomName.IsEmpty() || IsDefaultName(this.CustomName)))
                        {
                            SetName(this.Exception.GetBaseNameForCalculatedName(this));
                        }
                        else
                        {
                            this.RefreshName();
                        }
                    }
                    else if (!this.settingName)
                    {
                        this.settingName = true;
                        try
                        {
                            this.CustomNameIsSuffix = false;
                            this.CustomName = this.Name;
                        }
                        finally
                        {
                            this.settingName = false;
                        }
                    }
                }

                // A directly set name is split into CustomName and CustomNameIsSuffix, so the
                // cached parts stay consistent with it.
                if (wasSet(NamePropertyMetadata))
                {
                    this.RefreshNameCacheProperties();
                }

                // The base refresh runs after this node's name has settled.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // For imported and merged nodes only, the exception descriptor coerces its value,
                // keeping the previous value.
                if (reason == RefreshReason.ImportedObject ||
                    reason == RefreshReason.MergedObject)
                {
                    ErrorHandler.ExceptionPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            // A name is required for error handlers. It is never optional.
            bool IObjectWithWritableName.NameIsOptional => false;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
        }
    }
}
