/*
 * Navigation is the ordinary link between flow nodes, and its one specific property, Status, is a
 * cached value computed from the source node rather than set directly. The cache follows a fixed
 * cycle: InvalidateStatus marks it stale and notifies the owning eSpace. The Status getter then
 * calls RefreshCacheProperties when the eSpace allows it and the Command monitor can be taken.
 * CalculateStatus asks the source node for the link label, kept as the display name, and for the
 * status. Changes made through the status and validity setters are recorded with
 * Operations.CreateChangeField before the field is written; binary undo data, XML attributes and
 * merges all carry the status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
	public static partial class Links
	{
        /// <summary>
        /// Repsent "normal" links, that can be followed by an action, used in Action Flows
        /// </summary>
        public sealed partial class Navigation : AbstractLink, IActionConnector, IProcessConnector
        {
            /// <summary>
            /// Label shown for the link. It stays null until CalculateStatus first runs, and
            /// DisplayName uses that null as its signal to compute it.
            /// </summary>
            private string _displayName;
            /// <summary>
            /// Per-instance cache of the base properties plus Status, built on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Metadata is passed as a delegate, and each item is exposed unchanged by the identity
            /// selector.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources
            {
                get
                {
                    var textResourceCollection = base.TextResources;
                    // A missing text-resource collection, or one with null Resources, yields an
                    // empty sequence instead of null.
                    return textResourceCollection?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the model culture to a CultureInfo before delegating to the model's
                // translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public sealed override AbstractLinkKind AbstractLinkKind => AbstractLinkKind<Kind>.Instance;
          
            #region Status
            private NavigationLinkStatus _status;
            /// <summary>
            /// Does nothing when the value is unchanged. Otherwise it records the change for undo,
            /// writes the field under the write lock and raises the property update; the lock is
            /// released even if one of these steps throws.
            /// </summary>
            private void SetStatus(NavigationLinkStatus value, SetReason reason)
            {
                if (this._status != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Recording comes before the assignment, so the value captured is the one
                        // still in the field.
                        Operations.CreateChangeField(this, _statusGetter, _statusSetter, StatusPropertyDescriptor.PropertyCSharpType);
                        _status = value;
                        OnPropertyUpdate(StatusPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public NavigationLinkStatus Status
            {
                get
                {
                    // The refresh runs only if the eSpace currently allows cache refreshes and the
                    // Command type's monitor can be taken without waiting; otherwise the last
                    // cached value is returned, possibly stale. Monitor is re-entrant, so a thread
                    // already holding that monitor still refreshes.
                    if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Commands.Command)))
                    {
                        try
                        {
                            RefreshCacheProperties();
                        }
                        finally
                        {
                            // Released in finally, so an exception during the refresh cannot leave
                            // the Command monitor held.
                            Monitor.Exit(typeof(Commands.Command));
                        }
                    }
                    return _status;
                }

                private set
                {
                    SetStatus(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Field-level accessors passed to Operations.CreateChangeField; they bypass the Status
            /// setter with its lock and notifications.
            /// </summary>
            private static readonly Func<Links.Navigation, NavigationLinkStatus> _statusGetter = obj => obj._status;
            private static readonly Action<Links.Navigation, NavigationLinkStatus> _statusSetter = (obj, val) => { obj._status = val; };
            /// <summary>
            /// Metadata for the marker attribute written to XML in place of Status when the status
            /// itself is not saved. LoadPropertyAttributes reads it back to decide whether the
            /// loaded status counts as valid.
            /// </summary>
            public static readonly PropertyMetadata StatusWasSkippedPropertyMetadata = new PropertyMetadata(
                "StatusWasSkipped",
                null,
                false,
                String.Empty,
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
                true,
                null);
            #endregion

            #region Cache management
            /// <summary>
            /// Cache of the Status property
            /// </summary>
            private static readonly Func<Links.Navigation, bool> _statusValueIsValidGetter = (obj) => obj._statusValueIsValid;
            private static readonly Action<Links.Navigation, bool> _statusValueIsValidSetter = (obj, val) => { obj._statusValueIsValid = val; };
            /// <summary>
            /// False means _status must be recalculated before it is relied on;
            /// HasInvalidCacheProperties reports this.
            /// </summary>
            private bool _statusValueIsValid;
            private bool StatusValueIsValid
            {
                get
                {
                    return _statusValueIsValid;
                }
                set
                {
                    // Setting false always notifies the eSpace, even when the flag is already
                    // false; the change is recorded for undo and stored only when the value
                    // actually changes.
                    if (!value)
                    {
                        OwnerESpace.OnCachePropertyInvalidation(this);
                    }
                    if (value != _statusValueIsValid)
                    {
                        Operations.CreateChangeField(this, _statusValueIsValidGetter, _statusValueIsValidSetter, typeof(bool));
                        _statusValueIsValid = value;
                    }
                }
            }

            internal void InvalidateStatus()
            {
                // Marks the status stale. Nothing is recalculated until Status is next read or
                // RefreshCacheProperties runs.
                StatusValueIsValid = false;
            }
            #endregion
            #region Scope Management

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Properties

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (this.properties == null)
                    {
                        // Appends Status after the base descriptors and stores the result as an
                        // array, so later reads return the same sequence.
                        this.properties = base.Properties.Concat(new PropertyDescriptor[]{ StatusPropertyDescriptor }).ToArray();
                    }
                    return this.properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Status is matched by exact name before the lookup falls back to the base class.
                if (name == StatusPropertyDescriptor.Name)
                {
                    return StatusPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only IIntermediateObject children can live under this link, in its metadata
                // collection. For any other type the check method runs and nothing is yielded;
                // because this is an iterator, that check happens only when the result is
                // enumerated.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }



            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same rule as GetCollectionsThatMayHaveChildrenOfType, applied to direct
                // children.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Text resources come first, then metadata.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// Skipped is given to a new link whose status still reads as zero, and it is also the
            /// default the property descriptor reports.
            /// </summary>
            public NavigationLinkStatus StatusDefaultValue { get { return NavigationLinkStatus.Skipped; } }
            #endregion

            #region Constructors and Save/Load by Xml

            /// <summary>
            /// Used by the deserializer.
            /// </summary>
            private Navigation(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }

            private void InitializeDefaultValues()
            {
                // Reading Status here may already trigger a cache refresh. The default is applied
                // only if the value is still the enum's zero value afterwards.
                if (Status == 0)
                {
                    Status = StatusDefaultValue;
                }
            }

            public Navigation(AbstractNode parent, AbstractNode targetNode)
                : this((IParent<AbstractLink>)parent, targetNode)
            {
            }

            /// <summary>
            /// Property setters have to check if it has children and must NOT CALL the SetReason.Merge Reason Property setters in the constructor - see MergeRegularProperties.
            /// </summary>
            [ModelAPIConstructor]
            public Navigation(IParent<AbstractLink> parent, AbstractNode targetNode)
                : base(parent, targetNode)
            {
                // Defaults and the post-init hook run together under the write lock, which is
                // released in finally.
                EnterWriteLock();
                try
                {
                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            public override void OnAfterInit()
            {
                // Discarding all cached values means the Skipped default set in the constructor is
                // replaced by a computed status on the next refresh.
                base.OnAfterInit();

                // Invalidate cache
                this.InvalidateAllCacheProperties();
            }

            public Navigation(IUndoDeserializer reader)
                : base(reader)
            {
                // Reads the status and then its validity flag, the same order in which Serialize
                // writes them for undo.
                reader.Read(out _status);
                reader.Read(out _statusValueIsValid);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The validity flag follows the status only in undo data, so undo restores whether
                // the status was stale; other binary output carries only the status.
                if (writer.ShouldSerialize(StatusPropertyMetadata))
                {
                    writer.Write(_status);
                    if (writer.ForUndo)
                    {
                        writer.Write(_statusValueIsValid);
                    }
                }
            }


            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // A file that marks the status as skipped loads with the cache flagged invalid, so
                // the status is recalculated. If the marker is absent, the loaded value counts as
                // valid.
                _status = loader.GetEnum<NavigationLinkStatus>(StatusPropertyMetadata);
                _statusValueIsValid = !loader.GetBoolean(StatusWasSkippedPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // When the status is not saved, the skipped marker is written instead, so a reload
                // knows to recompute the status.
                if (saver.ShouldSave(this, StatusPropertyMetadata))
                {
                    saver.AddAttribute(StatusPropertyMetadata, _status);
                }
                else
                {
                    saver.AddAttribute(StatusWasSkippedPropertyMetadata, true);
                }
            }

            /// <summary>
            /// This method is used when merging/undoing elements to call the OnPropertyUpdate for the each property
            /// that was set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // Raises the update event only if the merge or undo actually set Status.
                if (wasSet(StatusPropertyMetadata))
                {
                    OnPropertyUpdate(StatusPropertyMetadata);
                }
            }

            /// <summary>
            /// This method is used to set the properties when merging/undoing.
            /// Note: This method is different from a normal property setter,
            /// because this one must always execute, wheater the object has children,
            /// or not. This will have No NotifyCancel and calls the ChangingEvent
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                Links.Navigation foreigner = ((Links.Navigation)Match.ForeignObject);
                // If the match says to skip Status, it is added to skippedProperties for the
                // caller. Otherwise the foreign link's status is copied through SetStatus, so the
                // change is undoable and raises the property update; reading foreigner.Status may
                // first refresh the foreign link's own cache.
                if (Match.SkipProperty(StatusPropertyMetadata))
                {
                    skippedProperties.Add(StatusPropertyMetadata);
                }
                else
                {
                    SetStatus(foreigner.Status, SetReason.Merge);
                }
            }

            #region Scope

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new NavigationScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new NavigationScopeCache(this);
            }

            #endregion Scope
            #region Cached properties
            /// <summary>
            /// Invalidates the base caches first, then the status.
            /// </summary>
            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();

                this.InvalidateStatus();
            }

            internal override bool HasInvalidCacheProperties
            {
                get
                {
                    // True when the base has stale caches or the status is stale.
                    return base.HasInvalidCacheProperties ||
                        !this.StatusValueIsValid;
                }
            }
            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();

                if (!this.StatusValueIsValid)
                {
                    // The flag is set to valid before calculating, so a Status read during
                    // CalculateStatus finds the cache valid and does not start a second refresh.
                    // Assigning Status records an undo change only if the computed value differs
                    // from the cached one.
                    this.StatusValueIsValid = true;
                    this.Status = this.CalculateStatus();
                }
            }
            #endregion
            #endregion

            #region Load and Save Complete File

            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                // After a full file load the status is taken as valid without going through the
                // setter, so no undo record or eSpace invalidation notice is produced.
                _statusValueIsValid = true;
            }

            #endregion Load and Save Complete File

            #region Refresh state

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Imported or merged links have their cached status dropped before the base
                // refresh runs.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    this.InvalidateAllCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            #endregion Refresh State

            #region DisplayName, Context Menu & Edit mode

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // Only Status is specific to this link; the list is shared by every
                        // Navigation instance.
                        specificProperties = new List<IPropertyDescriptor> { StatusPropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Built once per type under a lock on the Navigation type, from the
                    // target-node descriptor followed by Status, then reordered by
                    // CustomizePropertiesOrder.
                    lock (typeof(Navigation))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor> { AbstractLink.TargetNodePropertyDescriptor };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            
            public override string DisplayName
            {
                get
                {
                    // The first read computes the label through CalculateStatus, whose returned
                    // status is discarded here. Later reads reuse _displayName until
                    // CalculateStatus runs again.
                    if (this._displayName == null)
                    {
                        CalculateStatus();
                    }
                    return this._displayName;
                }
            }
            
            
            /// <summary>
            /// Metadata for Status; PropertyMetadata interprets the positional flags.
            /// </summary>
            public static readonly PropertyMetadata StatusPropertyMetadata = new PropertyMetadata(
                "Status",
                "",
                false,
                string.Empty,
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
                false,
                false,
                true,
                null);
            #endregion DisplayName, Context Menu & Edit mode

            #region Verify

            /// <summary>
            /// Exposes Status as an enum property. Its default is StatusDefaultValue (Skipped) and
            /// its reader is the Status getter, so reading through the descriptor can trigger a
            /// cache refresh.
            /// </summary>
            public static readonly EnumPropertyDescriptor<Links.Navigation, NavigationLinkStatus>
                StatusPropertyDescriptor = new EnumPropertyDescriptor<Links.Navigation,
                NavigationLinkStatus>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NavigationLinkStatus, "Status", "Status", null, null, true, false, true, false, false, false, false, obj => ((Links.Navigation)obj).StatusDefaultValue, null),
                    o => StatusPropertyMetadata,
                    o => o.Status,
                    null);


            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);


                // A Skipped status produces an UnusedLink warning naming the source node, the
                // target node, and the source node's parent with its kind. SourceNode, TargetNode
                // and SourceNode.Parent are all dereferenced here.
                if (this.Status == NavigationLinkStatus.Skipped)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedLink, this.SourceNode.DisplayName, this.TargetNode.DisplayName, this.SourceNode.Parent.DisplayNameWithKind()));
                }
            }
            #endregion

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // Besides import and merge, a change of target node also invalidates the status,
                // but only when the new target is non-null.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject || (wasSet(TargetNodePropertyMetadata) && this.TargetNode != null))
                {
                    this.InvalidateStatus();
                }
            }

            /// <summary>
            /// As a side effect, this refreshes the display name from the source node. It returns
            /// the status the source node reports for the current target.
            /// </summary>
            private NavigationLinkStatus CalculateStatus()
            {
                string origLabel = string.Empty;
                
                // A source node without labeled navigation links gives an empty label, and so does
                // a null label.
                var flowNode = this.SourceNode as IScreenFlowNodeWithLabeledNavigationLinks;
                if (flowNode != null)
                {
                    origLabel = flowNode.GetNavigationLinkLabel(this.TargetNode) ?? string.Empty;
                }

                // Example: on the first call _displayName is null, so it takes the label with no
                // view refresh. If a later call finds the label changed from "Next" to "Back", the
                // name is updated and ForceViewRefresh(false) runs.
                bool hadNoDisplayName = this._displayName == null;

                if (this._displayName != origLabel)
                {
                    this._displayName = origLabel;

                    //Justification: we only want to perform this update in the case, where the
                    //displayName has been initialized, i.e., in the case where the object is
                    //actually being serialized. During deserialization, this state gets invalided,
                    //but the actual display name is already deserialized, thus we don't want to
                    //waste the time recalculating it when it will still have other calculations
                    //that rely on it, e.g., when calculating instance update info, during the 
                    //load of an old eSpace.
                    if (!hadNoDisplayName)
                    {
                        this.ForceViewRefresh(false);
                    }
                }

                // The source node must implement IScreenFlowNodeWithNavigationLinks, or this cast
                // throws InvalidCastException.
                return ((IScreenFlowNodeWithNavigationLinks)this.SourceNode).GetNavigationLinkStatus(this.TargetNode);
            }
        }
	}
}
