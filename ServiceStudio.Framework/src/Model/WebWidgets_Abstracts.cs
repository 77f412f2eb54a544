/*
 * Models a web block instance placed as a widget, holding its name, a reference to a source web
 * block with a previous value, a design mode, a custom name with a suffix flag, and three child
 * collections: arguments, placeholder arguments and reference parameter arguments. The
 * constructors start the collections as shared empty instances, and most of them set the name and
 * default design mode under the write lock. The undo constructor reads fields back in the order
 * that Serialize writes them. The explicit IParent implementations wrap each child change in the
 * owning eSpace's scope-cache call and then raise collection and child notifications. Static
 * delegates, metadata and descriptors expose every property and collection to generic tooling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
#pragma warning disable CA2007,CA1510
using System.Diagnostics.CodeAnalysis;
#pragma warning restore CA2007,CA1510
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Collections;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using C5;
using BridaNia.RuntimeCommon;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
#pragma warning disable 1591
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        [CheckInvariants]
        public abstract partial class AbstractWebBlockInstance : AbstractTopLevelWidget, IWebBlockInstanceWidget, IPlaceholdersConsumer, IWidgetWithVariables, IParent<PlaceholderArgument>, IParent<ReferenceParameterArgument>
        {

            //Default values
            public global::BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue
            {
                // The property is get-only, so its value can come only from an initializer or a
                // constructor of this class. It is read by InitializeDefaultValues and by the
                // default-value lambda of DesignModePropertyDescriptor.
                [DebuggerStepThrough]
                get;
            }

            /// <summary>
            /// The default design mode is applied only when the current value equals the enum's
            /// default. An explicitly stored design mode is never overwritten, but a value equal to
            /// the enum default is indistinguishable from an unset one.
            /// </summary>
            [DebuggerStepThrough]
            private void InitializeDefaultValues()
            {
                // The test compares against default(DesignMode), which is the enum's zero value.
                // If DesignMode still holds that zero value, for example right after construction,
                // it is replaced with DesignModeDefaultValue. Any other value is left as it is.
                if (DesignMode == default(global::BridaNia.Model.Implementation.Enumerations.DesignMode))
                {
                    // This assignment goes through the DesignMode property, not _designMode.
                    // Whatever the setter does therefore also runs during construction, which is
                    // why the callers hold the write lock around it.
                    DesignMode = DesignModeDefaultValue;
                }
            }

            /// <summary>
            /// Each typed overload only narrows which parent kinds callers may pass, then casts to
            /// IParent&lt;AbstractTopLevelWidget&gt; and delegates to the shared constructor. An
            /// explicit cast from a non-sealed class to an interface always compiles. If one of
            /// these parent types stopped implementing that interface, the failure would surface
            /// only at runtime as an InvalidCastException.
            /// </summary>
            protected AbstractWebBlockInstance(Nodes.AbstractWebContentNode parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast as the one above, here for a custom
            /// placeholder parent.
            /// </summary>
            protected AbstractWebBlockInstance(CustomPlaceholderWidget parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for a cell parent.
            /// </summary>
            protected AbstractWebBlockInstance(AbstractCell parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for a container parent.
            /// </summary>
            protected AbstractWebBlockInstance(AbstractContainer parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for an if-branch parent.
            /// </summary>
            protected AbstractWebBlockInstance(IfBranch parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for a list-records parent.
            /// </summary>
            protected AbstractWebBlockInstance(ListRecords parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for a link parent.
            /// </summary>
            protected AbstractWebBlockInstance(Link parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for an email-link parent.
            /// </summary>
            protected AbstractWebBlockInstance(EmailLink parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for a placeholder parent.
            /// </summary>
            protected AbstractWebBlockInstance(Placeholder parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// This overload is the same pass-through cast, for a placeholder argument parent, so a
            /// block instance can sit inside another block instance's placeholder argument.
            /// </summary>
            protected AbstractWebBlockInstance(PlaceholderArgument parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }
            /// <summary>
            /// All public constructors funnel here. The collections start as shared empty instances
            /// and are only materialized when the first child is added. The name and default values
            /// are set under the write lock, and the finally block releases the lock even if
            /// SetName throws.
            /// </summary>
            protected AbstractWebBlockInstance(IParent<AbstractTopLevelWidget> parent, string name)
                : base(parent)
            {
            // These assignments are in the constructor body, so they run after base(parent) has
            // finished. Any virtual member that the base constructor calls and that reads these
            // collections sees null, not the empty instances.
            _arguments = Collections.EmptyCollection<Argument>();
            _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
            _referenceParameterArguments = Collections.EmptyCollection<ReferenceParameterArgument>();
                // The write lock is taken only after the collections are set. Anything SetName or
                // InitializeDefaultValues triggers therefore sees non-null collections.
                EnterWriteLock();
                    try
                    {
                        // The name goes through SetName, the same path NamePropertyDescriptor
                        // uses, rather than being written to _name directly as the undo
                        // constructor does.
                        this.SetName(name);
                        // Defaults are applied after the name is set, and inside the same lock, so
                        // both changes belong to one locked section.
                        InitializeDefaultValues();
                    }
                    finally
                    {
                        // This is the only release of the lock taken above. Moving code outside
                        // the try block would leave the lock held if that code threw.
                        ExitWriteLock();
                    }
            }

            /// <summary>
            /// This key-only constructor leaves the name unset and does not apply the default
            /// design mode. The caller is expected to fill those in, for example while loading.
            /// </summary>
            protected AbstractWebBlockInstance(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            // No lock is taken here because nothing beyond the empty collections is assigned. Name
            // and design mode keep whatever values their fields start with.
            _arguments = Collections.EmptyCollection<Argument>();
            _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
            _referenceParameterArguments = Collections.EmptyCollection<ReferenceParameterArgument>();
            }

            /// <summary>
            /// This constructor is like the parent-only one but keeps a given object key. It is
            /// used where identity must be preserved.
            /// </summary>
            protected internal AbstractWebBlockInstance(IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent, key)
            {
            _arguments = Collections.EmptyCollection<Argument>();
            _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
            _referenceParameterArguments = Collections.EmptyCollection<ReferenceParameterArgument>();
                // The locking pattern is identical to the parent-and-name constructor. The only
                // difference is that base(parent, key) keeps the supplied key instead of creating
                // one.
                EnterWriteLock();
                    try
                    {
                        this.SetName(name);
                        InitializeDefaultValues();
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
            }
            /// <summary>
            /// The undo constructor restores fields directly instead of going through setters. No
            /// change notifications or default-value logic run, so a stored default design mode
            /// stays exactly as saved.
            /// </summary>
            protected AbstractWebBlockInstance(IUndoDeserializer reader)
                : base(reader)
            {
            // These empty instances are overwritten by the reads below. They are set before the
            // reads so the fields already hold non-null values while the reader runs.
            _arguments = Collections.EmptyCollection<Argument>();
            _placeholderArguments = Collections.EmptySequence<PlaceholderArgument>();
            _referenceParameterArguments = Collections.EmptyCollection<ReferenceParameterArgument>();
                // The undo reader reads fields in the exact order Serialize writes them when
                // ForUndo is set: name, source block, its previous value, design mode, custom
                // name, suffix flag, then the three argument collections. Adding, removing or
                // reordering a field on either side shifts every later read and corrupts the
                // restored object.
                reader.Read(out _name);
                // The source block and its previous value are read as a pair.
                // PreviousSourceWebBlockValue belongs to SourceWebBlock, so restoring one without
                // the other would leave them out of step.
                reader.Read(out _sourceWebBlock);
                reader.Read(out _previousSourceWebBlockValue);
                reader.Read(out _designMode);
                reader.Read(out _customName);
                reader.Read(out _customNameIsSuffix);
                // A serialized collection may come back null. It is replaced with the shared empty
                // instance so every later access can skip null checks, matching what the other
                // constructors set up.
                reader.Read(out _arguments);   
                    if (_arguments == null)
                    {
                        // Memory optimization
                        _arguments =  Collections.EmptyCollection<Argument>();
                    }
                reader.Read(out _placeholderArguments);   
                    if (_placeholderArguments == null)
                    {
                        // Memory optimization
                        _placeholderArguments =  Collections.EmptySequence<PlaceholderArgument>();
                    }
                reader.Read(out _referenceParameterArguments);   
                    if (_referenceParameterArguments == null)
                    {
                        // Memory optimization
                        _referenceParameterArguments =  Collections.EmptyCollection<ReferenceParameterArgument>();
                    }
            }

            /// <summary>
            /// This is an explicit interface implementation, so it is reachable only through an
            /// IParent&lt;PlaceholderArgument&gt; reference, not as a public method of the widget.
            /// </summary>
            [DebuggerStepThrough]
            void IParent<PlaceholderArgument>.RemoveChild(PlaceholderArgument child)
            {
                // The index is taken before the removal so that OnAfterChildRemoved can report
                // where the child stood. PlaceholderArguments is a sequence, so the position
                // carries meaning. AndCheckResult fails when the child is not in the collection.
                int indexInParent = PlaceholderArguments.IndexOf(child).AndCheckResult();

                // The removal runs inside DoModelChangeAffectingScopeCaches because dropping an
                // argument can change name scopes. The collection update and removal notifications
                // run only after the change completes.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // Removal is by the position captured before the lambda. For example, if the
                    // child sits at index 2 of three entries, RemoveAt(2) drops it and
                    // OnAfterChildRemoved later receives 2.
                    PlaceholderArguments.RemoveAt(indexInParent);
                });

                // Null metadata, a null owner and false are passed because this removal is itself
                // the original change, not one forwarded from a nested child.
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                // The listener receives the removed child together with its former index. At this
                // point the child is no longer in PlaceholderArguments.
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// A change inside a placeholder argument is propagated upward. The original metadata
            /// and owner are forwarded unchanged, so listeners higher up can tell which nested
            /// property actually changed.
            /// </summary>
            [DebuggerStepThrough]
            void IParent<PlaceholderArgument>.OnChildUpdate(PlaceholderArgument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // ignoreChangeTracking is passed through as received, so a child change marked as
                // untracked stays untracked at this level.
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child argument is ignored, because every placeholder argument belongs to the
            /// single PlaceholderArgumentsCollectionMetadata.
            /// </summary>
            [DebuggerStepThrough]
            ServiceStudio.Model.CollectionMetadata IParent<PlaceholderArgument>.GetChildCollectionMetadata(PlaceholderArgument child)
            {
                return PlaceholderArgumentsCollectionMetadata;
            }
            /// <summary>
            /// The live collection property is returned, not a copy. Callers that modify it bypass
            /// the notifications raised by RemoveChild.
            /// </summary>
            [DebuggerStepThrough]
            ISSCollection<PlaceholderArgument> IParent<PlaceholderArgument>.GetChildCollection(PlaceholderArgument child)
            {
                return PlaceholderArguments;
            }

            /// <summary>
            /// This is the add path for reference parameter arguments. Unlike removal, the
            /// scope-cache call receives the caller's lazy-loading flag instead of a fixed false.
            /// </summary>
            [DebuggerStepThrough]
            void IParent<ReferenceParameterArgument>.AddChild(ReferenceParameterArgument child, bool isLazyLoading)
            {
                // isLazyLoading is passed through so that children added while loading are treated
                // differently by the scope cache handling from children added by an edit.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Collections.Initialize runs before Add because the field may still hold the
                    // shared empty collection set in the constructor. That empty instance must not
                    // be modified.
                    ReferenceParameterArguments = Collections.Initialize(ReferenceParameterArguments, this, ReferenceParameterArgumentsCollectionMetadata);
                    // The result of Add is checked, so an add that the collection reports as
                    // failed is treated as an error and not silently dropped.
                    ReferenceParameterArguments.Add(child).AndCheckResult();
                });
                // This is the opposite order from removal: the child is announced as added before
                // the collection update. Removal raises the collection update first and then
                // OnAfterChildRemoved.
                OnAfterChildAdded(child);
                // ChildCreated is raised with null metadata and false, the same pattern removal
                // uses, because the addition is itself the original change.
                OnCollectionUpdate(ReferenceParameterArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            /// <summary>
            /// Unlike the placeholder removal, no IndexOf lookup runs before the change.
            /// ReferenceParameterArguments is an unordered collection, not a sequence.
            /// </summary>
            [DebuggerStepThrough]
            void IParent<ReferenceParameterArgument>.RemoveChild(ReferenceParameterArgument child)
            {
            // Reference parameter arguments are removed by value, not by position, so no index is
            // known. Minus one is passed to OnAfterChildRemoved in place of a real position.
            int indexInParent = -1;

                // Removal always passes false for lazy loading, because a removal is treated as an
                // edit and not as part of loading.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // AndCheckResult fails when the child is not present, so removing a child
                    // twice is treated as an error rather than ignored.
                    ReferenceParameterArguments.Remove(child).AndCheckResult();
                });

                // The collection update with ChildDeleted comes first, followed by
                // OnAfterChildRemoved with an index of minus one. This matches the order of the
                // placeholder removal.
                OnCollectionUpdate(ReferenceParameterArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// This mirrors the placeholder OnChildUpdate. Nested changes are forwarded with their
            /// original metadata and owner, and the collection update is raised before
            /// OnAfterChildUpdated.
            /// </summary>
            [DebuggerStepThrough]
            void IParent<ReferenceParameterArgument>.OnChildUpdate(ReferenceParameterArgument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ReferenceParameterArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child is ignored, because all reference parameter arguments share one collection
            /// metadata.
            /// </summary>
            [DebuggerStepThrough]
            ServiceStudio.Model.CollectionMetadata IParent<ReferenceParameterArgument>.GetChildCollectionMetadata(ReferenceParameterArgument child)
            {
                return ReferenceParameterArgumentsCollectionMetadata;
            }
            /// <summary>
            /// The live collection is returned, just as for placeholder arguments.
            /// </summary>
            [DebuggerStepThrough]
            ISSCollection<ReferenceParameterArgument> IParent<ReferenceParameterArgument>.GetChildCollection(ReferenceParameterArgument child)
            {
                return ReferenceParameterArguments;
            }

            /// <summary>
            /// This maps a child kind to the collection that holds it. Any kind not listed here
            /// falls through to the base class, so a new child collection must be added here as
            /// well.
            /// </summary>
            [DebuggerStepThrough]
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Kinds are compared by reference against each kind's singleton Instance. A kind
                // that is a different object, even one with the same meaning, does not match here.
                if (kind == Argument.Kind.Instance)
                    return ArgumentsCollectionMetadata;
                // The kind is qualified through WebWidgets so that it resolves to the nested
                // PlaceholderArgument type of this static class.
                if (kind == WebWidgets.PlaceholderArgument.Kind.Instance)
                    return PlaceholderArgumentsCollectionMetadata;
                if (kind == ReferenceParameterArgument.Kind.Instance)
                    return ReferenceParameterArgumentsCollectionMetadata;

                // Any kind not matched above, such as kinds of collections declared on
                // AbstractTopLevelWidget, is resolved by the base class.
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #region Property name

            /// <summary>
            /// This getter reads _name directly. Unlike the descriptor's getter, which goes through
            /// the Name property, it runs no accessor logic.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, string> _nameGetter = (AbstractWebBlockInstance obj) => obj._name;
            /// <summary>
            /// This setter writes _name directly and so skips SetName, just as the undo constructor
            /// does.
            /// </summary>
            private static readonly global::System.Action<AbstractWebBlockInstance, string> _nameSetter = (AbstractWebBlockInstance obj, string val) => { obj._name = val; };

            /// <summary>
            /// The metadata is built once when the type is initialized. The setter is private, so
            /// only code in this class can replace it.
            /// </summary>
            public static PropertyMetadata NamePropertyMetadata { get; private set; } = new PropertyMetadata(
                "Name",
                "Name",
                true,
                string.Empty,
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

            /// <summary>
            /// The descriptor's getter reads the Name property, and its setter calls SetName. Edits
            /// made through generic property tooling therefore follow the same path as the
            /// constructors.
            /// </summary>
            public static global::ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractWebBlockInstance> NamePropertyDescriptor { get; } = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractWebBlockInstance>(
                new PropertyDescriptorInfo(
                    global::BridaNia.MetaModel.Enumerations.PropertyType.Name,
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
                    (ServiceStudio.Model.Interfaces.IObject obj) => null,
                    null
                ),
                (AbstractWebBlockInstance o) => NamePropertyMetadata,
                (AbstractWebBlockInstance obj) => obj.Name,
                (AbstractWebBlockInstance obj, string val) => obj.SetName(val)
            );

            #endregion

            #region Property SourceWebBlock

            /// <summary>
            /// These four delegates read and write _sourceWebBlock and _previousSourceWebBlockValue
            /// directly, without going through the SourceWebBlock or PreviousSourceWebBlockValue
            /// properties.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, global::ServiceStudio.Model.Interfaces.IServerWebBlock> _sourceWebBlockGetter = (AbstractWebBlockInstance obj) => obj._sourceWebBlock;
            private static readonly global::System.Action<AbstractWebBlockInstance, global::ServiceStudio.Model.Interfaces.IServerWebBlock> _sourceWebBlockSetter = (AbstractWebBlockInstance obj, global::ServiceStudio.Model.Interfaces.IServerWebBlock val) => { obj._sourceWebBlock = val; };
            private static readonly global::System.Func<AbstractWebBlockInstance, PreviousValue> _previousSourceWebBlockValueGetter = (AbstractWebBlockInstance obj) => obj._previousSourceWebBlockValue;
            private static readonly global::System.Action<AbstractWebBlockInstance, PreviousValue> _previousSourceWebBlockValueSetter = (AbstractWebBlockInstance obj, PreviousValue val) => { obj._previousSourceWebBlockValue = val; };

            /// <summary>
            /// This is the only property metadata here whose final argument is a delegate rather
            /// than null. For any object, the delegate returns the WebBlock node kind instance.
            /// </summary>
            public static PropertyMetadata SourceWebBlockPropertyMetadata { get; private set; } = new PropertyMetadata(
                "SourceWebBlock",
                "SourceWebBlock",
                false,
                string.Empty,
                true,
                true,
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
                false,
                false,
                (AbstractObject obj) => global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNodeKind<ServiceStudio.Model.Nodes.WebBlock.Kind>.Instance 
            );
            /// <summary>
            /// PreviousSourceWebBlockValue is the companion of SourceWebBlock. The reference
            /// descriptor reads and writes both, and the previous-value descriptor points back to
            /// SourceWebBlockPropertyDescriptor.
            /// </summary>
            public static PropertyMetadata PreviousSourceWebBlockValuePropertyMetadata { get; private set; } = new PropertyMetadata(
                "PreviousSourceWebBlockValue",
                "",
                false,
                string.Empty,
                true,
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
                false,
                true,
                null
            );

            /// <summary>
            /// The descriptor takes five delegates: metadata, reference getter and setter, and
            /// previous-value getter and setter. Metadata is returned through a lambda, so it is
            /// read when the descriptor asks for it, and its declaration order relative to this
            /// descriptor does not matter.
            /// </summary>
            public static global::ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<AbstractWebBlockInstance,  global::ServiceStudio.Model.Interfaces.IServerWebBlock> SourceWebBlockPropertyDescriptor { get; } = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<AbstractWebBlockInstance,  global::ServiceStudio.Model.Interfaces.IServerWebBlock>(
                new PropertyDescriptorInfo(
                    global::BridaNia.MetaModel.Enumerations.PropertyType.ReferenceKey,
                    "SourceWebBlock",
                    "Source Web Block",
                    "ServiceStudio.Framework/Images/WebBlock.ico",
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) => null,
                    null
                ), 
                (AbstractWebBlockInstance o) => SourceWebBlockPropertyMetadata,
                (AbstractWebBlockInstance obj) => obj.SourceWebBlock,
                (AbstractWebBlockInstance obj, global::ServiceStudio.Model.Interfaces.IServerWebBlock val) => obj.SourceWebBlock = val,
                (AbstractWebBlockInstance obj) => obj.PreviousSourceWebBlockValue,
                (AbstractWebBlockInstance obj, PreviousValue val) => obj.PreviousSourceWebBlockValue = val
            );
            /// <summary>
            /// This descriptor shares its target with the SourceWebBlock descriptor above, so that
            /// one must be initialized first. Static initializers run in textual order, so keep
            /// this declaration below it.
            /// </summary>
            public static global::ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<AbstractWebBlockInstance> PreviousSourceWebBlockValuePropertyDescriptor { get; } = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<AbstractWebBlockInstance>(
                new PropertyDescriptorInfo(
                    global::BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
                    "PreviousSourceWebBlockValue",
                    "PreviousSourceWebBlockValue",
                    null,
                    null,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) => null,
                    null
                ),
                (AbstractWebBlockInstance o) => PreviousSourceWebBlockValuePropertyMetadata,
                (AbstractWebBlockInstance obj) => obj.PreviousSourceWebBlockValue,
                SourceWebBlockPropertyDescriptor
            );

            #endregion

            #region Property DesignMode

            /// <summary>
            /// These delegates bypass the DesignMode property, so InitializeDefaultValues and any
            /// setter logic do not run when they are used.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, global::BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter = (AbstractWebBlockInstance obj) => obj._designMode;
            private static readonly global::System.Action<AbstractWebBlockInstance, global::BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter = (AbstractWebBlockInstance obj, global::BridaNia.Model.Implementation.Enumerations.DesignMode val) => { obj._designMode = val; };

            /// <summary>
            /// DesignMode metadata is built once at type initialization. Serialize passes it to
            /// ShouldSerialize to decide whether _designMode is written.
            /// </summary>
            public static PropertyMetadata DesignModePropertyMetadata { get; private set; } = new PropertyMetadata(
                "DesignMode",
                "",
                false,
                string.Empty,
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
                true,
                null
            );

            /// <summary>
            /// The default-value lambda casts the object to AbstractWebBlockInstance. Passing any
            /// other object type throws InvalidCastException, whereas the other descriptors here
            /// return a constant.
            /// </summary>
            public static global::ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractWebBlockInstance,  global::BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor { get; } = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractWebBlockInstance,  global::BridaNia.Model.Implementation.Enumerations.DesignMode>(
                new PropertyDescriptorInfo(
                    global::BridaNia.MetaModel.Enumerations.PropertyType.Enumeration,
                    "DesignMode",
                    "Design Mode",
                    null,
                    null    ,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) => ((AbstractWebBlockInstance)obj).DesignModeDefaultValue,
                    null
                ), 
                (AbstractWebBlockInstance o) => DesignModePropertyMetadata,
                (AbstractWebBlockInstance obj) => obj.DesignMode,
                (AbstractWebBlockInstance obj, global::BridaNia.Model.Implementation.Enumerations.DesignMode val) => obj.DesignMode = val
            );

            #endregion

            #region Property CustomName

            /// <summary>
            /// These delegates read and write _customName directly, without the CustomName
            /// property.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, string> _customNameGetter = (AbstractWebBlockInstance obj) => obj._customName;
            private static readonly global::System.Action<AbstractWebBlockInstance, string> _customNameSetter = (AbstractWebBlockInstance obj, string val) => { obj._customName = val; };

            /// <summary>
            /// CustomName metadata is used by Serialize to decide whether _customName is written.
            /// </summary>
            public static PropertyMetadata CustomNamePropertyMetadata { get; private set; } = new PropertyMetadata(
                "CustomName",
                "",
                false,
                string.Empty,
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

            /// <summary>
            /// The descriptor's setter assigns through the CustomName property, so any logic in
            /// that setter runs for edits made through generic tooling.
            /// </summary>
            public static global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractWebBlockInstance> CustomNamePropertyDescriptor { get; } = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractWebBlockInstance>(
                new PropertyDescriptorInfo(
                    global::BridaNia.MetaModel.Enumerations.PropertyType.AlphaText,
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
                    (ServiceStudio.Model.Interfaces.IObject obj) => null,
                    null
                ), 
                (AbstractWebBlockInstance o) => CustomNamePropertyMetadata,
                (AbstractWebBlockInstance obj) => obj.CustomName,
                (AbstractWebBlockInstance obj, string val) => obj.CustomName = val,
                false
            );

            #endregion

            #region Property CustomNameIsSuffix

            /// <summary>
            /// These delegates read and write _customNameIsSuffix directly, without the
            /// CustomNameIsSuffix property.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, bool> _customNameIsSuffixGetter = (AbstractWebBlockInstance obj) => obj._customNameIsSuffix;
            private static readonly global::System.Action<AbstractWebBlockInstance, bool> _customNameIsSuffixSetter = (AbstractWebBlockInstance obj, bool val) => { obj._customNameIsSuffix = val; };

            /// <summary>
            /// CustomNameIsSuffix metadata is used by Serialize to decide whether the flag is
            /// written.
            /// </summary>
            public static PropertyMetadata CustomNameIsSuffixPropertyMetadata { get; private set; } = new PropertyMetadata(
                "CustomNameIsSuffix",
                "",
                false,
                string.Empty,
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

            /// <summary>
            /// The descriptor's default-value lambda returns default(Boolean), which is false. An
            /// instance whose flag is false therefore matches the descriptor's default.
            /// </summary>
            public static global::ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractWebBlockInstance> CustomNameIsSuffixPropertyDescriptor { get; } = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractWebBlockInstance>(
                new PropertyDescriptorInfo(
                    global::BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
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
                    (ServiceStudio.Model.Interfaces.IObject obj) => default(Boolean),
                    null
                ), 
                (AbstractWebBlockInstance o) => CustomNameIsSuffixPropertyMetadata,
                (AbstractWebBlockInstance obj) => obj.CustomNameIsSuffix,
                (AbstractWebBlockInstance obj, bool val) => obj.CustomNameIsSuffix = val
            );

            #endregion

            #region Collection ArgumentsCollectionMetadata

            /// <summary>
            /// These delegates expose the Arguments field as ISSCollection, so they may return the
            /// shared empty instance set by the constructors.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, ISSCollection<Argument>> _argumentsGetter = (AbstractWebBlockInstance obj) => obj._arguments;
            private static readonly global::System.Action<AbstractWebBlockInstance, ISSCollection<Argument>> _argumentsSetter = (AbstractWebBlockInstance obj, ISSCollection<Argument> val) => { obj._arguments = val; };

            /// <summary>
            /// Arguments is identified by CollectionIndex.Arguments and accepts Argument.Kind
            /// children. GetChildCollectionMetadataForKind returns this metadata for that kind.
            /// </summary>
            public static CollectionMetadata ArgumentsCollectionMetadata { get; private set; } = new CollectionMetadata(
                global::BridaNia.Model.Implementation.CollectionIndex.Arguments,
                "Arguments",
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(Argument.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false
            );
            #endregion

            #region Collection PlaceholderArgumentsCollectionMetadata

            /// <summary>
            /// Placeholder arguments are typed as ISSSequence, not ISSCollection. That is what
            /// allows the IndexOf and RemoveAt calls in the placeholder RemoveChild.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, ISSSequence<PlaceholderArgument>> _placeholderArgumentsGetter = (AbstractWebBlockInstance obj) => obj._placeholderArguments;
            private static readonly global::System.Action<AbstractWebBlockInstance, ISSSequence<PlaceholderArgument>> _placeholderArgumentsSetter = (AbstractWebBlockInstance obj, ISSSequence<PlaceholderArgument> val) => { obj._placeholderArguments = val; };

            /// <summary>
            /// This metadata is returned for every placeholder argument by
            /// GetChildCollectionMetadata and by GetChildCollectionMetadataForKind.
            /// </summary>
            public static CollectionMetadata PlaceholderArgumentsCollectionMetadata { get; private set; } = new CollectionMetadata(
                global::BridaNia.Model.Implementation.CollectionIndex.PlaceholderArguments,
                "PlaceholderArguments",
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
                typeof(global::ServiceStudio.Model.WebWidgets.PlaceholderArgument.Kind),
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                true,
                false
            );
            #endregion

            #region Collection ReferenceParameterArgumentsCollectionMetadata

            /// <summary>
            /// These delegates read and write the reference parameter argument field directly,
            /// bypassing the Collections.Initialize step that AddChild performs.
            /// </summary>
            private static readonly global::System.Func<AbstractWebBlockInstance, ISSCollection<ReferenceParameterArgument>> _referenceParameterArgumentsGetter = (AbstractWebBlockInstance obj) => obj._referenceParameterArguments;
            private static readonly global::System.Action<AbstractWebBlockInstance, ISSCollection<ReferenceParameterArgument>> _referenceParameterArgumentsSetter = (AbstractWebBlockInstance obj, ISSCollection<ReferenceParameterArgument> val) => { obj._referenceParameterArguments = val; };

            /// <summary>
            /// Unlike the other two collection metadata objects, this one passes null as its name
            /// string. It is identified only by its CollectionIndex and kind type.
            /// </summary>
            public static CollectionMetadata ReferenceParameterArgumentsCollectionMetadata { get; private set; } = new CollectionMetadata(
                global::BridaNia.Model.Implementation.CollectionIndex.ReferenceParameterArguments,
                null,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(ReferenceParameterArgument.Kind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false
            );
            #endregion

            /// <summary>
            /// Base fields are written first, then this class's fields, in the same order the undo
            /// constructor reads them. Each field after the name is written only if the writer
            /// accepts its metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                // The base class writes its own fields first. The undo constructor calls
                // base(reader) before its own reads, so both sides handle the base portion ahead
                // of this class's fields.
                base.Serialize(writer);
                // Name is written only for undo snapshots, while the undo constructor always reads
                // it first. Other serializers see no name from this method, so any reader of those
                // formats must not expect one here.
                if (writer.ForUndo)
                    writer.Write(_name);
                // Whether the source block is written depends on the writer's ShouldSerialize for
                // this metadata, so a writer can leave the reference out.
                if (writer.ShouldSerialize(SourceWebBlockPropertyMetadata))
                    writer.Write(_sourceWebBlock);
                if (writer.ShouldSerialize(PreviousSourceWebBlockValuePropertyMetadata))
                    writer.Write(_previousSourceWebBlockValue);
                if (writer.ShouldSerialize(DesignModePropertyMetadata))
                    writer.Write(_designMode);
                if (writer.ShouldSerialize(CustomNamePropertyMetadata))
                    writer.Write(_customName);
                if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
                    writer.Write(_customNameIsSuffix);
                // The collections are written through their properties, not the fields, so any
                // logic in those getters applies during serialization.
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                    writer.Write(Arguments);
                // PlaceholderArguments is written as a sequence, and the undo constructor reads it
                // back into the same ordered field.
                if (writer.ShouldSerialize(PlaceholderArgumentsCollectionMetadata))
                    writer.Write(PlaceholderArguments);
                // The reference parameter arguments are written last. This matches the last read
                // in the undo constructor.
                if (writer.ShouldSerialize(ReferenceParameterArgumentsCollectionMetadata))
                    writer.Write(ReferenceParameterArguments);
            }
        }
    }
}
#pragma warning restore 1591
