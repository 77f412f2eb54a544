/*
 * Provides three toolbar commands that toggle left, center or right alignment on content-editor
 * widgets, plus a static entry point so other code can apply an alignment directly. Each concrete
 * command only supplies its alignment string, and the shared generic base does the presenter
 * checks and execution. Execution goes through a shared widget alignment helper, which calls back
 * into SetAlignment for each widget it picks. A widget that exposes its own alignment property
 * gets an enum value; any other widget gets its alignment written through the styles helper.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.BuiltInBehaviors.Styles;
using StylesCommandsHelper = ServiceStudio.Commands.ContentEditor.StylesCommandsHelper;

namespace ServiceStudio.Commands.ContentEditor
{
    public static class AlignmentCommands
    {
        /// <summary>
        /// Created once and shared by every command and by the reuse API. It finds the object that
        /// really carries the alignment and runs the update.
        /// </summary>
        private static readonly IWidgetAlignmentHelper WidgetAlignmentHelper = WidgetAlignmentProvider.GetWidgetAlignmentHelper(false);

        /// <summary>
        /// Each subclass only overrides AlignCssProperty. That string drives both the checked state
        /// of the toolbar item and the value written on execute.
        /// </summary>
        public abstract class ToggleAlign<TConcreteCommand> :
            ContentEditorToolbarCommand<TConcreteCommand, WebResponsiveRuntimeApplier>
            where TConcreteCommand : ToggleAlign<TConcreteCommand>, new()
        {
            protected abstract String AlignCssProperty { get; }

            protected override Boolean InnerAppliesTo(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
            {
                // The command applies only to a presenter that supports alignment. This is what
                // makes the casts to IPresenterWithAlignment in InnerExecute and
                // CustomizeInteractionItem hold.
                return targetPresenter is IPresenterWithAlignment
                       && base.InnerAppliesTo(target);
            }

            protected override Boolean InnerCanExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
            {
                return base.InnerCanExecute(target, targetPresenter)
                       && StylesCommandsHelper.CanExecute(target);
            }

            protected override CommandResult InnerExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter, ICommandTarget originalTarget)
            {
                return ExecuteAlignmentCommand(target, (IPresenterWithAlignment)targetPresenter, AlignCssProperty, originalTarget);
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter, InteractionType interactionType)
            {
                Customize(interactionItem, target, (IPresenterWithAlignment)targetPresenter, AlignCssProperty);
            }
        }

        private static void Customize(InteractionItem interactionItem, IEnumerable<IWidgetCommandTarget> targets, IPresenterWithAlignment targetPresenter, String textAlign)
        {
            // The item is checked only when the target taken here is non-null, has a widget, and
            // already carries this alignment.
            var target = targets.FirstIfSingleOrDefault();
            interactionItem.IsChecked = target != null && target.Widget != null && HasStyleAlignment(target, targetPresenter, textAlign);
        }

        private static bool HasStyleAlignment(IWidgetCommandTarget target, IPresenterWithAlignment targetPresenter, string textAlign)
        {
            // The object that really holds the alignment can differ from the selected target. When
            // none is found, the item is unchecked.
            var realTarget = WidgetAlignmentHelper.GetRealAlignmentTarget(targetPresenter, target);
            if (realTarget != null)
            {
                if (realTarget is IWidgetWithAlignment widget)
                {
                    Align value = widget.Align;
                    // Undefined never counts as a match, so a widget with no alignment set shows
                    // no button as checked. For example, "center" matches only when Align equals
                    // "center".ToModel().
                    return value != Align.Undefined && value == textAlign.ToModel();
                }

                // Without an alignment property, the string is compared exactly with the
                // text-align CSS value that the target's provider reads, for example "left".
                return target.Provider.GetCssPropertyValue(target, CssProperty.TextAlign) == textAlign;
            }
            return false;
        }

        private static void SetAlignment(AbstractWidget widget, string textAlign)
        {
            // The same widget-or-CSS split as HasStyleAlignment, so the value written here is the
            // one that is read back for the checked state.
            if (widget is IWidgetWithAlignment alignmentWidget)
            {
                alignmentWidget.Align = textAlign.ToModel();
            }
            else
            {
                StylesCommandsHelper.SetAlignment(widget, textAlign);
            }
        }

        private static CommandResult ExecuteAlignmentCommand(IEnumerable<IWidgetCommandTarget> targets, IPresenterWithAlignment presenter, String textAlign, ICommandTarget originalTarget)
        {
            // The lambda captures textAlign. The helper decides which widgets receive it.
            return WidgetAlignmentHelper.Execute(presenter, targets, originalTarget, widget => SetAlignment(widget, textAlign));
        }

        #region REUSE API

        /// <summary>
        /// Does nothing when the presenter has no alignment support. The widget is wrapped in a
        /// dummy target that serves both as the target list and as the original target.
        /// </summary>
        public static void ExecuteAlignmentCommand(IPresenter presenter, AbstractWidget widget, String textAlign)
        {
            if (presenter is IPresenterWithAlignment presenterWithAlignment)
            {
                var dummy = new StylesCommandsHelper.DummyLegacyWidgetCommandTarget(widget);
                ExecuteAlignmentCommand(dummy.ToEnumerable(), presenterWithAlignment, textAlign, dummy);
            }
        }

        #endregion

        /// <summary>
        /// The display name and icon come from the attribute; "left" below is the value both
        /// checked and written.
        /// </summary>
        [Command(DisplayName = "Align Left", Icon = "ServiceStudio.BuiltInBehaviors/Images/AlignLeft.png")]
        public sealed class ToggleAlignLeft : ToggleAlign<ToggleAlignLeft>
        {
            protected override string AlignCssProperty
            {
                get { return "left"; }
            }
        }

        [Command(DisplayName = "Align Center", Icon = "ServiceStudio.BuiltInBehaviors/Images/AlignCenter.png")]
        public sealed class ToggleAlignCenter : ToggleAlign<ToggleAlignCenter>
        {
            protected override string AlignCssProperty
            {
                get { return "center"; }
            }
        }

        [Command(DisplayName = "Align Right", Icon = "ServiceStudio.BuiltInBehaviors/Images/AlignRight.png")]
        public sealed class ToggleAlignRight : ToggleAlign<ToggleAlignRight>
        {
            protected override string AlignCssProperty
            {
                get { return "right"; }
            }
        }
    }
}
