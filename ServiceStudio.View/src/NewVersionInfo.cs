/*
 * Reports an available new version and whether the user explicitly asked to check for it.
 */
namespace ServiceStudio.View
{
    public struct NewVersionInfo {
        public bool userExplicitCheck {get; set;}
        public string newVersion { get; set; }
    }
}
