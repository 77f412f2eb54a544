/*
 * Sources for CSAT with explicit values 0 to 9, so each member keeps its number when others are
 * added; Generic is the zero default.
 */
namespace ServiceStudio.Presenter;

internal enum CSATSource
{
    Generic = 0,
    SearchInOtherModules = 1,
    AddRemoveReferences = 2,
    Merge = 3,
    CreateScreenFromTemplateDialog = 4,
    CreateEmailFromTemplateDialog = 5,
    SampleAppsSuggestion = 6,
    GuidedAssistance = 7,
    ManageEnvironments = 8,
    DataSetSmartAssistant = 9,
}
