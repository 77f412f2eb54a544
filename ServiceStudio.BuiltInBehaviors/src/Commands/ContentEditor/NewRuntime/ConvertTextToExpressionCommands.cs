/*
 * Converts a text widget into an expression widget that shows the same text.
 * ConvertToExpressionWidget builds the replacement, and two commands call it: one for a selected
 * text widget, and one for text being edited, which first splits the text when part of it is
 * selected. The new widget is created in the text's parent and placed after it, gets the text as
 * its example and as a quoted string literal value, and takes the text's style when the source is
 * an IText. The original is then deleted and the editor opens the new widget's default property
 * value.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.UIProviders;
using BridaNia.RuntimeCommon;
using PluginAPI = ServiceStudio.PluginAPI;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime
{
    public static class ConvertTextToExpressionCommands
    {
        private static CommandResult ConvertToExpressionWidget(this ITextWidget target)
        {
            // The parent must be an IObjectWithWidgets; the direct cast throws
            // InvalidCastException otherwise.
            IObjectWithWidgets parent = (IObjectWithWidgets)target.AsAbstractObject.GetParent();

            PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor descriptor;
            // CreateWidget also returns the expression descriptor through the out parameter, which
            // is then used to set the example, value and style on the new widget.
            ICustomWidget newWidget = WidgetFactory.Instance.CreateWidget<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>(parent, out descriptor);
            ((PluginAPI.Model.ICustomObject)newWidget).AsAbstractObject().MoveAfterSibling(target.AsAbstractObject);

            // The example keeps the raw text, which may be null, while the value below substitutes
            // an empty string for null, so null text gives the empty literal "".
            descriptor.SetExample(newWidget, target.Text);
            // The value wraps the text in double quotes to make a string literal; for example,
            // Hello becomes "Hello". Quotes inside the text are doubled to keep the literal valid.
            descriptor.SetValue(newWidget, "\"" + (target.Text ?? string.Empty).Replace("\"", "\"\"") + "\"");
            if (target is PluginAPI.Model.UI.IText targetText)
            {
                descriptor.SetStyle(newWidget, targetText.Style);
            }

            // Deletion comes after the new widget has been moved next to the original, so the new
            // widget ends up where the text was.
            target.AsAbstractObject.Delete();
            Model.Interfaces.ICustomProperty defaultUserProperty = ((Model.Interfaces.ICustomObject)newWidget).DefaultCustomProperty;
            // Instead of selecting the widget, the result opens the editor on the default custom
            // property's effective value, which is the generated literal.
            return CommandResult.Open(defaultUserProperty.AsAbstractObject, defaultUserProperty.EffectiveValuePropertyDescriptor);
        }

        [Command(InteractionType.UIEditorContextMenu)]
        public class ConvertTextToExpression : AbstractConvertTextToExpression<ConvertTextToExpression, ITextWidget, NewRuntimeApplier>
        {
            /// <summary>
            /// Applicability comes from the base class, since InnerAppliesTo is not overridden
            /// here.
            /// </summary>
            protected override CommandResult InnerExecute(ITextWidget target)
            {
                return ConvertToExpressionWidget(target);
            }

            protected override Icon GetIcon(ITextWidget target, IPresenter targetPresenter)
            {
                PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor descriptor = WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>();
                return descriptor.GetIcon().ToIcon();
            }

            protected override string GetDisplayName(ITextWidget target, IPresenter targetPresenter)
            {
                PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor descriptor = WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>();
                return "Convert to " + descriptor.GetDisplayName();
            }
        }

        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class ConvertTextInEditModeToExpression : AbstractConvertTextToExpression<ConvertTextInEditModeToExpression, IWidgetWithEditableTextInEditModeCommandTarget, NewRuntimeApplier>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                // The ITextWidget test guards the cast in InnerExecute, and the base class rules
                // still apply on top of it.
                return target.WidgetWithEditableText is ITextWidget
                    && base.InnerAppliesTo(target);
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                //When new text is inserted in the middle of existing one and then converted to expression, 
                //existing text is split and expression in is placed in between the first and second part.
                if (!target.SelectedText.IsEmpty())
                {
                    target.Split();
                }

                return ConvertToExpressionWidget((ITextWidget)target.WidgetWithEditableText);
            }

            protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor descriptor = WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>();
                return descriptor.GetIcon().ToIcon();
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor descriptor = WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>();
                return "Convert to " + descriptor.GetDisplayName();
            }
        }
    }
}
