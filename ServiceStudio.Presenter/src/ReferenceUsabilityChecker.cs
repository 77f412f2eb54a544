/// <summary>
/// Decides whether a reference may be used: a key that is a referenceable system extension for the
/// server version passes, any other system extension fails, and remaining references depend on
/// whether their key can consume references for that version.
/// </summary>
internal class ReferenceUsabilityChecker
{
    internal bool IsReferenceUsable(ServiceStudio.ServerCommunications.API.IReferenceInfo reference, ServiceStudio.ServerCommunications.IServerApplicationsInfo serverApplicationsInfo)
    {
        // A null server info passes a null version to both key checks.
        bool isReferenceableSystemExtension = BridaNia.MetaModel.Components.SystemComponentKeyCollection.IsReferenceableSystemExtension(reference.Key, serverApplicationsInfo?.Version);
        if (!isReferenceableSystemExtension)
        {
            if (reference.IsSystemExtension)
                return false;

            return BridaNia.MetaModel.Components.SystemComponentKeyCollection.CanConsumeReferences(reference.Key, serverApplicationsInfo?.Version);
        }

        return true;
    }
}
