/*
 * Supplies the List's scope-entry objects and its lazily built property-descriptor lists. The only
 * specific descriptor wraps child collection 152 under the name "Items". The inherited list is
 * empty, so before CustomizePropertiesOrder runs the combined list is just [Items].
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets // List_AST
    {
        public sealed partial class List : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget
        {
            /// <summary>
            /// Descriptor caches, built on first use and then returned unchanged.
            /// </summary>
            private List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Wraps this List in a ListScopeEntry under the given parent entry and context.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context)
            {
                return new ServiceStudio.Model.TutorialWidgets.List.ListScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies ListScopeCache as the cache for this widget's top-level scope entries.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ServiceStudio.Model.TutorialWidgets.List.ListScopeCache(this);
            }
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if ((this.specificProperties == null))
                    {
                        // Exposes children collection 152 as a single "Items" descriptor.
                        this.specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(new ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor[1] {
                                    new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(((BridaNia.Model.Implementation.CollectionIndex)(152)), "Items")
                                });
                    }
                    return this.specificProperties;
                }
            }
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the List type, so all List instances share one lock while the lists
                    // are built.
                    lock (typeof(ServiceStudio.Model.TutorialWidgets.List))
                    {
                        if ((this.inheritedProperties == null))
                        {
                            this.inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if ((this.propertyCollection == null))
                        {
                            this.propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            this.propertyCollection.AddRange(this.inheritedProperties);
                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            // The order is customized once, on the cached list.
                            this.CustomizePropertiesOrder(this.propertyCollection);
                        }
                        return this.propertyCollection;
                    }
                }
            }
        } // List
    }
}
