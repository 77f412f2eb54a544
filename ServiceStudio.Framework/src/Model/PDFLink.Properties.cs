/*
 * Lazily builds, then caches in static fields shared by every PDFLink, the property descriptor
 * list: the value descriptor followed by the resource-name descriptor, then passed to
 * CustomizePropertiesOrder. The combined list is built under a lock on the type and reads the
 * specific list through SpecificPropertyCollection.
 */
using System.Collections.Generic;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class PDFLink : AbstractLink
        {
            /// <summary>
            /// Holds only the resource-name descriptor and is created on the first read of
            /// SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Once set, every later read of PropertyCollection returns this same list instance.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { ResourceNamePropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type means concurrent first reads build one shared list; the
                    // nested SpecificPropertyCollection call also runs under this lock.
                    lock (typeof(PDFLink))
                    {
                        //lazy initialized due to circular dependances
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor> { ValuePropertyDescriptor };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited descriptors go first, so before any reordering the list is
                            // value, then resource name.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }
        }
    }
}
