using ServiceStudio.Editors.ServicesPage;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Widgets;
using ServiceStudio.WidgetWizard;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Widgets.Dialog;
using BridaNia.ExpressionParser;
using ServiceStudio.Widgets.Input;
using ServiceStudio.Expressions.BuiltinFunctions;

namespace ServiceStudio.UIProviders {
    /// <summary>
    /// This provider creates and configures the RichWidget instances used to create some generic widgets in the service studio.
    /// </summary>
    public sealed class RichWidgetsProvider : IRichWidgetsProvider {
    }
}
