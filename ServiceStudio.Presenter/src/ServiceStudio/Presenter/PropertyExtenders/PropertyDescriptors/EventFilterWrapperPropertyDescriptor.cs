/*
 * Lets an event filter's Value property be read and edited on the consumer as if the consumer
 * owned it, by wrapping EventFilter.ValuePropertyDescriptor around one filter. The entry is named
 * and labelled per filter attribute, grouped like the parent descriptor, and described by the
 * attribute or by fallback text naming the filter.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

/// <summary>
/// Shows an event filter's value on the consumer as if it were the consumer's own property, named
/// per filter attribute.
/// </summary>
public class EventFilterWrapperPropertyDescriptor : WrapperPropertyDescriptor<IEventFiltersConsumer, EventFilter,
    AbstractExpression>
{
    private readonly PropertyDescriptor parentPropertyDescriptor;

    /// <summary>
    /// The name joins the value descriptor's collection index, cast to int, and the attribute name
    /// with a dot; for example, index 3 and attribute Status give 3.Status. The group stays null
    /// without a parent descriptor.
    /// </summary>
    public EventFilterWrapperPropertyDescriptor(EventFilter eventFilter, PropertyDescriptor parentPropertyDescriptor) :
        base(
            new PropertyDescriptorInfo(
                EventFilter.ValuePropertyDescriptor.PropertyType,
                $"{(int) EventFilter.ValuePropertyDescriptor.CollectionIndex}.{eventFilter.Attribute.Name}",
                StringUtils.F(PresenterConstants.PropertyDisplayNames.EventFilter, eventFilter.Attribute.DisplayName),
                null,
                parentPropertyDescriptor == null ? null : parentPropertyDescriptor.GetGroup(eventFilter),
                false, false, false, true, true, false, false, null),
            EventFilter.ValuePropertyDescriptor,
            eventFilter)
    {
        this.parentPropertyDescriptor = parentPropertyDescriptor;
    }

    public override PropertyDescriptor ParentPropertyDescriptor => parentPropertyDescriptor;

    public override string GetDescriptionOverride(IObject obj, string original)
    {
        var valuePropertyDescription = base.WrappedObject.Attribute.GetDescription(true);

        // Falls back to a generated text naming the filter when its attribute has no description.
        return StringUtils.IsEmpty(valuePropertyDescription)
            ? StringUtils.F(PresenterConstants.PropertyDescriptions.AttributeValueForAttributeWithoutDescription,
                WrappedObject.DisplayName)
            : valuePropertyDescription;
    }

    /// <summary>
    /// Reports the filter's Attribute descriptor as the second property this entry wraps, next to
    /// Value.
    /// </summary>
    public override PropertyDescriptor SecondWrappedProperty => EventFilter.AttributePropertyDescriptor;
}
