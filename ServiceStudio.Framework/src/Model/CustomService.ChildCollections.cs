/*
 * Implements the IParent contract of CustomService for each kind of child it manages here: custom
 * actions, action flows, callback flows, structures, extended properties and metadata. Each add
 * and remove shown changes its collection inside OwnerESpace.DoModelChangeAffectingScopeCaches,
 * then raises OnCollectionUpdate with that collection's metadata and the matching UpdateReason and
 * runs the corresponding OnAfterChild hook. Update notifications from a child are forwarded the
 * same way as ChildUpdated, carrying the original change details. GetChildCollection and
 * GetChildCollectionMetadata ignore their child argument and return one fixed collection per child
 * type. GetChildCollectionMetadataForKind maps an object kind to one of these collection metadata
 * objects and otherwise defers to the base class.
 */
using System;
using System.Collections.Generic;

using BridaNia.Model.Logic.Integrations;
using BridaNia.Communication;
using BridaNia.Model;
using BridaNia.ObjectKeys;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Services;

using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
public partial class CustomService : AbstractObject, IIntegration, ServiceStudio.Model.Interfaces.IParent<CustomAction>, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.CustomActionFlow>, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Flows.CustomCallbackFlow>, ServiceStudio.Model.Interfaces.IParent<CustomStructure>, ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata> {
	/// <summary>
	/// A child edit is reported as a ChildUpdated change of the whole custom actions collection,
	/// passing on the metadata, owner and change-tracking flag of the original change; only
	/// afterwards does OnAfterChildUpdated run for the child itself.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<CustomAction>.OnChildUpdate(CustomAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(CustomActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata,
			originalChangeMetadataOwner, ignoreChangeTracking);

		OnAfterChildUpdated(child);
	}
	/// <summary>
	/// The child argument is not used: every custom action maps to the same collection metadata.
	/// </summary>
	CollectionMetadata ServiceStudio.Model.Interfaces.IParent<CustomAction>.GetChildCollectionMetadata(CustomAction child) {
		return CustomActionsCollectionMetadata;
	}
	ISSCollection<CustomAction> ServiceStudio.Model.Interfaces.IParent<CustomAction>.GetChildCollection(CustomAction child) {
		return CustomActions;
	}

	/// <summary>
	/// Order matters: the collection is prepared and the child appended inside the scope-cache
	/// wrapper, then OnAfterChildAdded runs, and only then is ChildCreated raised, so listeners of
	/// the collection update see the child already in place. The caller's isLazyLoading is passed
	/// straight to the wrapper.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<Flows.CustomActionFlow>.AddChild(Flows.CustomActionFlow child, bool isLazyLoading) {
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
			// Collections.Initialize runs before every Add and its result replaces the property,
			// so the Add targets whatever collection that call returns, including for the first
			// child.
			CustomActionFlows = Collections.Initialize(CustomActionFlows, this, CustomActionFlowsCollectionMetadata);
			CustomActionFlows.Add(child).AndCheckResult();
		});

		OnAfterChildAdded(child);

		OnCollectionUpdate(CustomActionFlowsCollectionMetadata, UpdateReason.ChildCreated);
	}
	/// <summary>
	/// Removal goes by reference, so no position is computed and OnAfterChildRemoved receives -1 as
	/// the index; the extended property and metadata removals instead look up the real position
	/// first.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<Flows.CustomActionFlow>.RemoveChild(Flows.CustomActionFlow child) {
		int indexInParent = -1;

		// Removals always pass isLazyLoading false, while adds forward the caller's flag.
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
			CustomActionFlows.Remove(child).AndCheckResult();
		});

		// On removal the collection update is raised before OnAfterChildRemoved, the reverse of
		// the order used when adding.
		OnCollectionUpdate(CustomActionFlowsCollectionMetadata, UpdateReason.ChildDeleted);

		OnAfterChildRemoved(child, indexInParent);
	}
	void ServiceStudio.Model.Interfaces.IParent<Flows.CustomActionFlow>.OnChildUpdate(Flows.CustomActionFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(CustomActionFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata,
			originalChangeMetadataOwner, ignoreChangeTracking);

		OnAfterChildUpdated(child);
	}
	CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Flows.CustomActionFlow>.GetChildCollectionMetadata(Flows.CustomActionFlow child) {
		return CustomActionFlowsCollectionMetadata;
	}
	ISSCollection<Flows.CustomActionFlow> ServiceStudio.Model.Interfaces.IParent<Flows.CustomActionFlow>.GetChildCollection(Flows.CustomActionFlow child) {
		return CustomActionFlows;
	}

	/// <summary>
	/// Same sequence as the action flow add, applied to the callback flow collection and its
	/// metadata.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<Flows.CustomCallbackFlow>.AddChild(Flows.CustomCallbackFlow child, bool isLazyLoading) {
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
			CustomCallbackFlows = Collections.Initialize(CustomCallbackFlows, this, CustomCallbackFlowsCollectionMetadata);
			CustomCallbackFlows.Add(child).AndCheckResult();
		});

		OnAfterChildAdded(child);

		OnCollectionUpdate(CustomCallbackFlowsCollectionMetadata, UpdateReason.ChildCreated);
	}
	/// <summary>
	/// As with action flows, the child is removed by reference and -1 is reported as its index.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<Flows.CustomCallbackFlow>.RemoveChild(Flows.CustomCallbackFlow child) {
		int indexInParent = -1;

		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
			CustomCallbackFlows.Remove(child).AndCheckResult();
		});

		OnCollectionUpdate(CustomCallbackFlowsCollectionMetadata, UpdateReason.ChildDeleted);

		OnAfterChildRemoved(child, indexInParent);
	}
	void ServiceStudio.Model.Interfaces.IParent<Flows.CustomCallbackFlow>.OnChildUpdate(Flows.CustomCallbackFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(CustomCallbackFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata,
			originalChangeMetadataOwner, ignoreChangeTracking);

		OnAfterChildUpdated(child);
	}
	CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Flows.CustomCallbackFlow>.GetChildCollectionMetadata(Flows.CustomCallbackFlow child) {
		return CustomCallbackFlowsCollectionMetadata;
	}
	ISSCollection<Flows.CustomCallbackFlow> ServiceStudio.Model.Interfaces.IParent<Flows.CustomCallbackFlow>.GetChildCollection(Flows.CustomCallbackFlow child) {
		return CustomCallbackFlows;
	}

	/// <summary>
	/// Same add sequence as the flows, with one extra step for the loaded flag of the structures
	/// field.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<CustomStructure>.AddChild(CustomStructure child, bool isLazyLoading) {
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
			CustomStructures = Collections.Initialize(CustomStructures, this, CustomStructuresCollectionMetadata);
			// With the SetModelFieldIsLoadedOnAdd feature on, the structures field is marked
			// loaded inside the same wrapper, before the child is appended; with it off, the flag
			// keeps its previous value.
			if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
				_customStructuresIsLoaded = true;
			}

			CustomStructures.Add(child).AndCheckResult();
		});

		OnAfterChildAdded(child);

		OnCollectionUpdate(CustomStructuresCollectionMetadata, UpdateReason.ChildCreated);
	}
	/// <summary>
	/// Structures are removed by reference, so -1 is the index handed to OnAfterChildRemoved.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<CustomStructure>.RemoveChild(CustomStructure child) {
		int indexInParent = -1;

		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
			CustomStructures.Remove(child).AndCheckResult();
		});

		OnCollectionUpdate(CustomStructuresCollectionMetadata, UpdateReason.ChildDeleted);

		OnAfterChildRemoved(child, indexInParent);
	}
	void ServiceStudio.Model.Interfaces.IParent<CustomStructure>.OnChildUpdate(CustomStructure child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(CustomStructuresCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata,
			originalChangeMetadataOwner, ignoreChangeTracking);

		OnAfterChildUpdated(child);
	}
	CollectionMetadata ServiceStudio.Model.Interfaces.IParent<CustomStructure>.GetChildCollectionMetadata(CustomStructure child) {
		return CustomStructuresCollectionMetadata;
	}
	ISSCollection<CustomStructure> ServiceStudio.Model.Interfaces.IParent<CustomStructure>.GetChildCollection(CustomStructure child) {
		return CustomStructures;
	}

	void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
			ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
			ExtendedProperties.Add(child).AndCheckResult();
		});

		OnAfterChildAdded(child);

		OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
	}
	void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
		// The position is looked up and checked before anything changes, and removal then goes by
		// that position, so the same value returned by IndexOf reaches both RemoveAt and
		// OnAfterChildRemoved.
		int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();

		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
			ExtendedProperties.RemoveAt(indexInParent);
		});

		OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);

		OnAfterChildRemoved(child, indexInParent);
	}
	void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata,
			originalChangeMetadataOwner, ignoreChangeTracking);

		OnAfterChildUpdated(child);
	}
	CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
		return ExtendedPropertiesCollectionMetadata;
	}
	ISSCollection<ExtendedProperty> ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
		return ExtendedProperties;
	}

	/// <summary>
	/// Metadata children go into the Metadata collection, tracked under MetadataCollectionMetadata,
	/// using the same add order as the other child types.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
			Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
			Metadata.Add(child).AndCheckResult();
		});

		OnAfterChildAdded(child);

		OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
	}
	void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
		// Same index-first removal as extended properties: the position found by IndexOf drives
		// both RemoveAt and the index reported to OnAfterChildRemoved.
		int indexInParent = Metadata.IndexOf(child).AndCheckResult();

		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
			Metadata.RemoveAt(indexInParent);
		});

		OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

		OnAfterChildRemoved(child, indexInParent);
	}
	/// <summary>
	/// Metadata updates are reported against MetadataCollectionMetadata with the original change
	/// details passed through unchanged.
	/// </summary>
	void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata,
			originalChangeMetadataOwner, ignoreChangeTracking);

		OnAfterChildUpdated(child);
	}
	CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
		return MetadataCollectionMetadata;
	}
	ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
		return Metadata;
	}

	/// <summary>
	/// Branches are tried in order and the first match wins. CustomProperty and ExtendedProperty
	/// kinds are matched by equality with their shared Instance, so only that exact object matches;
	/// the others use a type test, so any object of that kind type or a subtype matches. A kind
	/// matching none of them falls through to the base class.
	/// </summary>
	public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
		if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance) {
			return CustomPropertiesCollectionMetadata;
		}
		else if (kind is CustomAction.Kind) {
			return CustomActionsCollectionMetadata;
		}
		else if (kind is Flows.CustomActionFlow.Kind) {
			return CustomActionFlowsCollectionMetadata;
		}
		else if (kind is Flows.CustomCallbackFlow.Kind) {
			return CustomCallbackFlowsCollectionMetadata;
		}
		else if (kind is CustomStructure.Kind) {
			return CustomStructuresCollectionMetadata;
		}
		else if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) {
			return ExtendedPropertiesCollectionMetadata;
		}
		else if (kind is AbstractMetadataKind) {
			return MetadataCollectionMetadata;
		}
		else {
			return base.GetChildCollectionMetadataForKind(kind);
		}
	}
}
} // namespace
