/*
 * Describes a web external-site destination node: it publishes its editable properties through a
 * descriptor list shared by the whole type, and keeps dependents in step when its compilation
 * interface changes. The full property list is built once, under a lock on the type, from an empty
 * inherited list followed by the specific descriptors, then passed to CustomizePropertiesOrder.
 * When the interface hash is invalidated, event handlers that point at this node and go-to nodes
 * that target it are invalidated in turn. The node also reports an elements-metadata feature usage
 * and lets the plugin API check for a URL input parameter.
 */
namespace ServiceStudio.Model
{
	//NRNODES GENERATION REGION START
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using BridaNia.Internal.Db;
	using BridaNia.ObjectKeys;
	using BridaNia.RuntimeCommon;

	using BridaNia.Model;
	using BridaNia.Model.Concurrency;
	using BridaNia.Model.Data;
	using BridaNia.Model.Implementation;
	using BridaNia.Model.Implementation.Expressions;
	using BridaNia.Model.Implementation.Keys;
	using BridaNia.Model.Logic;
	using BridaNia.Model.UI;
	using BridaNia.Model.UI.Mobile;
	using BridaNia.Model.UI.Mobile.Events;
	using BridaNia.Model.UI.Mobile.Widgets;
	using BridaNia.MetaModel.ModelFeatures;

	using ServiceStudio.DragDrop;
	using ServiceStudio.Expressions;
	using ServiceStudio.Hashes;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using global::ServiceStudio.Serialization;
	using ServiceStudio.ServerCommunications;
	using global::ServiceStudio.Undo;
	using ServiceStudio.WeakReferences;

	public static partial class NRNodes
	{
		[global::ServiceStudio.Serialization.SSSerializableAttribute("WebExternalSite", "NRSTUB_KIND_WEBEXTERNALSITE")]
		public sealed partial class WebExternalSite : AbstractNode, BridaNia.Model.UI.Mobile.IExternalSite, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDestinationWithUrl, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IExternalURL
		{
			/// <summary>
			/// Shared by every instance: built on the first read of SpecificPropertyCollection and
			/// reused on every later read.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Only ever set to an empty list here, so the combined list starts with no inherited
			/// descriptors.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Final ordered list; it stays null until the first PropertyCollection read, which
			/// fills it inside the type lock and caches it for all instances.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			#region IObjectWithWritableName

			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
			{
				get { return NamePropertyDescriptor; }
			}

			#endregion

			#region IObjectWithDescription

			ServiceStudio.Model.PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
			{
				get { return DescriptionPropertyMetadata; }
			}

			string IObjectWithDescription.CompleteDescription
			{
				get { return Description; }
			}

			#endregion


			#region Object Model

			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						// Order is name, description and fixed URL, then the InputParameters and
						// Metadata child collections, each exposed through a wrapper keyed by its
						// collection index.
						specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> { NamePropertyDescriptor, DescriptionPropertyDescriptor, FixedURLPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters"), new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")};
					}
					return specificProperties;
				}
			}

			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object serializes first-time construction across all
					// instances, so two threads cannot both build and publish the list.
					lock (typeof(ServiceStudio.Model.NRNodes.WebExternalSite))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}

						if (propertyCollection == null)
						{
							propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							// Specific descriptors are appended after the inherited ones, and the
							// combined list goes to the reorder hook before it is cached.
							propertyCollection.AddRange(SpecificPropertyCollection);
							//init custom hook properties
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}


			protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
			{
				base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

				// Handlers whose Handler is this node drop their cached verification result, so
				// they are checked again against the changed interface.
				this.ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());


				// Go-to nodes whose destination is this site have their own compilation-interface
				// hash invalidated as well.
				this.ReferersOfType<ServiceStudio.Model.Nodes.AbstractGoToDestinationNode>().Where(e => e.GetDestination() == this).Apply(o => o.InvalidateHashes((HashType.CompilationInterface)));
			}

			protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);

				// The usage is added when at least one metadata item's kind has no model feature
				// or has a feature other than ElementsMetadata; with no metadata, or only
				// ElementsMetadata kinds, nothing is recorded.
				if(Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}
			#endregion

			#region IModelObjectWithName

			string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name
			{
				get { return Name; }
				// Name writes from the plugin API go through SetName rather than a plain field
				// assignment.
				set { SetName(value); }
			}

			#endregion

			#region Properties Hooks

			
			bool ServiceStudio.PluginAPI.Model.UI.IExternalURL.HasURLParameter
			{
				// True when any input parameter's name equals "URL" exactly; string equality is
				// ordinal and case-sensitive, so a parameter named "url" does not count.
				get => InputParameters.Any(input => input.Name == "URL");
			}

			#pragma warning disable format
			System.Collections.Generic.IEnumerable<AbstractMetadata> GetMetadataItems() => Metadata;
			System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.ConstantDBInputParameter> GetInputParameterItems() => InputParameters;
			bool IsHandledByThis(ServiceStudio.Model.CustomEventHandler e) => e.Handler == this;
			bool IsDestinationOfThis(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode e) => e.GetDestination() == this;
			#pragma warning restore format

			#endregion

			#region IDestinationWithUrl

			/// <summary>
			/// Constant: every external site reports itself as a frequent destination.
			/// </summary>
			public bool IsFrequentDestination { get { return true; } }

			#endregion
		}
	}
	//NRNODES GENERATION REGION END
}
