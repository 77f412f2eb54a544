/*
 * Numbers the four misuse cases a template reports through its context's error callback.
 */
namespace BridaNia.CodeGeneration.Templates
{
    public enum TemplateErrorType
    {
        TemplateFinishedWithoutSpecifyingVar = 0,
        TemplateFinishedWithoutClosingWriter = 1,
        TemplateVarNotFound = 2,
        TemplateVarWrittenMultipleTimes = 3
    }
}
