/*
 * Adds validation behaviour to a top-level widget that is tied to a parent edit record. Its scope
 * entry appends two runtime properties, Valid (Boolean) and ValidationMessage (Text), after the
 * base children. An OnChange child event is set once, and it also decides whether the widget can
 * submit. The property-descriptor list joins four inherited descriptors with OnChange and
 * ExtendedProperties, and then moves those two to the end. The descriptor lists live in static
 * fields, so they are built on first access and shared by every instance.
 */
using System.Collections.Generic;
using System.Linq;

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
            /// <summary>
            /// Scope cache that contributes no entries of its own; AddEntries only defers to the
            /// base cache.
            /// </summary>
            protected class AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache: AbstractTopLevelWidgetWithParentEditRecord.AbstractTopLevelWidgetWithParentEditRecordScopeCache
            {
                private AbstractTopLevelWidgetWithParentEditRecordAndValidation Owner { get { return (AbstractTopLevelWidgetWithParentEditRecordAndValidation) owner; } }
                public AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache(AbstractTopLevelWidgetWithParentEditRecordAndValidation owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            protected partial class AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry : AbstractTopLevelWidgetWithParentEditRecord.AbstractTopLevelWidgetWithParentEditRecordScopeEntry
            {
                private AbstractTopLevelWidgetWithParentEditRecordAndValidation Owner { get { return (AbstractTopLevelWidgetWithParentEditRecordAndValidation)OwnerObject; } }
                public AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractTopLevelWidgetWithParentEditRecordAndValidation owner): base(parent, context, owner)
                {
                }
                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
                {
                    // Concat keeps the order, with the base children first and the two runtime
                    // properties after them, and it is evaluated lazily on each enumeration.
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
                {
                    // The iterator builds new RuntimeProperty objects on every enumeration, so
                    // nothing here is cached between calls.
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "Valid", false, TypeKind.Boolean);
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "ValidationMessage", false, TypeKind.Text);
                }
            }
            private WebWidgetEvents.OnChange _onChange;
            /// <summary>
            /// The MustNotBeSet check asserts that OnChange is still unset, so a second assignment
            /// is flagged instead of quietly replacing the first child.
            /// </summary>
            protected void Internal_SetOnChange(WebWidgetEvents.OnChange child)
            {
                DebugExtensions.MustNotBeSet(OnChange);
                OnChange = child;
            }
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first read and kept in a static field shared by all instances. When
                    // it is reached through PropertyCollection, it runs inside that getter's lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnChange, "OnChange"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties")
                        };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes the first build of the shared lists happen
                    // one thread at a time across all instances.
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

                        // Built order: ParentEditRecord, Style, Visible, Enabled, then OnChange
                        // and ExtendedProperties, then reordered in place. Later calls return this
                        // same cached list.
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
            /// Both conditions must hold. A widget with no OnChange event, or whose OnChange has no
            /// Destination, cannot submit.
            /// </summary>
            bool IWidgetThatCanSubmit.CanSubmit => OnChange != null && OnChange.Destination != null;

            /// <summary>
            /// There are some specific properties that must appear at the end on properties window.
            /// This method refreshes properties order as necessary.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                // The base reordering runs first, so the two moves below win over anything it did
                // with these descriptors.
                base.CustomizePropertiesOrder(properties);

                // Move OnChange and ExtendedProperties to the end.
                properties.MoveToEnd(GetChildPropertyDescriptor(CollectionIndex.OnChange));
                // Moved after OnChange, so ExtendedProperties ends up as the very last entry and
                // OnChange comes just before it.
                properties.MoveToEnd(GetChildPropertyDescriptor(CollectionIndex.ExtendedProperties));
            }
        }
    }
}
