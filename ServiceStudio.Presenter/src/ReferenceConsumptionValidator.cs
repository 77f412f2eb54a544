/*
 * Allows consuming a reference whenever shouldUseApplication is true; otherwise
 * SystemComponentKeyCollection checks the key against the selected module's version, which is null
 * when no module is selected.
 */
using BridaNia.MetaModel.Components;
using BridaNia.ObjectKeys;
using ServiceStudio.ServerCommunications;

internal class ReferenceConsumptionValidator
{
    internal bool CanConsumeReference(ObjectKey objectKey, IServerApplicationsInfo selectedModule, bool shouldUseApplication)
    {
        return shouldUseApplication || SystemComponentKeyCollection.CanConsumeReferences(objectKey, selectedModule?.Version);
    }
}
