/*
 * Defines generated model behaviour for two script-node types. The first is a drag-and-drop
 * pointer whose location-specific properties are shown, kept and made mandatory only when the
 * matching source or target location kind is selected. The second is an execute-script-action node
 * that holds a name, a referenced script action, custom naming options and three child
 * collections: arguments, a single callback and metadata. Each property setter follows the same
 * pattern: normalize the value, compare it with the field, take the write lock, record the change,
 * assign, and raise a property update. Child additions and removals go through the owner eSpace's
 * scope-cache wrapper and are then reported as collection updates.
 */
using Interfaces = global::ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using ServiceStudio.Common;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.UserSettings;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System.Collections;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using BridaNia.RuntimeCommon;
    using System.Linq;
    using ServiceStudio.Undo;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.Commands;
    using BridaNia.Internal;
    using C5;
    using BridaNia.FrameworkExtensions;
    using System.Text.RegularExpressions;
    using ServiceStudio.Telemetry;
    using ServiceStudio.CrashAPI;
    using BridaNia.Model.Implementation;
    using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

    public static partial class ScriptNodes
    {
        public sealed partial class DragDropPointer : AbstractPointer
        {
            /// <summary>
            /// Lazily built and shared by every DragDropPointer instance; holds only the
            /// descriptors taken from the base pointer type.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Full ordered descriptor list, built once from inheritedProperties and
            /// SpecificPropertyCollection and then cached for all instances.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes the two null checks and the one-time build
                    // atomic, so concurrent first reads cannot see a half-filled list.
                    lock (typeof(ScriptNodes.DragDropPointer))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>{ ScriptNodes.AbstractPointer.LabelPropertyDescriptor };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited descriptors go first and specific ones follow;
                            // CustomizePropertiesOrder then reorders the combined list in place
                            // before it is cached and returned.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Each location-dependent descriptor is visible only when its location property holds
            /// the one matching enumerator. For example, the drop target X and Y are shown only for
            /// Xpath. Any other descriptor falls through to the base rule.
            /// </summary>
            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                if (prop == DragSourceTextPositionPropertyDescriptor)
                {
                    // A text position only makes sense when the drag source is an exact text
                    // location.
                    return (this.DragSourceLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.ExactTextLocation);
                }
                else if (prop == DropTargetTextPositionPropertyDescriptor)
                {
                    return (this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.ExactTextLocation);
                }
                else if (prop == DragSourceCustomObjectKindNamePropertyDescriptor)
                {
                    return (this.DragSourceLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.FolderChildID);
                }
                else if (prop == DragSourceFolderNamePropertyDescriptor)
                {
                    return (this.DragSourceLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.FilteredFolder);
                }
                else if (prop == DropTargetFolderNamePropertyDescriptor)
                {
                    return (this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.FilteredFolder);
                }
                else if (prop == DropTargetXPropertyDescriptor)
                {
                    return (this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.Xpath);
                }
                else if (prop == DropTargetYPropertyDescriptor)
                {
                    return (this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.Xpath);
                }
                return base.PropertyIsUserVisible(prop);
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // The base refresh runs first, so the location values read below are already final
                // for this refresh.
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // Each check clears a dependent value only when the location property was set in
                // this change and now points to a different kind. This keeps stale values from
                // surviving a location switch. For example, changing the drag source from
                // ExactTextLocation to FilteredFolder clears the text position and the custom
                // object kind name, but keeps the folder name.
                if (wasSet(DragSourceLocationPropertyMetadata) && (this.DragSourceLocation != BridaNia.Model.Implementation.Enumerations.PointerLocation.ExactTextLocation))
                {
                    this.SetDragSourceTextPosition(null);
                }
                if (wasSet(DropTargetLocationPropertyMetadata) && (this.DropTargetLocation != BridaNia.Model.Implementation.Enumerations.PointerLocation.ExactTextLocation))
                {
                    this.SetDropTargetTextPosition(null);
                }
                if (wasSet(DragSourceLocationPropertyMetadata) && (this.DragSourceLocation != BridaNia.Model.Implementation.Enumerations.PointerLocation.FolderChildID))
                {
                    this.SetDragSourceCustomObjectKindName(null);
                }
                if (wasSet(DragSourceLocationPropertyMetadata) && (this.DragSourceLocation != BridaNia.Model.Implementation.Enumerations.PointerLocation.FilteredFolder))
                {
                    this.SetDragSourceFolderName(null);
                }
                if (wasSet(DropTargetLocationPropertyMetadata) && (this.DropTargetLocation != BridaNia.Model.Implementation.Enumerations.PointerLocation.FilteredFolder))
                {
                    this.SetDropTargetFolderName(null);
                }
                // Both coordinates belong to the Xpath location, so they are cleared together.
                if (wasSet(DropTargetLocationPropertyMetadata) && (this.DropTargetLocation != BridaNia.Model.Implementation.Enumerations.PointerLocation.Xpath))
                {
                    this.SetDropTargetX(null);
                    this.SetDropTargetY(null);
                }
            }

            /// <summary>
            /// This is the exact negation of PropertyIsUserVisible for the same descriptors. A
            /// location-specific value is mandatory only while it is shown, and validation skips it
            /// otherwise.
            /// </summary>
            internal override bool SkipMandatoryValidationOverride(PropertyDescriptor prop)
            {
                if (prop == DragSourceTextPositionPropertyDescriptor)
                {
                    return !(this.DragSourceLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.ExactTextLocation);
                }
                else if (prop == DropTargetTextPositionPropertyDescriptor)
                {
                    return !(this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.ExactTextLocation);
                }
                else if (prop == DragSourceCustomObjectKindNamePropertyDescriptor)
                {
                    return !(this.DragSourceLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.FolderChildID);
                }
                else if (prop == DragSourceFolderNamePropertyDescriptor)
                {
                    return !(this.DragSourceLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.FilteredFolder);
                }
                else if (prop == DropTargetFolderNamePropertyDescriptor)
                {
                    return !(this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.FilteredFolder);
                }
                else if (prop == DropTargetXPropertyDescriptor)
                {
                    return !(this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.Xpath);
                }
                else if (prop == DropTargetYPropertyDescriptor)
                {
                    return !(this.DropTargetLocation == BridaNia.Model.Implementation.Enumerations.PointerLocation.Xpath);
                }
                return base.SkipMandatoryValidationOverride(prop);
            }

            /// <summary>
            /// Each of the numbered ForeignToLocal methods only delegates to
            /// MatchTree.ForeignToLocal with the given object and returns its result unchanged.
            /// </summary>
            private AbstractObject ForeignToLocal1(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal2(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal3(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal4(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal5(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal6(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal7(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal8(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

            private AbstractObject ForeignToLocal9(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }
        }

        public sealed partial class ExecuteScriptAction : AbstractNode, IReferedInScope, IReferedByName, IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer, IParent<Argument>, IParent<ScriptActionCallback>
        {
            /// <summary>
            /// Backing field for Name. It can be null until it is calculated, in which case the
            /// Name getter fills it on demand.
            /// </summary>
            private string _name;
            /// <summary>
            /// Current referee. While this is non-null the node is registered as a referer on it
            /// through SetScriptAction.
            /// </summary>
            private IExecuteScriptActionTarget _scriptAction;
            /// <summary>
            /// Holds the old target's identity after the reference was replaced by null. It is
            /// registered as a named reference with the owner eSpace while set.
            /// </summary>
            private PreviousValue _previousScriptActionValue;
            private string _customName;
            private bool _customNameIsSuffix;
            /// <summary>
            /// Starts as a shared empty collection and is replaced by a real one when the first
            /// child is added or the collection is loaded.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            private ScriptActionCallback _callback;
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Per-instance cache of the full property list, built on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get
                {
                    // Every ExecuteScriptAction reports the same singleton node kind instance.
                    return ServiceStudio.Model.AbstractNodeKind<ScriptNodes.ExecuteScriptAction.Kind>.Instance;
                }
            }

            void SetName(string value, SetReason reason)
            {
                // The value is normalized first, so values that differ only in newlines or
                // empty-string form compare equal and cause no change.
                value = value.FixEmptyStringAndRemoveNewLines();
                if ((reason == SetReason.PropertyChanged))
                {
                    value = AbstractObject.NameClash(this, value);
                }
                if ((this._name != value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The before-change callback receives the old Name and the new value while
                        // _name still holds the old one. The eSpace flag can suppress it as a
                        // whole.
                        if ((this.OwnerESpace.SkipOnBeforeNameChange == false))
                        {
                            this.CallOnBeforeNameChange(this.Name, value, reason);
                        }
                        // The change is recorded before the field is overwritten, so the recorded
                        // state is the old value.
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // The name caches are refreshed after assignment and before the property
                        // update is raised, so listeners see consistent cached names.
                        this.RefreshNameCacheProperties();
                        this.OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
                else
                {
                    // Even when the name is unchanged, the cached name properties are refreshed.
                    this.RefreshNameCacheProperties();
                }
            }
            void SetScriptAction(Interfaces.IExecuteScriptActionTarget value, SetReason reason)
            {
                if ((this._scriptAction != value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The old referee is captured before the field changes, so it can be
                        // unregistered and possibly remembered as the previous value.
                        Interfaces.IExecuteScriptActionTarget oldReferee = _scriptAction;
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, Interfaces.IExecuteScriptActionTarget>(this, _scriptActionGetter, _scriptActionSetter, ScriptActionPropertyDescriptor.PropertyCSharpType);
                        _scriptAction = value;
                        if ((_scriptAction != null))
                        {
                            // The new referee is registered before the old one is removed. Setting
                            // the same target twice never reaches here because of the inequality
                            // check.
                            _scriptAction.AsAbstractObject.AddReferer(this);
                        }
                        if ((oldReferee != null))
                        {
                            oldReferee.AsAbstractObject.RemoveReferer(this);
                        }
                        // Only a clear caused by ReferenceReplaced on a live, non-zombie node
                        // stores the old target as PreviousScriptActionValue. Setting any non-null
                        // target drops the stored previous value. A null set for any other reason
                        // leaves it unchanged.
                        if ((value == null))
                        {
                            if (((reason == SetReason.ReferenceReplaced)) && (this.IsZombie == false))
                            {
                                Interfaces.IReferedByName prevValue = oldReferee;
                                // This goes through the private property setter, which registers
                                // the new named reference with the eSpace. It runs inside the
                                // write lock already held here.
                                this.PreviousScriptActionValue = new PreviousValue(this, prevValue);
                            }
                        }
                        else
                        {
                            this.PreviousScriptActionValue = null;
                        }
                        this.OnPropertyUpdate(ScriptActionPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            void SetPreviousScriptActionValue(PreviousValue value, SetReason reason)
            {
                if ((this._previousScriptActionValue != value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The old previous value is unregistered before being replaced. The
                        // eSpace's named-reference registry then tracks at most the current value
                        // for this node.
                        if (_previousScriptActionValue != null)
                        {
                            this.OwnerESpace.UnregisterNamedReference(this, _previousScriptActionValue);
                        }
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, PreviousValue>(this, _previousScriptActionValueGetter, _previousScriptActionValueSetter, PreviousScriptActionValuePropertyDescriptor.PropertyCSharpType);
                        _previousScriptActionValue = value;
                        if (_previousScriptActionValue != null)
                        {
                            this.OwnerESpace.RegisterNamedReference(this, _previousScriptActionValue);
                        }
                        this.OnPropertyUpdate(PreviousScriptActionValuePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            void SetCustomName(string value, SetReason reason)
            {
                // The custom name is normalized like Name, but no name-clash check or
                // before-change callback applies to it.
                value = value.FixEmptyStringAndRemoveNewLines();
                if ((this._customName != value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, string>(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                        _customName = value;
                        this.OnPropertyUpdate(CustomNamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Plain flag setter. The change is recorded and an update raised only when the value
            /// actually differs.
            /// </summary>
            void SetCustomNameIsSuffix(bool value, SetReason reason)
            {
                if ((this._customNameIsSuffix != value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, bool>(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                        _customNameIsSuffix = value;
                        this.OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            public sealed override string Name
            {
                get
                {
                    // When the name is still unset, calculating it during load is tried first.
                    // RefreshName runs only when that attempt returns false.
                    if (((this._name == null) && !(this.TryCalculateNameWhileLoading())))
                    {
                        this.RefreshName();
                    }
                    return _name;
                }
            }

            /// <summary>
            /// The public entry always uses PropertyChanged, so names set through it are subject to
            /// the clash resolution in the private overload.
            /// </summary>
            public void SetName(string value)
            {
                this.SetName(value, SetReason.PropertyChanged);
            }

            public Interfaces.IExecuteScriptActionTarget ScriptAction
            {
                get
                {
                    return _scriptAction;
                }
                set
                {
                    this.SetScriptAction(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The setter is private because this value is managed by SetScriptAction and is not
            /// assigned directly by callers.
            /// </summary>
            public PreviousValue PreviousScriptActionValue
            {
                get
                {
                    return _previousScriptActionValue;
                }
                private set
                {
                    this.SetPreviousScriptActionValue(value, SetReason.PropertyChanged);
                }
            }

            public string CustomName
            {
                get
                {
                    return _customName;
                }
                set
                {
                    this.SetCustomName(value, SetReason.PropertyChanged);
                }
            }

            public bool CustomNameIsSuffix
            {
                get
                {
                    return _customNameIsSuffix;
                }
                set
                {
                    this.SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Always true for this node type.
            /// </summary>
            public override bool IsMetaObject
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// The three visitor hooks dispatch to the overloads specific to ExecuteScriptAction.
            /// </summary>
            [DebuggerNonUserCodeAttribute()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCodeAttribute]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCodeAttribute()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The array is built on first access by appending this type's five descriptors after
            /// the base ones, in the order listed. Later reads return the same instance.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if ((properties == null))
                    {
                        properties = ((IEnumerable<PropertyDescriptor>)(base.Properties.Concat(new PropertyDescriptor[] {
                                NamePropertyDescriptor,
                                ScriptActionPropertyDescriptor,
                                PreviousScriptActionValuePropertyDescriptor,
                                CustomNamePropertyDescriptor,
                                CustomNameIsSuffixPropertyDescriptor}))).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Descriptors are matched by their Name string in a fixed order. A name not owned by
            /// this type is resolved by the base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if ((name == NamePropertyDescriptor.Name))
                {
                    return NamePropertyDescriptor;
                }
                else if ((name == ScriptActionPropertyDescriptor.Name))
                {
                    return ScriptActionPropertyDescriptor;
                }
                else if ((name == PreviousScriptActionValuePropertyDescriptor.Name))
                {
                    return PreviousScriptActionValuePropertyDescriptor;
                }
                else if ((name == CustomNamePropertyDescriptor.Name))
                {
                    return CustomNamePropertyDescriptor;
                }
                else if ((name == CustomNameIsSuffixPropertyDescriptor.Name))
                {
                    return CustomNameIsSuffixPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Only ScriptAction is checked as mandatory here. Name and the custom name
                // settings are not.
                ScriptActionPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            /// <summary>
            /// Lists the child collections under which an object of the requested type can appear,
            /// either directly or nested inside a child. Compare it with the Directly variant:
            /// Argument also yields Callback here, because arguments can sit inside the callback.
            /// Types not listed yield nothing after CheckIfTypeIsInTypesForESpaceElementSelector is
            /// called.
            /// </summary>
            [DebuggerNonUserCodeAttribute()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if ((typeof(Type) == typeof(Argument)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IInputParametersConsumer)))
                {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IIntermediateObject)))
                {
                    // Links is listed here but not in the Directly variant, so intermediate
                    // objects can be reached through it only indirectly.
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IIntermediateObjectWithCommands)))
                {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IObjectWithMetadata)))
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IObjectWithTypeConversions)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IReferenceableElement)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Like the method above, but restricted to collections that hold such objects as
            /// immediate children. For example, IObjectWithTypeConversions yields only Arguments
            /// here, while the other method also yields Callback.
            /// </summary>
            [DebuggerNonUserCodeAttribute()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if ((typeof(Type) == typeof(Argument)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IInputParametersConsumer)))
                {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IIntermediateObject)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IIntermediateObjectWithCommands)))
                {
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IObjectWithMetadata)))
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IObjectWithTypeConversions)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                else if ((typeof(Type) == typeof(IReferenceableElement)))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// The private setters of Arguments, Callback and Metadata only record the change and
            /// assign. They take no write lock and raise no property update. Callers report the
            /// change as a collection update instead.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
                get
                {
                    return _arguments;
                }
                private set
                {
                    if ((this._arguments != value))
                    {
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, ISSCollection<Argument>>(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }

            public ScriptActionCallback Callback
            {
                get
                {
                    return _callback;
                }
                private set
                {
                    if ((this._callback != value))
                    {
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, ScriptActionCallback>(this, _callbackGetter, _callbackSetter);
                        _callback = value;
                    }
                }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    if ((this._metadata != value))
                    {
                        Operations.CreateChangeField<ScriptNodes.ExecuteScriptAction, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // This cast assumes the match pairs this node with a foreign ExecuteScriptAction.
                ScriptNodes.ExecuteScriptAction matchOfForeignObject = ((ScriptNodes.ExecuteScriptAction)(this.Match.ForeignObject));
                // Only the Metadata sequence has an order to merge. A ChildMoved update is raised
                // only when merging with the foreign order reports a change, and the whole step is
                // skipped when the match excludes that collection.
                if ((!(this.Match.SkipProperty(CollectionIndex.Metadata)) 
                            && ((this.Metadata != null) 
                            && (this.Metadata.MergeOrderWith(matchOfForeignObject.Metadata) == true))))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The enumeration order is fixed: arguments, callback, metadata, links.
                    yield return ArgumentsCollectionMetadata;
                    yield return CallbackCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                    {
                        // Arguments and Callback accept only their exact kind singleton, while
                        // Metadata accepts any AbstractMetadataKind. In every case the kind must
                        // also be allowed in this node.
                        return ((childKind == ServiceStudio.Model.AbstractObjectKind<Argument.Kind>.Instance) 
                                        && childKind.IsAllowedIn(this));
                    }
                    case CollectionIndex.Callback:
                    {
                        return ((childKind == ServiceStudio.Model.AbstractObjectKind<ScriptActionCallback.Kind>.Instance) 
                                        && childKind.IsAllowedIn(this));
                    }
                    case CollectionIndex.Metadata:
                    {
                        return ((childKind is AbstractMetadataKind) 
                                        && childKind.IsAllowedIn(this));
                    }
                    default:
                    {
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                    }
                }
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                    {
                        return _arguments;
                    }
                    case CollectionIndex.Callback:
                    {
                        // The single callback field is wrapped as a sequence, so callers can treat
                        // it like the other child collections.
                        return _callback.ToSSSequence();
                    }
                    case CollectionIndex.Metadata:
                    {
                        return _metadata;
                    }
                    default:
                    {
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                    }
                }
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                    {
                        // Before a load, each collection is expected to still be the read-only
                        // empty placeholder. With the feature flag on, a collection that may
                        // contain system objects is also accepted.
                        if ((ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false))
                        {
                            DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue((_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()));
                        }
                        // An empty placeholder is replaced by a new collection sized to the
                        // expected capacity.
                        if (_arguments.IsEmpty())
                        {
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing items must all come from the system structure. They are
                            // copied into a collection sized for both sets. For example, a
                            // capacity of 3 with 2 system arguments already present gives capacity
                            // 5, and the 2 are added first.
                            DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                            ISSCollection<Argument> oldValue = _arguments;
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + oldValue.Count);
                            _arguments.AddAll(oldValue);
                        }
                        break;
                    }
                    case CollectionIndex.Metadata:
                    {
                        if ((ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false))
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue((_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()));
                        }
                        if (_metadata.IsEmpty())
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Same rule as for arguments: only system-structure metadata may
                            // already be present, and it is kept in front of the loaded items.
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractMetadata> oldValue = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldValue.Count);
                            _metadata.AddAll(oldValue);
                        }
                        break;
                    }
                    default:
                    {
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                    }
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                    {
                        return Arguments.IsEmpty();
                    }
                    case CollectionIndex.Callback:
                    {
                        // The callback slot counts as empty exactly when no callback is set.
                        return (Callback == null);
                    }
                    case CollectionIndex.Metadata:
                    {
                        return Metadata.IsEmpty();
                    }
                    default:
                    {
                        return base.ChildCollectionIsEmpty(collectionIndex);
                    }
                }
            }

            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
                // The mutation runs inside the eSpace wrapper that handles scope caches; the
                // lazy-loading flag is passed through. Notifications run only after the wrapper
                // returns.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Collections.Initialize is assigned back through the private setter, so the
                    // empty placeholder can be replaced before the first Add.
                    Arguments = Collections.Initialize(Arguments, this, ArgumentsCollectionMetadata);
                    // AndCheckResult checks the Add result, so adding a duplicate or rejected
                    // child is flagged.
                    DebugExtensions.AndCheckResult(Arguments.Add(child));
                });
                // The after-added hook runs before the ChildCreated collection update is raised.
                this.OnAfterChildAdded(child);
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<Argument>.RemoveChild(Argument child)
            {
                // The index stays -1 because the removal code does not track a position.
                int savedIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    DebugExtensions.AndCheckResult(Arguments.Remove(child));
                });
                // On removal, the ChildDeleted update is raised before the after-removed hook.
                // This is the reverse of the order used when adding.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, savedIndex);
            }

            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Updates from an argument are reported as an update of the Arguments collection,
                // carrying the original change metadata and owner, and only then passed to the
                // after-update hook.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                return ArgumentsCollectionMetadata;
            }

            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                return Arguments;
            }

            void IParent<ScriptActionCallback>.AddChild(ScriptActionCallback child, bool isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Only one callback can exist. Adding while one is already set is flagged
                    // instead of replacing it.
                    DebugExtensions.MustNotBeSet(Callback);
                    Callback = child;
                });
                this.OnAfterChildAdded(child);
                OnCollectionUpdate(CallbackCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ScriptActionCallback>.RemoveChild(ScriptActionCallback child)
            {
                int savedIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    // Removal expects a callback to be present and clears the slot. The given
                    // child is not compared with the stored one.
                    DebugExtensions.MustBeSet(Callback);
                    Callback = null;
                });
                OnCollectionUpdate(CallbackCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, savedIndex);
            }
        }
    }
}
