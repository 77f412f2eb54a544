/*
 * Manages the three child collections of an SMS content node that is not queued: a single
 * Preparation flow, a collection of SMSScreenAction flows, and a lazily loaded sequence of
 * SMSPattern objects. Each IParent add or remove runs its field change inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raises the node's child hooks and
 * collection-update notification. Undo serialization writes the three children after the base
 * state, and the IUndoDeserializer constructor reads them back in the same order. XML loading and
 * saving go through the same metadata objects. Property descriptor lists are built once and cached
 * in static fields shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Extensions;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public abstract partial class AbstractNonQueueSMSContentNode : AbstractSMSContentNode, INodeWithScreenActions, IServerScreenFlowNodeWithNavigationLinks, IParent<Flows.NonQueueSMSPreparation>, IParent<Flows.SMSScreenAction>, IParent<SMSPattern>
		{
			/// <summary>
			/// Records whether the cacheable SMSPatterns collection has been populated.
			/// InnerLoadChildren sets it from LoadCacheableChildren, AddChild sets it when a
			/// feature flag is on, and TryGetChildCollection passes it by ref to
			/// EnsureCacheableCollectionIsLoaded.
			/// </summary>
			private bool _smsPatternsIsLoaded;
			/// <summary>
			/// These three static caches are built lazily on first property access and then shared
			/// by all instances of the class.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			#region Children management

			#region Preparation

			/// <summary>
			/// The Preparation slot holds at most one child, and MustNotBeSet asserts that it is
			/// empty before the child is assigned. The field change runs inside the scope-cache
			/// wrapper, and only afterwards are OnAfterChildAdded and the ChildCreated notification
			/// raised.
			/// </summary>
			void IParent<Flows.NonQueueSMSPreparation>.AddChild(Flows.NonQueueSMSPreparation child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate()
				{

					DebugExtensions.MustNotBeSet(Preparation);
					Preparation = child;

				});

				OnAfterChildAdded(child);
				OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildCreated, null);
			}

			void IParent<Flows.NonQueueSMSPreparation>.RemoveChild(Flows.NonQueueSMSPreparation child)
			{
				// A single slot has no position, so -1 is passed to OnAfterChildRemoved.
				int indexInParent = -1;

				OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate()
				{
					DebugExtensions.MustBeSet(Preparation);
					Preparation = null;
				});

				// On removal the collection notification is raised before OnAfterChildRemoved,
				// which is the reverse of the order AddChild uses.
				OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildDeleted, null);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<Flows.NonQueueSMSPreparation>.OnChildUpdate(Flows.NonQueueSMSPreparation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<Flows.NonQueueSMSPreparation>.GetChildCollectionMetadata(Flows.NonQueueSMSPreparation child)
			{
				return PreparationCollectionMetadata;
			}

			ISSCollection<Flows.NonQueueSMSPreparation> IParent<Flows.NonQueueSMSPreparation>.GetChildCollection(Flows.NonQueueSMSPreparation child)
			{
				// Wraps the single Preparation value in a sequence so callers can treat it like
				// the other child collections.
				return Collections.ToSSSequence(Preparation);
			}
			#endregion

			#region ScreenActions

			void IParent<Flows.SMSScreenAction>.AddChild(Flows.SMSScreenAction child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate()
				{

					// The constructors leave an empty placeholder here, so Initialize runs before
					// Add and its result is assigned back to the field, which may replace the
					// placeholder with a new instance.
					ScreenActions = Collections.Initialize(ScreenActions, this, ScreenActionsCollectionMetadata);
					DebugExtensions.AndCheckResult(ScreenActions.Add(child));

				});

				OnAfterChildAdded(child);
				OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildCreated, null);
			}

			void IParent<Flows.SMSScreenAction>.RemoveChild(Flows.SMSScreenAction child)
			{
				// ScreenActions is held as an unordered collection rather than a sequence, so no
				// index is looked up and -1 is reported.
				int indexInParent = -1;

				OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate()
				{

					DebugExtensions.AndCheckResult(ScreenActions.Remove(child));

				});

				OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildDeleted, null);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<Flows.SMSScreenAction>.OnChildUpdate(Flows.SMSScreenAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<Flows.SMSScreenAction>.GetChildCollectionMetadata(Flows.SMSScreenAction child)
			{
				return ScreenActionsCollectionMetadata;
			}

			ISSCollection<Flows.SMSScreenAction> IParent<Flows.SMSScreenAction>.GetChildCollection(Flows.SMSScreenAction child)
			{
				return ScreenActions;
			}
			#endregion

			#region SMSPatterns

			void IParent<SMSPattern>.AddChild(SMSPattern child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate()
				{

					SMSPatterns = Collections.Initialize(SMSPatterns, this, SMSPatternsCollectionMetadata);
					// When this feature flag is on, adding a pattern also marks the cacheable
					// collection as loaded, so later reads through TryGetChildCollection do not
					// trigger EnsureCacheableCollectionIsLoaded.
					if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
					{
						this._smsPatternsIsLoaded = true;
					}
					DebugExtensions.AndCheckResult(SMSPatterns.Add(child));

				});

				OnAfterChildAdded(child);
				OnCollectionUpdate(SMSPatternsCollectionMetadata, UpdateReason.ChildCreated, null);
			}

			void IParent<SMSPattern>.RemoveChild(SMSPattern child)
			{
				// The index is taken before the change so that RemoveAt removes exactly that
				// position and OnAfterChildRemoved receives where the child was.
				int indexInParent = DebugExtensions.AndCheckResult(SMSPatterns.IndexOf(child));

				OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate()
				{

					SMSPatterns.RemoveAt(indexInParent);

				});

				OnCollectionUpdate(SMSPatternsCollectionMetadata, UpdateReason.ChildDeleted, null);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<SMSPattern>.OnChildUpdate(SMSPattern child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(SMSPatternsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<SMSPattern>.GetChildCollectionMetadata(SMSPattern child)
			{
				return SMSPatternsCollectionMetadata;
			}

			ISSCollection<SMSPattern> IParent<SMSPattern>.GetChildCollection(SMSPattern child)
			{
				return SMSPatterns;
			}
			#endregion

			#region Common code

			/// <summary>
			/// Reads the backing fields directly instead of going through the properties. For
			/// SMSPatterns the collection is loaded first unless skipUnloadedObjects is true. In
			/// that case the field is returned as it currently stands.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.Preparation:
						return Collections.ToSSSequence(_preparation);

					case CollectionIndex.ScreenActions:
						return _screenActions;

					case CollectionIndex.SMSPatterns:
						if (!skipUnloadedObjects)
						{
							EnsureCacheableCollectionIsLoaded(() => _smsPatterns, CollectionIndex.SMSPatterns, ref _smsPatternsIsLoaded);
						}
						return _smsPatterns;


					default:
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}

			/// <summary>
			/// Prepares a collection to receive capacity children during loading. The current
			/// collection must be the read-only placeholder or, when the feature flag is on, may
			/// already hold system objects. If it is empty, a new collection of the given capacity
			/// replaces it. Otherwise every existing item must come from the system structure, and
			/// those items are copied into a larger collection. For example, a capacity of 5 with 2
			/// system actions gives a new collection of capacity 7 that starts with those 2
			/// actions.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ScreenActions:
						if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						{
							DebugExtensions.MustBeTrue(_screenActions.IsReadOnly);
						}
						else
						{
							DebugExtensions.MustBeTrue((_screenActions.IsReadOnly || collectionIndex.MayContainSystemObjects()));
						}

						if (_screenActions.IsEmpty())
						{
							_screenActions = Collections.CreateSSCollection<Flows.SMSScreenAction>(this, ScreenActionsCollectionMetadata, capacity);
						}
						else
						{
							DebugExtensions.MustBeTrue(_screenActions.All(x => x.FromSystemStructure));
							var SMSScreenActionsFromSystemStructure = _screenActions;
							_screenActions = Collections.CreateSSCollection<Flows.SMSScreenAction>(this, ScreenActionsCollectionMetadata, capacity + SMSScreenActionsFromSystemStructure.Count);
							_screenActions.AddAll(SMSScreenActionsFromSystemStructure);
						}
						break;
					case CollectionIndex.SMSPatterns:
						if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						{
							DebugExtensions.MustBeTrue(_smsPatterns.IsReadOnly);
						}
						else
						{
							DebugExtensions.MustBeTrue((_smsPatterns.IsReadOnly || collectionIndex.MayContainSystemObjects()));
						}

						if (_smsPatterns.IsEmpty())
						{
							// A sequence is created here rather than a collection, which matches
							// the ISSSequence type of _smsPatterns.
							_smsPatterns = Collections.CreateSSSequence<SMSPattern>(this, SMSPatternsCollectionMetadata, capacity);
						}
						else
						{
							DebugExtensions.MustBeTrue(_smsPatterns.All(x => x.FromSystemStructure));
							var SMSPatternsFromSystemStructure = _smsPatterns;
							_smsPatterns = Collections.CreateSSSequence<SMSPattern>(this, SMSPatternsCollectionMetadata, capacity + SMSPatternsFromSystemStructure.Count);
							_smsPatterns.AddAll(SMSPatternsFromSystemStructure);
						}
						break;
					default:
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						break;
				}
			}

			/// <summary>
			/// Preparation counts as empty when it is null. SMSPatterns is checked through
			/// CacheableCollectionHasChildren with a getter for the field, rather than by reading
			/// the field's contents.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.Preparation:
						return Preparation == null;

					case CollectionIndex.ScreenActions:
						return ScreenActions.IsEmpty();
					case CollectionIndex.SMSPatterns:
						return !CacheableCollectionHasChildren<SMSPattern>(() => this._smsPatterns, CollectionIndex.SMSPatterns);

					default:
						return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}

			/// <summary>
			/// Maps a child kind singleton to the metadata of the collection that holds that kind.
			/// Kinds not listed here fall through to the base class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind == Flows.AbstractSMSPreparationFlowKind<Flows.NonQueueSMSPreparation.Kind>.Instance)
				{
					return PreparationCollectionMetadata;
				}
				if (kind == Flows.AbstractScreenActionFlowKind<Flows.SMSScreenAction.Kind>.Instance)
				{
					return ScreenActionsCollectionMetadata;
				}
				if (kind == AbstractObjectKind<SMSPattern.Kind>.Instance)
				{
					return SMSPatternsCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}

			#region Tree of collection metadata
			/// <summary>
			/// Each metadata object carries the CollectionIndex used in the switches above and the
			/// kind type that GetChildCollectionMetadataForKind matches against.
			/// </summary>
			public static readonly CollectionMetadata PreparationCollectionMetadata = new CollectionMetadata(CollectionIndex.Preparation, "Preparation", false, false, true, true, true, true, false, null, "All", false, typeof(Flows.NonQueueSMSPreparation.Kind));

			public static readonly CollectionMetadata ScreenActionsCollectionMetadata = new CollectionMetadata(CollectionIndex.ScreenActions, "ScreenActions", true, false, false, false, true, true, false, null, "All", false, typeof(Flows.SMSScreenAction.Kind));

			public static readonly CollectionMetadata SMSPatternsCollectionMetadata = new CollectionMetadata(CollectionIndex.SMSPatterns, "SMSPatterns", false, true, true, false, false, false, false, null, "All", false, typeof(SMSPattern.Kind));
			#endregion
			#endregion
			#endregion

			#region Factory and loader accessors

			/// <summary>
			/// These getter and setter pairs read and write the backing fields directly, bypassing
			/// the properties and their change handling. They are static and shared by all
			/// instances.
			/// </summary>
			private static readonly Func<AbstractNonQueueSMSContentNode, Flows.NonQueueSMSPreparation> _preparationGetter = obj => obj._preparation;
			private static readonly Action<AbstractNonQueueSMSContentNode, Flows.NonQueueSMSPreparation> _preparationSetter = (obj, val) => obj._preparation = val;

			private static readonly Func<AbstractNonQueueSMSContentNode, ISSCollection<Flows.SMSScreenAction>> _screenActionsGetter = obj => obj._screenActions;
			private static readonly Action<AbstractNonQueueSMSContentNode, ISSCollection<Flows.SMSScreenAction>> _screenActionsSetter = (obj, val) => obj._screenActions = val;

			private static readonly Func<AbstractNonQueueSMSContentNode, ISSSequence<SMSPattern>> _smsPatternsGetter = obj => obj._smsPatterns;
			private static readonly Action<AbstractNonQueueSMSContentNode, ISSSequence<SMSPattern>> _smsPatternsSetter = (obj, val) => obj._smsPatterns = val;
			#endregion

			#region Constructors

			/// <summary>
			/// The typed-parent constructors cast the parent to IParent&lt;AbstractNode&gt; and
			/// forward to the common constructor.
			/// </summary>
			protected AbstractNonQueueSMSContentNode(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name)
			{
			}

			protected AbstractNonQueueSMSContentNode(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name)
			{
			}

			protected AbstractNonQueueSMSContentNode(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name)
			{
			}

			/// <summary>
			/// Both collection fields start as empty placeholders, so they are never null after
			/// construction.
			/// </summary>
			protected AbstractNonQueueSMSContentNode(IParent<AbstractNode> parent, string name) : base(parent, name)
			{
				_screenActions = Collections.EmptyCollection<Flows.SMSScreenAction>();
				_smsPatterns = Collections.EmptySequence<SMSPattern>();
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// A node created only from a key gets the same empty placeholders and no parent or
			/// name.
			/// </summary>
			protected AbstractNonQueueSMSContentNode(ObjectKey key) : base(key)
			{
				_screenActions = Collections.EmptyCollection<Flows.SMSScreenAction>();
				_smsPatterns = Collections.EmptySequence<SMSPattern>();
			}

			protected internal AbstractNonQueueSMSContentNode(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name)
			{
				_screenActions = Collections.EmptyCollection<Flows.SMSScreenAction>();
				_smsPatterns = Collections.EmptySequence<SMSPattern>();
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Reads the children in the order Serialize writes them: preparation, screen actions,
			/// then patterns. A null result for either collection is replaced with an empty
			/// placeholder, so the fields are never left null.
			/// </summary>
			protected AbstractNonQueueSMSContentNode(IUndoDeserializer reader) : base(reader)
			{
				_screenActions = Collections.EmptyCollection<Flows.SMSScreenAction>();
				_smsPatterns = Collections.EmptySequence<SMSPattern>();
				reader.Read(out _preparation);
				reader.Read(out _screenActions);
				if (_screenActions == null)
				{
					_screenActions = Collections.EmptyCollection<Flows.SMSScreenAction>();
				}
				reader.Read(out _smsPatterns);
				if (_smsPatterns == null)
				{
					_smsPatterns = Collections.EmptySequence<SMSPattern>();
				}
			}
			#endregion

			#region Serialization

			/// <summary>
			/// Writes the base state first and then each child collection, but only those for which
			/// writer.ShouldSerialize approves the metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(PreparationCollectionMetadata))
				{
					writer.Write(Preparation);
				}
				if (writer.ShouldSerialize(ScreenActionsCollectionMetadata))
				{
					writer.Write<Flows.SMSScreenAction>(ScreenActions);
				}
				if (writer.ShouldSerialize(SMSPatternsCollectionMetadata))
				{
					writer.Write<SMSPattern>(SMSPatterns);
				}
			}

			/// <summary>
			/// Preparation and ScreenActions are loaded eagerly. Patterns go through
			/// LoadCacheableChildren, whose boolean result becomes the loaded flag that
			/// TryGetChildCollection later consults.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(PreparationCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Preparation);
				}
				if (loader.ShouldLoad(ScreenActionsCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.ScreenActions);
				}
				if (loader.ShouldLoad(SMSPatternsCollectionMetadata))
				{
					_smsPatternsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.SMSPatterns);
				}
			}

			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, PreparationCollectionMetadata))
				{
					saver.SaveChild(this, PreparationCollectionMetadata, Preparation);
				}
				if (saver.ShouldSave(this, ScreenActionsCollectionMetadata))
				{
					// Screen actions are sorted by Key before saving, so the saved order does not
					// depend on how the unordered collection enumerates.
					saver.SaveChildren<Flows.SMSScreenAction>(this, ScreenActionsCollectionMetadata, ScreenActions.OrderBy(o => o.Key), ScreenActions.Count);
				}
				if (saver.ShouldSave(this, SMSPatternsCollectionMetadata))
				{
					// Patterns are saved in their sequence order through the cacheable path,
					// together with their count.
					saver.SaveCacheableChildren<SMSPattern>(this, SMSPatternsCollectionMetadata, SMSPatterns, SMSPatterns.Count);
				}
			}
			#endregion

			#region Properties

			/// <summary>
			/// Builds the list on first use in the order SMSPatterns, Preparation, ScreenActions.
			/// Unlike PropertyCollection it takes no lock of its own.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>()
						{
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.SMSPatterns, "SMSPatterns"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Preparation, "Preparation"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.ScreenActions, "ScreenActions")
						};
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Locks on the type object so that only one thread builds the shared caches. Seven
			/// inherited descriptors and three specific ones are added, ten in all, before
			/// CustomizePropertiesOrder adjusts the order. After the first call the same list is
			/// returned to every instance.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(AbstractNonQueueSMSContentNode))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>()
							{
								AbstractContentNode.NamePropertyDescriptor,
								AbstractSMSContentNode.DescriptionPropertyDescriptor,
								AbstractSMSContentNode.EncodingPropertyDescriptor,
								AbstractSMSContentNode.PhoneSlotPropertyDescriptor,
								AbstractSMSContentNode.BillingDescriptionPropertyDescriptor,
								AbstractSMSContentNode.BillingCodePropertyDescriptor,
								AbstractSMSContentNode.MaxLengthPropertyDescriptor
							};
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

			/// <summary>
			/// This is an explicit interface implementation, so the cast view is reachable only
			/// through INodeWithScreenActions. Cast is deferred, so the values are read when the
			/// sequence is enumerated.
			/// </summary>
			IEnumerable<Flows.AbstractScreenActionFlow> INodeWithScreenActions.ScreenActions
			{
				get
				{
					// Exposes the node's ScreenActions collection through this interface.
					return ScreenActions.Cast<Flows.AbstractScreenActionFlow>();
				}
			}
			#endregion

			#region Navigation links

			/// <summary>
			/// Reports Valid for every target node, whatever argument is passed.
			/// </summary>
			public NavigationLinkStatus GetNavigationLinkStatus(AbstractNode targetNode)
			{
				return NavigationLinkStatus.Valid;
			}

			public void InvalidateNavigationLinksStatus()
			{
				// Calls InvalidateStatus on each of this node's links, treating every link as a
				// Links.Navigation.
				this.Links.Cast<Links.Navigation>().Apply(link => link.InvalidateStatus());
			}
			#endregion
		}
	}
}
