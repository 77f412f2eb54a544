/*
 * Defines the bold, italic and underline toolbar commands for the content editor under
 * WebResponsiveRuntimeApplier. All behaviour lives in the generic ToggleFormatting base. It can
 * run only when both the inherited text-splitting check and StylesCommandsHelper.CanExecute pass.
 * It runs by passing the targets, the presenter and a CSS property to
 * StylesCommandsHelper.ExecuteFormattingCommand. Each concrete command contributes only that
 * property and its attribute metadata.
 */
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.BuiltInBehaviors.Styles;

namespace ServiceStudio.Commands.ContentEditor
{
    public static class FormattingCommands
    {
        /// <summary>
        /// The self-referencing type parameter lets the base name its concrete command type. The
        /// new() constraint requires a public parameterless constructor, which the sealed
        /// subclasses have implicitly.
        /// </summary>
        public abstract class ToggleFormatting<TConcreteCommand> : ContentEditorToolbarCommandWithTextSplitting<TConcreteCommand, WebResponsiveRuntimeApplier>
            where TConcreteCommand : ToggleFormatting<TConcreteCommand>, new()
        {
            /// <summary>
            /// The presenter is not forwarded to the inherited check. Because &amp;&amp;
            /// short-circuits, the helper check is skipped when the inherited check fails.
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
            /// Chooses which CSS property the toggle edits; for example, ToggleBold returns
            /// FontWeight, so running it hands FontWeight to the helper.
            /// </summary>
            protected abstract CssProperty TargetProperty { get; }
        }

        /// <summary>
        /// Hidden from view, and listed in the ScreenEditor shortcut group at position 1; Italic
        /// and Underline follow at positions 2 and 3.
        /// </summary>
        [Command(DisplayName = "Bold", Icon = "ServiceStudio.BuiltInBehaviors/Images/Bold.png", ShortcutKey = ShortcutKey.FormatBold, IsVisible = false, ShortcutDescription = "Bold", ShortcutGroup = ShortcutGroup.ScreenEditor, ShortcutPosition = 1)]
        public sealed class ToggleBold : ToggleFormatting<ToggleBold>
        {
            protected override CssProperty TargetProperty => CssProperty.FontWeight;
        }

        [Command(DisplayName = "Italic", Icon = "ServiceStudio.BuiltInBehaviors/Images/Italic.png", ShortcutKey = ShortcutKey.FormatItalic, IsVisible = false, ShortcutDescription = "Italic", ShortcutGroup = ShortcutGroup.ScreenEditor, ShortcutPosition = 2)]
        public sealed class ToggleItalic : ToggleFormatting<ToggleItalic>
        {
            protected override CssProperty TargetProperty => CssProperty.FontStyle;
        }

        [Command(DisplayName = "Underline", Icon = "ServiceStudio.BuiltInBehaviors/Images/Underline.png", ShortcutKey = ShortcutKey.FormatUnderline, IsVisible = false, ShortcutDescription = "Underline", ShortcutGroup = ShortcutGroup.ScreenEditor, ShortcutPosition = 3)]
        public sealed class ToggleUnderline : ToggleFormatting<ToggleUnderline>
        {
            protected override CssProperty TargetProperty => CssProperty.TextDecoration;
        }
    }
}
