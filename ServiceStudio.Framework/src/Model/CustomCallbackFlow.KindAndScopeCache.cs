/*
 * Defines the object kind for callback flows that come from plugins: how they are named,
 * displayed, placed in the tree, created and checked on import, plus the property and
 * child-collection metadata the model reads. Both naming methods ask the flow's custom object
 * descriptor first and fall back to the base kind when it gives nothing. Creation goes through the
 * descriptor: CreateInstanceInParent builds a CustomCallbackFlow itself only when the descriptor
 * maps to this shared kind, and otherwise hands off to the kind it maps to. The scope cache and
 * scope entry classes add nothing beyond the shared custom action flow scope behaviour.
 */
using ServiceStudio.PluginAPI.Descriptors;
using System.Collections.Generic;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public partial class CustomCallbackFlow : Flows.AbstractCustomActionFlow, BridaNia.Model.Logic.Integrations.IPluginCallback
		{
			public new partial class Kind : Flows.AbstractCustomActionFlowKind<Flows.CustomCallbackFlow.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable
			{
				/// <summary>
				/// Loaded once and returned by Icon for every callback flow.
				/// </summary>
				private static readonly ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");
				
				/// <summary>
				/// Reuses the tab that the parent's own kind picks for the parent, so a callback
				/// sits with its client or service; "All" is swapped for "Logic", so this method
				/// never returns "All". The object must have a parent, since the result of
				/// GetParent is used without a null check.
				/// </summary>
				public override string GetESpaceTreeTabForObject(AbstractObject obj)
				{
					AbstractObject parent = obj.GetParent();
					string componentStoreTab = parent.AbstractObjectKind.GetESpaceTreeTabForObject(parent);
					
					if (componentStoreTab == "All")
						componentStoreTab = "Logic";
						
					return componentStoreTab;
				}
				
				/// <summary>
				/// Each constructed kind registers itself with CustomObjectExtensions.
				/// </summary>
				public Kind()  :  base()
				{
					CustomObjectExtensions.RegisterKind(this);
				}
				
				/// <summary>
				/// Null at this level, so MostGeneralCustomObjectKind falls through to returning
				/// this kind unless a subclass supplies a descriptor.
				/// </summary>
				public virtual ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
				{
					get
					{
						return null;
					}
				}
				
				/// <summary>
				/// Sealed, so every subclass builds its tag the same way and can vary it only
				/// through ConcreteClassTagName, which is null here.
				/// </summary>
				public sealed override string TagName
				{
					get
					{
						return BridaNia.Model.Implementation.TagNameExtensions.FormatTagName("Flows.CustomCallbackFlow", ConcreteClassTagName);
					}
				}
				
				public virtual System.Type ConcreteInterfaceType
				{
					get
					{
						return null;
					}
				}
				
				protected virtual string ConcreteClassTagName
				{
					get
					{
						return null;
					}
				}
				
				/// <summary>
				/// Read by MostGeneralCustomObjectKind to choose between the reference kind and the
				/// plain kind of the descriptor's object type.
				/// </summary>
				public bool IsReferenceObjectKind
				{
					get
					{
						return false;
					}
				}
				
				/// <summary>
				/// The null check on kind always passes, because kind is this. With a descriptor,
				/// the result is the kind derived from the descriptor's object type; without one it
				/// is this kind.
				/// </summary>
				public ICustomObjectKind MostGeneralCustomObjectKind
				{
					get
					{
						ICustomObjectKind kind = this;
						
						if (kind != null && kind.Descriptor != null)
						{
							return (ICustomObjectKind) (kind.IsReferenceObjectKind?
								kind.Descriptor.GetObjectType().ToReferenceObjectKind():
								kind.Descriptor.GetObjectType().ToObjectKind());
						}
						
						return this;
					}
				}
				
				public virtual AbstractObjectKind ReferenceObjectKind
				{
					get
					{
						return null;
					}
				}
				
				public override string DisplayName
				{
					get
					{
						return "Callback";
					}
				}
				
				public override ServiceStudio.Model.Icon Icon
				{
					get
					{
						return _icon;
					}
				}
				
				public override bool ExcludeFromAutoDoc
				{
					get
					{
						return true;
					}
				}
				
				/// <summary>
				/// The loader creates the flow from its key alone, with no descriptor attached at
				/// construction.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new CustomCallbackFlow(key, (CustomObjectDescriptor) null);
				}
				
				/// <summary>
				/// Merging creates the flow the same way as loading: key only, null descriptor.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new CustomCallbackFlow(key, (CustomObjectDescriptor) null);
				}
				
				/// <summary>
				/// The base rules must pass, and the parent must also be a custom client or a
				/// custom service; any other parent kind is refused.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) && (parentKind is Model.CustomClient.Kind || parentKind is Model.CustomService.Kind);
				}
				
				/// <summary>
				/// The base data is set first, then the custom object adds its own data through the
				/// same setter and with the same forReference flag.
				/// </summary>
				protected override void SetAdditionalData(AbstractObject self, System.Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference)
				{
					base.SetAdditionalData(self, additionalDataSetter, forReference);
					((ICustomObject) self).SetAdditionalData(additionalDataSetter, forReference);
				}
				
				/// <summary>
				/// The descriptor is required even when a name is given, because it is always
				/// converted to a kind below. An empty name becomes the descriptor's default name
				/// plus "1", e.g. "OnEvent" becomes "OnEvent1"; if the descriptor's default is also
				/// empty, the name stays empty.
				/// </summary>
				public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
				{
					if (name.IsEmpty())
					{
						name = customObjectDescriptor.GetDefaultName();
						
						if (!name.IsEmpty())
						{
							name += "1";
						}
					}
					
					var kind = (ICustomObjectKind) customObjectDescriptor.ToObjectKind();
					
					// Only when the descriptor resolves to this shared kind instance is a
					// CustomCallbackFlow built here; any other kind builds its own instance
					// through its own CreateInstanceInParent.
					if (kind == Flows.AbstractCustomActionFlowKind<Flows.CustomCallbackFlow.Kind>.Instance)
					{
						return new CustomCallbackFlow(parent, (BridaNia.ObjectKeys.ObjectKey) null, name, customObjectDescriptor);
					}
					
					return kind.CreateInstanceInParent(parent, name, customObjectDescriptor);
				}
				
				/// <summary>
				/// A flow with no descriptor, or whose descriptor does not allow copy and paste,
				/// can never be an import root; only then is the base rule consulted.
				/// </summary>
				public override bool CanBeRootOfImport(AbstractObject self)
				{
					var customObjectDescriptor = ((ICustomObject) self).GetCustomObjectDescriptor();
					
					var allowed = customObjectDescriptor != null && customObjectDescriptor.AllowsCopyPaste();
					
					if (!allowed)
					{
						return false;
					}
					
					return base.CanBeRootOfImport(self);
				}
				
				public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, System.Func<string, ServiceStudio.Import.IImportAdditionalData> childAdditionalDataGetter)
				{
					if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
					{
						return false;
					}
					
					// if this is a Custom Object
					var customChildAdditionalData = (ServiceStudio.Import.CustomObjectAdditionalData) childAdditionalDataGetter("CustomObject");
					// A child carrying "CustomObject" additional data is accepted only if it has a
					// descriptor and that descriptor's parent is this flow's descriptor. Children
					// without such data keep the base decision, which has already passed.
					if (customChildAdditionalData != null)
					{
						var parentCustomObjectDescriptor = ((ICustomObject) self).GetCustomObjectDescriptor();
						var childCustomObjectDescriptor = customChildAdditionalData.CustomObjectDescriptor;
						
						return childCustomObjectDescriptor != null && childCustomObjectDescriptor.GetParent() == parentCustomObjectDescriptor;
					}
					
					return true;
				}
				
				/// <summary>
				/// Lets code that holds the interface get back to the kind as an
				/// AbstractObjectKind.
				/// </summary>
				AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind
				{
					get
					{
						return this;
					}
				}
				
				/// <summary>
				/// A null or empty default name from the descriptor, or a missing descriptor, falls
				/// back to the base kind's default name.
				/// </summary>
				public override string GetDefaultName(AbstractObject obj)
				{
					string defaultName = null;
					
					// get the default name from the descriptor
					var customObject = (ICustomObject)obj;
					var customObjectDescriptor = customObject.GetCustomObjectDescriptor();
					
					if (customObjectDescriptor != null)
					{
						defaultName = customObjectDescriptor.GetDefaultName();
					}
					
					// if we didn't get one, use the default
					if (defaultName.IsEmpty())
					{
						defaultName = base.GetDefaultName(obj);
					}
					
					return defaultName;
				}
				
				/// <summary>
				/// The descriptor gets the object itself, so the display name can differ per
				/// instance; a null or empty result falls back to the base display name.
				/// </summary>
				public override string GetDisplayName(AbstractObject obj)
				{
					string displayName = null;
					
					// get the display name from the descriptor
					var customObject = (ICustomObject)obj;
					var customObjectDescriptor = customObject.GetCustomObjectDescriptor();
					
					if (customObjectDescriptor != null)
					{
						displayName = customObjectDescriptor.GetDisplayName(customObject);
					}
					
					// if we didn't get one, use the default
					if (displayName.IsEmpty())
					{
						displayName = base.GetDisplayName(obj);
					}
					
					return displayName;
				}
				
				public override string DefaultName
				{
					get
					{
						return "Action";
					}
				}
				
				public override bool IsSoftwareUnit
				{
					get
					{
						return true;
					}
				}
				
				public override string DocName
				{
					get
					{
						return "CustomCallback";
					}
				}
				
				public override bool DocSummary
				{
					get
					{
						return true;
					}
				}
				
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return BridaNia.Model.Implementation.SoftwareUnitClass.SCustomLogic;
					}
				}
				
				/// <summary>
				/// Yields the shared flow, action and custom action property descriptors in a fixed
				/// order, each paired with its metadata; callers see them in that order.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractCustomActionFlow.NamePropertyDescriptor, Flows.AbstractCustomActionFlow.NamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractCustomActionFlow.DescriptionPropertyDescriptor, Flows.AbstractCustomActionFlow.DescriptionPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractCustomActionFlow.CustomObjectImplKeyPropertyDescriptor, Flows.AbstractCustomActionFlow.CustomObjectImplKeyPropertyMetadata);
					}
				}
				
				/// <summary>
				/// Callback flows expose no runtime properties.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
				
				/// <summary>
				/// Lists the child collections in a fixed order: flow nodes in and out of the tree,
				/// metadata, local variables, then the custom properties, input parameters, output
				/// parameters and extended properties.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
						yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
						yield return Flows.AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
						yield return Flows.AbstractCustomActionFlow.InputParametersCollectionMetadata;
						yield return Flows.AbstractCustomActionFlow.OutputParametersCollectionMetadata;
						yield return Flows.AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					}
				}
				
				/// <summary>
				/// Yields nothing, so this kind offers no kind conversions on import.
				/// </summary>
				public System.Collections.Generic.IEnumerable<ServiceStudio.Import.IKindConversion> ConcreteConversions
				{
					get
					{
						yield break;
					}
				}
			}
			
			/// <summary>
			/// Adds no scope entries of its own; AddEntries only runs the base version.
			/// </summary>
			private class CustomCallbackFlowScopeCache : Flows.AbstractCustomActionFlow.AbstractCustomActionFlowScopeCache
			{
				/// <summary>
				/// Casts the base owner field back to the callback flow type given to the
				/// constructor.
				/// </summary>
				private Flows.CustomCallbackFlow Owner
				{
					get
					{
						return (Flows.CustomCallbackFlow) owner;
					}
				}
				
				public CustomCallbackFlowScopeCache(Flows.CustomCallbackFlow owner) : base (owner)
				{
				}
				
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			
			private class CustomCallbackFlowScopeEntry : Flows.AbstractCustomActionFlow.AbstractCustomActionFlowScopeEntry
			{
				/// <summary>
				/// Casts OwnerObject back to the callback flow type passed in at construction.
				/// </summary>
				private Flows.CustomCallbackFlow Owner
				{
					get
					{
						return (Flows.CustomCallbackFlow) OwnerObject;
					}
				}
				
				public CustomCallbackFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.CustomCallbackFlow owner) : base (parent, context, owner)
				{
				}
			}
		}
	}
}
