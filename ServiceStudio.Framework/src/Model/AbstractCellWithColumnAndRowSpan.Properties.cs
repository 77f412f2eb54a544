/*
 * Builds the property descriptor lists for the row-span cell and defines how the row span is read,
 * written and refreshed. The lists are static, so they are built once and shared by every instance
 * and subclass. The full list puts the inherited descriptors first, then RowSpan, and then lets
 * CustomizePropertiesOrder reorder them.
 */
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnAndRowSpan
        {
            /// <summary>
            /// Static caches, built on first use. specificProperties holds only RowSpan,
            /// inheritedProperties holds the five descriptors listed below, and propertyCollection
            /// holds both in the final order.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { RowSpanPropertyDescriptor };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object keeps concurrent first reads from building the
                    // shared lists twice.
                    lock (typeof(AbstractCellWithColumnAndRowSpan))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            HeightPropertyDescriptor,
                            VerticalAlignmentPropertyDescriptor,
                            StylePropertyDescriptor,
                            ColumnSpanPropertyDescriptor
                        };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // SpecificPropertyCollection is called here while the lock is held, so
                            // its own lazy build is covered by the lock on this path.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The reordering runs only once, when the list is first built, and
                            // later reads return the cached order.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // After the base refresh, a set RowSpan also triggers OnSpanValueChange.
                if (wasSet(RowSpanPropertyMetadata))
                {
                    OnSpanValueChange();
                }
            }

            public override int RowSpanIntValue
            {
                get
                {
                    // An unset span counts as 1. For example, null reads as 1 and 3 reads as 3.
                    return RowSpan ?? 1;
                }
                set
                {
                    // A value of 1 is stored as null, so "span of 1" and "no span" share one
                    // stored form. Setting 1 stores null, setting 3 stores 3, and setting 0 stores
                    // 0.
                    RowSpan = value != 1 ? value : (int?)null;
                }
            }

            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                // RowSpan is always reported as read only, whatever the base says. Other
                // descriptors follow the base rule.
                return ReferenceEquals(prop, RowSpanPropertyDescriptor) || base.PropertyIsReadOnly(prop);
            }
        }
    }
}
