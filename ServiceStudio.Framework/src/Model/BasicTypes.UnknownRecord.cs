/*
 * Supplies the unknown-record type's property descriptor list and the model features it uses. The
 * descriptor list is built once and shared by all instances, while feature usage is worked out
 * from the current Metadata children on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
	public static partial class BasicTypes
	{
		public sealed partial class UnknownRecord : AbstractURLSerializableType, IRecordType, IReferedInScope, IReferedByName
		{
			/// <summary>
			/// Both lists are static and filled lazily by PropertyCollection. In this code
			/// inheritedProperties stays empty, so propertyCollection holds only the specific
			/// descriptors, in whatever order CustomizePropertiesOrder leaves them.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			#region Other

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object stops concurrent first calls from building two
					// lists or reading a half-filled one. After the first build, the cached list
					// is returned unchanged.
					lock (typeof(UnknownRecord))
					{
						if (inheritedProperties == null)
							inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();

						if (propertyCollection == null)
						{
							propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
			{
			base.InnerAddModelFeaturesUsages(addUsage);
				// Reports ElementsMetadata once, with no property, when at least one metadata
				// child has a kind whose feature is null or is not ElementsMetadata. An empty
				// Metadata reports nothing beyond the base call.
				if ((Metadata as IEnumerable<AbstractMetadata>).Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
			#endregion // Other

			#region CollectionInterfaces
			private IEnumerable<AbstractMetadata> GetMetadataChildren() => Metadata;
			#endregion // CollectionInterfaces
		}
	}
} // End Of Namespace ServiceStudio.Model
