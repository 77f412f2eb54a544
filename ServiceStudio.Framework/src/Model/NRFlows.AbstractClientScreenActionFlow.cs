/*
 * Implements the client screen action flow with a cached IsAsync value derived from the user-set
 * IsAsyncOverride. Reading IsAsync refreshes the cache when the owning eSpace allows it and the
 * Command type lock is free. Override changes, imports, merges and initialization invalidate the
 * cache. Both values travel through undo serialization, XML load and save, and merge, and each
 * path keeps its own field order and skip rules. A per-type descriptor list, a tool order and
 * visibility rules toward other flows and referers complete the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        /// <summary>
        /// This flow is created by default for a client screen.
        /// </summary>
        /// <remarks>
        /// Creating a new flow for Client Screens is not allowed.
        /// </remarks>
        public abstract partial class AbstractClientScreenActionFlow : Flows.AbstractScreenActionFlow, IClientActionFlow, IObjectWithCustomizableCollectionMetadataVisibility, IObjectWithCustomToolOrder
        {
            /// <summary>
            /// Stored result of CalculateIsAsync; it is current only while _isAsyncValueIsValid is
            /// true.
            /// </summary>
            private bool _isAsync;
            private BooleanWithInheritance _isAsyncOverride;
            /// <summary>
            /// False means _isAsync must be recalculated on the next refresh; changes go through
            /// IsAsyncValueIsValid so the eSpace hears about invalidation.
            /// </summary>
            private bool _isAsyncValueIsValid;
            /// <summary>
            /// Field-level accessors handed to Operations.CreateChangeField, so changes are
            /// recorded against the raw fields rather than the public properties, whose IsAsync
            /// getter would trigger a refresh.
            /// </summary>
            private static readonly Func<AbstractClientScreenActionFlow, bool> _isAsyncGetter;
            private static readonly Func<AbstractClientScreenActionFlow, BooleanWithInheritance> _isAsyncOverrideGetter;
            private static readonly Func<AbstractClientScreenActionFlow, bool> _isAsyncValueIsValidGetter;
            private static readonly Action<AbstractClientScreenActionFlow, bool> _isAsyncSetter;
            private static readonly Action<AbstractClientScreenActionFlow, BooleanWithInheritance> _isAsyncOverrideSetter;
            private static readonly Action<AbstractClientScreenActionFlow, bool> _isAsyncValueIsValidSetter;
            public static readonly PropertyMetadata IsAsyncPropertyMetadata;
            /// <summary>
            /// Used only as an XML attribute: it marks that IsAsync was not saved, and load turns
            /// it into an invalid cache flag.
            /// </summary>
            public static readonly PropertyMetadata IsAsyncWasSkippedPropertyMetadata;
            public static readonly PropertyMetadata IsAsyncOverridePropertyMetadata;
            public static readonly BooleanPropertyDescriptor<AbstractClientScreenActionFlow> IsAsyncPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<AbstractClientScreenActionFlow, BooleanWithInheritance> IsAsyncOverridePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the full descriptor sequence, built on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <inheritdoc />
            public abstract AbstractClientScreenActionFlowKind AbstractClientScreenActionFlowKind { get; }

            public sealed override Flows.AbstractScreenActionFlowKind AbstractScreenActionFlowKind { get { return AbstractClientScreenActionFlowKind; } }

            #region Property "IsAsync"
            /// <summary>Sets the value of the property <see cref="IsAsync"/></summary>
            private void SetIsAsync(bool value, SetReason reason)
            {
                // Equal values return early, so there is no lock, change record or update event.
                // Otherwise the old value is recorded, the field is written and OnPropertyUpdate
                // fires under the write lock, and finally releases the lock even if a handler
                // throws.
                if (_isAsync != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField<AbstractClientScreenActionFlow, bool>(this, _isAsyncGetter, _isAsyncSetter, IsAsyncPropertyDescriptor.PropertyCSharpType);
                        _isAsync = value;
                        OnPropertyUpdate(IsAsyncPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Property "IsAsyncOverride"
            /// <summary>Sets the value of the property <see cref="IsAsyncOverride"/></summary>
            private void SetIsAsyncOverride(BooleanWithInheritance value, SetReason reason)
            {
                // Same pattern as SetIsAsync; the update event is what lets InnerOnPropertyUpdate
                // react to override changes.
                if (_isAsyncOverride != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField<AbstractClientScreenActionFlow, BooleanWithInheritance>(this, _isAsyncOverrideGetter, _isAsyncOverrideSetter, IsAsyncOverridePropertyDescriptor.PropertyCSharpType);
                        _isAsyncOverride = value;
                        OnPropertyUpdate(IsAsyncOverridePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Property "IsAsync"

            /// <summary>
            /// Indicates wether or not this action is async.
            /// </summary>
            /// <remarks>
            ///  Readonly property.
            /// </remarks>
            /// <seealso cref="IsAsyncOverride"/>
            public bool IsAsync
            {
                get
                {
                    // TryEnter does not wait. If another thread holds the Command lock, or the
                    // eSpace forbids refreshing now, the stored value is returned as is and may be
                    // out of date.
                    if(OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                    {
                        try
                        {
                            // This class's part recalculates IsAsync only when its validity flag
                            // is false.
                            RefreshCacheProperties();
                        }
                        finally
                        {
                            Monitor.Exit(typeof(Command));
                        }
                    }

                    return _isAsync;
                }

                // Protected, so outside code changes IsAsyncOverride and lets the cache refresh
                // derive this value.
                protected set { SetIsAsync(value, SetReason.PropertyChanged); }
            }
            #endregion

            #region Property "IsAsyncOverride"

            /// <summary>
            /// Indicates wether or not this action is async, having in consideration it's user defined async override.
            /// </summary>
            /// <seealso cref="IsAsync"/>
            public BooleanWithInheritance IsAsyncOverride
            {
                get { return _isAsyncOverride; }
                set { SetIsAsyncOverride(value, SetReason.PropertyChanged); }
            }
            #endregion

            #region IPropertyValuesProvider members
            /// <inheritdoc />
            public override IEnumerable<PropertyDescriptor> Properties =>
                properties ?? (properties = base.Properties.Concat(IsAsyncPropertyDescriptor, IsAsyncOverridePropertyDescriptor).ToArray());
            #endregion IPropertyValuesProvider members

            #region GetPropertyByName
            /// <inheritdoc />
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The two async names are matched here first; any other name goes to the base
                // lookup.
                if (name == IsAsyncPropertyDescriptor.Name)
                {
                    return IsAsyncPropertyDescriptor;
                }

                if (name == IsAsyncOverridePropertyDescriptor.Name)
                {
                    return IsAsyncOverridePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }
            #endregion GetPropertyByName

            #region ValidateProperties
            /// <inheritdoc />
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }
            #endregion  ValidateProperties

            #region Standard Values

            /// <summary>"Standard Value" for IsAsyncOverride</summary>
            public BooleanWithInheritance IsAsyncOverrideDefaultValue { get { return BooleanWithInheritance.Inherited; } }
            #endregion

            /// <summary>
            /// Tool kinds in the order this flow presents them; array position is the order, so
            /// inserting an entry shifts every later one.
            /// </summary>
            private static IDraggableKind[] ToolsOrder;
            static AbstractClientScreenActionFlow()
            {
                _isAsyncGetter = obj => obj._isAsync;
                _isAsyncSetter = (obj, val) => obj._isAsync = val;
                _isAsyncOverrideGetter = obj => obj._isAsyncOverride;
                _isAsyncOverrideSetter = (obj, val) => obj._isAsyncOverride = val;

                IsAsyncPropertyMetadata = new PropertyMetadata("IsAsync", "", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, true, null);
                IsAsyncWasSkippedPropertyMetadata = new PropertyMetadata("IsAsyncWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
                IsAsyncOverridePropertyMetadata = new PropertyMetadata("IsAsyncOverride", "", false, string.Empty, true, false, false, false, false, true, true, false, false, false, false, false, true, true, null);

                _isAsyncValueIsValidGetter = obj => obj._isAsyncValueIsValid;
                _isAsyncValueIsValidSetter = (obj, val) => obj._isAsyncValueIsValid = val;

                ToolsOrder = new IDraggableKind[]
                {
                    AbstractNodeKind<Nodes.Start.Kind>.Instance,
                    AbstractNodeKind<NRNodes.FeedbackMessage.Kind>.Instance,
                    ServiceStudio.Model.Nodes.AbstractExecuteActionKind<NRNodes.ExecuteClientAction.Kind>.Instance,
                    ServiceStudio.Model.Nodes.AbstractExecuteActionKind<Nodes.ExecuteAction.Kind>.Instance,
                    ServiceStudio.Model.Nodes.AbstractDataSetKind<Nodes.DataSet.Kind>.Instance,
                    AbstractNodeKind<Nodes.RefreshQuery.Kind>.Instance,
                    AbstractNodeKind<Nodes.If.Kind>.Instance,
                    AbstractNodeKind<Nodes.Switch.Kind>.Instance,
                    AbstractNodeKind<Nodes.ForEach.Kind>.Instance,
                    AbstractNodeKind<Nodes.Assign.Kind>.Instance,
                    AbstractNodeKind<Nodes.JSONSerialize.Kind>.Instance,
                    AbstractNodeKind<Nodes.JSONDeserialize.Kind>.Instance,
                    AbstractNodeKind<Nodes.ErrorHandler.Kind>.Instance,
                    ServiceStudio.Model.Nodes.AbstractTerminalNodeKind<Nodes.RaiseError.Kind>.Instance,
                    AbstractNodeKind<Nodes.Comment.Kind>.Instance,
                    AbstractNodeKind<NRNodes.TriggerEvent.Kind>.Instance,
                    ServiceStudio.Model.Nodes.AbstractDestinationNodeKind<Nodes.WebDestination.Kind>.Instance,
                    ServiceStudio.Model.Nodes.AbstractTerminalNodeKind<NRNodes.Download.Kind>.Instance,
                    AbstractNodeKind<NRNodes.JavascriptNode.Kind>.Instance,
                    ServiceStudio.Model.Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance
                };

                // Descriptors use the public properties, so reading IsAsync through a descriptor
                // can trigger a cache refresh, and override writes go through the setter and its
                // update event.
                Func<AbstractClientScreenActionFlow, bool> isAsyncGetter = obj => obj.IsAsync;
                Func<AbstractClientScreenActionFlow, BooleanWithInheritance> isAsyncOverrideGetter = obj => obj.IsAsyncOverride;
                Action<AbstractClientScreenActionFlow, BooleanWithInheritance> isAsyncOverrideSetter = (obj, val) => obj.IsAsyncOverride = val;

                // A null setter leaves IsAsync read-only through its descriptor.
                IsAsyncPropertyDescriptor = new BooleanPropertyDescriptor<AbstractClientScreenActionFlow>(
                    new PropertyDescriptorInfo(PropertyType.Boolean, "IsAsync", "Is Async", null, null, true, false, true, false, false, false, false, obj => false, null),
                    o => IsAsyncPropertyMetadata, isAsyncGetter, null);

                // The default-value lambda casts the object to read IsAsyncOverrideDefaultValue,
                // which is Inherited.
                IsAsyncOverridePropertyDescriptor = new EnumPropertyDescriptor<AbstractClientScreenActionFlow, BooleanWithInheritance>(
                    new PropertyDescriptorInfo(PropertyType.BooleanWithInheritance, "IsAsyncOverride", "Is Async Override", null, null, false, false, false, false, false, false, false, obj => ((AbstractClientScreenActionFlow)obj).IsAsyncOverrideDefaultValue, null),
                    o => IsAsyncOverridePropertyMetadata, isAsyncOverrideGetter, isAsyncOverrideSetter);
            }

            private void InitializeDefaultValues()
            {
                // Only an Inherited override is replaced by the default; an explicit Yes or No is
                // kept.
                if (IsAsyncOverride == BooleanWithInheritance.Inherited)
                {
                    IsAsyncOverride = IsAsyncOverrideDefaultValue;
                }
            }

            protected AbstractClientScreenActionFlow(AbstractObject parent, string name) : base(parent, name)
            {
                EnterWriteLock();

                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <inheritdoc />
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                // A freshly initialized flow starts with its async cache invalid, so the first
                // refresh calculates it.
                InvalidateAllCacheProperties();
            }

            /// <summary>
            /// Unlike the other two constructors, the key-only one applies no default values.
            /// </summary>
            protected AbstractClientScreenActionFlow(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractClientScreenActionFlow(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name)
            {
                EnterWriteLock();

                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractClientScreenActionFlow(IUndoDeserializer reader) : base(reader)
            {
                // Reads must follow the order Serialize writes for undo: IsAsync, then its
                // validity flag, then the override.
                reader.Read(out _isAsync);
                reader.Read(out _isAsyncValueIsValid);
                reader.Read<BooleanWithInheritance>(out _isAsyncOverride);
            }

            /// <inheritdoc />
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // The validity flag is written only for undo data; XML save uses the
                // IsAsyncWasSkipped marker instead.
                if (writer.ShouldSerialize(IsAsyncPropertyMetadata))
                {
                    writer.Write(_isAsync);
                    if (writer.ForUndo)
                    {
                        writer.Write(_isAsyncValueIsValid);
                    }
                }

                if (writer.ShouldSerialize(IsAsyncOverridePropertyMetadata))
                {
                    writer.Write((Enum)_isAsyncOverride);
                }
            }

            /// <inheritdoc />
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _isAsync = loader.GetBoolean(IsAsyncPropertyMetadata);
                // Validity is the inverse of the skipped marker, so a file whose IsAsyncWasSkipped
                // is true loads with an invalid async cache.
                _isAsyncValueIsValid = !loader.GetBoolean(IsAsyncWasSkippedPropertyMetadata);
                _isAsyncOverride = loader.GetEnum<BooleanWithInheritance>(IsAsyncOverridePropertyMetadata);
            }

            /// <inheritdoc />
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, IsAsyncPropertyMetadata))
                {
                    saver.AddAttribute(IsAsyncPropertyMetadata, _isAsync);
                }
                else
                {
                    // When IsAsync is not saved, this marker lets load mark the cached value
                    // invalid rather than valid.
                    saver.AddAttribute(IsAsyncWasSkippedPropertyMetadata, true);
                }

                if (saver.ShouldSave(this, IsAsyncOverridePropertyMetadata))
                {
                    saver.AddAttribute(IsAsyncOverridePropertyMetadata, (Enum)_isAsyncOverride);
                }
            }

            /// <inheritdoc />
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // Fires an update for each merged property that wasSet reports as set, so
                // InnerOnPropertyUpdate runs its override and IsAsync handling.
                if (wasSet(IsAsyncPropertyMetadata))
                {
                    OnPropertyUpdate(IsAsyncPropertyMetadata);
                }

                if (wasSet(IsAsyncOverridePropertyMetadata))
                {
                    OnPropertyUpdate(IsAsyncOverridePropertyMetadata);
                }
            }

            /// <inheritdoc />
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The direct cast assumes the matched foreign object is also a client screen
                // action flow; any other type throws InvalidCastException.
                var foreignFlow = (AbstractClientScreenActionFlow)Match.ForeignObject;

                // Skipped properties are collected for the caller instead of being copied.
                if (Match.SkipProperty(IsAsyncPropertyMetadata))
                {
                    skippedProperties.Add(IsAsyncPropertyMetadata);
                }
                else
                {
                    // Reading foreignFlow.IsAsync may refresh the foreign flow's cache first; the
                    // setter then records and fires an update only if the value differs.
                    SetIsAsync(foreignFlow.IsAsync, SetReason.Merge);
                }

                if (Match.SkipProperty(IsAsyncOverridePropertyMetadata))
                {
                    skippedProperties.Add(IsAsyncOverridePropertyMetadata);
                }
                else
                {
                    SetIsAsyncOverride(foreignFlow.IsAsyncOverride, SetReason.Merge);
                }
            }

            private bool IsAsyncValueIsValid
            {
                get { return _isAsyncValueIsValid; }
                set
                {
                    // Invalidation notifies the eSpace even when the flag was already false; a
                    // change record is made only when the value actually flips.
                    if (!value)
                    {
                        OwnerESpace.OnCachePropertyInvalidation(this);
                    }

                    if (value != _isAsyncValueIsValid)
                    {
                        Operations.CreateChangeField<AbstractClientScreenActionFlow, bool>(this, _isAsyncValueIsValidGetter, _isAsyncValueIsValidSetter, typeof(bool));
                        _isAsyncValueIsValid = value;
                    }
                }
            }

            internal void InvalidateIsAsync()
            {
                IsAsyncValueIsValid = false;
            }

            /// <inheritdoc />
            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();
                InvalidateIsAsync();
            }

            /// <inheritdoc />
            internal override bool HasInvalidCacheProperties
            {
                // True when either the base class or this flow's async cache needs refreshing.
                get { return base.HasInvalidCacheProperties || !IsAsyncValueIsValid; }
            }

            /// <inheritdoc />
            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();

                // The flag is set valid before calculating, so an IsAsync read during
                // CalculateIsAsync returns the stored value instead of starting another refresh.
                if (!IsAsyncValueIsValid)
                {
                    IsAsyncValueIsValid = true;
                    // Assigning through the property lets SetIsAsync record the change and fire
                    // the IsAsync update only when the result differs.
                    IsAsync = CalculateIsAsync();
                }
            }

            /// <inheritdoc />
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                // Written to the field directly, so the value is marked valid with no eSpace
                // notification and no change record.
                _isAsyncValueIsValid = true;
            }

            /// <inheritdoc />
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                // Import and merge invalidate every cache before the base refresh, so IsAsync is
                // recalculated on its next refresh.
                if ((reason == RefreshReason.ImportedObject) ||
                    (reason == RefreshReason.MergedObject))
                {
                    InvalidateAllCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <inheritdoc />
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                // Built lazily without its own lock; PropertyCollection reads it while holding the
                // type lock.
                get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { IsAsyncPropertyDescriptor, IsAsyncOverridePropertyDescriptor }); }
            }

            /// <inheritdoc />
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking the type object makes the first build happen once across threads;
                    // before CustomizePropertiesOrder runs, the shared list is Name, Description,
                    // IsAsync, IsAsyncOverride.
                    lock (typeof(AbstractClientScreenActionFlow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>(){NamePropertyDescriptor, DescriptionPropertyDescriptor};
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                // Every JavascriptNode under this flow's parent drops its top-level scope caches.
                this.GetParent().GetAllChildrenOfType<NRNodes.JavascriptNode>().Apply(node => node.InvalidateTopLevelScopeEntriesCaches());
            }

            /// <summary>Wether to show the Local Variables tree node for this object</summary>
            protected virtual bool ShowInContext(CollectionIndex collectionIndex)
            {
                // Returns IsExcludedFromClientSideScope for the index unchanged; subclasses can
                // override this.
                return collectionIndex.IsExcludedFromClientSideScope();
            }

            /// <inheritdoc />
            bool IObjectWithCustomizableCollectionMetadataVisibility.ShowInContext(CollectionIndex collectionIndex)
            {
                // The explicit interface member forwards to the virtual method, so subclass
                // overrides apply through the interface too.
                return ShowInContext(collectionIndex);
            }

            /// <inheritdoc />
            public override bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch)
            {
                // Visible only when the base allows it and the other flow is a client screen flow
                // with the same parent; a null or non-client flow yields false.
                if (!base.IsVisibleOnActionFlow(actionFlow, kindToMatch))
                {
                    return false;
                }

                var clientActionFlow = actionFlow as AbstractClientScreenActionFlow;
                return clientActionFlow != null && this.GetParent() == clientActionFlow.GetParent();
            }

            /// <inheritdoc />
            public override bool IsVisibleOnReferer(IReferer referer)
            {
                // Hidden from ExecuteAction nodes even when the base check accepts the referer.
                return base.IsVisibleOnReferer(referer) && !(referer is Nodes.ExecuteAction);
            }

            private bool CalculateIsAsync()
            {
                // Yes and No fix the result, Inherited asks RecalculateIsAsyncAction, and any
                // other enum value throws.
                switch (IsAsyncOverride)
                {
                    case BooleanWithInheritance.Inherited:
                        return AsyncActionExtensions.RecalculateIsAsyncAction(this);
                    case BooleanWithInheritance.No:
                        return false;
                    case BooleanWithInheritance.Yes:
                        return true;
                    default:
                        throw new InvalidOperationException($"There's a case missing in this switch: {IsAsyncOverride}");
                }
            }

            /// <inheritdoc />
            bool IAsyncAction.InvalidateIsAsync()
            {
                // Reports success to the IAsyncAction caller in every case, after invalidating.
                InvalidateIsAsync();
                return true;
            }

            /// <inheritdoc />
            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                base.InnerOnPropertyUpdate(metadata);

                if (metadata == IsAsyncOverridePropertyMetadata)
                {
                    // Outside Service Center and unit tests, a change to Yes or No is turned back
                    // to Inherited; the nested setter call does nothing further once the value is
                    // already Inherited.
                    if (!OwnerESpace.IsServiceCenter && !Runtime.Instance.RunningUnitTests)
                    {
                        IsAsyncOverride = BooleanWithInheritance.Inherited;
                    }

                    // Invalidation runs in every environment, after any reset above.
                    this.RecursivelyInvalidateIsAsync();
                }

                if (metadata == IsAsyncPropertyMetadata)
                {
                    // An IsAsync change reaches the enclosing web content node, whose lifecycle
                    // events drop their scalability warnings; a flow outside such a node skips
                    // this.
                    var webContentNode = this.FindParent<NRNodes.AbstractWebContentNode>();
                    if (webContentNode != null)
                    {
                        webContentNode.GetAllChildrenOfType<NREvents.AbstractLifecycleEvent>().Apply(evt => evt.InvalidateScalabilityWarning());
                    }
                }
            }

            /// <summary>The default value for <see cref="Nodes.Comment"/> that's created by <see cref="CreateStandardNodes"/>.</summary>
            protected virtual string DefaultComment
            {
                // Null here, so CreateStandardNodes adds no comment unless a subclass returns
                // text.
                get { return null; }
            }

            /// <inheritdoc />
            public override void CreateStandardNodes()
            {
                base.CreateStandardNodes();

                // A comment node is added only for non-empty text, after the base standard nodes,
                // and placed at X 4300.
                if (!StringUtils.IsEmpty(DefaultComment))
                {
                    var comment = new Nodes.Comment(this);
                    comment.Text = DefaultComment;
                    comment.X = 4300;
                }
            }
        }
    }
}
