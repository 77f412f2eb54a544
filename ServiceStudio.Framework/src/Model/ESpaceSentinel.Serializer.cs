/*
 * Saves the Metadata children to XML and provides the sentinel's property descriptors. The
 * descriptor lists are static, built on first access and shared by all instances.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model {
    sealed partial class ESpaceSentinel {
        #region XmlSerializer
        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
			base.SaveChildren(saver);
            // The current count is passed along with the sequence, so the saver knows the size
            // without enumerating first.
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
		}

		#endregion
		
		#region PropertyCollection
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		/// <summary>
		/// Built once and reused, and holds a single descriptor that wraps the Metadata collection.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor>() {
						new ChildrenWrapperPropertyDescriptor((CollectionIndex)CollectionIndex.Metadata, "Metadata")
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// The list is built under a lock on the type. Since inheritedProperties is created empty,
		/// the combined list holds just the Metadata descriptor, in the order
		/// CustomizePropertiesOrder sets.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				lock (typeof(ESpaceSentinel)) {
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>();
					}
					if (propertyCollection == null) {
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}
		#endregion PropertyCollection
    }
}
