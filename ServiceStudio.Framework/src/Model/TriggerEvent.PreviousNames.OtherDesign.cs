// Left out of the build (see ServiceStudio.Framework.csproj): an override of NRNodes.TriggerEvent
// (TriggerEvent.PreviousNames.cs) written for another design of the referers: no base declares GetReferencedObjects and nothing
// calls it (the built TriggerEvent reports its event through IReferer.ReferedObjects). Moved here unchanged.
namespace ServiceStudio.Model
{
    using System.Collections.Generic;

    public static partial class NRNodes
    {
        public sealed partial class TriggerEvent
        {
            /// <summary>
            /// Base references come before the triggered event, which is added only when one is
            /// set.
            /// </summary>
            public override IEnumerable<AbstractObject> GetReferencedObjects()
            {
                foreach (var baseResult in base.GetReferencedObjects()) yield return baseResult;
                if (_event != null) yield return _event;
            }
        }
    }
}
