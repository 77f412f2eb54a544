/*
 * Holds the name and default flag shared by all submit widgets, and carries them through binary
 * serialization, XML attributes, merge, reset and undo. Every change to either field goes through
 * SetName or SetIsDefault. Each one compares first, takes the write lock, records an undo field
 * change using the static getter and setter pair, assigns the field and raises a property update.
 * The property descriptors send editor reads and writes back through those setters. The static
 * descriptor lists are built on first read and shared by every submit widget type. A rename clears
 * the verify cache of Ajax refresh nodes that target the widget, a default-flag change bumps
 * preview generations, and the IWidget and IWidgetSignature members adapt the widget to the
 * BridaNia model API.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractSubmitWidget : AbstractTopLevelWidgetWithParentEditRecord, IAbstractSubmitWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.IWidgetSignature, IObjectWithWritableName
        {
        /// <summary>
        /// Each subclass supplies its on-click event. CanSubmit reads it and falls back to
        /// GetDefaultMethod when this returns null.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent GetOnClickEvent();
            /// <summary>
            /// These static caches are shared by every submit widget subclass and stay null until
            /// first read. SpecificPropertyCollection fills specificProperties, and
            /// PropertyCollection fills the other two under a lock on the type.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// This per-instance cache is filled by Properties on first read with the base
            /// descriptors plus this class's two.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region IWidget

            /// <summary>
            /// A new wrapper is built on each read. It gets a delegate over this.Metadata rather
            /// than a list taken here, plus an identity projection that exposes each
            /// AbstractMetadata as IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        new Func<IEnumerable<AbstractMetadata>>(() => this.Metadata),
                        (AbstractMetadata c) => c
                    );
                }
            }

            /// <summary>
            /// Creation goes through the model factory with this widget as the first argument, and
            /// name and managedBy are passed through unchanged.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // When there are no text resources, an empty sequence is returned instead of
                    // null, so callers can enumerate without a null check.
                    return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API culture enum is turned into a CultureInfo before it reaches the widget's
                // own translation method.
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // The id and behavior are forwarded unchanged to the widget's translation-behavior
                // method.
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            /// <summary>
            /// Each concrete subclass reports its own kind here.
            /// </summary>
            public abstract AbstractSubmitWidgetKind AbstractSubmitWidgetKind { get; }

            /// <summary>
            /// This is sealed to return AbstractSubmitWidgetKind, so the two kind properties cannot
            /// differ in any subclass.
            /// </summary>
            public sealed override AbstractTopLevelWidgetWithParentEditRecordKind AbstractTopLevelWidgetWithParentEditRecordKind
            { get { return AbstractSubmitWidgetKind; } }

            /// <summary>
            /// This hides the inherited NamePropertyMetadata with new. This object is the key used
            /// for binary writes, XML attributes, merge skips, wasSet checks and update events for
            /// the name.
            /// </summary>
            new protected static PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
                "Name", "Name",
                true,
                string.Empty,
                false, false, false,
                false,
                false, true, true,
                false, false, false,
                false, true, false, false, null);

            /// <summary>
            /// This is the key for the default flag in the same places. RefreshState watches for it
            /// being set so it can clear other defaults under the same owner, and InnerRefreshState
            /// watches for it to bump preview generations.
            /// </summary>
            protected static PropertyMetadata IsDefaultPropertyMetadata = new PropertyMetadata(
                "IsDefault", "IsDefault",
                false,
                string.Empty,
                true, false, false,
                false,
                false, false, false,
                false, false, false,
                false, false, false, false, null);

            /// <summary>
            /// Undo gets these raw field accessors so that replaying a change writes _name
            /// directly, without SetName's comparison, lock, events or new undo entries.
            /// </summary>
            private static readonly Func<AbstractSubmitWidget, string> _nameGetter = (AbstractSubmitWidget obj) => obj._name;
            private static readonly Action<AbstractSubmitWidget, string> _nameSetter = (AbstractSubmitWidget obj, string val) => obj._name = val;

            /// <summary>
            /// These are the same kind of raw accessors, for the default flag.
            /// </summary>
            private static readonly Func<AbstractSubmitWidget, bool> _isDefaultGetter = (AbstractSubmitWidget obj) => obj._isDefault;
            private static readonly Action<AbstractSubmitWidget, bool> _isDefaultSetter = (AbstractSubmitWidget obj, bool val) => obj._isDefault = val;

            /// <summary>
            /// Editors read Name and write through the public SetName. An edit here therefore uses
            /// SetReason.PropertyChanged and skips name-clash resolution.
            /// </summary>
            protected static PropertyDescriptor NamePropertyDescriptor = new NamePropertyDescriptor<AbstractSubmitWidget>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "Name", "Name",
                    null, null, false, false, false,
                    true, true, false, false, obj => null, null),
                    obj => NamePropertyMetadata,
                    obj => obj.Name,
                    (obj, val) => obj.SetName(val));

            /// <summary>
            /// Writes go through the IsDefault setter, so an editor change follows the same
            /// compare, undo and event path as a change made in code.
            /// </summary>
            protected static PropertyDescriptor IsDefaultPropertyDescriptor = new BooleanPropertyDescriptor<AbstractSubmitWidget>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsDefault", "Is Default",
                    null, null, false, false, false,
                    true, true, false, false, obj => false, null),
                    obj => IsDefaultPropertyMetadata,
                    obj => obj.IsDefault,
                    (obj, val) => obj.IsDefault = val);

            /// <summary>
            /// Each overload accepts one allowed parent type and casts it to
            /// IParent&lt;AbstractTopLevelWidget&gt; to reach the shared constructor, so every
            /// parent kind sets the name the same way.
            /// </summary>
            protected AbstractSubmitWidget(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(Link parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            protected AbstractSubmitWidget(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            /// <summary>
            /// The name is set under the write lock so the undo record and the property update
            /// happen inside one locked change.
            /// </summary>
            protected AbstractSubmitWidget(IParent<AbstractTopLevelWidget> parent, string name)
                : base(parent)
            {
                EnterWriteLock();
                try
                {
                    this.SetName(name);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-only constructor leaves _name null and _isDefault false until something
            /// loads them, for example LoadPropertyAttributes.
            /// </summary>
            protected AbstractSubmitWidget(ObjectKey key) : base(key) { }

            /// <summary>
            /// This matches the parent constructor but passes an explicit object key to the base.
            /// </summary>
            protected internal AbstractSubmitWidget(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    this.SetName(name);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// The reading order, name then default flag, must match the order Serialize writes
            /// them.
            /// </summary>
            protected AbstractSubmitWidget(IUndoDeserializer reader)
                : base(reader)
            {
                ((IBinaryDeserializer)reader).Read(out _name);
                ((IBinaryDeserializer)reader).Read(out _isDefault);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                // The base fields are written first. This mirrors the deserializing constructor,
                // which runs base(reader) before reading the name and then the flag.
                base.Serialize(writer);
                // A field is written only when the writer asks for it, so the reader must be able
                // to take the same set of fields.
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(IsDefaultPropertyMetadata))
                {
                    writer.Write(_isDefault);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Both attributes are assigned straight to the fields, skipping the setters, so
                // loading records no undo step and raises no update event.
                _name = loader.GetString(NamePropertyMetadata);
                _isDefault = loader.GetBoolean(IsDefaultPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Each attribute is written only when the saver says it should be saved for this
                // object, while LoadPropertyAttributes reads both back unconditionally through the
                // loader getters.
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, IsDefaultPropertyMetadata))
                {
                    saver.AddAttribute(IsDefaultPropertyMetadata, _isDefault);
                }
            }

            /// <summary>
            /// After a merge, update events are raised only for properties that actually changed.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // The base events fire first, then Name, then IsDefault.
                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(IsDefaultPropertyMetadata))
                {
                    OnPropertyUpdate(IsDefaultPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                // Base properties are merged first. The values merged below go through the private
                // setters with SetReason.Merge, so a differing value still creates an undo entry
                // and an update event, but the name gets no clash resolution.
                base.MergeRegularProperties(skippedProperties);
                // The match's foreign object is assumed to be a submit widget; another type would
                // make this cast throw.
                AbstractSubmitWidget foreign = (AbstractSubmitWidget)Match.ForeignObject;

                // A skipped property is recorded for the caller instead of being copied from the
                // foreign widget.
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(foreign.Name, SetReason.Merge);

                // A merged IsDefault of true does not clear other defaults here; RefreshState does
                // that when the flag is reported as set.
                if (Match.SkipProperty(IsDefaultPropertyMetadata))
                    skippedProperties.Add(IsDefaultPropertyMetadata);
                else
                    SetIsDefault(foreign.IsDefault, SetReason.Merge);
            }

            /// <summary>
            /// A change of the default flag also changes how referring objects preview, so both
            /// this widget's and its referers' preview generations are bumped.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // The base refresh runs first, and the preview bumps happen only when IsDefault is
                // among the set properties.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(IsDefaultPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// The name may stay empty.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional { get { return true; } }
            /// <summary>
            /// This exposes the same static descriptor that editors use, so rename code reaches
            /// Name through IObjectWithWritableName.
            /// </summary>
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // This is built on first read without a lock, with Name before IsDefault.
                    // PropertyCollection reads it inside its own locked build.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>() {
                            NamePropertyDescriptor,
                            IsDefaultPropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Same lazy, type-locked build as in the single-record table: inherited descriptors
            /// first, then the specific ones, then reordering.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object means concurrent first reads build the shared
                    // lists once, and later readers get the finished list.
                    lock (typeof(AbstractSubmitWidget))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>() {
                            AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor,
                            AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor,
                            AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor,
                            AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor,
                            };
                        }
                        // After the first build the list is returned as is, so
                        // CustomizePropertiesOrder runs once for the shared list and never on
                        // later reads.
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

            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                // The base invalidation runs first for every metadata. The extra step below
                // applies only to the name metadata.
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // Ajax refresh nodes that target this widget verify against its name, so their
                // cached verification is cleared on a rename.
                if (metadata == NamePropertyMetadata)
                {
                    this.ReferersOfType<Nodes.AjaxRefresh>()
                        .Where(e => e.WidgetOrWebBlock == this)
                        .Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            /// <summary>
            /// Name is sealed and has no setter, so subclasses cannot redefine it and every write
            /// goes through SetName.
            /// </summary>
            public sealed override string Name
            {
                get { return _name; }
            }

            public void SetName(string value)
            {
                // Public callers get SetReason.PropertyChanged, so their names are normalized but
                // not clash-resolved.
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The value is normalized before comparing, so input that normalizes to the current
            /// name is a no-op and creates no undo entry.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Normalization runs before both the clash check and the comparison, so they use
                // the same value that will be stored.
                value = value.FixEmptyStringAndRemoveNewLines();

                // Name clashes are resolved only for user edits; property changes and merges keep
                // the given name as is.
                if (reason == SetReason.User)
                    value = NameClash(this, value);

                // The comparison is made before the lock is taken. Two values that are equal after
                // normalization exit early with no lock, callback, undo entry or event.
                if (_name != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The before-rename callback is suppressed when the owning space says so;
                        // the undo record and the update event still happen.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            // The callback gets the current Name as the old value, because the
                            // field is not yet assigned at this point.
                            CallOnBeforeNameChange(Name, value, reason);
                        }
  
                        // The undo record must be created before the field is assigned, since the
                        // getter captures the old value.
                        Operations.CreateChangeField<AbstractSubmitWidget, string>(this,
                                _nameGetter,
                                _nameSetter,
                                NamePropertyDescriptor.PropertyCSharpType);

                        _name = value;
                        // The update event fires while the write lock is still held and after the
                        // field already holds the new name.
                        this.OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            public bool IsDefault
            {
                get { return _isDefault; }
                set
                {
                    // The public setter always uses SetReason.PropertyChanged. Merge reaches
                    // SetIsDefault directly with SetReason.Merge.
                    SetIsDefault(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Setting the same value does nothing: no lock, no undo entry, no event.
            /// </summary>
            private void SetIsDefault(bool value, SetReason reason)
            {
                if (_isDefault != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The old value is captured for undo before it is overwritten.
                        Operations.CreateChangeField<AbstractSubmitWidget, bool>(this,
                            _isDefaultGetter,
                            _isDefaultSetter,
                            IsDefaultPropertyDescriptor.PropertyCSharpType);

                        // The field is assigned only after the undo record exists, and the update
                        // event follows inside the same lock.
                        _isDefault = value;
                        this.OnPropertyUpdate(IsDefaultPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The combined list is cached on first read with no lock, so a concurrent
                    // first read may build it twice.
                    if (properties == null)
                    {
                        // The own descriptors are appended after the base ones, Name then
                        // IsDefault, and the result is stored as an array.
                        properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, IsDefaultPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Own descriptors are matched by their Name before falling back to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Matching is exact string equality on each descriptor's Name. Any other name,
                // including null, falls through to the base lookup.
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                else if (name == IsDefaultPropertyDescriptor.Name)
                    return IsDefaultPropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // No checks are added here, so validation messages for submit widgets come only
                // from the base classes.
                base.ValidateProperties(addMessage);
            }
        }
    }
}
