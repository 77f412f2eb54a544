/*
 * Adds a cached, derived ScalabilityWarning property to lifecycle events, stored as a value plus a
 * validity flag. Clearing the flag notifies the owner eSpace. The getter recomputes the value
 * through CalculateScalabilityWarning when the eSpace allows it and the Command type lock can be
 * taken without waiting. Changes to both the value and the flag are recorded through
 * Operations.CreateChangeField. The value also travels through binary serialization (the flag only
 * for undo), XML attributes and merges. An XML "was skipped" attribute marks a value that was not
 * saved. A refresh after import or merge invalidates the cached values before the base refresh
 * runs.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.RuntimeCommon;
using ServiceStudio.ModelFeatures;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Import;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class NREvents
    {
        public abstract partial class AbstractLifecycleEvent : NREvents.AbstractClientSideEvent, IUILifeCycleEvent
        {
            /// <summary>
            /// Per-instance cache of the base properties plus ScalabilityWarning, filled on first
            /// access and not rebuilt afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            private ClientSideActionScalabilityWarning _scalabilityWarning;
            /// <summary>
            /// False means _scalabilityWarning is stale and must be recalculated on the next cache
            /// refresh.
            /// </summary>
            private bool _scalabilityWarningValueIsValid;
            /// <summary>
            /// The field accessors are handed to CreateChangeField so that a change record can read
            /// and restore the fields on a given instance.
            /// </summary>
            private static readonly Func<AbstractLifecycleEvent, ClientSideActionScalabilityWarning> _scalabilityWarningGetter;
            private static readonly Func<AbstractLifecycleEvent, bool> _scalabilityWarningValueIsValidGetter;
            private static readonly Action<AbstractLifecycleEvent, ClientSideActionScalabilityWarning> _scalabilityWarningSetter;
            private static readonly Action<AbstractLifecycleEvent, bool> _scalabilityWarningValueIsValidSetter;
            public static readonly PropertyMetadata ScalabilityWarningPropertyMetadata;
            public static readonly PropertyMetadata ScalabilityWarningWasSkippedPropertyMetadata;
            public static readonly EnumPropertyDescriptor<AbstractLifecycleEvent, ClientSideActionScalabilityWarning> ScalabilityWarningPropertyDescriptor;
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// OfType drops any argument that does not implement the model interface, instead of
            /// failing.
            /// </summary>
            IEnumerable<BridaNia.Model.IArgument> IUILifeCycleEvent.Arguments => Arguments.OfType<BridaNia.Model.IArgument>();
            /// <summary>
            /// A new wrapper is made on each access, and its lambda reads the current Metadata
            /// collection.
            /// </summary>
            ISequence<BridaNia.Model.IMetadata> IUILifeCycleEvent.Metadata
                => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// Yields an empty sequence when the event has no text resources.
            /// </summary>
            IEnumerable<ITextResource> IUILifeCycleEvent.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            T IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy)
                => API.ModelFactory.Create<T>(this, null, name, managedBy);

            void IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
                => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);

            void IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
                => CreateOrUpdateTranslationBehavior(id, behavior);

            public abstract AbstractLifecycleEventKind AbstractLifecycleEventKind { get; }

            /// <summary>
            /// Sealed, so the client-side kind always equals the lifecycle kind.
            /// </summary>
            public sealed override NREvents.AbstractClientSideEventKind AbstractClientSideEventKind => AbstractLifecycleEventKind;

            /// <summary>
            /// An equal value is a no-op. Otherwise the change record is created before the field
            /// is overwritten, so it captures the old value, and listeners are notified while the
            /// write lock is still held.
            /// </summary>
            private void SetScalabilityWarning(ClientSideActionScalabilityWarning value, SetReason reason)
            {
                if (_scalabilityWarning != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<AbstractLifecycleEvent, ClientSideActionScalabilityWarning>(this, _scalabilityWarningGetter, _scalabilityWarningSetter, ScalabilityWarningPropertyDescriptor.PropertyCSharpType);
                        _scalabilityWarning = value;
                        OnPropertyUpdate(ScalabilityWarningPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public ClientSideActionScalabilityWarning ScalabilityWarning
            {
                get
                {
                    // TryEnter means the refresh is skipped, not waited for, while another thread
                    // holds the Command type lock, and the cached value is returned as it stands.
                    // Monitor is re-entrant, so a thread that already holds the lock still
                    // refreshes.
                    if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                    {
                        try
                        {
                            RefreshCacheProperties();
                        }
                        finally
                        {
                            Monitor.Exit(typeof(Command));
                        }
                    }
                    return _scalabilityWarning;
                }
                // Goes through SetScalabilityWarning, so equal values are ignored and changes are
                // recorded.
                protected set
                {
                    SetScalabilityWarning(value, SetReason.PropertyChanged);
                }
            }

            public override bool IsUserVisible => false;

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // Computed once per instance, so later changes to base.Properties are not
                        // reflected here.
                        properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { ScalabilityWarningPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Exact, case-sensitive name match; any other name falls through to the base
                // lookup.
                if (name == ScalabilityWarningPropertyDescriptor.Name)
                {
                    return ScalabilityWarningPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }

            /// <summary>
            /// The default is the enum's zero value.
            /// </summary>
            public ClientSideActionScalabilityWarning ScalabilityWarningDefaultValue => default(ClientSideActionScalabilityWarning);

            /// <summary>
            /// Builds the static accessors, the two attribute metadata entries and the enum
            /// descriptor. The descriptor reads through the ScalabilityWarning property, so reading
            /// it through the descriptor can trigger a cache refresh.
            /// </summary>
            static AbstractLifecycleEvent()
            {
                _scalabilityWarningGetter = obj => obj._scalabilityWarning;
                _scalabilityWarningSetter = (obj, val) => obj._scalabilityWarning = val;
                ScalabilityWarningPropertyMetadata = new PropertyMetadata("ScalabilityWarning", "", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
                ScalabilityWarningWasSkippedPropertyMetadata = new PropertyMetadata("ScalabilityWarningWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
                _scalabilityWarningValueIsValidGetter = obj => obj._scalabilityWarningValueIsValid;
                _scalabilityWarningValueIsValidSetter = (obj, val) => obj._scalabilityWarningValueIsValid = val;
                Func<AbstractLifecycleEvent, ClientSideActionScalabilityWarning> scalabilityWarningGetter = obj => obj.ScalabilityWarning;
                ScalabilityWarningPropertyDescriptor = new EnumPropertyDescriptor<AbstractLifecycleEvent, ClientSideActionScalabilityWarning>(
                    new PropertyDescriptorInfo(PropertyType.ClientSideActionScalabilityWarning, "ScalabilityWarning", "Scalability Warning", (string)null, (string)null,
                        true, false, true, false, false, false, false,
                        obj => ((AbstractLifecycleEvent)obj).ScalabilityWarningDefaultValue, (ModelFeature)null),
                    o => ScalabilityWarningPropertyMetadata, scalabilityWarningGetter, null);
            }

            private void InitializeDefaultValues()
            {
                // The getter here may refresh the cache first. ScalabilityWarningDefaultValue
                // equals default(ClientSideActionScalabilityWarning), so when this branch runs the
                // setter finds the values equal and records nothing.
                if (ScalabilityWarning == default(ClientSideActionScalabilityWarning))
                {
                    ScalabilityWarning = ScalabilityWarningDefaultValue;
                }
            }

            /// <summary>
            /// Default initialization runs under the write lock, like every other write path in
            /// this class.
            /// </summary>
            protected AbstractLifecycleEvent(AbstractObject parent) : base(parent)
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

            public override void OnAfterInit()
            {
                base.OnAfterInit();
                // Invalidates every cached property after initialization, so the first read
                // recalculates it.
                InvalidateAllCacheProperties();
            }

            /// <summary>
            /// The key-only constructor skips default initialization.
            /// </summary>
            protected AbstractLifecycleEvent(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractLifecycleEvent(AbstractObject parent, ObjectKey key) : base(parent, key)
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

            /// <summary>
            /// Reads the value and then the flag, in the order Serialize writes them for undo
            /// streams.
            /// </summary>
            protected AbstractLifecycleEvent(IUndoDeserializer reader) : base(reader)
            {
                reader.Read<ClientSideActionScalabilityWarning>(out _scalabilityWarning);
                reader.Read(out _scalabilityWarningValueIsValid);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The flag is written only for undo; persisted data rebuilds it from the XML
                // skipped attribute or on load.
                if (writer.ShouldSerialize(ScalabilityWarningPropertyMetadata))
                {
                    writer.Write((Enum)_scalabilityWarning);
                    if (writer.ForUndo)
                    {
                        writer.Write(_scalabilityWarningValueIsValid);
                    }
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _scalabilityWarning = loader.GetEnum<ClientSideActionScalabilityWarning>(ScalabilityWarningPropertyMetadata);
                // The flag is the inverse of the skipped attribute. When the attribute reads true,
                // the value was not saved, so it is treated as stale and recalculated.
                _scalabilityWarningValueIsValid = !loader.GetBoolean(ScalabilityWarningWasSkippedPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Exactly one of the two attributes is written: the value, or a marker saying it
                // was skipped.
                if (saver.ShouldSave(this, ScalabilityWarningPropertyMetadata))
                {
                    saver.AddAttribute(ScalabilityWarningPropertyMetadata, (Enum)_scalabilityWarning);
                }
                else
                {
                    saver.AddAttribute(ScalabilityWarningWasSkippedPropertyMetadata, true);
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(ScalabilityWarningPropertyMetadata))
                {
                    OnPropertyUpdate(ScalabilityWarningPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignEvent = (AbstractLifecycleEvent)Match.ForeignObject;
                if (Match.SkipProperty(ScalabilityWarningPropertyMetadata))
                {
                    skippedProperties.Add(ScalabilityWarningPropertyMetadata);
                }
                else
                {
                    // Reads the foreign event through its getter, which may refresh the foreign
                    // cache before the value is copied.
                    SetScalabilityWarning(foreignEvent.ScalabilityWarning, SetReason.Merge);
                }
            }

            private bool ScalabilityWarningValueIsValid
            {
                get { return _scalabilityWarningValueIsValid; }
                // Setting false notifies the owner eSpace each time, even when the flag is already
                // false. A change record is created only when the flag actually changes.
                set
                {
                    if (!value)
                    {
                        OwnerESpace.OnCachePropertyInvalidation(this);
                    }
                    if (value != _scalabilityWarningValueIsValid)
                    {
                        Operations.CreateChangeField<AbstractLifecycleEvent, bool>(this, _scalabilityWarningValueIsValidGetter, _scalabilityWarningValueIsValidSetter, typeof(bool));
                        _scalabilityWarningValueIsValid = value;
                    }
                }
            }

            internal void InvalidateScalabilityWarning()
            {
                ScalabilityWarningValueIsValid = false;
            }

            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();
                InvalidateScalabilityWarning();
            }

            /// <summary>
            /// True when this or any base cached property is stale.
            /// </summary>
            internal override bool HasInvalidCacheProperties => base.HasInvalidCacheProperties || !ScalabilityWarningValueIsValid;

            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();
                if (!ScalabilityWarningValueIsValid)
                {
                    // The flag is marked valid before computing. Any nested RefreshCacheProperties
                    // reached during the calculation therefore finds it set and does not recompute
                    // this value again.
                    ScalabilityWarningValueIsValid = true;
                    ScalabilityWarning = CalculateScalabilityWarning();
                }
            }

            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                // A direct field write, so loading creates no change record and no eSpace
                // notification.
                _scalabilityWarningValueIsValid = true;
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Invalidation happens before the base refresh, so any read during or after it
                    // recomputes from the imported or merged state.
                    InvalidateAllCacheProperties();
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // A separate static list from the base class's, holding only this class's
                    // descriptor.
                    return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>() {
                              ScalabilityWarningPropertyDescriptor
                          });
                }
            }
        }
    }
}
