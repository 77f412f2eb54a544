using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.API
{
    /// <summary>
    /// Licence categories; None stands for no licence.
    /// </summary>
    public enum LicenseType
    {
        Development,
        Production,
        BailOut,
        Trial,
        Community,
        Free,
        None,
        // chosen: the tree holds no value for this
        TrialStandard
    }
}
