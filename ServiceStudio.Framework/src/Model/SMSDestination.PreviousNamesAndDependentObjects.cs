/*
 * Lists the earlier name and the dependent objects of an SMS destination node. The dependent
 * objects are the base class's list plus the node's own destination.
 */
using BridaNia.Model;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using C5;
using ServiceStudio.UserSettings;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SMSDestination : AbstractDestinationNode, IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// Yields at most one name, the PreviousName of PreviousDestinationValue. When that
            /// value is null it yields nothing.
            /// </summary>
            public override IEnumerable<string> GetPreviousNames()
            {
                if  (PreviousDestinationValue != null)
                {
                    //	Previous Destination Expandable Property
                    yield return PreviousDestinationValue.PreviousName;
                }

            }
            
            /// <summary>
            /// Yields every dependent object from the base class first. It then appends the
            /// destination, reached through its IObject view, only when _destination is set.
            /// </summary>
            public override IEnumerable<AbstractObject> DependentObjects { get {
            foreach (AbstractObject __ret in base.DependentObjects)
            { yield return __ret; }
            //	Destination Expandable Property
                if  (_destination != null) yield return ((IObject)_destination).AsAbstractObject;
            } }

            public partial class Kind
            {
            }
        }
    }
}
