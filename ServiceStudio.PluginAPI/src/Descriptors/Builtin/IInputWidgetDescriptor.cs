using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "InputWidget" and adds prompt, maximum length, enabled state and input type on top of
/// the generic input descriptor.
/// </summary>
[WidgetDescriptor("InputWidget")]
public interface IInputWidgetDescriptor : IGenericInputWidgetDescriptor
{
    /// <summary>
    /// Prompt is an expression that yields text, not a literal string.
    /// </summary>
    ExpressionProperty<string> PromptProperty { get; }

    /// <summary>
    /// Maximum length is a plain integer property, not an expression.
    /// </summary>
    IntegerProperty MaxLengthProperty { get; }

    /// <summary>
    /// Enabled is an expression that yields a boolean, so it can depend on runtime data.
    /// </summary>
    ExpressionProperty<bool> EnabledProperty { get; }

    /// <summary>
    /// Sets the input type of the widget
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    void SetInputType(ICustomWidget widget, InputType type);

    /// <summary>
    /// Sets the input type of the widget
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    void SetInputType(ICustomWidget widget, TypeKind typeKind);
}
