/*
 * Turns a version tag into a capitalized save-status string. The string is for the local ESpace or
 * for its repository counterpart, which is resolved through the MatchTree. The result is an empty
 * string in every other case, so it is never null.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Merge;

namespace ServiceStudio.Presenter
{
    public class VersionInfoService
    {
        private readonly IAggregatorPresenter presenter;
        private readonly MatchTree tree;

        public VersionInfoService(IAggregatorPresenter presenter, MatchTree tree)
        {
            this.presenter = presenter;
            this.tree = tree;
        }

        public string GetVersionInfo(string versionTag)
        {
            switch (versionTag)
            {
                case "#local":
                    return GetEspaceInfo(this.tree.LocalESpace);
                case "#repository":
                    // The local ESpace is mapped through the tree and cast back, so a mapped
                    // object that isn't an ESpace throws InvalidCastException.
                    return GetEspaceInfo((ESpace)this.tree.LocalToForeign(this.tree.LocalESpace));
                default:
                    // Tags match case-sensitively, and any other tag, null included, ends here.
                    return "";
            }
        }

        private string GetEspaceInfo(ESpace espace)
        {
            var espaceStatus = AggregatorPresenterExtensions.GetESpaceSaveStatus(presenter, espace, true);
            return StringUtils.IsEmpty(espaceStatus) ? "" : (StringUtils.Capitalize(espaceStatus) ?? "");
        }
    }
}
