/*
 * Models a flow node that runs an action target, keeping its name, the referenced action, the last
 * known target after that reference is lost, a custom name and a suffix flag, plus argument and
 * metadata collections. Each setter follows one pattern: normalize or compare the value, take the
 * write lock, record an undoable field change, assign the field, then raise a property update.
 * Setting the action keeps the referer links of the old and new targets in step. When the
 * reference is replaced by null, a PreviousValue is kept, registered with the owning eSpace as a
 * named reference. The name is computed lazily when first read. The property list and the
 * child-collection lookups expose the five properties and two collections to generic tree, merge
 * and verification code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using JetBrains.Annotations;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using System.Text.RegularExpressions;
using BridaNia.Model.Logic.Aggregates;
using ServiceStudio.Model.Exceptions;

namespace ServiceStudio.Model
{
    using Interfaces;
    using ServiceStudio.Commands;
    using BridaNia.ObjectKeys;
    using Model;
    using System.Collections.Immutable;

    public static partial class Nodes
    {
        /// <summary>
        /// IFlowNode implementation
        /// </summary>
        public abstract partial class AbstractExecuteAction : AbstractNode, BridaNia.Model.IFlowNode, IDownloadAndOpenTarget, IReferedInScope, IReferedByName, IBreakpointable, IWatchable, IObjectWithProfilerMetrics, ITypeSuggestionsProvider, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer
        {
            #region Metadata

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata {
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            #endregion

            #region TextResources

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources {
                get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            #endregion

            #region ITextResourceHolder Members

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) {
                // managedBy is wrapped in an object array and passed as the creation arguments.
                return ModelFactory.Create<T>(this, null, name, new object[]{managedBy});
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the API culture to a CultureInfo before updating the translation.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region AbstractNode Members

            /// <summary>
            /// AbstractNode Implementation
            /// </summary>
            public abstract AbstractExecuteActionKind AbstractExecuteActionKind { get; }

            /// <summary>
            /// Sealed so the node kind is always the execute-action kind supplied by the concrete
            /// class.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractExecuteActionKind; } }
            #endregion
        }

        /// <summary>
        /// Properties
        /// </summary>
        public abstract partial class AbstractExecuteAction
        {
            /// <summary>
            /// Both collections start as empty ones from Collections, so they are never null before
            /// children are added.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            private string _name;
            private IExecuteActionTarget _action;
            private PreviousValue _previousActionValue;
            private string _customName;
            private bool _customNameIsSuffix;
            /// <summary>
            /// Cache for the Properties getter, filled on first access.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region PropertyDescriptors
            #region Name

            /// <summary>
            /// Property Name
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // The value is normalized first, so the equality test below compares normalized
                // names.
                value = value.FixEmptyStringAndRemoveNewLines();

                if (reason == SetReason.PropertyChanged)
                {
                    // Only a user property change passes the name through NameClash; other reasons
                    // assign the value as given.
                    value = NameClash(this, value);
                }

                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The before-change callback receives the old and new names, and is
                        // skipped when the owning eSpace has SkipOnBeforeNameChange set.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }

                        // The field change is recorded through its getter/setter pair before the
                        // assignment, while the getter still reads the old value.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;

                        RefreshNameCacheProperties();
                        
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
                else
                {
                    // Even when the name is unchanged, the name cache properties are refreshed.
                    RefreshNameCacheProperties();
                }
            }
            
            /// <summary>
            /// Property Name
            /// </summary>
            public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }
            #endregion
            #region Action

            /// <summary>
            /// Property Action
            /// </summary>
            private void SetAction(ServiceStudio.Model.Interfaces.IExecuteActionTarget value, SetReason reason)
            {
                // References are compared by identity, so assigning the same target object does
                // nothing.
                if (!ReferenceEquals(_action, value))
                {
                    EnterWriteLock();
                    try
                    {
                        var oldValue = _action;
                        Operations.CreateChangeField(this, _actionGetter, _actionSetter, ActionPropertyDescriptor.PropertyCSharpType);
                        _action = value;

                        // The new target gains this node as a referer and the old target loses it,
                        // keeping both referer lists in step with the field.
                        if (_action != null) { _action.AsAbstractObject.AddReferer(this); }
                        if (oldValue != null) { oldValue.AsAbstractObject.RemoveReferer(this); }

                        if (value == null)
                        {
                            // The old target is remembered only when the reference was cleared by
                            // a reference replacement on a node that is not a zombie; an old
                            // target that is not IReferedByName is passed on as null.
                            if (reason == SetReason.ReferenceReplaced && !this.IsZombie)
                            {
                                var target = oldValue as IReferedByName;
                                // This goes through the PreviousActionValue setter, which
                                // registers the value with the owning eSpace.
                                PreviousActionValue = new PreviousValue(this, target);
                            }
                        }
                        else
                        {
                            // Any non-null action makes the remembered previous target obsolete.
                            PreviousActionValue = null;
                        }

                        OnPropertyUpdate(ActionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion
            #region PreviousActionValue

            /// <summary>
            /// Property PreviousActionValue
            /// </summary>
            private void SetPreviousActionValue(PreviousValue value, SetReason reason)
            {
                if (!ReferenceEquals(_previousActionValue, value))
                {
                    EnterWriteLock();
                    try
                    {
                        // The old value is unregistered before the new one is registered, so the
                        // eSpace only ever holds this node's current previous value.
                        if (_previousActionValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference(this, _previousActionValue);
                        }

                        Operations.CreateChangeField(this, _previousActionValueGetter, _previousActionValueSetter, PreviousActionValuePropertyDescriptor.PropertyCSharpType);
                        _previousActionValue = value;

                        if (_previousActionValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousActionValue);
                        }
                        
                        OnPropertyUpdate(PreviousActionValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion
            #region CustomName

            /// <summary>
            /// Property CustomName
            /// </summary>
            private void SetCustomName(string value, SetReason reason)
            {
                // Normalized like Name, but with no NameClash step.
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_customName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                        _customName = value;

                        OnPropertyUpdate(CustomNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region CustomNameIsSuffix

            /// <summary>
            /// Property CustomNameIsSuffix
            /// </summary>
            private void SetCustomNameIsSuffix(bool value, SetReason reason)
            {
                // No lock, undo record or update event when the flag is unchanged.
                if (_customNameIsSuffix != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                        _customNameIsSuffix = value;

                        OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Public Properties

            /// <summary>
            /// Property Name: Name of the object.
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    // A null name is first computed as during loading; if that fails, RefreshName
                    // recomputes it.
                    if (_name == null && !TryCalculateNameWhileLoading())
                    {
                        RefreshName();
                    }
                    return _name;
                }
            }

            /// <summary>
            /// Property Action: Execute Action to run.
            /// </summary>
            public ServiceStudio.Model.Interfaces.IExecuteActionTarget Action
            {
                get { return _action; }
                // Public assignments go through SetAction as a property change, so clearing the
                // action this way never records a previous value.
                set { SetAction(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Property PreviousActionValue: Previous value of the ActionQualifiedName. Used to locate reference after deletion, to be able to generate a nice "undefined" reference
            /// </summary>
            public PreviousValue PreviousActionValue
            {
                get { return _previousActionValue; }
                // Only this class and derived classes can set the previous value.
                protected set { SetPreviousActionValue(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Property CustomName: If <code>CustomNameIsSuffix</code> is true, this defines a custom suffix to be appended to the referred action.
            /// To override the target action's name completly set <code>CustomNameIsSuffix</code> to false.
            /// </summary>
            public string CustomName
            {
                get { return _customName; }
                set { SetCustomName(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Property CustomNameIsSuffix: If false, the name is the value of <code>CustomName</code>. If true, <code>CustomName</code> is appended to the referred action's name.
            /// </summary>
            public bool CustomNameIsSuffix
            {
                get { return _customNameIsSuffix; }
                set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); }
            }
            #endregion

            #region AbstractObject Overrides
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // The combined list is built once per instance, appending the five own
                        // descriptors after the base ones.
                        properties = base.Properties.Concat(new PropertyDescriptor[]{ NamePropertyDescriptor, ActionPropertyDescriptor, PreviousActionValuePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Own properties are matched by exact name before falling back to the base lookup.
                if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; };
                if (name == ActionPropertyDescriptor.Name) { return ActionPropertyDescriptor; };
                if (name == PreviousActionValuePropertyDescriptor.Name) { return PreviousActionValuePropertyDescriptor; };
                if (name == CustomNamePropertyDescriptor.Name) { return CustomNamePropertyDescriptor; };
                if (name == CustomNameIsSuffixPropertyDescriptor.Name) { return CustomNameIsSuffixPropertyDescriptor; };
                return base.GetPropertyByName(name);
            }
            #endregion

            #region AbstractNode Overrides
            /// <summary>
            /// Execution order properties validations - Node.Action is Mandatory
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // After the base checks, a missing Action is reported as a mandatory-property
                // violation.
                ActionPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            #endregion
            #endregion

            #region SimpleCollection Accessors

            /// <summary>
            /// Property Argument: the arguments of the server action invocation.
            /// Accepts only <see cref="Argument"/> elements and its descendants.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
                get { return _arguments; }
                private set
                {
                    // Replacing a collection records an undoable change but raises no property
                    // update.
                    if (!ReferenceEquals(_arguments, value))
                    {
                        Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }
            #endregion
            #region Ordered Collection Accessors

            /// <summary>
            /// Property Metadata
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                private set
                {
                    if (!ReferenceEquals(_metadata, value))
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion

            #region ISSEntity Members

            #region Merge

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                var foreignMatch = (AbstractExecuteAction)Match.ForeignObject;
                // Metadata order is merged with the foreign match unless the merge skips that
                // collection; a ChildMoved update is raised only when MergeOrderWith reports that
                // the order changed.
                if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignMatch.Metadata)) { OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false); }
            }
            #endregion

            #region AceptsKindInCollection (tree traits)

            /// <summary>
            /// Return true if the collection referenced with the firstParameter accepts a Model.Kind passed in the second parameter.
            /// It also checks the Parent-Child relationship.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        // Arguments accept only a kind equal to the Argument kind, and only when
                        // that kind is also allowed in this node.
                        return childKind == ServiceStudio.Model.AbstractObjectKind<Argument.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata:
                        // Metadata accepts any metadata kind that is allowed in this node.
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            #endregion
            #region TryGetChildCollection (tree traits)

            /// <summary>
            /// Return a collection referenced by the first parameter of the object matching the implementing class type. This method is used in the implementation of features that need tree navigation.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        // Own collections are returned directly; skipUnloadedObjects only reaches
                        // the base lookup for other indexes.
                        return _arguments;
                    case CollectionIndex.Metadata:
                        return _metadata;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            #endregion
            #endregion
        }
    }
}
