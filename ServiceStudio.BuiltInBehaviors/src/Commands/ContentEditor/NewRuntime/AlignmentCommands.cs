/*
 * Provides the Align Left, Align Center and Align Right toolbar commands for the content editor. A
 * generic base class holds all the behavior, and each concrete command supplies only its CSS
 * text-align value. Running a command hands an alignment callback to the shared widget alignment
 * helper. The same value drives the menu item's checked state by comparing it with the target's
 * current text-align.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.BuiltInBehaviors;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime
{
    public static class AlignmentCommands
    {
        /// <summary>
        /// Checks the menu item only when exactly one target with a widget exists. Multiple or
        /// empty selections show as unchecked.
        /// </summary>
        private static void Customize(this InteractionItem interactionItem, IEnumerable<IWidgetCommandTarget> targets, IPresenter targetPresenter, string textAlign)
        {
            IWidgetCommandTarget target = targets.FirstIfSingleOrDefault();

            // The null checks come first because HasStyleAlignment reads target.Provider.
            interactionItem.IsChecked = target != null && target.Widget != null && HasStyleAlignment(target, targetPresenter, textAlign);
        }

        private static bool HasStyleAlignment(this IWidgetCommandTarget target, IPresenter targetPresenter, string textAlign)
        {
            // Without alignment support there is no real alignment target to look up, so the check
            // stops early.
            var presenterWithAlignment = targetPresenter as IPresenterWithAlignment;

            if (presenterWithAlignment == null)
            {
                return false;
            }

            // The same helper, with the same true argument, is used in InnerExecute, so the
            // checked state matches the target that execution aligns.
            var alignmentHelper = BuiltInBehaviors.Styles.WidgetAlignmentProvider.GetWidgetAlignmentHelper(true);

            // If the target cannot be aligned, there's no Align style
            if (alignmentHelper.GetRealAlignmentTarget(presenterWithAlignment, target, out _, out _) == null)
            {
                return false;
            }

            // This is an exact string match against the CSS text-align value, such as "left",
            // "center" or "right".
            return target.Provider.GetCssPropertyValue(target, CssProperty.TextAlign) == textAlign;
        }

        /// <summary>
        /// The constraint requires each concrete command to derive from this class and to have a
        /// parameterless constructor.
        /// </summary>
        public abstract class ToggleAlign<TConcreteCommand> : ContentEditorToolbarCommand<TConcreteCommand, NewRuntimeApplier>
             where TConcreteCommand : ToggleAlign<TConcreteCommand>, new()
        {
            /// <summary>
            /// Holds the lowercase text-align value; it is both written on execute and compared
            /// when showing the checked state.
            /// </summary>
            protected abstract string AlignCssProperty { get; }

            protected override bool InnerCanExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
            {
                // Both the base toolbar check and the styles helper check must pass before the
                // command is enabled.
                return base.InnerCanExecute(target, targetPresenter) && StylesCommandsHelper.CanExecute(target);
            }

            protected override CommandResult InnerExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter, ICommandTarget originalTarget)
            {
                // Presenters without alignment support return null, so no alignment is applied.
                return targetPresenter is IPresenterWithAlignment presenterWithAlignment
                                           ? BuiltInBehaviors.Styles.WidgetAlignmentProvider.GetWidgetAlignmentHelper(true)
                                                             .Execute(presenterWithAlignment, target, originalTarget,
                                                                      widget => StylesCommandsHelper.SetAlignment(widget, AlignCssProperty))
                                           : null;
            }

            protected override void CustomizeInteractionItem(
                InteractionItem interactionItem, IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter,
                InteractionType interactionType)
            {
                // For example, ToggleAlignCenter shows as checked only when the single selected
                // widget's text-align is exactly "center".
                Customize(interactionItem, target, targetPresenter, AlignCssProperty);
            }
        }

        [Command(DisplayName = "Align Left", Icon = "ServiceStudio.BuiltInBehaviors/Images/AlignLeft.png")]
        public sealed class ToggleAlignLeft : ToggleAlign<ToggleAlignLeft>
        {
            /// <summary>
            /// Must match the CSS value exactly, since HasStyleAlignment uses plain string
            /// equality.
            /// </summary>
            protected override string AlignCssProperty => "left";
        }

        [Command(DisplayName = "Align Center", Icon = "ServiceStudio.BuiltInBehaviors/Images/AlignCenter.png")]
        public sealed class ToggleAlignCenter : ToggleAlign<ToggleAlignCenter>
        {
            protected override string AlignCssProperty => "center";
        }

        [Command(DisplayName = "Align Right", Icon = "ServiceStudio.BuiltInBehaviors/Images/AlignRight.png")]
        public sealed class ToggleAlignRight : ToggleAlign<ToggleAlignRight>
        {
            protected override string AlignCssProperty => "right";
        }

    }

}
