/*
 * Defines the bold, italic and underline commands again, this time bound to NewRuntimeApplier
 * instead of the responsive-web applier. The generic ToggleFormatting base gates execution on the
 * inherited text-splitting check and on StylesCommandsHelper.CanExecute. It then delegates to
 * StylesCommandsHelper.ExecuteFormattingCommand with the subclass's CSS property. These attributes
 * carry the shortcut keys but no shortcut description, group or position.
 */
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.BuiltInBehaviors.Styles;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime
{
    public static class FormattingCommands
    {
        public abstract class ToggleFormatting<TConcreteCommand> : ContentEditorToolbarCommandWithTextSplitting<TConcreteCommand, NewRuntimeApplier>
            where TConcreteCommand : ToggleFormatting<TConcreteCommand>, new()
        {
            /// <summary>
            /// Both checks must hold. The helper check runs only after the inherited one, which
            /// does not receive the presenter, has passed.
            /// </summary>
            protected override bool InnerCanExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
            {
                return base.InnerCanExecute(target) && StylesCommandsHelper.CanExecute(target);
            }

            protected override CommandResult InnerExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
            {
                return StylesCommandsHelper.ExecuteFormattingCommand(target, targetPresenter, TargetProperty);
            }

            /// <summary>
            /// Each subclass fixes this: FontWeight for bold, FontStyle for italic, TextDecoration
            /// for underline.
            /// </summary>
            protected abstract CssProperty TargetProperty { get; }
        }

        [Command(DisplayName = "Bold", Icon = "ServiceStudio.BuiltInBehaviors/Images/Bold.png", ShortcutKey = ShortcutKey.FormatBold, IsVisible = false)]
        public sealed class ToggleBold : ToggleFormatting<ToggleBold>
        {
            protected override CssProperty TargetProperty => CssProperty.FontWeight;
        }

        [Command(DisplayName = "Italic", Icon = "ServiceStudio.BuiltInBehaviors/Images/Italic.png", ShortcutKey = ShortcutKey.FormatItalic, IsVisible = false)]
        public sealed class ToggleItalic : ToggleFormatting<ToggleItalic>
        {
            protected override CssProperty TargetProperty => CssProperty.FontStyle;
        }

        [Command(DisplayName = "Underline", Icon = "ServiceStudio.BuiltInBehaviors/Images/Underline.png", ShortcutKey = ShortcutKey.FormatUnderline, IsVisible = false)]
        public sealed class ToggleUnderline : ToggleFormatting<ToggleUnderline>
        {
            protected override CssProperty TargetProperty => CssProperty.TextDecoration;
        }
    }
}
