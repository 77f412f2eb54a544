/*
 * Provides two context-menu commands that convert a text widget to the expression widget kind
 * declared by its owner's content node. One command acts on a selected text widget, the other on a
 * widget whose text is being edited in place. Both route icon, label and conversion through the
 * private extension methods at the end, so the menu entry always names the kind that the
 * conversion produces. The edit-mode variant calls Split when some text is selected, then
 * converts.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    /// <summary>
    /// Command to convert Static Label to a Label Text Expression
    /// </summary>
    public static class ConvertToExpression
    {
        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class ConvertTextToExpression : AbstractConvertTextToExpression<ConvertTextToExpression, ITextWidget, WebResponsiveRuntimeApplier>
        {
            protected override CommandResult InnerExecute(ITextWidget target)
            {
                return target.ConvertToExpressionWidget();
            }

            protected override Icon GetIcon(ITextWidget target, IPresenter targetPresenter)
            {
                return target.GetExpressionWidgetKind().Icon;
            }

            protected override string GetDisplayName(ITextWidget target, IPresenter targetPresenter)
            {
                // The label is built from the target kind, so a kind whose DisplayName is
                // "Expression" yields "Convert to Expression".
                return "Convert to " + target.GetExpressionWidgetKind().DisplayName;
            }
        }

        [Command(InteractionType.UIEditorContextMenu)]
        public sealed class ConvertTextInEditModeToExpression : AbstractConvertTextToExpression<ConvertTextInEditModeToExpression, IWidgetWithEditableTextInEditModeCommandTarget, WebResponsiveRuntimeApplier>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                // This type check guards the casts to ITextWidget in the other overrides. It runs
                // before the base check, so non-text widgets are rejected without consulting the
                // applier.
                return target.WidgetWithEditableText is ITextWidget && base.InnerAppliesTo(target);
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                // With no selected text, the whole widget is converted without splitting.
                if (StringUtils.IsEmpty(target.SelectedText))
                    return ((ITextWidget)target.WidgetWithEditableText).ConvertToExpressionWidget();

                // WidgetTableCommandTarget is not involved here. WidgetWithEditableText is read
                // again only after Split, so the conversion uses whatever widget the target
                // reports once the split has run.
                target.Split();
                return ((ITextWidget)target.WidgetWithEditableText).ConvertToExpressionWidget();
            }

            protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                return ((ITextWidget)target.WidgetWithEditableText).GetExpressionWidgetKind().Icon;
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                return "Convert to " + ((ITextWidget)target.WidgetWithEditableText).GetExpressionWidgetKind().DisplayName;
            }
        }


        /// <summary>
        /// The cast requires the text widget's Owner to implement IServerContentNode; any other
        /// owner makes it throw InvalidCastException.
        /// </summary>
        private static AbstractObjectKind GetExpressionWidgetKind(this ITextWidget target)
        {
            return ((IServerContentNode)target.Owner).ServerContentNodeKind.ExpressionWidgetKind.AsAbstractObjectKind;
        }

        private static CommandResult ConvertToExpressionWidget(this ITextWidget target)
        {
            // The object is converted to the same kind used for the icon and label. The result
            // must implement IInlineExpressionWidget, or the cast throws.
            IInlineExpressionWidget newInlineExpressionWidget = (IInlineExpressionWidget)target.AsAbstractObject.ConvertTo(target.GetExpressionWidgetKind());

            // Only InlineExpression results get EscapeContent reset to its default. Other
            // implementations keep whatever value the conversion left.
            if (newInlineExpressionWidget is InlineExpression inlineExpressionWidget)
            {
                inlineExpressionWidget.EscapeContent = inlineExpressionWidget.EscapeContentDefaultValue;
            }

            // The result opens the new widget at its default property rather than just selecting
            // it.
            return CommandResult.Open(newInlineExpressionWidget.AsAbstractObject, newInlineExpressionWidget.AsAbstractObject.DefaultProperty);
        }
    }
}
