/*
 * Builds and caches, once for the whole type, the property descriptor lists used by
 * QueueInteractiveSMS nodes, and reports the model features a node uses.
 * SpecificPropertyCollection lists this class's own descriptors in display order.
 * PropertyCollection joins the inherited list with the specific one and applies the custom
 * ordering once, under a lock on the type. InnerAddModelFeaturesUsages adds the metadata feature
 * to the base usages.
 */
using System;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Linq;


namespace ServiceStudio.Model
{
    #region Namespace: Nodes

    public static partial class Nodes
    {
        #region Class: QueueInteractiveSMS

        partial class QueueInteractiveSMS
        {
            /// <summary>
            /// Static, so one list is shared by every node of this type and built on first read.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty on the first PropertyCollection read; its entries are copied ahead of
            /// the specific descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The combined, ordered list, built once and then returned as the same instance every
            /// time.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Protected methods

            /// <summary>
            /// The specific descriptors are built once and cached; their order is the order shown
            /// in property lists.
            /// </summary>
            protected sealed override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // This is also reached from PropertyCollection while that getter holds its
                    // lock.
                    if (specificProperties == null)
                    {
                        // The two wrapper descriptors place the Arguments and Metadata child
                        // collections among the properties at these positions.
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor, MSISDNPropertyDescriptor, InteractiveSMSPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"), CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                        };


                    }

                    return specificProperties;
                }
            }

            protected sealed override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The cache is built under a lock on the type so concurrent first reads build
                    // one shared list.
                    lock (typeof(QueueInteractiveSMS))
                    {
                        // The null check ensures AddRange below always receives a list, even an
                        // empty one.
                        if (inheritedProperties == null) inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();

                            propertyCollection.AddRange(inheritedProperties);
                            // The specific descriptors follow the inherited ones before the custom
                            // reordering runs.
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            // Inherited descriptors come first, then specific ones, before the
                            // custom reordering.
                            CustomizePropertiesOrder(propertyCollection);;
                        }
                        // Every caller receives the same shared list, so any change a caller makes
                        // would be seen by all nodes.
                        return propertyCollection;
                    }
                }
            }

            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                // The base usages are reported first; the metadata check only adds to them.
                base.InnerAddModelFeaturesUsages(addUsage);

                // The metadata feature is reported when any metadata entry has no feature or a
                // different one.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || (c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)))
                {
                    // A null descriptor is passed because the usage comes from the Metadata
                    // collection rather than from a single property.
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            #endregion
        }

        #endregion Class: QueueInteractiveSMS
    }

    #endregion Namespace: Nodes
}
