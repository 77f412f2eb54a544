/*
 * Supplies names used in generated code: the id service and call context variables, built-in
 * function and widget identifiers, input data fetch status names, and options by key.
 */
using BridaNia.CodeGeneration;

namespace BridaNia.Model.Plugins.ViewFramework
{
    public interface ILanguageService
    {
        string IdServiceVariableName { get; }

        Expression GetBuiltInFunctionIdentifier(string functionName);

        string GetInputParameterDataFetchStatusName(string inputName);

        Expression GetWidgetIdentifier(IViewFrameworkWidget referredWidget, IViewFrameworkWidget refererWidget);

        string CallContextVariableName { get; }

        string GetOption(string key);
    }
}
