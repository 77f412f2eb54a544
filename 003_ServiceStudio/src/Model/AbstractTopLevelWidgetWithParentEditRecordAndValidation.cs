using System.Collections.Generic;

using BridaNia.Model;
using BridaNia.Model.Implementation;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecordAndValidation : AbstractTopLevelWidgetWithParentEditRecord, IWidgetThatCanSubmit
        {
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Built once and cached in specificProperties; later calls return the same list, so
            /// edits to the descriptors here only take effect on a fresh instance of the cache.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            new ChildrenWrapperPropertyDescriptor((CollectionIndex)AbstractTopLevelWidgetWithParentEditRecordAndValidationWidget.Metadata.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind.Indexes.OnChange, "OnChange"),
                            new ChildrenWrapperPropertyDescriptor((CollectionIndex)AbstractTopLevelWidgetWithParentEditRecordAndValidationWidget.Metadata.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind.Indexes.ExtendedProperties, "ExtendedProperties")
                        };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object, so every instance of this widget type shares one
                    // lock while the inherited and combined property lists are first built.
                    lock (typeof(AbstractTopLevelWidgetWithParentEditRecordAndValidation))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                                {
                                    ParentEditRecordPropertyDescriptor,
                                    StylePropertyDescriptor,
                                    VisiblePropertyDescriptor,
                                    EnabledPropertyDescriptor
                                };
                        }

                        // The combined list is built once: inherited descriptors first, then the
                        // specific ones, then reordered. Changing the order of these steps changes
                        // what the properties window shows.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// A widget counts as able to submit only when OnChange exists and has a destination;
            /// an OnChange with a null Destination gives false.
            /// </summary>
            bool IWidgetThatCanSubmit.CanSubmit => OnChange != null && OnChange.Destination != null;

            /// <summary>
            /// There are some specific properties that must appear at the end on properties window.
            /// This method refreshes properties order as necessary.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                // The base reorder runs first so that the two moves below happen last and leave
                // OnChange second to last and ExtendedProperties at the very end.
                base.CustomizePropertiesOrder(properties);

                // Move OnChange and ExtendedProperties to the end.
                properties.MoveToEnd(GetChildPropertyDescriptor((CollectionIndex)AbstractTopLevelWidgetWithParentEditRecordAndValidationWidget.Metadata.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind.Indexes.OnChange));
                properties.MoveToEnd(GetChildPropertyDescriptor((CollectionIndex)AbstractTopLevelWidgetWithParentEditRecordAndValidationWidget.Metadata.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind.Indexes.ExtendedProperties));
            }
        }
    }
}
