/*
 * Gives the event object two public constructors, one taking a Placeholder parent and one taking a
 * CustomWidget parent, and both pass that parent on as its generic parent interface.
 */
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRWebWidgets;

namespace ServiceStudio.Model
{
    public sealed partial class ExtendedEvent
    {
        public ExtendedEvent(Placeholder parent) : this((IParent<ExtendedEvent>)parent)
        {
        }

        public ExtendedEvent(CustomWidget parent) : this((IParent<ExtendedEvent>)parent)
        {
        }
    }
}
