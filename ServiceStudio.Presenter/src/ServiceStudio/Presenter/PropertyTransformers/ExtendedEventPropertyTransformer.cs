/*
 * Wraps the EventName and Handler properties of an ExtendedEvent in descriptors tied to the
 * event's parent and a one-based position; any other property passes through unchanged.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class ExtendedEventPropertyTransformer : AutoRegistryPropertyTransformer<ExtendedEventPropertyTransformer, ExtendedEvent>
    {
        protected override IPropertyDescriptor TransformProperty(ExtendedEvent extendedEvent, IPropertyDescriptor prop, MergeContext mergeContext, bool forFindText)
        {
            // One is added to the position in the parent sequence, so an event at index 0 is
            // labelled 1.
            int idx = extendedEvent.GetIndexInParentSequence() + 1;

            if (prop == ExtendedEvent.EventNamePropertyDescriptor)
                return new ExtendedEventWrapperPropertyDescriptor<string>(extendedEvent.Parent, extendedEvent, ExtendedEvent.EventNamePropertyDescriptor, idx);

            if (prop == ExtendedEvent.HandlerPropertyDescriptor)
                return new ExtendedEventWrapperPropertyDescriptor<IExecutableWebDestinationWithNoOutputs>(extendedEvent.Parent, extendedEvent, ExtendedEvent.HandlerPropertyDescriptor, idx);

            return prop;
        }
    }
}
