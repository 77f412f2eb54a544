/*
 * Builds the list of property descriptors for a Role and reports which model features the role
 * uses. SpecificPropertyCollection lazily creates one static list that every Role instance shares.
 * PropertyCollection, under a lock on the Role type, builds the combined list once from inherited
 * and specific descriptors, orders it, and returns that same list afterwards. Feature reporting
 * adds an ElementsMetadata usage and a strong-dependency usage for Public. A property is read-only
 * if the strong-dependency rule or the base class says so.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using DateTime = System.DateTime;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.API.V1;
using ServiceStudio.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Framework.ModelFeatures.Extensions;

namespace ServiceStudio.Model
{
    // Element
    public partial class Role
    {
        /// <summary>
        /// These static caches are shared by all Role instances; once assigned, the shown code
        /// never rebuilds them.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Property descriptors
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        { 
            get {
                // Built on first read. The Metadata children appear as one descriptor that wraps
                // the child collection at its index.
                return specificProperties ??= new List<IPropertyDescriptor>()
                {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    PublicPropertyDescriptor,
                    IsPersistentPropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.Index, "Metadata") };
             }
         } 

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(Role))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    // Built only on the first call, so later calls get the same ordered list.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection); 
                        // Orders the combined list in place before it is cached.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection; 
                }
            }
        }        
        #endregion

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            
            // Example: if every metadata child's kind has the ElementsMetadata feature, nothing is
            // added. If one child's kind has a null feature, the usage is added once. An empty
            // Metadata collection adds nothing.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);

            // Records a strong-dependency usage tied to the Public property when the extension
            // decides one is needed.
            this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // If the strong-dependency check already makes the property read-only, the base rule
            // is not evaluated.
            return prop.IsReadOnlyInPropertiesWithStrongDependencies(this) || base.PropertyIsReadOnly(prop);
        }
    }
}
