/*
 * Replaces an event filter's Value property with a wrapper linked to its parent's event provider
 * property and passes every other property through unchanged.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public sealed class EventFilterPropertyTransformer : AutoRegistryPropertyTransformer<EventFilterPropertyTransformer, EventFilter>
    {
        /// <summary>
        /// The filter's parent must implement IEventConsumer, or the cast below throws
        /// InvalidCastException when Value is transformed.
        /// </summary>
        protected override IPropertyDescriptor TransformProperty(EventFilter eventFilter, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText)
        {
            // Only Value is wrapped, tied to the event provider property of the parent filter
            // consumer.
            if (originalProperty == EventFilter.ValuePropertyDescriptor)
                return new EventFilterWrapperPropertyDescriptor(eventFilter, ((IEventConsumer)eventFilter.Parent).EventProviderPropertyDescriptor);

            return originalProperty;
        }
    }
}
