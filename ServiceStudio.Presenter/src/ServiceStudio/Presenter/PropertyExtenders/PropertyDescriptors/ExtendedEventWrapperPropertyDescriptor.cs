/*
 * Exposes one property of a parent's extended event as an entry on the parent, even before that
 * event exists. While no event is wrapped, the entry is a ghost owned by the parent. Setting a
 * value first creates a new event under the parent. Afterwards, an event left with neither a name
 * nor a handler is deleted and the wrapper returns to the ghost state. The event-name property
 * suggests names taken from the nearest owner of extended events. Any other property suggests the
 * client actions of the enclosing web interactive content, plus NoValue.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using C5;
using BridaNia.Model.Implementation;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

public sealed class ExtendedEventWrapperPropertyDescriptor<PropType> :
    WrapperPropertyDescriptor<IParent<ExtendedEvent>, ExtendedEvent,
        PropType>, IExtendedEventPropertyDescriptor, IChildObjectPropertyDescriptor
{
    private readonly IParent<ExtendedEvent> extendedEventsParent;
  
    public ExtendedEventWrapperPropertyDescriptor(IParent<ExtendedEvent> extendedEventsParent,
        ExtendedEvent extendedEvent,
        PropertyDescriptor<ExtendedEvent, PropType> extendedEventPropertyDescriptor,
        int index) :
        base(
            FindPropertyDescriptorInfo(extendedEventsParent, extendedEvent, extendedEventPropertyDescriptor, index),
            extendedEventPropertyDescriptor,
            extendedEvent)
    {
        this.extendedEventsParent = extendedEventsParent;
    }

    /// <summary>
    /// Joins the collection-index prefix, the index, the name prefix and the wrapped property's
    /// name, so entries for different events stay distinct. For example, index 2 and property X
    /// give that prefix, then "2", then the name prefix, then "X".
    /// </summary>
    private static PropertyDescriptorInfo FindPropertyDescriptorInfo(IParent<ExtendedEvent> extendedEventsParent,
        ExtendedEvent extendedEvent, PropertyDescriptor<ExtendedEvent, PropType> extendedEventPropertyDescriptor,
        int index)
    {
        var groupName = "";

        // displayName starts as null, so the check below always takes the wrapped property's
        // display name, resolved against the parent.
        string displayName = null;

        if (StringUtils.IsEmpty(displayName))
        {
            displayName = extendedEventPropertyDescriptor.GetDisplayName(extendedEventsParent.AsAbstractObject);
        }
        
        const bool onTopOfGroup = true;
        return new PropertyDescriptorInfo(
            extendedEventPropertyDescriptor.PropertyType,
            PresenterConstants.PropertiesOfExtendedEvent_ColectionIndex + index +
            PresenterConstants.PropertiesOfExtendedEvent_Name +
            extendedEventPropertyDescriptor.Name,
            displayName,
            extendedEventPropertyDescriptor.Icon.ImageFile,
            groupName,
            false,
            false,
            false,
            onTopOfGroup,
            onTopOfGroup,
            false,
            false, null);
    }

    /// <summary>
    /// Scope falls back to the parent while no event is wrapped.
    /// </summary>
    public override AbstractObject ObjectForScope => WrappedObject ?? extendedEventsParent.AsAbstractObject;

    protected override void OnBeforeSetValue(ref object value)
    {
        // A missing or unloaded event is replaced by a fresh one before the write, so the set
        // always has a target and OnAfterSetValue can use WrappedObject directly.
        if (WrappedObject == null || !WrappedObject.IsLoaded)
        {
            MakeConcrete();
        }
    }

    public override void MakeConcrete()
    {
        if (this.WrappedObject != null)
        {
            // Replacing an event that is already loaded fails this debug check; only a missing or
            // unloaded event may be replaced.
            DebugExtensions.MustBeTrue(!WrappedObject.IsLoaded);
        }

        // The new event is created with the parent as its owner.
        WrappedObject = new ExtendedEvent(extendedEventsParent);
    }

    protected override CommandResult OnAfterSetValue(object value, CommandResult result)
    {
        // NoValue is matched by reference. The arguments are copied to an array first, so deleting
        // them does not change the collection while it is being enumerated.
        if (value == NoValue.Object)
        {
            var arguments = WrappedObject.Arguments.ToArray();
            arguments.Apply(argument => argument.Delete());
        }

        // An event with neither a name nor a handler counts as empty, so it is removed and the
        // wrapper becomes a ghost again. For example, clearing the handler of an event that never
        // had a name removes the whole event.
        if (WrappedObject.EventName.IsNullOrEmpty() && WrappedObject.Handler == null)
        {
            WrappedObject.Delete();
            WrappedObject = null;
        }

        return result;
    }

    /// <summary>
    /// Offers predefined values in every case, including while the event does not exist yet.
    /// </summary>
    protected override bool HasPredefinedValuesIgnoringProviders(IObject obj)
    {
        return true;
    }

    protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
    {
        // A reference comparison decides whether this wrapper shows the event name rather than
        // some other event property.
        if (ReferenceEquals(WrappedProperty, ExtendedEvent.EventNamePropertyDescriptor))
        {
            // Searches upward from the object itself for the nearest owner of extended events,
            // checking it with a message that names the object's kind.
            var extendedEventsNames = obj.AsAbstractObject.FindParentOrSelf<IObjectWithExtendedEvents>();
            extendedEventsNames.AndCheckNotNull(
                $"Extended Event defined on an {obj.AsAbstractObject.AbstractObjectKind.DisplayName}");

            foreach (var predefinedValue in PropertyDescriptor.GetExtendedEventNameSuggestions(extendedEventsNames,
                         WrappedObject))
            {
                yield return predefinedValue;
            }
        }
        else
        {
            // For any other property, each client action of the nearest enclosing web interactive
            // content becomes a choice marked as an action.
            var webIternactiveContent = obj.AsAbstractObject.FindParent<AbstractWebInteractiveContentNode>();
            if (webIternactiveContent != null)
            {
                foreach (var clientAction in webIternactiveContent.ClientActions)
                {
                    yield return new PredefinedValue(
                        clientAction.Name,
                        "Action.Client".ToIcon(),
                        clientAction,
                        isAction: true);
                }
            }

            // NoValue is offered last even when no enclosing content is found. Choosing it makes
            // OnAfterSetValue delete the event's arguments.
            yield return NoValue;
        }
    }

    public CollectionIndex CollectionIndex => CollectionIndex.ExtendedEvents;
    
    /// <summary>
    /// The entry is a ghost while no event is wrapped, and GhostCommonOwner reports the parent as
    /// its owner.
    /// </summary>
    public override bool IsGhostPropertyDescriptor => this.WrappedObject == null;
    public override AbstractObject GhostCommonOwner => extendedEventsParent.AsAbstractObject;
}
