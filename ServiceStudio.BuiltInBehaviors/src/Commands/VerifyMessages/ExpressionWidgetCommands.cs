/*
 * A single fix for an inline expression flagged by ExpressionShouldBeEscaped. It turns off the
 * expression's EscapeContent flag and selects the expression.
 */
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class ExpressionWidgetCommands
    {
        [Command(InteractionType.VerifyMessageContextMenu, "Set 'Escape Content' property to 'No'")]
        public sealed class ExpressionEscapeContent : VerifyMessageCommand<ExpressionEscapeContent, InlineExpression>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.ExpressionShouldBeEscaped;
                }
            }

            /// <summary>
            /// Uses the one-argument InnerExecute overload, because the message parameters and
            /// property are not needed.
            /// </summary>
            protected override CommandResult InnerExecute(InlineExpression obj)
            {
                obj.EscapeContent = false;
                return CommandResult.Select(obj);
            }
        }
    }
}
