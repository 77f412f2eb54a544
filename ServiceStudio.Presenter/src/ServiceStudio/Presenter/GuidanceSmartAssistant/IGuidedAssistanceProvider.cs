/*
 * Records where guided assistance was opened and whether it asks for suggestions or a search. The
 * provider shows the help dialog, checks availability and may show a feature announcement.
 */
namespace ServiceStudio.Presenter.GuidanceSmartAssistant
{
    public enum GuidedAssistanceEntryPointType
    {
        Unknown,
        ContextMenu,
        HelpMenu,
        HelpTopic,
        MainToolbar,
        OmniSearch
    }
    
    public enum GuidedAssistanceRequestType
    {
        Suggestions,
        Search,
    }

    public interface IGuidedAssistanceProvider
    {
        bool ShowGetHelpDialog(GuidedAssistanceEntryPointContext context);
        bool IsAvailable();
        bool ShouldShowGuidedAssistance(int helpId);

        void TryShowFeatureAnnouncementPopupIfAppropriate();
    }
}
