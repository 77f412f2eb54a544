/*
 * Internal contract for holding a settable trigger and the entity that provides its event.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.API.V1
{
    internal interface ITriggerOwner
    {
        BridaNia.Model.Implementation.Enumerations.Trigger EventTrigger { get; set; }

        AbstractEntity EventProvider { get; set; }
    }
}
