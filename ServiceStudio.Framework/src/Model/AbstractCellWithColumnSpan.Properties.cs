/*
 * Builds the property descriptor lists for the column-span cell and keeps the span value in one
 * form for its default. The lists are cached in static fields, so every instance of this class
 * shares one copy. The inherited list and the specific list are joined and reordered once under a
 * lock on the type. RefreshState and PropertyIsReadOnly add column-span handling on top of the
 * base behavior.
 */
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan
        {
            /// <summary>
            /// These private static caches belong to this class only; the row-span subclass
            /// declares its own fields of the same names, so its lists are kept separately.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Holds only the column span descriptor; PropertyCollection adds it after the
            /// inherited list.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { ColumnSpanPropertyDescriptor };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type because the cached lists are shared, so two threads cannot
                    // build them at the same time.
                    lock (typeof(AbstractCellWithColumnSpan))
                    {
                        // Built once; it lists four inherited descriptors, and the column span
                        // from SpecificPropertyCollection brings the total to five before
                        // reordering.
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            HeightPropertyDescriptor,
                            VerticalAlignmentPropertyDescriptor,
                            StylePropertyDescriptor
                        };
                        }

                        // Built on the first call only; later calls return the same list object,
                        // so every caller shares one list.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Runs after the lists are joined, so the column span is not
                            // necessarily last in the final order.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// The base refresh runs first; the span handler runs only if the column span was set
            /// during this refresh.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(ColumnSpanPropertyMetadata))
                {
                    OnSpanValueChange();
                }
            }

            public override int ColumnSpanIntValue
            {
                get
                {
                    // An unset span counts as one column.
                    return ColumnSpan ?? 1;
                }
                set
                {
                    // Storing 1 as null keeps a single form for the default. For example, 2 stores
                    // 2 and 1 stores null.
                    ColumnSpan = value != 1 ? value : (int?)null;
                }
            }

            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                // Column span is always read-only as a listed property; it is changed through
                // ColumnSpanIntValue or the setter.
                return ReferenceEquals(prop, ColumnSpanPropertyDescriptor) || base.PropertyIsReadOnly(prop);
            }
        }
    }
}
